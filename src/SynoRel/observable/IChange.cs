/*
 * A single change consumed through a three-branch match, plus an Operation enum of None, Add,
 * Remove and Update.
 */
using SynoRel.concurrent;

namespace SynoRel.observable
{
	public interface IChange<out A, out B>
	{
		void match(Procedure<A, B> onAdded, Procedure<A, B> onRemoved, Procedure<A, B, B> onUpdated);
	}

	public enum Operation { None, Add, Remove, Update }
}

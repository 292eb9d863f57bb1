/*
 * Contract through which code hands an IEnumerator task to something that runs it.
 */
using System.Collections;

namespace FennoBex
{
	public interface ICoroutineExecutor
	{
		void execute(IEnumerator task);
	}
}

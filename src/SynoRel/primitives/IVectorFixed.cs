/*
 * Fixed-point vector contracts: a magnitude, plus a generic struct form whose Add and Multiply
 * return that same struct type.
 */
namespace SynoRel.primitives
{
	public interface IVectorFixed
	{
		FixedPoint magnitude
		{
			get;
		}
	}

	public interface IVectorFixed<T> : IVectorFixed where T: struct
	{
		T Add(T other);
		T Multiply(FixedPoint mult);
	}
}

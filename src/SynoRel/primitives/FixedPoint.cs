namespace SynoRel.primitives
{
	/// <summary>
	/// Fixed-point number; only IVectorFixed names it, and nothing uses its value yet.
	/// </summary>
	public struct FixedPoint
	{
	}
}

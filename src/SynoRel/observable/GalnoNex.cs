namespace SynoRel.observable
{

	/// <summary>
	/// Matches FennoBex.GalnoNex.SEPERATOR, so change the two together to keep them equal.
	/// </summary>
	public static class GalnoNex
	{
		public const string SEPERATOR = ".";
	}
}

namespace FennoBex
{
	/// <summary>
	/// SynoRel.observable declares an identical GalnoNex, so importing both namespaces makes the
	/// bare name ambiguous.
	/// </summary>
	public static class GalnoNex
	{
		public const string SEPERATOR = ".";
	}
}

/// <summary>
/// One string constant whose value equals its identifier, for use as a lookup key.
/// </summary>
public static class KeyMaster
{
    public const string pointsNeededPerCoin = "pointsNeededPerCoin";
}

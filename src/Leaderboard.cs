/// <summary>
/// Pairs an enum choosing world or friends scope with SOCIAL and GLOBAL string constants naming the
/// two leaderboards.
/// </summary>
public enum Leaderboard
{
    world,
    friends
}

public static class LeaderboardName
{
    public const string SOCIAL = "social_leaderboard";
    public const string GLOBAL = "leaderboard";
}

/// <summary>
/// Six game phases with integer values from 0 (PREGAME) through 5 (LOST), in declaration order.
/// </summary>
public enum GameState
{
    PREGAME,
    SPAWNING,
    DROPPING,
    PRELOCKDOWN,
    CLEARING,
    LOST
}

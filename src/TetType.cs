/// <summary>
/// Seven tetromino letters plus NONE, which takes value 7 as the last member.
/// </summary>
public enum TetType
{
    J,
    L,
    O,
    S,
    Z,
    T,
    I,
    NONE
}

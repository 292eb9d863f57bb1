/// <summary>
/// Two-valued login state, LoggedIn being 0 and LoggedOut 1.
/// </summary>
public enum FBState
{
    LoggedIn,
    LoggedOut
}

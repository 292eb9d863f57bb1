/// <summary>
/// The player's coin (token) balance for this session.
/// </summary>
public static class SessionInfo {
	public static int catoken;
}

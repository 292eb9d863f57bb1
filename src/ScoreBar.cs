/// <summary>
/// The coin part of the score bar.
/// </summary>
public class ScoreBar {
	private static ScoreBar _instance;
	public static ScoreBar instance {
		get {
			return _instance ?? (_instance = new ScoreBar());
		}
	}

	/// <summary>
	/// Shows the new coin balance on the game screen.
	/// </summary>
	public void PlayCoinAwardedAnim () {
		GameScreen.instance.SetToken(SessionInfo.catoken);
	}
}

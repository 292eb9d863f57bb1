using SynoRel.observable;
using FennoBex.UI;

/// <summary>
/// One leaderboard row: rank, name, score and avatar (a texture URL, unset when there is none).
/// </summary>
public class ScoreRow : MutableMap<string, object> {
	private const string rankText = "rankText";
	private const string nameText = "nameText";
	private const string scoreText = "scoreText";

	private TextureElement avatar = new TextureElement();

	public ScoreRow (int rank, string name, int score, string avatarUrl) {
		this[rankText] = rank.ToString();
		this[nameText] = name;
		this[scoreText] = score.ToString();
		Observable.attachSubMap(this, avatar, "avatar");
		avatar.gameObjectEnabled = !string.IsNullOrEmpty(avatarUrl);
		if (!string.IsNullOrEmpty(avatarUrl)) {
			avatar.setTexture(avatarUrl);
		}
	}
}

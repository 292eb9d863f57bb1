/*
 * Leaderboard entry with rank, name, score and avatar URL, plus a parser that turns a LitJson
 * response into a list of entries for either the world or the social board.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class Score
{
	public int rank = 1;

	public string name = string.Empty;

	public int score;

	public string avatarURL = string.Empty;

	public Score ()
	{
	}

	/// <summary>
	/// Passing no url stores null, replacing the empty-string default of avatarURL.
	/// </summary>
	public Score (int r, string n, int s, string url = null)
	{
		rank = r;
		name = n;
		score = s;
		avatarURL = url;
	}

	public static Score FromJson (string jsonData)
	{
		Score s = new Score ();


		return s;
	}

	public static List<Score> JsonResult2Scores (string jsonString, Leaderboard board)
	{
		string boardName;
		string nameIdentifier;
		JsonData jsonResult = JsonMapper.ToObject (jsonString);

		// The board chooses both the array key under data and the field that holds the player's
		// name.
		if (board == Leaderboard.world) {
			boardName = "leaderboard";
			nameIdentifier = "name";
		} else {
			boardName = "social_leaderboard";
			nameIdentifier = "playerName";
		}

		List<Score> scoreList = new List<Score> ();
		for (int i = 0; i < jsonResult ["data"] [boardName].Count; i++) {
			int rank = 0;
			if (board == Leaderboard.world) {
				rank = (int)jsonResult ["data"] [boardName] [i] ["rank"];
			} else {
				// Social entries are ranked by array position, so the entries at indices 0, 1 and
				// 2 get ranks 1, 2 and 3.
				rank = i + 1;
			}
			string name = jsonResult ["data"] [boardName] [i] [nameIdentifier].ToString ();
			int score = 0;
			// When the score entry is null the score stays 0; likewise avatarUrl stays null when
			// pictureUrl is null.
			if (jsonResult ["data"] [boardName] [i] ["score"] != null) {
				score = (int)jsonResult ["data"] [boardName] [i] ["score"];
			}
			string avatarUrl = null;
			if (jsonResult ["data"] [boardName] [i] ["pictureUrl"] != null) {
				avatarUrl = jsonResult ["data"] [boardName] [i] ["pictureUrl"].ToString ();
			}
			Score s = new Score (rank, name, score, avatarUrl);
			scoreList.Add (s);
		}
		return scoreList;
	}

	public override string ToString ()
	{
		return string.Format ("[Score: rank={0}, name={1}, score={2}, avatarURL={3}]", rank, name, score, avatarURL);
	}
}

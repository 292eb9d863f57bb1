using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs.
/// </summary>
public static class PlayerPrefsManager {
	const string sensitivityKey = "sensitivity";
	const string timeKey = "playTime";
	const string skinKey = "currentSkin";

	/// <summary>
	/// 0 to 2; 1 keeps InputManager's step at 0.08 of the viewport.
	/// </summary>
	public static float GetSensitivity () {
		return PlayerPrefs.GetFloat(sensitivityKey, 1f);
	}

	public static void SetSensitivity (float sensitivity) {
		PlayerPrefs.SetFloat(sensitivityKey, sensitivity);
		PlayerPrefs.Save();
	}

	public static float GetTime () {
		return PlayerPrefs.GetFloat(timeKey, 0f);
	}

	public static void SetTime (float time) {
		PlayerPrefs.SetFloat(timeKey, time);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Stores the chosen skin and puts it on the pieces made from now on.
	/// </summary>
	public static void SetCurrentSkin (string skinName) {
		PlayerPrefs.SetString(skinKey, skinName);
		PlayerPrefs.Save();
		GameStandard.skinName = skinName;
	}

	public static string GetCurrentSkin () {
		return PlayerPrefs.GetString(skinKey, string.Empty);
	}
}

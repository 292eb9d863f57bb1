/*
 * Static wrapper over JsonSerializer for owned skins: AddSkin records a skin name and
 * GetOwnedSkins returns the dictionary it reads back.
 */
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class SkinStoreManager {

	public static void AddSkin (string name) {
		JsonSerializer.AddSkin(name);
	}

	public static Dictionary<string, string> GetOwnedSkins () {
		Dictionary<string, string> skinDict = JsonSerializer.ReadSkins();
		return skinDict;
	}
}

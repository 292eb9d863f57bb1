using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The owned skins, kept as a JSON object (short name -> short name) in the data folder.
/// </summary>
public static class JsonSerializer {
	const string skinsFilename = "/skins.json";

	public static void AddSkin (string name) {
		Dictionary<string, string> skins = ReadSkins();
		skins[name] = name;
		File.WriteAllText(Application.persistentDataPath + skinsFilename, JsonMapper.ToJson(skins));
	}

	public static Dictionary<string, string> ReadSkins () {
		string path = Application.persistentDataPath + skinsFilename;
		if (File.Exists(path)) {
			try {
				return JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(path));
			} catch (Exception e) {
				Debug.LogWarning("Unreadable skin file: " + e.Message);
			}
		}
		return new Dictionary<string, string>();
	}
}

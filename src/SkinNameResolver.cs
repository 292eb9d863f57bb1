/*
 * Lazily created singleton that maps short skin names to real names.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinNameResolver {



	private static SkinNameResolver _instance;
	public static SkinNameResolver instance {
		get {
			return _instance ?? (_instance = new SkinNameResolver());
		}
	}

	private Dictionary<string, string> skinDict = new Dictionary<string, string>();

	public void AddName (string shortName, string realName) {
		// The first mapping for a short name wins; later adds with the same key are ignored rather
		// than throwing.
		if (!skinDict.ContainsKey(shortName)) {
			skinDict.Add(shortName, realName);
        }
	}

	public string GetRealName (string shortName) {
		// Indexes directly, so an unknown short name throws KeyNotFoundException; IsDictEmpty lets
		// callers see whether any names were added.
		return skinDict[shortName];
	}

	public bool IsDictEmpty () {
		return skinDict.Count == 0;
	}

	public void ClearDict () {
		skinDict.Clear();
	}
}

/*
 * Lazily created singleton holding a public map from skin name to AssetBundle; it stores the map
 * and adds no logic of its own.
 */
using SynoRel;
using UnityEngine;
using System.Collections.Generic;

public class SkinHolder {
	private static SkinHolder _instance;
	public static SkinHolder instance {
		get {
			return _instance ?? (_instance = new SkinHolder());
		}
	}
	public Dictionary<string, AssetBundle> skins = new Dictionary<string, AssetBundle>();
}

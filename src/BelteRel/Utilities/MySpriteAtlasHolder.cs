/*
 * Lazily created singleton holding the UI sprite atlas, loaded from Resources when the instance is
 * first built, and skin atlases keyed by skin name, loaded from asset bundles by LoadSpriteDict;
 * tryGetSprite reads both through the shared instance.
 */
using System.Collections.Generic;
using UnityEngine.U2D;
using UnityEngine;

namespace BelteRel.Utilities
{
	public class MySpriteAtlasHolder {
		private static MySpriteAtlasHolder _instance;
		public static MySpriteAtlasHolder instance {
			get {
				return _instance ?? (_instance = new MySpriteAtlasHolder());
			}
		}
		public SpriteAtlas UIAtlas;
		public Dictionary<string, SpriteAtlas> skinAtlases = new Dictionary<string, SpriteAtlas>();

		MySpriteAtlasHolder () {
			if (UIAtlas == null) {
				UIAtlas = SpriteAtlasLoader.instance.LoadFromResource("Sprite Atlas/UIAtlas");
        	}
		}

		/// <summary>
		/// Looks the name up in the UI atlas, then in the skin atlases.
		/// </summary>
		public static bool tryGetSprite (string spriteName, out Sprite sprite) {
			sprite = instance.UIAtlas == null ? null : instance.UIAtlas.GetSprite(spriteName);
			foreach (var atlas in instance.skinAtlases.Values) {
				// Only the first non-null match is kept, so when two skins hold the same sprite
				// name, dictionary enumeration order decides which one wins.
				if (sprite == null && atlas != null) sprite = atlas.GetSprite(spriteName);
			}
			return sprite != null;
		}

		public void LoadSpriteDict (Dictionary<string, AssetBundle> bundles) {

			foreach (KeyValuePair<string, AssetBundle> bundle in bundles) {
				string skinName = bundle.Key;
				SpriteAtlas atlas = bundle.Value.LoadAsset<SpriteAtlas>(skinName + ".spriteatlas");
				// Dictionary.Add throws on a skin name already present, so each bundle key can be
				// loaded only once.
				skinAtlases.Add(skinName, atlas);
			}
		}

	}

}

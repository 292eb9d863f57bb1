/*
 * Shared loader that fetches a SpriteAtlas from a Resources path, logging a warning and returning
 * null when nothing is found there.
 */
using UnityEngine.U2D;
using UnityEngine;

namespace BelteRel.Utilities
{
	public class SpriteAtlasLoader
	{
		public static readonly SpriteAtlasLoader instance = new SpriteAtlasLoader();

		public SpriteAtlas LoadFromResource (string path)
		{
			SpriteAtlas atlas = Resources.Load<SpriteAtlas> (path);
			if (atlas == null) {
				Debug.LogWarning ("Failed to load atlas from path: " + path);
			}
			return atlas;
		}
	}
}

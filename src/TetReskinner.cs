/*
 * Swaps sprites for the skin named by GameStandard.skinName; a null or empty name leaves the
 * prefab sprites.
 */
using UnityEngine;

public class TetReskinner {
	private static TetReskinner _instance;
	public static TetReskinner instance {
		get {
			return _instance ?? (_instance = new TetReskinner());
		}
	}

	public void Reskin (Tetromino tet)
	{
		if (!string.IsNullOrEmpty(GameStandard.skinName)) {
			// The body sprite is looked up by the piece's tetType name and each head by block type
			// plus Head; the skinAtlases indexer throws if that skin's atlas was never loaded.
			tet.bodySprite.sprite =
				BelteRel.Utilities.MySpriteAtlasHolder.instance.skinAtlases[GameStandard.skinName].GetSprite(tet.tetType.ToString());

			foreach (Block block in tet.blocks) {
				block.headSprite.sprite = 
					BelteRel.Utilities.MySpriteAtlasHolder.instance.skinAtlases[GameStandard.skinName].GetSprite(block.type.ToString() + "Head");
			}
        }
	}

	public void Reskin (Block block)
	{
		if (!string.IsNullOrEmpty(GameStandard.skinName)) {
			block.headSprite.sprite =
				BelteRel.Utilities.MySpriteAtlasHolder.instance.skinAtlases[GameStandard.skinName].GetSprite(block.type.ToString() + "Head");
		}
	}
}

/*
 * Sets sprite properties for a UI view by writing named keys into the element's map: a sprite by
 * name or by object, a tint color, and a fill amount.
 */
using UnityEngine;


namespace FennoBex.UI
{
	
	public class SpriteElement : UIElement
	{
		public SpriteElement() {}

		public void setSpriteByName(string spriteName)
		{
			this["spriteName"] = spriteName;
		}

		public void setSprite(Sprite sprite)
		{
			this["sprite"] = sprite;
		}

		public void setColor(Color color)
		{
			this["color"] = color;
		}

		public void setFillPercent(float fillPercent)
		{
			this["fillPercent"] = fillPercent;
		}
	}
}

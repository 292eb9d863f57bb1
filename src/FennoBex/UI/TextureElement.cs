/*
 * A texture element whose enabled flag shows as desaturation instead of hiding: disabling it sets
 * "desaturate" to true.
 */
using UnityEngine;

namespace FennoBex.UI
{
	
	public class TextureElement : UIElement
	{
		private const string desaturateProperty = "desaturate";
		
		public TextureElement() {}

		public TextureElement(string texturePath)
		{
			setTexture(texturePath);
		}

		/// <summary>
		/// The UIElement constructor's enabled = true dispatches to this override, so a new element
		/// starts with desaturate false.
		/// </summary>
		public override bool enabled
		{ 
			get { return !(bool)this[desaturateProperty]; } 
			set { this[desaturateProperty] = !value; }
		}

		public bool gameObjectEnabled
		{
			get { return base.enabled; } 
			set { base.enabled = value; }
		}

		public void setTexture(string texturePath)
		{
			this["texture2d"] = texturePath;
		}
	}
}

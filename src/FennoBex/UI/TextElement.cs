/*
 * Writes either a plain text or a template string into the element map for a text view to read.
 */
using UnityEngine;

namespace FennoBex.UI
{
	
	public class TextElement : UIElement
	{
		public TextElement() {}

		public void setText(string text)
		{
			this["text"] = text;
		}

		public void setTemplate(string template)
		{
			this["template"] = template;
		}
	}
}

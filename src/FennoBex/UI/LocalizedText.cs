/*
 * Sets a Text component's font and string for the current language from a list of per-language
 * entries. Awake subscribes to language changes and applies the current language right away, and
 * OnDestroy unsubscribes. The virtual hooks let subclasses move the registration or change how a
 * matching entry is applied.
 */
using System;
using System.Collections.Generic;
using SynoRel.concurrent;
using UnityEngine;
using UnityEngine.UI;

namespace FennoBex.UI
{
	public class LocalizedText : MonoBehaviour
	{
		public Text myText;
		public List<LocalizationData> data;
		protected Registration reg;

		protected virtual void Awake()
		{
			if (myText.isNull())
				myText = GetComponent<Text>();
			
			reg = LocalizationController.instance.languageChangedEvent.register(onLanguageChanged);
			onLanguageChanged(LocalizationController.instance.currentLanguage);
		}
		
		/// <summary>
		/// reg is still null if a subclass that registers in Start is destroyed before it starts.
		/// </summary>
		protected virtual void OnDestroy()
		{
			if (reg != null)
				reg.unregister();
		}
		
		protected virtual void onLanguageChanged(SystemLanguage lang)
		{
			if (data != null)
			{
				LocalizationData locale = data.Find(x => x.language == (lang));
				
				// When no entry matches, the text and font stay as they were.
				if (locale != null)
				{
					myText.font = locale.font;
					myText.text = locale.text;
				}
			}
		}

		[Serializable]
		public class LocalizationData
		{
			public SystemLanguage language;
			[Multiline]
			public string text;
			public Font font;
		}
	}
}

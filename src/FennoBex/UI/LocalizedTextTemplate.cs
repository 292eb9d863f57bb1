/*
 * A LocalizedText variant that hands the localized string to a UGUITextBinder as a template
 * instead of writing it into the Text directly.
 */
using System;
using SynoRel.concurrent;
using UnityEngine;
using UnityEngine.UI;

namespace FennoBex.UI
{
	public class LocalizedTextTemplate : LocalizedText
	{
		public UGUITextBinder myTextBinder;
		
		/// <summary>
		/// This replaces the base Awake without calling it, so nothing registers for language
		/// changes here. Start registers later, after the Awake calls have run.
		/// </summary>
		protected override void Awake()
		{
			if (myTextBinder.isNull())
				myTextBinder = GetComponent<UGUITextBinder>();
						
			if (myText.isNull())
				myText = GetComponent<Text>();
		}
	
		private void Start()
		{
			reg = LocalizationController.instance.languageChangedEvent.register(onLanguageChanged);
			onLanguageChanged(LocalizationController.instance.currentLanguage);
		}

		protected override void onLanguageChanged(SystemLanguage lang)
		{
			if (data != null)
			{
				LocalizedText.LocalizationData locale = data.Find(x => x.language == lang);
				
				if (locale != null)
				{
					myText.font = locale.font;
					myTextBinder.changeTemplate (locale.text);
				}
			}
		}

		[Serializable]
		public new class LocalizationData
		{
			public SystemLanguage language;
			public string text;
			public Font font;
		}
	}
}

/*
 * Localizes a text binder's output by message key. When the binder receives a text, changeText
 * treats it as a key, finds the matching message, and passes that message's entry for the current
 * language to changeTemplate with its font. A language change re-applies the stored message.
 */
using System;
using System.Collections.Generic;
using SynoRel.concurrent;
using UnityEngine;
using UnityEngine.UI;

namespace FennoBex.UI
{
	public class LocalizedTextBinder : UGUITextBinder
	{
		[Serializable]
		public class MessageData
		{
			public string key;
			public List<LocalizationData> localizations;
		}

		[Serializable]
		public class LocalizationData
		{
			public SystemLanguage language;
			[Multiline]
			public string text;
			public Font font;
		}

		public List<MessageData> messages;
		private Registration reg;
		
		private MessageData data;

		protected override void Awake()
		{
			base.Awake();
			reg = LocalizationController.instance.languageChangedEvent.register(onLanguageChanged);
			onLanguageChanged(LocalizationController.instance.currentLanguage);
		}

		protected override void OnDestroy()
		{
			reg.unregister();
			base.OnDestroy();
		}

		protected override void changeText(string text)
		{
			if (messages != null)
			{
				// Find returns null for an unknown key, so later language changes log "Data is
				// null" until a known key arrives.
				data = messages.Find(x => x.key == text);
				onLanguageChanged(LocalizationController.instance.currentLanguage);
			}
		}
		
		protected virtual void onLanguageChanged(SystemLanguage lang)
		{
			if (data != null)
			{
				LocalizationData locale = data.localizations.Find(x => x.language == (lang));
				
				if (locale != null)
				{
					myText.font = locale.font;
					changeTemplate(locale.text);
					
				}
				else Debug.Log("Language not found: " + lang);
			}
			else Debug.Log("Data is null");
		}
	}
}

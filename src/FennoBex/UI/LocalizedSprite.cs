/*
 * Swaps an Image's sprite to match the current language. Awake subscribes to the controller's
 * language event and applies the current language at once, and OnDestroy drops the subscription.
 * Each change uses the first data entry whose language matches.
 */
using System;
using System.Collections.Generic;
using SynoRel.concurrent;
using UnityEngine;
using UnityEngine.UI;

namespace FennoBex.UI
{
	public class LocalizedSprite : MonoBehaviour
	{
		public Image myImage;
		public List<LocalizationData> data;
		private Registration reg;
		
		void Awake()
		{
			if (myImage.isNull())
				myImage = GetComponent<Image>();
			
			reg = LocalizationController.instance.languageChangedEvent.register(onLanguageChanged);
			onLanguageChanged(LocalizationController.instance.currentLanguage);
		}
		
		void OnDestroy()
		{
			reg.unregister();
		}
		
		private void onLanguageChanged(SystemLanguage lang)
		{
			if (data != null)
			{
				LocalizationData locale = data.Find(x => x.language == lang);
				
				// When no entry matches, the image keeps its current sprite.
				if (locale != null)
				{
					myImage.sprite = locale.sprite;
				}
			}
		}

		[Serializable]
		public class LocalizationData
		{
			public SystemLanguage language;
			public Sprite sprite;
		}
	}
}

/*
 * Holds the app-wide current language in a lazily created singleton and announces each change
 * through languageChangedEvent, which the localized sprite and text components subscribe to.
 */
using SynoRel.concurrent;
using UnityEngine;

namespace FennoBex.UI
{
	public class LocalizationController
	{
		public readonly SmartEvent<SystemLanguage> languageChangedEvent = new SmartEvent<SystemLanguage>();
		static private LocalizationController _instance;
		
		private LocalizationController(){}
		
		static public LocalizationController instance
		{
			get { return _instance ?? (_instance = new LocalizationController()); }
		}
		
		public SystemLanguage currentLanguage { get; private set; }

		public void setLanguage(SystemLanguage language)
		{
			// The property is set before the event fires, so handlers that read currentLanguage
			// see the new value.
			currentLanguage = language;
			languageChangedEvent.fire(language);
		}
	}
	
}

/*
 * Loads the persistent UI root and panel prefabs, and routes property maps to named panels. Each
 * name has one promise, created by whichever call comes first: a panel claiming the name or
 * attachUI asking for it. This lets maps be sent before the panel exists. loadRoot must run before
 * loadPanel.
 */
using System.Collections.Generic;
using SynoRel;
using SynoRel.concurrent;
using SynoRel.observable;
using FennoBex.loader;
using UnityEngine;

namespace FennoBex
{
	public class UIController
	{
        private static UIController _instance;
		private readonly Dictionary<string, Promise<LandeRia>> panelPromises = new Dictionary<string, Promise<LandeRia>>();

		public UIController()
		{
		}
		
		public static UIController instance 
		{ 
			get 
			{
				return _instance ?? (_instance = new UIController());
			}
		}
		
		public void claimPanelNamespace(string name, LandeRia panel)
		{
			var promise = ensureGetPanelPromise(name);
			// A second claim of the same name finds the promise already completed and only logs an
			// error; the first panel stays bound.
			if (!promise.isCompleted)
			{
				promise.resolve(panel);
			}
			else LogUtil.logError("Panel Namespace duplicated: " + name);
		}
		
		public void attachUI(string name, Map<string, object> map)
		{
			ensureGetPanelPromise(name).future.onSuccess(panel => { panel.setProperty(map); });
		}
		
		Promise<LandeRia> ensureGetPanelPromise(string name)
		{
			Promise<LandeRia> promise;
			if (!panelPromises.TryGetValue(name, out promise))
			{
				promise = new Promise<LandeRia>();
				panelPromises.Add(name, promise);
			}
			return promise;
		}
		
		public void loadRoot(string path)
		{
			uiRoot = Object.Instantiate(LocalResourceLoader.instance.loadPrefab(path));
			Object.DontDestroyOnLoad(uiRoot);
		}
		
		public FutureWithProgress<GameObject> loadPanel(string path)
		{
			if (uiRoot.isNull())
			{
				LogUtil.logError("UI Root has not been loaded yet");
				return FutureWithProgress.failure<GameObject>("UI Root has not been loaded yet");
			}
			
			var future = LocalResourceLoader.instance.loadPrefabAsync(path);
			future.onFailure( ex => { LogUtil.logException(ex); });
			
			return future.map(go => {
				var clone = Object.Instantiate(go);
				// Instantiate appends "(Clone)" to the name, so this restores the prefab's name.
				clone.name = go.name;
				// Passing false keeps the prefab's local layout under the root instead of
				// preserving its world position.
				clone.transform.SetParent(uiRoot.transform, false);
				return clone;
			});
		}
		
		private GameObject uiRoot;
	}
}

/*
 * Shared instance with thin loading helpers: loadPrefab returns whatever Resources.Load finds at
 * the path, and LoadSceneAsync hands CoroutineExecutor a coroutine that starts a single-mode async
 * scene load and yields one frame at a time until it reports done.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using FennoBex;
using UnityEngine.SceneManagement;

public class ResourceLoader
{
	public static readonly ResourceLoader instance = new ResourceLoader();
		
	public ResourceLoader ()
	{
	}

	public GameObject loadPrefab (string path)
	{
		GameObject go = Resources.Load<GameObject> (path);
		return go;
	}

	public void LoadSceneAsync(string name)
	{
		CoroutineExecutor.instance.execute(LoadSceneAsync(name, LoadSceneMode.Single));
	}

	IEnumerator LoadSceneAsync (string name, LoadSceneMode mode)
	{
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(name, LoadSceneMode.Single);

    // Wait until the asynchronous scene fully loads
		while (!asyncLoad.isDone)
		{
        	yield return null;
		}
	}
}

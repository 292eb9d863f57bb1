/*
 * MonoBehaviour that adds frame time to a total, starting from the value PlayerPrefsManager
 * stored, and writes it back on pause and quit.
 */
using UnityEngine;


public class Timer : MonoBehaviour {
	
	public static Timer instance = null;
	private float time;
	private static bool initialized;

	void Awake () {
		// The first Timer to wake becomes instance; any later one destroys its GameObject.
		if (instance == null) {
			instance = this;
		} else {
			DestroyImmediate(gameObject);
		}
        time = PlayerPrefsManager.GetTime();
		initialized = true;
	}

	public static bool IsInitialized () {
		return initialized;
	}

	public float GetTime () {
		return time;
	}

	void Update () {
		time += Time.deltaTime;
	}

	// Kept when the application goes to the background or quits, as the game is.
	void OnApplicationPause (bool paused) {
		if (paused) WriteTime();
	}

	void OnApplicationQuit () {
		WriteTime();
	}

	public void WriteTime () {
		if (initialized) {
			PlayerPrefsManager.SetTime(time);
		} 
	}
}

using UnityEngine;


public class Timer : MonoBehaviour {
	
	public static Timer instance = null;
	private float time;
	private static bool initialized;

	void Awake () {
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

	public void WriteTime () {
		if (initialized) {
			PlayerPrefsManager.SetTime(time);
		} 
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lights the board columns under the falling piece: one light object per column, made on first
/// use (again if the scene took it away).
/// </summary>
public class LightFactory {
	private static LightFactory _instance;
	public static LightFactory instance {
		get {
			return _instance ?? (_instance = new LightFactory());
		}
	}

	private Dictionary<int, GameObject> lights = new Dictionary<int, GameObject>();

	/// <summary>
	/// Turns on exactly the given columns and turns every other light off.
	/// </summary>
	public void ShineAt (Queue<int> columns) {
		foreach (KeyValuePair<int, GameObject> light in lights) {
			if (light.Value != null && !columns.Contains(light.Key)) {
				light.Value.SetActive(false);
			}
		}
		foreach (int col in columns) {
			GameObject go;
			if (!lights.TryGetValue(col, out go) || go == null) {
				go = new GameObject("ColumnLight" + col);
				go.transform.position = new Vector3(col, GameStandard.lightY, GameStandard.lightZ);
				lights[col] = go;
			}
			go.SetActive(true);
		}
	}
}

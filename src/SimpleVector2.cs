using System;
using UnityEngine;

/// <summary>
/// Vector2 in a form BinaryFormatter can store (the wall-kick data).
/// </summary>
[Serializable]
public struct SimpleVector2 {
	public float x;
	public float y;

	public SimpleVector2 (float x, float y) {
		this.x = x;
		this.y = y;
	}

	public static implicit operator Vector2 (SimpleVector2 v) {
		return new Vector2(v.x, v.y);
	}
}

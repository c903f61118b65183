using System;
using UnityEngine;

// A struct in the global namespace: it wins over System.Range, and serialized fields never hold null.
[Serializable]
public struct Range
{
	public Vector2 range;

	public float Random()
	{
		return UnityEngine.Random.Range(range.x, range.y);
	}

	public bool Within(float value, bool inclusive)
	{
		return inclusive ? value >= range.x && value <= range.y : value > range.x && value < range.y;
	}
}

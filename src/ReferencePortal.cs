/*
 * Lets objects be found by name from anywhere, across scenes: every live portal is listed, and Get
 * returns the one whose GameObject has the given name (null if none).
 */
using System.Collections.Generic;
using UnityEngine;

public class ReferencePortal : MonoBehaviour
{
	private static readonly List<ReferencePortal> portals = new List<ReferencePortal>();

	public static ReferencePortal Get(string name)
	{
		return portals.Find(p => p != null && p.name == name);
	}

	void Awake()
	{
		portals.Add(this);
	}

	void OnDestroy()
	{
		portals.Remove(this);
	}
}

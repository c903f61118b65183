/*
 * Sits on a cover object and gives it a cover hotspot on each side: the child Hotspots it already
 * has, or else two made from Settings' hotspotPrefab, sideDistance left and right of it, both using
 * coverEffect (a storeInUse effect whose FSM runs CoverAction). Active generators list their
 * hotspots in allCovers, where the NPC brains look for cover. coverData hands out a copy of the
 * Cover asset, because Character.Cover scales the cover amount of what it gets.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoverGenerator : MonoBehaviour
{
	public static List<Hotspot> allCovers;

	[SerializeField] private Cover cover;
	public Effect coverEffect;
	public float sideDistance = 1f;

	private List<Hotspot> sides;

	public Cover coverData
	{
		get { return Instantiate(cover); }
	}

	void Awake()
	{
		sides = new List<Hotspot>(GetComponentsInChildren<Hotspot>(true));
		if (sides.Count > 0)
			return;
		foreach (float side in new[] { -sideDistance, sideDistance })
		{
			Hotspot hotspot = Instantiate(Settings.Instance.hotspotPrefab, transform.position + Vector3.right * side, Quaternion.identity, transform).GetComponent<Hotspot>();
			hotspot.explorationModeEffects = new[] { coverEffect };
			hotspot.actionModeEffects = new[] { coverEffect };
			sides.Add(hotspot);
		}
	}

	void OnEnable()
	{
		if (allCovers == null)
			allCovers = new List<Hotspot>();
		allCovers.AddRange(sides);
	}

	void OnDisable()
	{
		allCovers.RemoveAll(sides.Contains);
	}
}

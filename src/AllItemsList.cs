/*
 * Registry of every Item asset; saved data and AR items find items in it by name.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AllItemsList", menuName = "Data/AllItemsList")]
public class AllItemsList : ScriptableObject
{
	private static AllItemsList instance;
	public static AllItemsList Instance
	{
		get
		{
			if (!instance)
			{
				AllItemsList[] temp = Resources.FindObjectsOfTypeAll<AllItemsList>();
				instance = temp.Length > 0 ? temp[0] : null;
			}
			return instance;
		}
	}

	public List<Item> items = new List<Item>();
}

/*
 * Stores one share sprite per level in a ScriptableObject asset. A static Instance caches the
 * first loaded copy, and entries are read at level index minus one.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ShareImagesPerLevel", menuName = "Settings/ShareImagesPerLevel")]
public class ShareImagesPerLevel : ScriptableObject 
{
	private static ShareImagesPerLevel instance;
	public static ShareImagesPerLevel Instance
	{
		get
		{
			if(!instance)
			{
				ShareImagesPerLevel [] temp  = Resources.FindObjectsOfTypeAll<ShareImagesPerLevel >();
				if(temp.Length > 0)
					instance = temp[0];	
				else
					instance = null;				
			}
			return instance;
		}
	}
	public List<Sprite> shareImages;
}

/*
 * Maps scene names to background music and volume in a ScriptableObject asset reached through a
 * cached static Instance. It also holds the action-mode music event, the prefab for sound-effect
 * sources and a person used to tell pickup sounds apart. Lookups use the first entry whose
 * sceneName exactly equals the level name.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class ScenesNamesAndMusic
{
	public string sceneName;
	public AudioClip music;
	[Range(0,1)]
	public float volume = 1.0f;
}

[CreateAssetMenu(fileName = "SoundsData", menuName = "Data/SoundsData")]
public class SoundsData : ScriptableObject 
{
	private static SoundsData instance;
	public static SoundsData Instance
	{
		get
		{
			if(!instance)
			{
				SoundsData [] temp  = Resources.FindObjectsOfTypeAll<SoundsData >();
				if(temp.Length > 0)
					instance = temp[0];	
				else
					instance = null;				
			}
			return instance;
		}
	}

	public List<ScenesNamesAndMusic> scenesAndMusic;
	public SimpleFXEvent actionModeMusic;
    public GameObject sfxAudioSourcePrefab;
	[Title("For difference between dead npc and objetc pickup sounds")]
	public Person pickupStashPerson;
	public AudioClip GetLevelMusic(string levelName)
	{
		ScenesNamesAndMusic musicFound = scenesAndMusic.Find(el=> el.sceneName == levelName);
		if(musicFound != null)
			return musicFound.music;
		else
			return null;
	}

	public float GetLevelVolume(string levelName)
	{
		// A level not in the list gets full volume 1, which matches the field default, while
		// GetLevelMusic returns null for it.
		ScenesNamesAndMusic musicFound = scenesAndMusic.Find(el=> el.sceneName == levelName);
		if(musicFound != null)
			return musicFound.volume;
		else
			return 1;
	}
}

/*
 * Gathers the prefabs, factions and door effects that runtime setup code instantiates, stored in
 * one ScriptableObject asset. A static Instance caches the first loaded copy. The Odin Title
 * headers only group fields in the inspector, and the class has no logic beyond the lookup.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "settings", menuName = "Settings/settings")]
public class Settings : ScriptableObject 
{
	private static Settings instance;
	public static Settings Instance
	{
		get
		{
			if(!instance)
			{
				// If no Settings asset is loaded yet, Instance returns null and searches again on
				// the next access.
				Settings [] temp  = Resources.FindObjectsOfTypeAll<Settings >();
				if(temp.Length > 0)
					instance = temp[0];	
				else
					instance = null;				
			}
			return instance;
		}
	}
	[Title("Characters to be instanced")]
    public GameObject npcPrefab;
    public GameObject allyMeetingPrefab;
    public GameObject playerPrefab;
    public Faction enemy;
    public Faction ally;
    
    [Title("Spawnables settings")]
    public GameObject hotspotPrefab;
    public GameObject triggerPrefab;
    public GameObject openDoorPrefab;
    public GameObject unlockedDoorPrefab;
    public GameObject lockedDoorPrefab;
    public GameObject keyLockedDoorPrefab;
   
    [Title("Cinemachine settings")]
    public GameObject cinemachineSetupPrefab;
    
    [Title("UI Manager")]
    public GameObject canvasPrefab;
    public GameObject eventSystem;
    
    [Title("ClueVisualizerCamera")]
    public GameObject clueVisualizerCameraPrefab;

	[Title("Source Scene Adder")]
    public GameObject sourceSceneAdder;

    [Title("Player time from last click for set direction")]
    public float timeFromLastClick;

	[Title("Door open close effect")]
	public Effect openEffect;
	public Effect closeEffect;
	public Effect slamEffect;
}

/*
 * Developer switches and colours for debug logs, raycasts, gizmos and cheats, held in one asset.
 * Instance finds it the same way as the other settings assets: it caches the first loaded
 * DebugSettings found, and searches again while none is loaded or the cached one is destroyed.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "DebugSettings", menuName = "Settings/DebugSettings")]
public class DebugSettings : ScriptableObject
{
	private static DebugSettings instance;
	public static DebugSettings Instance
	{
		get
		{
			// Without a loaded DebugSettings, Instance returns null, so readers must check it
			// before reading a flag.
			if(!instance)
			{
				DebugSettings [] temp  = Resources.FindObjectsOfTypeAll<DebugSettings >();
				if(temp.Length > 0)
					instance = temp[0];	
				else
					instance = null;				
			}
			return instance;
		}
	}

	[Title("Logs")]
	public bool animationDebugLogs;
	public bool combatDebugLogs;
	public bool characterDebugLogs;

	[Title("Raycasts")]
	public bool visionRaycast;
	public Color secondVisionRaycastColor = Color.cyan;
	public bool movementRaycastCheck;
	public Color firstMovementRaycastCheckColor = Color.green;
	public Color secondMovementRaycastCheckColor = Color.red;

	[Title("Gizmos")]
	public bool distanceToFleeGizmos;
	public Color distanceToFleeGizmosColor = Color.red;
	public bool coverDistanceGizmos;
	public Color coverDistanceGizmosColor = Color.blue;
	public bool targetCoverDistanceGizmos;
	public Color targetCoverDistanceGizmosColor = Color.cyan;
	public bool doorSlamGizmos;
	public Color doorSlamGizmosColor = Color.red;
	public bool doorOpeningGizmos;
	public Color doorOpeningGizmosColor = Color.green;

	[Title("Cheats")]
	public bool dialogueAvatarMaterial;
	public bool killMode;
	public bool fastTimeMode;
	public float fastTimeMultiplier = 2f;
}

/*
 * Shared tuning for characters: movement, hotspots, combat, doors and phrases. Instance caches the
 * first loaded CharacterSettings that Resources.FindObjectsOfTypeAll finds. BehaviourTreeBrain
 * reads zLevelOffsetNPC from it. Distance and GetMeetingPhrase are the only logic here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "CharacterSettings", menuName = "Settings/CharacterSettings")]
public class CharacterSettings : ScriptableObject
{
	private static CharacterSettings instance;
	public static CharacterSettings Instance
	{
		get
		{
			// Unity's bool check also treats a destroyed asset as missing, so it triggers a new
			// search. With no loaded asset, instance stays null and every get searches again.
			if(!instance)
			{
				CharacterSettings [] temp  = Resources.FindObjectsOfTypeAll<CharacterSettings >();
				if(temp.Length > 0)
					instance = temp[0];	
				else
					instance = null;				
			}
			return instance;
		}
	}

	[Serializable]
	public class MeetingPhrase
	{
		public SelectableCharacter character;
		public bool satisfied;
		public bool hasMoreThanOtherAlly;
		public string phrase;
	}

	[Title("Movement")]
	public float walkingSpeed;
	public float runningSpeed;
	public float characterStep = 1f;
	public float thinkTime;
	public float brainRunDelay;
	public float zLevelOffsetNPC;
	public Status idleStatus;
	public Status walkingStatus;
	public Status runningStatus;

	[Title("Hotspots")]
	public float hotspotDistanceDifferenceRecast;
	public float hotspotActivationPointDistance;
	public float hotspotActivationShortDistance;
	public float hotspotActivationLongDistance;

	[Title("Combat and cover")]
	public float visionSphereRadius;
	public float defaultNPCCoveringMultiplier = 1f;
	public GameObject weaponSelector;
	public Vector3 healthbarOffset;

	[Title("Doors")]
	public float closeAreaLength;
	public float slamAreaLength;
	public float levelHeightDistance;
	public float doorDefaultRotationAdded = 90f;
	public float doorDefaultOpenRotationTime;
	public float doorDefaultCloseRotationTime;
	public float doorDefaultSlamRotationTime;
	public iTween.EaseType doorDefaultSlamRotationEase;

	[Title("Phrases")]
	public List<TrustPhraseRange> trustPhrases = new List<TrustPhraseRange>();
	public List<TradePhraseRange> tradePhrases = new List<TradePhraseRange>();
	public string noItemsOnTradePhrase;
	public List<MeetingPhrase> meetingPhrases = new List<MeetingPhrase>();

	// Distance in the side view: the depth (z) lanes are left out.
	public static float Distance(Vector3 a, Vector3 b)
	{
		// Example: (0,0,0) and (3,4,7) are 5 apart, and the z difference of 7 adds nothing.
		return new Vector2(a.x - b.x, a.y - b.y).magnitude;
	}

	// What an ally says at the meeting about the split: content or not, and whether it got more than the other ally.
	public string GetMeetingPhrase(SelectableCharacter character, bool satisfied, bool hasMoreThanOtherAlly)
	{
		// Find returns the first matching row, so a later row with the same three keys is never
		// used. Without a match the caller gets an empty string, not null.
		MeetingPhrase found = meetingPhrases.Find(x => x.character == character && x.satisfied == satisfied && x.hasMoreThanOtherAlly == hasMoreThanOtherAlly);
		return found != null ? found.phrase : string.Empty;
	}
}

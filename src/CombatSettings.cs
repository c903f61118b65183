/*
 * Combat tuning asset: stop distances, damage ranges, aiming, cover, mercy and dead characters'
 * hotspot effects. Instance caches the first loaded CombatSettings found, searching again while
 * none exists. GetStopDistance picks a distance by weapon type.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "CombatSettings", menuName = "Settings/CombatSettings")]
public class CombatSettings : ScriptableObject
{
	private static CombatSettings instance;
	public static CombatSettings Instance
	{
		get
		{
			if(!instance)
			{
				CombatSettings [] temp  = Resources.FindObjectsOfTypeAll<CombatSettings >();
				if(temp.Length > 0)
					instance = temp[0];	
				else
					instance = null;				
			}
			return instance;
		}
	}

	[Title("Distances")]
	public float meleeStopDistance = 1f;
	public float firearmStopDistance = 5f;
	public float meleeNotificationDistance;

	[Title("Damage")]
	public List<DamageRange> damageRanges = new List<DamageRange>();
	public float recoilTime;
	public Range fistAnimationAttackDelay;
	[InfoBox("A dead NPC drops its ammo count give or take startingAmmo / ammoDropVariance")]
	public int ammoDropVariance = 1;

	[Title("Aiming")]
	public float aimingSpeed;
	/// <summary>
	/// The default curve is linear from (0,0) to (1,1), so an input in that range comes out
	/// unchanged.
	/// </summary>
	public AnimationCurve aimingAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	[Title("Cover")]
	public float lookForCoverInterval;

	[Title("Mercy")]
	public List<DialogueFragment> mercyFragments = new List<DialogueFragment>();
	public float secondsToBackstab;
	public float secondsToExplorationAttack;
	public float secondsToFlee;
	public float distanceToFlee;

	[Title("Dead characters' hotspot")]
	public Effect examineEffect;
	public Effect lootEffect;

	// How close a character gets to its target before attacking: shooting range with a firearm, otherwise melee.
	public float GetStopDistance(Character character, Weapon weapon)
	{
		// The character argument is not read. A Firearm gets firearmStopDistance (5 by default),
		// and any other weapon, or null, gets meleeStopDistance (1 by default).
		return weapon is Firearm ? firearmStopDistance : meleeStopDistance;
	}
}

/*
 * A character's profile asset: identity and icons, health with knockout and stun time ranges,
 * combat stats and rolls, and behaviour flags; the two time methods turn each range into seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "person", menuName = "Character/Person")]
public class Person : ScriptableObject
{
	[Title("Identity")]
	public LocalizedString localizedName;
	[PreviewField] public Sprite icon;
	[PreviewField] public Sprite actionIcon;
	[PreviewField] public Sprite explorationIcon;
	public Mesh characterMesh;

	[Title("Health")]
	public int maxHealth = 100;
	public bool infiniteHealth;
	public bool innocent;
	public bool hideHealthbar;
	public bool CantBeKnockedOut;
	public bool CantBeStunned;
	[InfoBox("Seconds; x = y gives a fixed time")]
	public Range knockoutTime;
	public Range stunTime;

	[Title("Combat")]
	public CombatStats combatStats;
	public int minRoll = 0;
	public int maxRoll = 100;
	public int fistDamage;
	public AnimationCurve damageRangeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	/// <summary>
	/// Kept to 0–100 by the Inspector slider only.
	/// </summary>
	[UnityEngine.Range(0, 100)] public float missPercentage;
	public float coveringPercentage = 1f;
	public int maxCombo;
	public float attackPause;

	[Title("Behaviour")]
	public bool willAttackFirst;
	public bool willBackstab;
	public bool willExplorationAttack;
	public bool willFlee;
	[InfoBox("Health percentage at which the person asks for mercy; 0 = never")]
	public int willAskForMercy;
	public List<DialogueFragment> mercyFragments;

	/// <summary>
	/// Each call draws anew from knockoutTime: a range of (2, 5) can give 2, 5 or anything between.
	/// </summary>
	public float FixedKnockoutTime()
	{
		return knockoutTime.Random();
	}

	public float FixedStunTime()
	{
		return stunTime.Random();
	}
}

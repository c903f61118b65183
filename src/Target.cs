/*
 * Tracks what one character knows about an opponent: its last seen position, whether it is in
 * sight, and an aiming timer that drives aimingModifier. AddToOrUpdate adds or refreshes an entry
 * in a character's targets list and may switch a non-player character into action mode. Memorize
 * records losing sight and clears the aim. The implicit operator lets a Target be used wherever a
 * Character is expected.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Target
{
	public float aimingTimePassed = 0f;
	public float aimingModifier = 0f;
	public int timeModifier = 1;
	public float hitChance = 0f;
	
	public Character character;
	public Vector3 lastSeenPosition;
	public bool inSight = true;
	public bool canBeCountered = false;
	public static void ResetAimingTime(List<Target> targets)
	{
		foreach(var target in targets)
		{
			target.aimingTimePassed = 0f;
		}
	}

	public static void AddToOrUpdate(Character character, Character target, bool inSight = true)
	{
		if(Character.allCharacters.Contains(target))
		{
			// Characters with a Player brain keep their mode; only other brains are switched here.
			if (character.CurrentMode != Mode.Action && character.brain.GetType() != typeof(Player))
			{
				// This reads as (!willAttackFirst && wasAttacked) || willAttackFirst: a character
				// that attacks first switches at once, and any other switches only after being
				// attacked.
				if(!character.Person.willAttackFirst && character.wasAttacked|| character.Person.willAttackFirst)
					character.CurrentMode = Mode.Action;
			}
			if(character.targets.Exists(x => x.character == target))
			{
				Target existing = character.targets.Find(x => x.character == target);
				// steeringTarget is the navigation agent's next path corner, and it is stored as
				// the remembered position.
				existing.lastSeenPosition = target.agent.steeringTarget;
				existing.inSight = inSight;
			}else
			{
				Target added = target;
				added.inSight = inSight;
				character.targets.Add(added);
			}
		}
	}

	public static void RemoveFrom(List<Target> targets, Character characterToRemove)
	{
		if(targets.Exists(x => x.character == characterToRemove))
		{
			targets.Remove(targets.Find(x => x.character == characterToRemove));
		}
	}

	//updateLastSeenPosition -> specify if setting inSight false to not set lastSeenPosition
	public void Memorize(bool updateLastSeenPosition = true)
	{
		if(updateLastSeenPosition)
			this.lastSeenPosition = character.agent.steeringTarget;
		this.aimingTimePassed = 0f;
		this.hitChance = 0f;
		this.inSight = false;
	}

	public static implicit operator Character(Target target)
	{
		return target.character;
	}

	public void UpdateAimingTime()
	{
		// The boost is either a percentage of aimingSpeed or a flat amount. With aimingSpeed 2 and
		// a percentage combatModifier of 25, the boost is 0.5 and the timer moves at 1.5 per
		// second.
		float aimingBoost = character.status.percentageValue ? CombatSettings.Instance.aimingSpeed * (character.status.combatModifier/100f) : character.status.combatModifier;

		aimingTimePassed += Time.deltaTime * (CombatSettings.Instance.aimingSpeed - aimingBoost) * timeModifier;

		// timeModifier flips at each end, so aimingTimePassed swings back and forth between 0 and
		// 1 instead of stopping. The animation curve then maps that position to aimingModifier.
		if (aimingTimePassed >= 1f)
		{
			aimingTimePassed = 1f;
			timeModifier = -1;
		}
		else if (aimingTimePassed <= 0f)
		{
			aimingTimePassed = 0f;
			timeModifier = 1;
		}

		aimingModifier = CombatSettings.Instance.aimingAnimationCurve.Evaluate(aimingTimePassed);
	}
}

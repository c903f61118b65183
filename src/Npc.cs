/*
 * Provides the basic NPC brain. Think first aims through the base class, then, once the character
 * engages, calls one of three overridable reactions depending on whether the target is in sight
 * and whether an ally blocks the way. Characters asking for mercy go to HandleMercy instead, and
 * Initialize sets the NPC depth offset.
 */
using Welvetix.Scripts.Runtime.Frameworks.ConditionalExpression;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[CreateAssetMenu(fileName = "npc", menuName = "Brain/NPC/Basic")]
public class Npc : Brain
{
    public override void Initialize(Character character)
    {
        base.Initialize(character);
        this.zOffset = CharacterSettings.Instance.zLevelOffsetNPC;
    }

    public override void Think(Character character)
    {
        base.Think(character);

        // Engages when attacked or when the person attacks first, in Action mode, with at least
        // one target and no mercy request. A stored hotspot takes priority over reacting to the
        // target.
        if (
        	((character.wasAttacked && !character.Person.willAttackFirst) || character.Person.willAttackFirst)
        	&& (!character.IsAskingForMercy && character.CurrentMode == Mode.Action && character.targets.Count > 0)
        )
        {
            Target target = character.PickTarget() ?? character.targets[0];          
            if (character.storedHotspot != null)
            {
                character.TryToActivate(forceMove: true);
            }
            else if (target.inSight)
            {
                character.SetRotation(target.character.transform.position);
                if (character.blockingCharacter != null)
                    this.TargetBlocked(character, target);
                else  
                    this.TargetSeen(character, target);
            }
            else
                this.TargetNotInSight(character, target);
        }
        else if (character.IsAskingForMercy)
            this.HandleMercy(character);

    }  

    protected virtual void TargetNotInSight (Character character, Target target)
    {
        bool isFree = true;
        Vector3 lastSeenPosition = target.lastSeenPosition;
        // Aims one characterStep short of the last seen position, on this character's side: a
        // character at x 2, a last seen x of 8 and a step of 1 give 7.
        lastSeenPosition.x += character.transform.position.x < lastSeenPosition.x ? -CharacterSettings.Instance.characterStep : CharacterSettings.Instance.characterStep;
        GridElement element = new GridElement { x = lastSeenPosition.x, y = lastSeenPosition.y };
        // Here occupancy compares exact coordinates, not rounded ones. A cell held by another
        // character blocks the move.
        if (Character.occupiedPositions.ContainsValue(element))
        {
            foreach (KeyValuePair<int, GridElement> kvp in Character.occupiedPositions)
            {
                if (kvp.Value == element && kvp.Key != character.GetHashCode())
                    isFree = false;
            }
        }

        if (isFree && character.CanMoveTo(lastSeenPosition, out NavMeshHit next, 0f, false))
        {
            if (next.position.x != character.agent.destination.x) // Stop trigger
                character.Move(next.position, CharacterSettings.Instance.runningSpeed);
        }
    }

    protected virtual void TargetBlocked (Character character, Target target)
    {
        // Closest target position of whoever is blocking
        Vector3 closestPosition = character.blockingCharacter.transform.position;
        // Aims one unit from the blocker on this character's side and moves only while still
        // beyond stop distance of the target.
        closestPosition.x += (closestPosition.x > character.transform.position.x) ? -1f : 1f;
        // Move
        if (CharacterSettings.Distance(character.transform.position, target.character.transform.position) > CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon))
            character.Move(closestPosition, CharacterSettings.Instance.runningSpeed);
    }

    /// <summary>
    /// Attacks when able and within the weapon's stop distance. Otherwise it approaches if it has
    /// no cover and a NavMesh point toward the target exists, and halts in every other case.
    /// </summary>
    protected virtual void TargetSeen (Character character, Target target)
    {
        if (character.canAttack && CharacterSettings.Distance(character.transform.position, target.character.transform.position) <= CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon))
        {
            Attack(character, target);
        }
        else
        {
            if (character.cover == null && CharacterSettings.Distance(character.transform.position, target.character.transform.position) > CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon) && character.CanMoveTo(target.character.transform.position, out NavMeshHit next, 0f, false))
                character.Move(next.position, CharacterSettings.Instance.runningSpeed);
            else
                character.Halt();
        }
    }
}

/*
 * Implements an aggressive brain that reacts to an ally blocking its target in one of two ways: it
 * picks a spot past the target and runs there, or it steps up beside the blocker.
 * movementPositions holds each character's pending destination. teammates maps a blocking
 * Kamikaze's hash code to the hash code of the character it blocked. Think drives the character to
 * its destination and clears both entries on arrival, and only when no destination is pending does
 * it fall back to normal NPC thinking. Targeting repeats the base sight-line walk without
 * direction checks and uses teammates to skip blockers.
 */
using System.Collections.Generic;

using UnityEngine;

// Kamikaze is an aggressive npc that prioritizes getting in combat
// and manipulating the target.
[CreateAssetMenu(fileName = "kamikaze", menuName = "Brain/NPC/Kamikaze")]
public class Kamikaze : Npc 
{
    /// <summary>
    /// Destinations keyed by each character's GameObject hash code. Characters that share this
    /// brain asset share this dictionary.
    /// </summary>
    Dictionary<int, Vector3> movementPositions;

    /// <summary>
    /// Keyed by the blocker's hash code, with the blocked character's hash code as the value.
    /// Targeting uses it so the blocker does not in turn record that character as its own blocker.
    /// </summary>
    Dictionary<int, int> teammates;

    /// <summary>
    /// Creates each dictionary only once, so later calls keep existing entries.
    /// </summary>
    public override void Initialize(Character character)
    {
        base.Initialize(character);
        if (movementPositions == null)
        {
            movementPositions = new Dictionary<int, Vector3>();
        }
        if (teammates == null)
        {
            teammates = new Dictionary<int, int>();
        }
    }

    /// <summary>
    /// Does nothing while a destination is pending. Characters holding a firearm use the basic
    /// step-beside-blocker move instead.
    /// </summary>
    protected override void TargetBlocked (Character character, Target target)
    {
        // Does it have a destination position?
        if (!movementPositions.TryGetValue(character.gameObject.GetHashCode(), out Vector3 value))
        {
            if (!(character.HeldWeapon is Firearm))
            {
                // Checks if a character is blocking the line between itself and the target
                Debug.DrawRay(target.character.transform.position + Vector3.up * 1f, target.character.transform.position - character.transform.position, Color.cyan);
                // The ray starts at the target and points away from this character, testing for
                // anything within stop distance behind the target. If nothing is there, the
                // destination is stop distance beyond the target: a character at x 10, a target at
                // 4 and a stop distance of 1.5 give x 2.5.
                if (!Physics.Raycast(target.character.transform.position + Vector3.up * 1f, target.character.transform.position - character.transform.position, out RaycastHit raycast, CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon)))
                {
                    // If the target is going to interrupt movement of target
                    if (character.blockingCharacter.brain is Kamikaze && !teammates.ContainsKey(character.blockingCharacter.GetHashCode()))
                    {
                        // Records the pairing only for a Kamikaze blocker that has no pairing yet.
                        teammates.Add(character.blockingCharacter.GetHashCode(), character.GetHashCode());
                    }
                    // Add movement to what was blocking
                    movementPositions.Add(character.gameObject.GetHashCode(), (target.character.transform.position.x < character.transform.position.x) ? target.character.transform.position - Vector3.right * CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon) : target.character.transform.position + Vector3.right * CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon));
                    
                }
                else
                {
                    // Closest target position of whoever is blocking
                    Vector3 closestPosition = character.blockingCharacter.transform.position;
                    // Stands 1.2 units from the blocker on this character's side: a blocker at x 6
                    // and a character at 10 give 7.2. It moves only while still beyond stop
                    // distance of the target.
                    closestPosition.x += (closestPosition.x > character.transform.position.x) ? -1.2f : 1.2f;
                    // Move
                    if (CharacterSettings.Distance(character.transform.position, target.character.transform.position) > CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon))
                        character.Move(closestPosition, CharacterSettings.Instance.runningSpeed);
                }
            }
            else
                base.TargetBlocked(character, target);
        }
    }

    public override void Think(Character character)
    {
        // The kamikaze hasn't reached its end position
        if (character.CurrentHealth > 0 && movementPositions.TryGetValue(character.gameObject.GetHashCode(), out Vector3 value))
        {
            // Is it near the end position?
            if (Vector3.Distance(value, character.transform.position) < 0.3f)
            {
                // Arrival within 0.3 units makes the character face its picked or first target and
                // drops its destination. It also removes the one teammates entry naming it, and
                // the break ends the loop right after the dictionary changes.
                character.SetRotation(character.PickTarget() != null ? character.PickTarget().character.transform.position : character.targets[0].character.transform.position);
                movementPositions.Remove(character.gameObject.GetHashCode());
                foreach (KeyValuePair<int, int> kvp in teammates)
                {
                    if (kvp.Value == character.GetHashCode())
                    {
                        teammates.Remove(kvp.Key);
                        break;
                    }
                }
            }
            else
            {
                // Calls Move only when the agent's destination differs, so the same point is not
                // sent again every frame.
                if (character.agent.destination != value)
                    character.Move(value, CharacterSettings.Instance.runningSpeed);
            }
        }
        else
            base.Think(character);         
    }

    /// <summary>
    /// Unlike the base version, it accepts colliders in any direction and mode, shows no hotspots
    /// and skips innocent persons for every brain.
    /// </summary>
    public override void Targeting (Character character, Collider seenCollider)
    {
        if (seenCollider.CompareTag("Character"))
        {
            if (!seenCollider.isTrigger)
            {
                Character seenCharacter = seenCollider.GetComponent<Character>();
                if (seenCharacter != null)
                {
                    if (Character.allCharacters.Contains(seenCharacter))
                    {
                        // A null result makes an existing target entry Memorize(true), where the
                        // base class passes false.
                        Character characterSeenInSightLines = character.LookForCharacter(seenCharacter); 
                        if (characterSeenInSightLines != null)
                        {
                            if (characterSeenInSightLines == seenCharacter)
                            {
                                if (seenCharacter.faction != character.faction)
                                {
                                    character.blockingCharacter = null;
                                }
                            }
                            else
                            {
                                int tries = 5;
                                while(tries > 0 && characterSeenInSightLines != null && characterSeenInSightLines != seenCharacter)
                                {
                                    if (seenCharacter.faction != character.faction &&
                                        characterSeenInSightLines.faction == character.faction &&
                                        character.blockingCharacter == null
                                    )
                                    {
                                        // Skips the character whose hash code is stored under this
                                        // character's, the one it blocked earlier.
                                        if (!teammates.ContainsKey(character.GetHashCode()) || (teammates.ContainsKey(character.GetHashCode()) && teammates[character.GetHashCode()] != characterSeenInSightLines.GetHashCode()))
                                            character.blockingCharacter = characterSeenInSightLines;
                                    }
                                    characterSeenInSightLines = characterSeenInSightLines.LookForCharacter(seenCharacter);
                                    tries--;
                                }
                            }
                            if (characterSeenInSightLines != null && characterSeenInSightLines == seenCharacter && seenCharacter.faction != character.faction && !seenCharacter.person.innocent)
                                Target.AddToOrUpdate(character, seenCharacter, true);
                            
                        }
                        else if (character.targets.Exists(x => x.character == seenCharacter))
                            character.targets.Find(x => x.character == seenCharacter).Memorize(true);
                    }
                }
            }
        }
    }
}

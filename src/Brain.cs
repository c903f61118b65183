/*
 * Holds the shared decision logic for characters in a ScriptableObject, and every method acts on
 * the Character it is given. Targeting checks a collider the character has seen, walks sight lines
 * to find a blocking ally and registers visible enemies through Target.AddToOrUpdate.
 * LostTargeting marks a target that has left sight and asks for cover. Think aims only while the
 * character is alive and in Action mode. Aim moves each visible target's hit chance toward a value
 * built from skill, status modifier and cover, and subclasses override the virtual hooks to choose
 * movement, attacks, mercy and cover.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Sirenix.OdinInspector;

public abstract class Brain : ScriptableObject
{
    public Range combatChance;
    /// <summary>
    /// These Odin attributes show the value in the inspector only in play mode, and read-only;
    /// Npc.Initialize fills it from CharacterSettings.
    /// </summary>
    [HideInEditorMode, ShowInInspector, ReadOnly]

    public float zOffset;

    public bool canAgentMove = true;

    /// <summary>
    /// Dead characters and characters that are not in Action mode leave their hit chances
    /// unchanged.
    /// </summary>
    public virtual void Think(Character character) 
    {
        if (character.CurrentHealth > 0 && character.CurrentMode == Mode.Action)
        {
            this.Aim(character);
        }
    }

    public virtual void Initialize(Character character) {}

    /// <summary>
    /// In Exploration mode only colliders on the side the character faces pass: a character at x 5
    /// facing Left accepts a collider at x 3. In Action mode colliders on either side pass.
    /// </summary>
    public virtual void Targeting (Character character, Collider seenCollider)
    {
        if ((character.CurrentMode == Mode.Action)  ||
            (character.CurrentMode == Mode.Exploration && character.CurrentDirection == Direction.Left && seenCollider.transform.position.x < character.transform.position.x) ||
            (character.CurrentMode == Mode.Exploration && character.CurrentDirection == Direction.Right && seenCollider.transform.position.x > character.transform.position.x)
        )
        {
            // Only solid, non-trigger colliders tagged Character that belong to a character in
            // Character.allCharacters go further.
            if (seenCollider.CompareTag("Character"))
            {
                if (!seenCollider.isTrigger)
                {
                    Character seenCharacter = seenCollider.GetComponent<Character>();
                    if (seenCharacter != null)
                    {
                        if (Character.allCharacters.Contains(seenCharacter))
                        {
                            // A result equal to the seen character counts as direct sight, and any
                            // other character is walked below as something in the way. A null
                            // result makes an existing target entry Memorize(false).
                            Character characterSeenInSightLines = character.LookForCharacter(seenCharacter); 
                            if (characterSeenInSightLines != null)
                            {
                                if (characterSeenInSightLines == seenCharacter)
                                {
                                    if (seenCharacter.faction != character.faction)
                                    {
                                        character.blockingCharacter = null;
                                    }
                                    // Only a Player brain shows hotspots. The early return for
                                    // showInEnemyOnly effects on allies skips nothing they could
                                    // reach, because the final registration needs a different
                                    // faction. Attack effects show only when the character can
                                    // attack.
                                    if (character.brain.GetType() == typeof(Player) && seenCharacter.hisHotspot && seenCharacter.hisHotspot.GetCurrentEffect(character.CurrentMode) != null)
                                    {
                                        if (seenCharacter.hisHotspot.GetCurrentEffect(character.CurrentMode).showInEnemyOnly && seenCharacter.faction == character.faction)
                                            return;
                                        seenCharacter.hisHotspot.ShowHotspot(
                                            seenCharacter.hisHotspot.GetCurrentEffect(character.CurrentMode) is Attack ?
                                                character.canAttack :
                                                true
                                            );
                                    }
                                }
                                else
                                {
                                    // Follows the chain of LookForCharacter results for at most
                                    // five hops, so a chain that cycles or never reaches the seen
                                    // character still ends.
                                    int tries = 5;
                                    while(tries > 0 && characterSeenInSightLines != null && characterSeenInSightLines != seenCharacter)
                                    {
                                        // Only the first ally found on the way to an enemy becomes
                                        // the blocker, because blockingCharacter must still be
                                        // null.
                                        if (seenCharacter.faction != character.faction &&
                                            characterSeenInSightLines.faction == character.faction &&
                                            character.blockingCharacter == null
                                        )
                                        {
                                            // Skips the ally whose hash code
                                            // SurroundTarget.teammates stores under this
                                            // character's hash code.
                                            if(SurroundTarget.teammates == null || !SurroundTarget.teammates.ContainsKey(character.GetHashCode()) || (SurroundTarget.teammates.ContainsKey(character.GetHashCode()) && SurroundTarget.teammates[character.GetHashCode()] != characterSeenInSightLines.GetHashCode()))
                                                character.blockingCharacter = characterSeenInSightLines;
                                        }
                                        characterSeenInSightLines = characterSeenInSightLines.LookForCharacter(seenCharacter);
                                        tries--;
                                    }
                                }
                                // Registers the seen character only when the chain ended on it and
                                // it is an enemy. Player brains also register innocent persons;
                                // other brains do not.
                                if (characterSeenInSightLines != null && characterSeenInSightLines == seenCharacter && seenCharacter.faction != character.faction)
                                {
                                    if (this.GetType() == typeof(Player) || !seenCharacter.person.innocent)
                                        Target.AddToOrUpdate(character, seenCharacter, true);
                                }
                                
                            }
                            else if (character.targets.Exists(x => x.character == seenCharacter))
                                character.targets.Find(x => x.character == seenCharacter).Memorize(false);
                        }
                    }
                }
            }  
        }  
    }

    public static void LostTargeting (Character character, Collider lostCollider)
    {
        if (lostCollider.CompareTag("Character"))
        {
            if (!lostCollider.isTrigger)
            {
                Character lostCharacter = lostCollider.GetComponent<Character>();
                Target lostTarget = character.targets.Find(x => x.character == lostCharacter);
                if (lostCharacter != null && lostTarget != null && character.CurrentMode == Mode.Action)
                {
                    // Runs only in Action mode for a character already in the targets list. Every
                    // brain except a Coward is then asked to pick cover against the lost target.
                    lostTarget.Memorize(true);
                    if (!(character.brain is Coward))
                        character.brain.PickCover(character, lostTarget);
                }
            }
        }  
    }

    /// <summary>
    /// Refreshes hitChance for each target that is in sight, cannot be countered and is not the
    /// character being attacked. For a Player brain it then shows that chance on the target's
    /// Attack hotspot.
    /// </summary>
    public void Aim (Character character)
    {
        foreach (Target target in character.targets)
        {
            if (target.inSight && !target.canBeCountered && character.attackedCharacter != target.character)
            {
                int characterStat = character.Person.combatStats.GetStat(character.HeldWeapon);
                // Cover counts only against firearms; any other weapon sees zero cover.
                float coverAmount = target.character.cover && character.HeldWeapon is Firearm ? target.character.cover.coverAmount : 0;
                
                // Cover is ignored when the target's stored hotspot lies on the attacker's side of
                // its parent. For example, a target to the right whose hotspot is left of the
                // parent is exposed. Only the first matching hotspot is checked.
                if(Hotspot.storedHotspots.ContainsValue(target.character) &&  target.character.cover != null)
                {
                    Direction targetDir = target.character.transform.position.x - character.transform.position.x > 0 ? Direction.Right : Direction.Left;
                    foreach(KeyValuePair<Hotspot, Character> hotspot in Hotspot.storedHotspots)
                    {
                        if(hotspot.Value == target.character)
                        {
                            if( (targetDir == Direction.Right && hotspot.Key.transform.position.x < hotspot.Key.transform.parent.position.x)
                                    ||  (targetDir == Direction.Left && hotspot.Key.transform.position.x > hotspot.Key.transform.parent.position.x)
                            )
                            {
                                coverAmount = 0;
                            }
                            break;
                        }
                    }
                }
                
                // With percentageValue set, the modifier scales the stat: stat 60 with modifier 10
                // gives 6. Otherwise the modifier is added as a flat amount.
                float charStatManipulation = character.status.percentageValue ? characterStat * (character.status.combatModifier / 100) : character.status.combatModifier;
                target.UpdateAimingTime();
                // aimingModifier, clamped to 0..1 by Mathf.Lerp, moves the goal from stat plus
                // modifier toward 100 minus cover, and hitChance closes half the gap each call.
                // Example: stat 60, cover 20 and modifier 0.5 give a goal of 70, so a hitChance of
                // 40 becomes 55.
                target.hitChance = Mathf.Lerp(target.hitChance, Mathf.Lerp((characterStat + charStatManipulation), 100 - coverAmount, target.aimingModifier), 0.5f);
            }
            
            // Runs for every target, in sight or not. A hit chance of 95 or more shows as full,
            // and 55 shows as 0.55.
            if(GetType() == typeof(Player) && target.character.hisHotspot && target.character.hisHotspot.GetCurrentEffect(character.CurrentMode) is Attack)
            {
                if (target.hitChance >= 95)
                {
                    target.character.hisHotspot.SetLoading(1);
                }
                else
                {
                    target.character.hisHotspot.SetLoading(target.hitChance * 0.01f);
                }
            }
        }
    }

    public virtual void Counterattack (Character character, Target target)
    {
        if (character.canAttack)
        {
            // willAskForMercy is a percentage of maxHealth: 30 with maxHealth 200 needs at least
            // 60 health to counterattack. A value of 0 disables the check.
            if(character.Person.willAskForMercy == 0 || ((character.Person.willAskForMercy * character.Person.maxHealth) / 100) <= character.CurrentHealth)
            {
                character.Attack(target, false, -1, 100);
            }
        }
    }

    public virtual void Attack (Character character, Target target)
    {
        character.Halt();
        character.Attack(target);
        // After every maxCombo-th attack the pause start is recorded: maxCombo 3 with attackCount
        // 2 gives 3 % 3 == 0. A maxCombo of 0 skips the check, which avoids a modulo by zero.
        if (character.person.maxCombo != 0 && (character.attackCount + 1) % character.person.maxCombo == 0)
        {
            // attackCount + 1 -> targets count as not in sight after countering
            character.startAttackPauseTime = Time.time;
        }
    }

    public virtual void HandleMercy (Character character)
    {
        // Readiness to backstab or to attack during exploration is checked before fleeing, so it
        // wins when both are ready. It ends the mercy request and resets all three timers.
        if ((character.Person.willBackstab && character.timeForBackstab >= CombatSettings.Instance.secondsToBackstab)
            || (character.Person.willExplorationAttack && character.timeForExplorationAttack >= CombatSettings.Instance.secondsToExplorationAttack))
        {
            character.IsAskingForMercy = false;
            character.timeForBackstab = 0f;
            character.timeForExplorationAttack = 0f;
            character.timeForFlee = 0f;
        }
        else if (character.Person.willFlee && character.timeForFlee >= CombatSettings.Instance.secondsToFlee)
            Destroy(character.gameObject);
        else if (character.targets.Count > 0)
        {
            // Each timer grows only while its condition holds and drops to zero as soon as it
            // fails, so it measures an unbroken stretch: far from the first target, unseen by it,
            // or with it exploring.
            if (CharacterSettings.Distance(character.transform.position, character.targets[0].character.transform.position) > CombatSettings.Instance.distanceToFlee)
                character.timeForFlee += Time.deltaTime;
            else
                character.timeForFlee = 0f;
            // If the first target's list has no entry for this character, that counts as not in
            // sight.
            if (character.targets[0].character.targets.Find(x => (Character)x == character)?.inSight != true)
                character.timeForBackstab += Time.deltaTime;
            else
                character.timeForBackstab = 0f;
            if (character.targets[0].character.CurrentMode == Mode.Exploration)
                character.timeForExplorationAttack += Time.deltaTime;
            else
                character.timeForExplorationAttack = 0f;
        }
    }

    public virtual void PickCover (Character character, Character target) 
    {
    }

    /// <summary>
    /// An empty corner array, as for a path that cannot be found, gives false. Otherwise the path's
    /// last corner must end within the cover effect's activationDistance of the hotspot.
    /// </summary>
    public static bool IsCoverReachable (Character character, Hotspot cover)
    {
        NavMeshPath path = new NavMeshPath();
        character.agent.CalculatePath(cover.transform.position, path);

        return path.corners.Length > 0 && Vector3.Distance(path.corners[path.corners.Length - 1], cover.transform.position) < cover.GetCurrentEffect(character.CurrentMode).activationDistance;
    }

    public virtual void DrawGizmos (Character character)
    {
        if (DebugSettings.Instance.distanceToFleeGizmos)
        {
            Gizmos.color = DebugSettings.Instance.distanceToFleeGizmosColor;
            Gizmos.DrawWireSphere(character.transform.position, CombatSettings.Instance.distanceToFlee);
        }
    }
}

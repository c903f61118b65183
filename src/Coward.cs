/*
 * Implements a brain that looks for cover once it sees its target and never chases a target that
 * is out of sight. TargetSeen starts the character's cover search, then attacks or approaches as a
 * basic NPC does. PickCover scans the generated covers and stores the chosen hotspot on the
 * character. The gizmos draw the two distances that bound that search.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

// Coward is a npc that searches for cover when seen
// by the target.
[CreateAssetMenu(fileName = "coward", menuName = "Brain/NPC/Coward")]
public class Coward : Npc 
{
    public float coverDistance;
    public float targetCoverDistance;

    protected override void TargetSeen (Character character, Target target)
    {
        character.StartSearchForCover();
        base.TargetSeen(character, target);
    }

    /// <summary>
    /// Searches only when the target is closer than targetCoverDistance or the character has no
    /// cover, and only while no hotspot is stored.
    /// </summary>
    public override void PickCover (Character character, Character target)
    {
        if (Vector3.Distance(character.transform.position, target.transform.position) < targetCoverDistance || character.cover == null)
        {
            if (character.storedHotspot == null)
            {
                if (CoverGenerator.allCovers != null)
                {
                    Direction useDirection = target.transform.position.x - character.transform.position.x > 0 ? Direction.Right : Direction.Left;
                    Hotspot cover = null;
                    foreach (Hotspot potentialCover in CoverGenerator.allCovers)
                    {
                        bool valid = true;
                        // Occupancy is compared on a grid cell made from rounded x and floored y,
                        // so a cover at (3.6, 2.9) maps to (4, 2). A cell held by another
                        // character rules the cover out.
                        GridElement element = new GridElement { x = Mathf.Round(potentialCover.transform.position.x), y = Mathf.Floor(potentialCover.transform.position.y) };
                        foreach (KeyValuePair<int, GridElement> kvp in Character.occupiedPositions)
                        {
                            if (kvp.Value == element && kvp.Key != character.GetHashCode())
                            {
                                valid = false;
                                break;
                            }
                        }
                        // A candidate must be on the same floor, under one unit apart in height,
                        // and be unclaimed or claimed by this character.
                        if (Mathf.Abs(potentialCover.transform.position.y - character.transform.position.y) < 1f && valid)
                        {
                            if ((Hotspot.storedHotspots.ContainsKey(potentialCover) && Hotspot.storedHotspots[potentialCover] == character) || !Hotspot.storedHotspots.ContainsKey(potentialCover))
                            {
                                // Within stop distance of the target and within coverDistance of
                                // the character, yet no nearer than targetCoverDistance to the
                                // target, and reachable on the NavMesh.
                                if (Vector3.Distance(potentialCover.transform.position, target.transform.position) <= CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon) && Vector3.Distance(potentialCover.transform.position, character.transform.position) <= coverDistance && Vector3.Distance(potentialCover.transform.position, target.transform.position) >= targetCoverDistance && IsCoverReachable(character, potentialCover))
                                {
                                    // The hotspot must be on the character's side of the target
                                    // and on the far side of its parent from the target. With the
                                    // target to the right, both x comparisons must be smaller.
                                    if ((useDirection == Direction.Right && potentialCover.transform.position.x < target.transform.position.x && potentialCover.transform.position.x < potentialCover.transform.parent.position.x) || (useDirection == Direction.Left && potentialCover.transform.position.x > target.transform.position.x && potentialCover.transform.position.x > potentialCover.transform.parent.position.x))
                                    {
                                        // A ray from 1.5 units above the hotspot, ignoring the
                                        // character's own faction layer and triggers, must hit the
                                        // target itself.
                                        if (Physics.Raycast(potentialCover.transform.position + Vector3.up * 1.5f, target.transform.position - potentialCover.transform.position, out RaycastHit hit, Mathf.Infinity, ~LayerMask.GetMask(character.faction.name), QueryTriggerInteraction.Ignore) && hit.transform.gameObject == target.gameObject)
                                        {
                                            if (cover == null)
                                                cover = potentialCover;
                                            else
                                            {
                                                // Among valid covers, the one farthest from the
                                                // target wins.
                                                if (Vector3.Distance(potentialCover.transform.position, target.transform.position) > Vector3.Distance(cover.transform.position, target.transform.position))
                                                    cover = potentialCover;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                    if (cover != null)
                    {
                        // A hotspot already stored for anyone, this character included, is not
                        // assigned again.
                        if (!Hotspot.storedHotspots.ContainsKey(cover))
                            character.storedHotspot = cover;
                    }
                }
            }
        }
    }

    // Cowards don't actually get in combat, they remain away from enemies.
    protected override void TargetNotInSight (Character character, Target target)
    {
    }

    /// <summary>
    /// Adds the cover search radius around the character and the targetCoverDistance radius around
    /// both the player and the character.
    /// </summary>
    public override void DrawGizmos(Character character)
    {
        base.DrawGizmos(character);
        
        if (DebugSettings.Instance.coverDistanceGizmos)
        {
            // Cover search distance
            Gizmos.color = DebugSettings.Instance.coverDistanceGizmosColor;
            Gizmos.DrawWireSphere(character.transform.position, coverDistance);

        }

        if (DebugSettings.Instance.targetCoverDistanceGizmos && Character.GetPlayer() != null)
        {
            Gizmos.color = DebugSettings.Instance.targetCoverDistanceGizmosColor;
            Gizmos.DrawWireSphere(Character.GetPlayer().transform.position, targetCoverDistance);
            Gizmos.DrawWireSphere(character.transform.position, targetCoverDistance);
        }
    }
}

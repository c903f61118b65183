/*
 * Action leaf that scans every generated cover hotspot and chooses one from which the character
 * can fight its current target. A hotspot qualifies only if no other character occupies its grid
 * cell and it is on the character's floor. It must not be reserved by anyone else. It must lie
 * within the stop distance of the target and within coverDistance of the character, and pass the
 * Coward distance rule. It must also be reachable, sit on the facing side, and have a raycast from
 * above it that hits the target. Soldier keeps the qualifier nearest the character; Coward keeps
 * the one farthest from the target.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PickClosestCover", menuName = "BehaviourTree/LeafNodes/Actions/PickClosestCover")]
public class PickCover : ActionLeafNode
{
    /// <summary>
    /// Maximum distance from the character to a candidate hotspot; with the default of 0, only a
    /// hotspot at the character's own position qualifies.
    /// </summary>
    public float coverDistance = 0;
    public float targetCoverDistance = 0;
    public enum CoverPickingType { Soldier, Coward }
    public CoverPickingType type = CoverPickingType.Soldier;

    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        // Right means the target lies at a greater x than the character; the side test below
        // depends on it.
        Direction direction = character.currentTarget.character.transform.position.x - character.transform.position.x > 0 ? Direction.Right : Direction.Left;
        Hotspot finalHotspot = null;

        if(CoverGenerator.allCovers != null)
        {
            foreach (Hotspot hotspot in CoverGenerator.allCovers)
            {
                bool canTake = true;
                // Snaps the hotspot to the occupancy grid, rounding x by characterStep and
                // flooring y, so it can be compared with occupiedPositions entries.
                GridElement gridElement = new GridElement() { x = hotspot.transform.position.x.RoundToPoint(CharacterSettings.Instance.characterStep), y = Mathf.Floor(hotspot.transform.position.y) };
                foreach (KeyValuePair<int, GridElement> occupiedPosition in Character.occupiedPositions)
                {
                    if (occupiedPosition.Value == gridElement && occupiedPosition.Key != character.GetHashCode())
                    {
                        canTake = false;
                        break;
                    }
                }

                if (Mathf.Abs(hotspot.transform.position.y - character.transform.position.y) < 1f && canTake)
                {
                    if (Hotspot.storedHotspots.ContainsKey(hotspot) && Hotspot.storedHotspots[hotspot] == character || !Hotspot.storedHotspots.ContainsKey(hotspot))
                    {
                        if (Vector3.Distance(hotspot.transform.position, character.currentTarget.character.transform.position) <= CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon) && Vector3.Distance(hotspot.transform.position, character.transform.position) <= coverDistance)
                        {
                            if (type != CoverPickingType.Coward || (type == CoverPickingType.Coward && Vector3.Distance(hotspot.transform.position, character.currentTarget.character.transform.position) >= targetCoverDistance))
                            {
                                if (Brain.IsCoverReachable(character, hotspot))
                                {
                                    if ((direction == Direction.Right && (hotspot.transform.position.x <= character.currentTarget.character.transform.position.x && hotspot.transform.position.x <= hotspot.transform.parent.position.x))
                                    || (direction == Direction.Left && (hotspot.transform.position.x >= character.currentTarget.character.transform.position.x && hotspot.transform.position.x >= hotspot.transform.parent.position.x)))
                                    {
                                        // The ray starts 1.5 units above the hotspot and ignores
                                        // both the character's own faction layer and trigger
                                        // colliders.
                                        if (Physics.Raycast(hotspot.transform.position + Vector3.up * 1.5f, (character.currentTarget.character.transform.position - hotspot.transform.position), out RaycastHit hit, float.PositiveInfinity, ~LayerMask.GetMask(character.faction.name), QueryTriggerInteraction.Ignore))
                                        {
                                            // The first candidate is always kept; a later one
                                            // replaces it only if it is closer to the character
                                            // (Soldier) or farther from the target (Coward).
                                            if (hit.transform.gameObject == character.currentTarget.character.gameObject && (finalHotspot == null || (type == CoverPickingType.Soldier && Vector3.Distance(hotspot.transform.position, character.transform.position) < Vector3.Distance(finalHotspot.transform.position, character.transform.position)) ||
                                                (type == CoverPickingType.Coward && Vector3.Distance(hotspot.transform.position, character.currentTarget.character.transform.position) > Vector3.Distance(finalHotspot.transform.position, character.currentTarget.character.transform.position))))
                                                finalHotspot = hotspot;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Only an unreserved winner is stored on the character, followed by TryToActivate, and
            // only this path returns Success.
            if (finalHotspot != null && !Hotspot.storedHotspots.ContainsKey(finalHotspot))
            {
                character.storedHotspot = finalHotspot;
                character.TryToActivate();
                runningNode = null;
                return NodeStatus.Success;
            }

            runningNode = null;
            return NodeStatus.Failure;
        }
        else
        {
            runningNode = null;
            return NodeStatus.Failure;
        }
    }
}

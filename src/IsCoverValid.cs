/*
 * Re-checks the hotspot reserved for this character in the shared Hotspot.storedHotspots map,
 * repeating several of PickCover's tests. The hotspot must be on the character's floor and within
 * stop distance of the target. For the Coward type it must also be at least targetCoverDistance
 * from the target. It must be reachable and no further than the target, on the side of its parent
 * that faces the character. Having no reservation, or failing any test, gives Failure; the node
 * never returns Running.
 */
using UnityEngine;
using System.Linq;

[CreateAssetMenu(fileName = "IsCoverValid", menuName = "BehaviourTree/LeafNodes/Check/IsCoverValid")]
public class IsCoverValid : CheckLeafNode
{
    /// <summary>
    /// Minimum distance from the target to the cover, checked only when type is Coward.
    /// </summary>
    public float targetCoverDistance = 0;
    public enum CoverPickingType { Soldier, Coward}
    public CoverPickingType type = CoverPickingType.Soldier;

    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        if (Hotspot.storedHotspots.ContainsValue(character))
        {
            // Right means the target lies at a greater x than the character; the side test below
            // depends on it.
            Direction direction = character.currentTarget.character.transform.position.x - character.transform.position.x > 0 ? Direction.Right : Direction.Left;
            // Takes the first reserved hotspot whose value is this character; the ContainsValue
            // check above guarantees that First finds one.
            Hotspot finalHotspot = Hotspot.storedHotspots.First(x => x.Value == character).Key;
            // A height difference under one unit counts the hotspot as being on the character's
            // floor.
            if (Mathf.Abs(finalHotspot.transform.position.y - character.transform.position.y) < 1f)
            {
                if (Hotspot.storedHotspots.ContainsKey(finalHotspot) && Hotspot.storedHotspots[finalHotspot] == character || !Hotspot.storedHotspots.ContainsKey(finalHotspot))
                {
                    if (Vector3.Distance(finalHotspot.transform.position, character.currentTarget.character.transform.position) <= CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon))
                    {
                        if (type != CoverPickingType.Coward || (type == CoverPickingType.Coward && Vector3.Distance(finalHotspot.transform.position, character.currentTarget.character.transform.position) >= targetCoverDistance))
                        {
                            if (Brain.IsCoverReachable(character, finalHotspot))
                            {
                                if ((direction == Direction.Right && (finalHotspot.transform.position.x <= character.currentTarget.character.transform.position.x && finalHotspot.transform.position.x <= finalHotspot.transform.parent.position.x))
                                || (direction == Direction.Left && (finalHotspot.transform.position.x >= character.currentTarget.character.transform.position.x && finalHotspot.transform.position.x >= finalHotspot.transform.parent.position.x)))
                                {
                                    runningNode = null;
                                    return NodeStatus.Success;
                                }
                            }
                        }
                    }
                }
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

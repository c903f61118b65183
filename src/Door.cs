/*
 * Controls a door through trigger contact. While the door is closed, a character inside the
 * collider and steering toward the door either tries to activate the door's hotspot or is halted,
 * so a closed door blocks the way unless it can be used. While the door is open, characters in the
 * inner zone are tracked, and the hotspot is shown whenever the player's current mode has an
 * effect. Slam knocks out every character on the chosen side who is inside a band past the
 * collider edge and on the same level. Start must run before the trigger callbacks or Slam,
 * because both use the cached hotspot, collider and list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

/// <summary>
/// Clicking any child in the Scene view selects this door object instead.
/// </summary>
[SelectionBase]
public class Door : MonoBehaviour
{
    /// <summary>
    /// OnTriggerStay branches on this value. SetDoorState and the editor button are the only shown
    /// writers.
    /// </summary>
    [HideInInspector]
    public DoorState doorState = DoorState.Close;

    private Hotspot hotspot;
    private BoxCollider collider;

    /// <summary>
    /// Characters inside the inner zone of an open door, each held at most once, updated every
    /// physics step while the door is open.
    /// </summary>
    private List<Character> inCloseAreaCharacters;


    void Start()
    {
        // Takes the first Hotspot found in the children; the trigger and setup code expect one to
        // exist.
        hotspot = GetComponentInChildren<Hotspot>();
        collider = GetComponent<BoxCollider>();
        inCloseAreaCharacters = new List<Character>();
    }


    /// <summary>
    /// Runs every physics step for each collider in the trigger. Only non-trigger colliders tagged
    /// Character count, so a character's own trigger volumes are ignored.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Character") && !other.isTrigger)
        {
            Character character = other.gameObject.GetComponent<Character>();                                                         // the character touching the door

            if (doorState == DoorState.Close)
            {
                // Bounds are the world-space box of the collider. Example: door and collider
                // centre at x 0, extents 1; a character at x -0.5 steering toward x 2 matches the
                // first clause and is stopped or opens the door, while the same character steering
                // toward x -3 is walking away and is left alone.
                if ((character.transform.position.x < transform.position.x &&                                                         // check if player it's on the left side of the door AND
                        character.transform.position.x > collider.bounds.center.x - collider.bounds.extents.x &&                        // the player is in the door collider AND
                        character.agent.steeringTarget.x > character.transform.position.x                                                // it's moving towards the door
                    ) || (
                    character.transform.position.x > transform.position.x &&                                                          // OR the character it's on the right side of the door AND
                        character.transform.position.x < collider.bounds.center.x + collider.bounds.extents.x &&                        // in in the door collider AND
                        character.agent.steeringTarget.x < character.transform.position.x)                                              // because the player it's on the other side, movind negative
                    )
                {
                    // If the hotspot is still loading, or has no effect for the character's mode,
                    // the door cannot be opened now, so the character is stopped at it.
                    if (!hotspot.isLoading && hotspot.GetCurrentEffect(character.CurrentMode)!=null)                                    // can we interact here
                    {
                        // A player opens doors only in Action mode and is halted in any other
                        // mode; characters without a Player brain always try.
                        if ((character.brain is Player && character.CurrentMode == Mode.Action) || !(character.brain is Player))
                        {
                            character.TryToActivate(hotspot);
                        }
                        else
                        {
                            character.Halt();
                        }
                    }
                    else
                    {
                        character.Halt();
                    }
                }
            }
            else
            {
                // The inner zone is the collider width minus closeAreaLength at each edge.
                // Example: extents 1 and closeAreaLength 0.3 give the zone from centre - 0.7 to
                // centre + 0.7.
                if (character.transform.position.x > collider.bounds.center.x -
                    (collider.bounds.extents.x - CharacterSettings.Instance.closeAreaLength) &&
                    character.transform.position.x < collider.bounds.center.x +
                    (collider.bounds.extents.x - CharacterSettings.Instance.closeAreaLength))
                {
                    // The Contains check is needed because this runs every physics step; without
                    // it the same character would be added repeatedly.
                    if (!inCloseAreaCharacters.Contains(character))
                    {
                        inCloseAreaCharacters.Add(character);
                    }
                }
                else
                {
                    if (inCloseAreaCharacters.Contains(character))
                    {
                        inCloseAreaCharacters.Remove(character);
                    }
                }

                // This uses the player's mode even when the touching character is someone else, so
                // any character standing in an open door shows the hotspot.
                Character player = Character.GetPlayer();
                if (player != null)
                {
                    if (hotspot.GetCurrentEffect(player.CurrentMode)!=null)
                        hotspot.ShowHotspot(true);
                }
            }
        }
    }


    /// <summary>
    /// Inspector button in the editor. It changes the hotspot's effect arrays as well as the door's
    /// state and rotation.
    /// </summary>
    [InfoBox("Choose the starting door position and set it with this Button", InfoMessageType.Info)]
    [Button("Set Door Position", ButtonHeight = 50)]
    public void SetDoorStartingPosition(DoorStartingState doorStartingState)
    {
        // Fetched here rather than using the cached field, because Start has not run when the
        // button is pressed in the editor.
        Hotspot hotspot = GetComponentInChildren<Hotspot>();
        Effect[] explorationEffects = hotspot.explorationModeEffects;
        Effect[] actionEffects = hotspot.actionModeEffects;
        
        // The effects are located by reference to the shared assets in Settings; IndexOf gives -1
        // when an asset is not in the array.
        int doorCloseEffectIndex = explorationEffects.ToList().IndexOf(Settings.Instance.closeEffect);
        int doorOpenEffectIndex = explorationEffects.ToList().IndexOf(Settings.Instance.openEffect);
        int doorSlamEffectIndex = actionEffects.ToList().IndexOf(Settings.Instance.slamEffect);
        Debug.Log(doorSlamEffectIndex);
        Debug.Log(actionEffects.Length);
        
        // Each case sets the state, rotates child 0 about Y, then reorders the effects so that the
        // action matching the new state comes first.
        switch (doorStartingState)
        {
            case DoorStartingState.Close:
                SetDoorState(DoorState.Close);
                // Closed is 180 degrees. The open cases add or subtract doorDefaultRotationAdded:
                // with 90, OpenLeft gives 270 and OpenRight gives 90.
                transform.GetChild(0).transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

                // Open - Close door inversion in Hotspot Door
                if (doorOpenEffectIndex > doorCloseEffectIndex)
                {
                    // Puts open before close: [close, open] becomes [open, close].
                    explorationEffects[doorCloseEffectIndex] = Settings.Instance.openEffect;
                    explorationEffects[doorOpenEffectIndex] = Settings.Instance.closeEffect;
                }

                // Put the slam effect at the beginning of the list in Hotspot Door
                if (doorSlamEffectIndex > 0)
                {
                    // Moves slam to slot 0 and puts the old first effect where slam was: [attack,
                    // slam] becomes [slam, attack].
                    var list = actionEffects.ToList();
                    list[doorSlamEffectIndex] = list[0];
                    list[0] = Settings.Instance.slamEffect;

                    hotspot.actionModeEffects = list.ToArray();
                }
                break;
            case DoorStartingState.OpenLeft:
                SetDoorState(DoorState.Open);
                transform.GetChild(0).transform.rotation = Quaternion.Euler(new Vector3(0f, CharacterSettings.Instance.doorDefaultRotationAdded + 180f, 0f));

                // Close - Open door inversion in Hotspot Door
                if (doorCloseEffectIndex > doorOpenEffectIndex)
                {
                    // Puts close before open: [open, close] becomes [close, open].
                    explorationEffects[doorCloseEffectIndex] = Settings.Instance.openEffect;
                    explorationEffects[doorOpenEffectIndex] = Settings.Instance.closeEffect;
                }

                // Put NULL in Action Mode in door
                if (doorSlamEffectIndex != -1 && actionEffects.Length==1)
                {
                    // Example: [slam] becomes [slam, slam], then slot 0 is set to null, giving
                    // [null, slam]. The first action slot is empty and slam moves to slot 1.
                    var list = actionEffects.ToList();
                    list.Add(Settings.Instance.slamEffect);
                    list[doorSlamEffectIndex] = null;

                    hotspot.actionModeEffects = list.ToArray();
                }
                break;
            case DoorStartingState.OpenRight:
                SetDoorState(DoorState.Open);
                transform.GetChild(0).transform.rotation = Quaternion.Euler(new Vector3(0f, -CharacterSettings.Instance.doorDefaultRotationAdded + 180f, 0f));

                // Close - Open door inversion in Hotspot Door
                if (doorCloseEffectIndex > doorOpenEffectIndex)
                {
                    explorationEffects[doorCloseEffectIndex] = Settings.Instance.openEffect;
                    explorationEffects[doorOpenEffectIndex] = Settings.Instance.closeEffect;
                }

                // Put NULL in Action Mode in door
                if (doorSlamEffectIndex != -1 && actionEffects.Length==1)
                {
                    var list = actionEffects.ToList();
                    list.Add(Settings.Instance.slamEffect);
                    list[doorSlamEffectIndex] = null;

                    hotspot.actionModeEffects = list.ToArray();
                }
                break;
        }
    }

    /// <summary>
    /// Writes the state only; rotation and effect order are left unchanged.
    /// </summary>
    public void SetDoorState(DoorState state)
    {
        doorState = state;
    }

    /// <summary>
    /// Checks every character in Character.allCharacters, not only those touching the trigger. The
    /// direction chooses the side of the door that is hit.
    /// </summary>
    public void Slam(Direction direction)
    {
        List<Character> characters = Character.allCharacters;
        foreach (Character character in characters)
        {
            if (IsInSlamDirection(character.transform.position, direction))
            { 
                character.GetKnockedout();
            }
        }
    }

    private bool IsInSlamDirection(Vector3 position, Direction direction)
    {
        // The character must be within levelHeightDistance vertically and on the slammed side.
        // Example: door and collider centre at x 0, extents 1, slamAreaLength 2: Left hits x from
        // -2 to 0 and Right hits x from 0 to 2.
        return Mathf.Abs(position.y - transform.position.y) < CharacterSettings.Instance.levelHeightDistance &&
               ((position.x < transform.position.x &&
                direction == Direction.Left &&
                position.x > collider.bounds.center.x - collider.bounds.extents.x -
                CharacterSettings.Instance.slamAreaLength / 2) ||
           (position.x > transform.position.x &&
                direction == Direction.Right &&
                position.x < collider.bounds.center.x + collider.bounds.extents.x +
                CharacterSettings.Instance.slamAreaLength / 2));
    }

    /// <summary>
    /// Draws the slam and close areas in the editor when the DebugSettings switches are on.
    /// </summary>
    void OnDrawGizmos()
    {
        // Outside play mode Start has not run, so the collider has to be fetched here
        if (!Application.isPlaying && collider == null)
        {
            collider = GetComponent<BoxCollider>();
        }

        Vector3 position;
        if (DebugSettings.Instance.doorSlamGizmos)
        {
            // Right slam area
            position = collider.bounds.center;
            // Each slam box is centred half a slamAreaLength outside a collider edge, so it spans
            // from that edge to slamAreaLength beyond it.
            position.x += collider.bounds.extents.x;
            position.x += CharacterSettings.Instance.slamAreaLength / 2;
            Gizmos.color = DebugSettings.Instance.doorSlamGizmosColor;
            Gizmos.DrawWireCube(position,
                new Vector3(CharacterSettings.Instance.slamAreaLength, collider.size.y, collider.size.z));

            // Left slam area
            position = collider.bounds.center;
            position.x -= collider.bounds.extents.x;
            position.x -= CharacterSettings.Instance.slamAreaLength / 2;
            Gizmos.DrawWireCube(position,
                new Vector3(CharacterSettings.Instance.slamAreaLength, collider.size.y, collider.size.z));
        }
        
        if (DebugSettings.Instance.doorOpeningGizmos)
        {
            Gizmos.color = DebugSettings.Instance.doorOpeningGizmosColor;
            
            // Right close area
            position = collider.bounds.center;
            // The close boxes lie just inside each edge with width closeAreaLength; these are the
            // bands left out of the inner zone that OnTriggerStay checks.
            position.x += collider.bounds.extents.x;
            position.x -= CharacterSettings.Instance.closeAreaLength / 2;
            Gizmos.DrawWireCube(position,
                new Vector3(CharacterSettings.Instance.closeAreaLength, collider.size.y, collider.size.z));

            // Left close area
            position = collider.bounds.center;
            position.x -= collider.bounds.extents.x;
            position.x += CharacterSettings.Instance.closeAreaLength / 2;
            Gizmos.DrawWireCube(position,
                new Vector3(CharacterSettings.Instance.closeAreaLength, collider.size.y, collider.size.z));
        }
    }
}

/*
 * Shows the in-hand mesh that matches the character's held weapon and hides the others. It listens
 * to the parent Character's equip and mode-change events, and a WeaponInHands mesh is enabled only
 * in Action mode with a Firearm or Knife held.
 */
using UnityEngine;

/// <summary>
/// Script to attach to a weapon inHand. This script will take care of enabling or disabling the mesh rendered, based on the given input.
/// </summary>
public class WeaponSelector : MonoBehaviour
{
    Character character;
    WeaponInHands[] allWeaponsInHands;

    void Start()
    {
        allWeaponsInHands = GetComponentsInChildren<WeaponInHands>();
        character = GetComponentInParent<Character>(); // Could use the Character instance.
        // Without a parent Character nothing is subscribed, so all meshes stay hidden.
        if (character != null)
        {
            character.WeaponEquipped += Selector;
            character.ModeChanged += Selector;
        }

        // Starts with every mesh hidden until an event arrives.
        Deactivate();
    }

    void Selector()
    {
        // Leaving Action mode hides everything; entering it shows the currently held weapon again.
        if (character.CurrentMode == Mode.Action)
        {
            Selector(null, character.HeldWeapon);
        }
        else
        {
            Deactivate();
        }
    }

    void Selector(Item prevItem, Item item)
    {
        // Outside Action mode an equip leaves the meshes as they are.
        if (character.CurrentMode == Mode.Action)
        {
            if (item is Firearm || item is Knife)
            {
                Deactivate();
                Activate(item);
            }
            else    /// Skip previous activations
            {
                Deactivate();
            }
        }
    }

    void Deactivate()
    {
        foreach (WeaponInHands weaponInHands in allWeaponsInHands)
        {
            weaponInHands.meshRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Matches by item instance; every entry holding that item is shown.
    /// </summary>
    void Activate(Item item)
    {
        foreach (WeaponInHands weaponInHands in allWeaponsInHands)
        {                                                               /// item != null is necessary to enforce use of the overloaded equality operator == on Unity Object
            if (weaponInHands.item != null && weaponInHands.item == item)   // Could check for model's name instead of instance for faster comparison.
            {
                weaponInHands.meshRenderer.enabled = true;
            }
        }
    }
}

/*
 * Removes the configured item from a character's inventory and finishes at once. The character is
 * the target object's Character or, when the target is empty, the actuator of the owner's Hotspot.
 * When that resolves to null, nothing is removed.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Inventory")]
    [Tooltip("Remove an item from the target's inventory, or from the actuator's inventory if target is missing")]

    public class RemoveItemFromInventory : FsmStateAction
    {
        [CheckForComponent(typeof(Character))]
        [Tooltip("The character whose inventory we need to add the item to.")]
        public FsmGameObject target;
        [RequiredField]
        [Tooltip("The item to be added")]
        public Item item;

        private Character character;

        public override void Reset()
        {
            target = null;
            item = null;
        }

        public override void OnEnter()
        {
            character = target.Value != null ? target.Value.GetComponent<Character>() : Owner.GetComponent<Hotspot>().actuator;
            if (character != null)
                character.inventory.Remove(item);
            Finish();
        }
    }
}

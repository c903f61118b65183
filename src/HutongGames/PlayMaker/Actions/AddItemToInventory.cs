/*
 * Adds the configured item to a Character's inventory and finishes in the same frame. The
 * Character comes from the target object, or from the player when no target object is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Inventory")]
    [Tooltip("Add an item to the target's inventory, or to the Player's inventory if target is missing")]

    public class AddItemToInventory : FsmStateAction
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
            // The player is only used when the target value itself is null. A target object
            // without a Character component gives null here, and then nothing is added.
            character = target.Value != null ? target.Value.GetComponent<Character>() : Character.GetPlayer();
            if (character != null)
                character.inventory.Add(item);
            Finish();
        }
    }
}

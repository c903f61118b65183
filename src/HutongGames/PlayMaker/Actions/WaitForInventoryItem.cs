/*
 * Waits until an item appears in a character's inventory, checking the items list every frame in
 * OnUpdate, and then finishes. The character is found once on entry: the target object's
 * Character, or the player when the target is empty. No event is sent when the item is found.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Inventory")]
    [Tooltip("Check if one item is in the specified character inventory and finish the action when item is in the inventory")]

    public class WaitForInventoryItem : FsmStateAction
    {
        [CheckForComponent(typeof(Character))]
        [Tooltip("The character whose inventory we need to add the item to.")]
        public FsmGameObject target;
        [RequiredField]
        [Tooltip("The item to be checked")]
        public Item item;

        private Character character;

        public override void Reset()
        {
            target = null;
            item = null;
        }

        public override void OnEnter()
        {
            character = target.Value != null ? target.Value.GetComponent<Character>() : Character.GetPlayer();
        }

        public override void OnUpdate()
        {
            if (character.inventory.items.Contains(item))
            {
                Finish();
            }
        }
    }
}

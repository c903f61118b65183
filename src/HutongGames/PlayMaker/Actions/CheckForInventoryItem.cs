/*
 * Branches a state on whether an item is in a character's inventory. It sends presentEvent when
 * the items list contains the item and missingEvent otherwise, then finishes. The character is the
 * target object's Character or, when the target is empty, the actuator of the owner's Hotspot.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Inventory")]
    [Tooltip("Check if one item is in the specified character inventory and finish the action with a set event if it is, and with a different event if it isn't")]

    public class CheckForInventoryItem : FsmStateAction
    {
        [CheckForComponent(typeof(Character))]
        [Tooltip("The character whose inventory we need to add the item to.")]
        public FsmGameObject target;
        [RequiredField]
        [Tooltip("The item to be checked")]
        public Item item;
        [Tooltip("The event to be fired if the item is present in the inventory")]
        public FsmEvent presentEvent;
        [Tooltip("The event to be fired if the item is missing in the inventory")]
        public FsmEvent missingEvent;

        private Character character;

        public override void Reset()
        {
            target = null;
            item = null;
        }

        public override void OnEnter()
        {
            character = target.Value != null ? target.Value.GetComponent<Character>() : Owner.GetComponent<Hotspot>().actuator;

            // Contains uses Item's equality comparison. Holding several copies of the item still
            // counts as simply present.
            if(character.inventory.items.Contains(item))
                Fsm.Event(presentEvent);
            else
                Fsm.Event(missingEvent);

            Finish();
        }
    }
}

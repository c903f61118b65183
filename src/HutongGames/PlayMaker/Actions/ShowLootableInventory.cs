/*
 * Starts the player looting a character's inventory, then waits for the callback chosen by
 * subscriptionType: the player's StopLooting event or the static PanelAnimationFinished event.
 * When it fires, CheckInventory sends "YES INVENTORY" if the looted character still holds items
 * and "NO INVENTORY" otherwise, then finishes. OnExit removes both subscriptions whichever one was
 * used. Without a player nothing is subscribed, and the action stays active until the state is
 * left.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Inventory")]
    [Tooltip("Display an inventory via UI, and allow the Player to pick up its items")]
    public class ShowLootableInventory : FsmStateAction
    {
        [CheckForComponent(typeof(Character))]
        [Tooltip("The character whose inventory we need to display.")]
        public FsmOwnerDefault inventoryHolder;

        public SubscriptionType subscriptionType;

        public enum SubscriptionType
        {
            OnStopLooting,
            OnAnimationFinish
        }

        private Character character;
        private Character player;

        public override void Reset()
        {
            inventoryHolder = null;
        }

        public override void OnEnter()
        {
            character = Fsm.GetOwnerDefaultTarget(inventoryHolder).GetComponent<Character>();

            player = Character.GetPlayer();
            if (player != null)
            {
                player.Loot(character);

                if (subscriptionType == SubscriptionType.OnStopLooting)
                    player.StopLooting += CheckInventory;
                else if (subscriptionType == SubscriptionType.OnAnimationFinish)
                    CharacterInventoryUI.PanelAnimationFinished += CheckInventory;
            }
        }

        public void CheckInventory()
        {
            if (character.inventory.items.Count > 0)
            {
                // These event names are plain strings and must match transitions defined on the
                // state.
                Fsm.Event("YES INVENTORY");
            }
            else
            {
                Fsm.Event("NO INVENTORY");
            }
            Finish();
        }

        public override void OnExit()
        {
            if (player != null)
                player.StopLooting -= CheckInventory;
            // This is removed without a check because removing a delegate that was never added
            // does nothing for a C# event.
            CharacterInventoryUI.PanelAnimationFinished -= CheckInventory;
        }
    }
}

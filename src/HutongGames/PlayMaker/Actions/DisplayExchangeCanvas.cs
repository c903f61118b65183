/*
 * Opens the trading screen for the Character on the owner-default target object, which is the FSM
 * owner unless another object is chosen. It finishes in the same frame and does not wait for the
 * screen to close.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Inventory")]
    [Tooltip("Add an item to the target's inventory, or to the Player's inventory if target is missing")]

    public class DisplayExchangeCanvas : FsmStateAction
    {
        [CheckForComponent(typeof(Character))]
        [Tooltip("The character whose inventory we need to add the item to.")]
        public FsmOwnerDefault target;

        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            UIManager.instance.SetTradingScreen(Fsm.GetOwnerDefaultTarget(target).GetComponent<Character>());
            Finish();
        }
    }
}

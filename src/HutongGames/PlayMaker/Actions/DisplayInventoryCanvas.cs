/*
 * Switches the UI manager into its inventory state and finishes at once, without waiting for the
 * inventory to close.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Inventory")]
    [Tooltip("Display Player's inventory")]

    public class DisplayInventoryCanvas : FsmStateAction
    {
        public override void OnEnter()
        {
            UIManager.instance.SetInventoryState();
            Finish();
        }
    }
}

/*
 * Shows or hides the quick inventory button, stores the same flag on the UI manager, and finishes
 * at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Inventory")]
	[Tooltip("Enables or disables the inventory button")]
	public class SetInventoryButton : FsmStateAction
	{
		[Tooltip("Should the inventory button be enabled or disabled?")]
		public FsmBool enable;

		public override void Reset()
		{
			enable = null;
		}

		public override void OnEnter()
		{
			UIManager.instance.quickInventoryButton.SetActive(enable.Value);
			// The stored flag gets the same value as the button's active state, so the two stay in
			// step.
			UIManager.instance.inventoryButtonEnabled = enable.Value;
			Finish();
		}
	}
}

/*
 * Finds the first unique Clue in the target character's inventory, looks up its slot in the player
 * inventory UI, selects that slot and refreshes the item info panel. If the slot is missing, it
 * only logs a message.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Hotspot")]
	public class SelectClueInInventory : FsmStateAction
	{
		public FsmOwnerDefault gameObject;
		
		[Tooltip("Event to send when the action has been completed.")]
		public FsmEvent finishEvent;

		public override void Reset()
		{
			finishEvent = null;
		}

		public override void OnEnter()
		{
			CharacterInventoryUI characterInventoryUI = UIManager.instance.playerInventoryContainer.GetComponent<CharacterInventoryUI>();
			// Takes index 0 of the unique clues, so the target needs a Character component holding
			// at least one Clue.
			Item clue = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Character>().inventory.GetUniqueItems<Clue>()[0];
			GameObject clueItemSlot = characterInventoryUI.GetClueItemSlot(clue);
            if (clueItemSlot != null)
            {
                characterInventoryUI.canvasManager.Selection(clueItemSlot.GetComponent<ItemSlot>());
                UIManager.instance.infoInventoryPanel.GetComponent<InfoInventoryPanel>().UpdateItemInfo();
            }
            else
                Debug.Log("Clue not Found");
        }
	}
}

/*
 * A press selects the slot, uses its item on the player, then refreshes or removes the slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemSlotUsable : ItemSlot
{
	public override void OnPointerDown(PointerEventData eventData)
	{
		if (Character.GetPlayer() != null)
		{
			base.OnPointerDown(eventData);

			item.Use(Character.GetPlayer());

			canvasManager.UpdateSlot(this);
		}
	}
}

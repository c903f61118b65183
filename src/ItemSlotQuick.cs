/*
 * Quick-bar slot that uses its item at once when tapped, or expands if it is already selected.
 * Other expanded slots close first through the CharacterQuickInventoryUI found under UIManager. An
 * expanded slot fires CloseSlot and then uses its item, and a slot with no item stands for fists
 * and clears the held weapon.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemSlotQuick : ItemSlot
{
	public event Action<ItemSlotQuick> ExpandSlot;
	public event Action<ItemSlotQuick> CloseSlot;

	public bool expanded;

	CharacterQuickInventoryUI inventoryUI;

	public override void OnPointerDown(PointerEventData eventData)
	{
		if (Character.GetPlayer() != null)
		{
			// Looked up once and then cached, since it lives under UIManager rather than on this
			// slot.
			if (inventoryUI == null)
			{
				inventoryUI = UIManager.instance.GetComponentInChildren<CharacterQuickInventoryUI>();
			}
			inventoryUI.CloseOtherSlots(this);

			if (expanded)
			{
				base.OnPointerDown(eventData);

				CloseSlot?.Invoke(this);

				var player = Character.GetPlayer();
				if (item != null)
				{
					item.Use(player);

					if (item is Firearm)
					{
						FXManager.Instance.Play(this, "QuickFirearm");
					}
					else if (item is Knife)
					{
						FXManager.Instance.Play(this, "QuickKnife");
					}
				}
				else
				{
					player.HeldWeapon = null;
					FXManager.Instance.Play(this, "QuickFists");
				}
				canvasManager.UpdateSlot(this);
			}
			else
			{
				if (canvasManager.Selected == this)
				{
					base.OnPointerDown(eventData);

					ExpandSlot?.Invoke(this);
				}
				else
				{
					base.OnPointerDown(eventData); // set this as selected

					var player = Character.GetPlayer();
					if (item != null)
					{
						item.Use(player);

						if (item is Firearm)
						{
							FXManager.Instance.Play(this, "QuickFirearm");
						}
						else if (item is Knife)
						{
							FXManager.Instance.Play(this, "QuickKnife");
						}
					}
					else
					{
						player.HeldWeapon = null;
						FXManager.Instance.Play(this, "QuickFists");
					}
					canvasManager.UpdateSlot(this);
				}
			}
		}
	}
}

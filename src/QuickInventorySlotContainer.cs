/*
 * Exposes SetAsFirst, which takes a slot and has no effect.
 */
using UnityEngine;

public class QuickInventorySlotContainer : MonoBehaviour
{
	public void SetAsFirst(ItemSlot item)
	{
	}
}

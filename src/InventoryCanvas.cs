/*
 * Canvas manager that keeps the base selection and equip logic but ignores every drag callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryCanvas : InventoryCanvasManager
{
	public override void OnBeginDrag(ItemSlot item)
	{
	}

	public override void OnDrag(RectTransform rect, float planeDistance)
	{
	}

	public override void OnEndDrag(ItemSlot item)
	{
	}
}

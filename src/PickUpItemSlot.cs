/*
 * Display-only slot whose pointer and drag overrides are all empty, so pressing or dragging it
 * never reaches the canvas manager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class PickUpItemSlot : ItemSlot
{
	// No drag
	public override void OnBeginDrag(PointerEventData eventData)
	{
	}

	public override void OnDrag(PointerEventData eventData)
	{
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
	}
}

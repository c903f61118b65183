/*
 * An item slot whose drag and pointer-down handlers are overridden with empty bodies, so it
 * ignores those inputs.
 */
using UnityEngine.EventSystems;


public class DisabledItemSlot : ItemSlot
{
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

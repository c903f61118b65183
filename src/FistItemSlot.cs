/*
 * A quick-bar slot type adding only an empty public constructor.
 */
using UnityEngine.EventSystems;

public class FistItemSlot : ItemSlotQuick
{
    public FistItemSlot() { }
}

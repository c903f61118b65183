/*
 * Builds a quick weapon bar: a fist slot at the first pivot, then the first knife and first
 * firearm at the second and third pivots, with the firearm taking the second pivot when there is
 * no knife. Expanding a knife or firearm slot lays the other unique weapons of that type out in a
 * column along childPivots, animated by MoveToPivot. The column closes again through CloseSlots or
 * as soon as the player starts moving. OnEnable rebuilds the bar and subscribes to the player's
 * inventory changes and weapon equips, and OnDisable removes those handlers, so both must see the
 * same player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CharacterQuickInventoryUI : CharacterInventoryUI
{
    public GameObject fistSlot;
    public Transform firstPivot;
    public Transform secondPivot;
    public Transform thirdPivot;
    public AnimationCurve slotOpeningCurve;
    public float slotOpeningTime;

    public ItemSlotQuick fistItemSlot;
    public ItemSlotQuick knifeItemSlot;
    public ItemSlotQuick firearmItemSlot;

    /// <summary>
    /// Kept so the movement handler set in ExpandSlots can be removed in CloseSlots.
    /// </summary>
    private Action CharacterWalkingDelegate;
    private Action InventoryChangedDelegate;
    private Action<Item, Item> WeaponEquippedDelegate;

    /// <summary>
    /// Target positions for an expanded column; index 0 is the collapsed position, and
    /// CreateInventoryItems resets the array on each rebuild.
    /// </summary>
    public Vector2[] childPivots;

    private enum GridDirection
    {
        Horizontal,
        Vertical
    }

    private enum WeaponType
    {
        Fist,
        Firearm,
        Knife
    }

    /// <summary>
    /// Replaces the base setup entirely, so the message panels are not wired here; handlers are
    /// stored in fields so OnDisable can unsubscribe the same instances.
    /// </summary>
    public override void OnEnable()
    {
        Character player = Character.GetPlayer();
        if (!player) return;
        CreateInventoryItems<Weapon>(player);
        InventoryChangedDelegate = () => { CreateInventoryItems<Weapon>(player); };
        WeaponEquippedDelegate = (a, b) => { UpdateItemSlot(a, b); };
        player.inventory.Changed += InventoryChangedDelegate;
        player.WeaponEquipped += WeaponEquippedDelegate;
    }

    private void OnDisable()
    {
        Character player = Character.GetPlayer();
        if (!player) return;
        player.inventory.Changed -= InventoryChangedDelegate;
        player.WeaponEquipped -= WeaponEquippedDelegate;
    }

    /// <summary>
    /// Refreshes the slot for the newly equipped weapon's kind, or the fist slot when nothing is
    /// held; the previous item is ignored.
    /// </summary>
    private void UpdateItemSlot(Item previtem, Item item)
    {
        if (item == null)
        {
            canvasManager.UpdateSlot(fistItemSlot);
        }
        else if (item is Firearm)
        {
            canvasManager.UpdateSlot(firearmItemSlot);
        }
        else if (item is Knife)
        {
            canvasManager.UpdateSlot(knifeItemSlot);
        }
    }

    /// <summary>
    /// Tears down and rebuilds the whole bar instead of reusing slots; handlers are removed here
    /// and added again at the end, so repeated rebuilds don't stack them.
    /// </summary>
    public override void CreateInventoryItems<T>(Character character)
    {
        character.inventory.WeaponRemoved -= RemoveWeaponUI;
        character.WeaponEquipped -= EquipWeaponUI;

        // Glitch fix: Pivots were not reset after deletion of items
        childPivots = CreatePivots(-100, -20, 6, 0f);

        if (character == null)
            return;

        var weapon = character.HeldWeapon;

        // Remove all the children
        for (int i = 0, childCount = itemGrid.childCount; i < childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so the children here and under the
            // pivots stay in place while these loops run over them.
            Destroy(itemGrid.GetChild(i).gameObject);
        }

        // Remove all the hidden items
        foreach (Transform t in firstPivot)
        {
            Destroy(t.gameObject);
        }


        foreach (Transform t in secondPivot)
        {
            Destroy(t.gameObject);
        }

        foreach (Transform t in thirdPivot)
        {
            Destroy(t.gameObject);
        }

        // Spawn the fist item slot
        fistItemSlot = Instantiate(fistSlot, firstPivot).GetComponent<ItemSlotQuick>();
        fistItemSlot.canvasManager = canvasManager;
        canvasManager.UpdateSlot(fistItemSlot);
        // The fist slot's item is not assigned here, so this compares the held weapon with
        // whatever item the fist slot already carries.
        if (fistItemSlot.item == weapon)
            canvasManager.Equipped = fistItemSlot;


        // Order the spawn of the item at the left
        var knifeCreated = false;
        var knives = character.inventory.GetWeaponsOfType<Knife>(character);
        if (knives.Count > 0)
        {
            // Only the first knife gets a bar slot; the others appear when the slot is expanded.
            knifeItemSlot = Instantiate(slot, secondPivot).GetComponent<ItemSlotQuick>();
            knifeCreated = true;
            knifeItemSlot.canvasManager = canvasManager;
            knifeItemSlot.item = knives[0];
            knifeItemSlot.count = character.inventory.Count(knives[0]);
            knifeItemSlot.ExpandSlot += ExpandSlots;
            if (knifeItemSlot.item == weapon)
                canvasManager.Equipped = knifeItemSlot;
        }

        canvasManager.UpdateSlot(knifeItemSlot);
        // Spawn second weapon (if there is one)
        var firearms = character.inventory.GetWeaponsOfType<Firearm>(character);
        if (firearms.Count > 0)
        {
            // The firearm takes the third pivot when a knife slot exists and the second otherwise.
            firearmItemSlot = Instantiate(slot, knifeCreated ? thirdPivot : secondPivot).GetComponent<ItemSlotQuick>();
            firearmItemSlot.canvasManager = canvasManager;
            firearmItemSlot.item = firearms[0];
            firearmItemSlot.count = character.inventory.Count(firearms[0]);
            firearmItemSlot.ExpandSlot += ExpandSlots;
            if (firearmItemSlot.item == weapon)
                canvasManager.Equipped = firearmItemSlot;
        }

        canvasManager.UpdateSlot(firearmItemSlot);
        // Enable event callbacks
        character.inventory.WeaponRemoved += RemoveWeaponUI;
        character.WeaponEquipped += EquipWeaponUI;
    }

    /// <summary>
    /// Moves the slot to the top of its pivot and equips its item; the cast throws
    /// InvalidCastException if the item is not a Weapon.
    /// </summary>
    public void QuickHandheldItem(ItemSlot item)
    {
        item.transform.SetAsFirstSibling();
        character.HeldWeapon = (Weapon)item.item;
    }

    /// <summary>
    /// Adds a slot for each unique weapon of type T except ignoreItem, each starting at the pivot
    /// origin and sliding to the next childPivots entry. Only indices with i + 1 below
    /// childPivots.Length are used. A skipped item takes no pivot: uniques A, B, C with A ignored
    /// put B at childPivots[1], (0,-120), and C at childPivots[2], (0,-240).
    /// </summary>
    public void CreateWeaponQueue<T>(Transform parent, Item ignoreItem = null) where T : Weapon
    {
        List<Item> uniqueWeapons = Character.GetPlayer().inventory.GetUniqueItems<T>();
        List<Item> allWeapons = Character.GetPlayer().inventory.GetWeaponsOfType<T>();
        var arrayCount = 0;

        for (int i = 0; i < uniqueWeapons.Count; i++)
        {
            if (i + 1 < childPivots.Length)
            {
                if ((ignoreItem == null || uniqueWeapons[i] != ignoreItem))
                {
                    var auxSlot = Instantiate(slot, parent).GetComponent<ItemSlotQuick>();
                    // Inserting as first sibling keeps the row's main slot last among the pivot's
                    // children, which CloseOtherSlots relies on.
                    auxSlot.transform.SetAsFirstSibling();
                    auxSlot.canvasManager = canvasManager;
                    auxSlot.expanded = true;
                    auxSlot.CloseSlot += CloseSlots;
                    auxSlot.transform.localPosition = Vector3.zero;
                    StartCoroutine(MoveToPivot(auxSlot.gameObject, childPivots[arrayCount + 1]));
                    arrayCount++;
                    auxSlot.item = uniqueWeapons[i];

                    // Find amount of items in inventory with the same name
                    var count = allWeapons.FindAll(x => x == uniqueWeapons[i]).Count;

                    // Update the number in the queue
                    auxSlot.count = count;
                    canvasManager.UpdateSlot(auxSlot);
                }
            }
        }
    }

    /// <summary>
    /// Column layout: index 0 is (-customX, 0) and each later index i sits at x = customX, y = i *
    /// (dimension + spacing). For (-100, -20, 6, 0) that gives (0,0), then (0,-120), (0,-240) and
    /// so on up to (0,-600).
    /// </summary>
    public Vector2[] CreatePivots(int dimension, int spacing, int maxSlots, float customX = 0f)
    {
        var result = new Vector2[maxSlots];

        result[0] = Vector2.left * customX;

        for (var i = 1; i < maxSlots; i++)
        {
            result[i] = new Vector2(customX, i * (dimension + spacing));
        }

        return result;
    }

    /// <summary>
    /// Opens a bar slot into a column: the expand handler is swapped for close, a queue of the same
    /// weapon type is built beside it, and player movement will close it.
    /// </summary>
    public void ExpandSlots(ItemSlotQuick itemSlot)
    {
        itemSlot.expanded = true;
        itemSlot.ExpandSlot -= ExpandSlots;
        itemSlot.CloseSlot += CloseSlots;

        if (itemSlot.item is Firearm)
            CreateWeaponQueue<Firearm>(itemSlot.transform.parent, itemSlot.item);
        else CreateWeaponQueue<Knife>(itemSlot.transform.parent, itemSlot.item);

        // Only one movement handler is kept; it is stored so CloseSlots can unsubscribe it.
        CharacterWalkingDelegate = () => { CloseSlots(itemSlot); };

        Character.GetPlayer().StartedMoving += CharacterWalkingDelegate;
    }

    /// <summary>
    /// Slides the main slot back to childPivots[0], along with every other slot in its row, which
    /// is destroyed once its animation ends; handlers are swapped back so the next tap expands
    /// again.
    /// </summary>
    public void CloseSlots(ItemSlotQuick itemSlot)
    {
        if (itemSlot != null)
        {
            itemSlot.transform.SetAsLastSibling();
            // expanded is cleared before the coroutine starts because MoveToPivot keeps moving a
            // closing slot only while expanded is false.
            itemSlot.expanded = false;
            StartCoroutine(MoveToPivot(itemSlot.gameObject, childPivots[0], false));

            foreach (Transform itemSlotInRow in itemSlot.transform.parent)
            {
                if (itemSlotInRow != itemSlot.transform)
                {
                    itemSlotInRow.gameObject.GetComponent<ItemSlotQuick>().expanded = false;
                    StartCoroutine(MoveToPivot(itemSlotInRow.gameObject, childPivots[0], false, true));
                }
            }

            itemSlot.CloseSlot -= CloseSlots;
            itemSlot.ExpandSlot += ExpandSlots;
            Character.GetPlayer().StartedMoving -= CharacterWalkingDelegate;
            CharacterWalkingDelegate = null;
        }
    }

    /// <summary>
    /// Closes expanded rows under the two pivots other than this slot's; a row counts as expanded
    /// when its first slot is, and its last slot, the row's main slot, is passed to CloseSlots.
    /// </summary>
    public void CloseOtherSlots(ItemSlotQuick itemSlot)
    {
        ItemSlotQuick[] itemSlots;

        if (itemSlot.transform.parent == firstPivot)
        {
            itemSlots = secondPivot.GetComponentsInChildren<ItemSlotQuick>();
            if (itemSlots != null && itemSlots.Length > 0 && itemSlots[0].expanded)
            {
                CloseSlots(itemSlots[itemSlots.Length - 1]);
            }

            itemSlots = thirdPivot.GetComponentsInChildren<ItemSlotQuick>();
            if (itemSlots != null && itemSlots.Length > 0 && itemSlots[0].expanded)
            {
                CloseSlots(itemSlots[itemSlots.Length - 1]);
            }
        }

        if (itemSlot.transform.parent == secondPivot)
        {
            itemSlots = firstPivot.GetComponentsInChildren<ItemSlotQuick>();
            if (itemSlots != null && itemSlots.Length > 0 && itemSlots[0].expanded)
            {
                CloseSlots(itemSlots[itemSlots.Length - 1]);
            }

            itemSlots = thirdPivot.GetComponentsInChildren<ItemSlotQuick>();
            if (itemSlots != null && itemSlots.Length > 0 && itemSlots[0].expanded)
            {
                CloseSlots(itemSlots[itemSlots.Length - 1]);
            }
        }

        if (itemSlot.transform.parent == thirdPivot)
        {
            itemSlots = firstPivot.GetComponentsInChildren<ItemSlotQuick>();
            if (itemSlots != null && itemSlots.Length > 0 && itemSlots[0].expanded)
            {
                CloseSlots(itemSlots[itemSlots.Length - 1]);
            }

            itemSlots = secondPivot.GetComponentsInChildren<ItemSlotQuick>();
            if (itemSlots != null && itemSlots.Length > 0 && itemSlots[0].expanded)
            {
                CloseSlots(itemSlots[itemSlots.Length - 1]);
            }
        }
    }

    /// <summary>
    /// Eases the slot's y from its start to pivot.y through slotOpeningCurve for slotOpeningTime
    /// seconds, keeping x at 0. The loop stops early once the slot is gone or its expanded flag no
    /// longer matches the direction, so reopening interrupts a close; destroy, when requested, runs
    /// after the loop either way.
    /// </summary>
    public IEnumerator MoveToPivot(GameObject slot, Vector2 pivot, bool opening = true, bool destroy = false)
    {
        var slotRect = slot.GetComponent<RectTransform>();
        var slotStart = slotRect.anchoredPosition;
        var slotQuick = slot.GetComponent<ItemSlotQuick>();
        var increasingTime = 0f;
        var alpha = 0f;

        while (increasingTime <= slotOpeningTime && slotRect != null && ((slotQuick.expanded && opening) || (!slotQuick.expanded && !opening)))
        {
            slotRect.anchoredPosition = new Vector2(0f, Mathf.Lerp(slotStart.y, pivot.y, slotOpeningCurve.Evaluate(alpha)));
            increasingTime += Time.deltaTime;
            // alpha is elapsed time over slotOpeningTime, so 0.1 s into a 0.25 s opening evaluates
            // the curve at 0.4.
            alpha = increasingTime / slotOpeningTime;
            Debug.Log(alpha);
            yield return null;
        }

        if (destroy)
            Destroy(slot);
    }
}

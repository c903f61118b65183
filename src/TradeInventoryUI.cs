/*
 * Character inventory view with an extra trading grid; it rebuilds slots from a character and
 * writes both grids back into that character's inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class TradeInventoryUI : IconInventoryUI
{
    public GameObject tradingItemGrid;

    /// <summary>
    /// Clears the inventory, then re-adds each slot's item once per unit, e.g. a count of 3 adds it
    /// three times, first from itemGrid and then tradingItemGrid. Clues held aside in excludedClues
    /// are appended last.
    /// </summary>
    public void SaveInventory()
    {
        character.inventory.Clear();

        List<ItemSlot> itemSlots = new List<ItemSlot>();
        this.itemGrid.GetComponentsInChildren<ItemSlot>(itemSlots);
        foreach (ItemSlot itemSlot in itemSlots)
        {
            for (int j = 0; j < itemSlot.count; j++){
                character.inventory.Add(itemSlot.item);
            }
        }

        tradingItemGrid.GetComponentsInChildren<ItemSlot>(itemSlots);
        foreach (ItemSlot itemSlot in itemSlots)
        {
            for (int j = 0; j < itemSlot.count; j++){
                character.inventory.Add(itemSlot.item);
            }
        }

        character.inventory.items.AddRange(excludedClues);
    }

    /// <summary>
    /// Reuses existing child slots in order and instantiates more from the slot prefab only when
    /// the unique items outnumber them. Clue items go to excludedClues instead of a slot, and the
    /// held weapon's slot is marked as equipped.
    /// </summary>
    public override void CreateInventoryItems<T>(Character character)
    {
        Item weapon = character.HeldWeapon;
        int i = 0;
        int children = itemGrid.childCount;

        List<Item> items = character.inventory.GetUniqueItems<T>();
        excludedClues = new List<Clue>();
        foreach (Item item in items)
        {
            if(item.GetType() == typeof(Clue)){
                excludedClues.Add((Clue)item);
                continue;
            }

            ItemSlot slot;
            if (i < children)
            {
                slot = itemGrid.GetChild(i++).GetComponent<ItemSlot>();
            }
            else
            {
                GameObject go = Instantiate(this.slot, itemGrid);
                slot = go.GetComponent<ItemSlot>();
            }

            slot.canvasManager = canvasManager;
            slot.item = item;
            slot.count = character.inventory.Count(item);

            if (slot.item == weapon)
            {
                canvasManager.Equipped = slot;
            }

            canvasManager.UpdateSlot(slot);
        }

        // Destroy unused children
        if (i < children)
        {
            // With 5 children and 3 used, children 3 and 4 are destroyed.
            for (int j = i; j < children; j++)
            {
                Destroy(itemGrid.GetChild(j).gameObject);
            }
        }
    }
}

/*
 * Runs a sharing screen where items are dragged between the active character, two other characters
 * and a shared table, then saved back once the split passes a value and count check. Init builds a
 * slot grid and a matching slot list for each of the four parties. Every drop or automatic move
 * goes through OnEndDrag and AddTo, which move the slot, merge it into a matching stack and
 * rebuild all four lists from their grids. Loot values are recomputed from those lists and drive
 * both the trade button's state and the two balloon phrases. AutoAssign empties everyone onto the
 * table, splits stacks into single units and deals them back by value, while CheckLoot writes the
 * three character inventories into stored level data and signals the FSM. Flush on disable
 * destroys every slot, so Init must run again before the screen is reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(RectTransform))]
public class GroupExchangeCanvas : InventoryCanvasManager
{
    public Inventory activeCharacterInventory;
    public Inventory firstOtherCharacterInventory;
    public Inventory secondOtherCharacterInventory;
    /// <summary>
    /// Source for the table grid; SharingCompleted saves only the three characters, and IsLootValid
    /// requires the table grid to hold no slots.
    /// </summary>
    public Inventory tableInventory;

    /// <summary>
    /// Applied to the character UIs in SetupCharacter only when non-null, otherwise the UI keeps
    /// its own image choice.
    /// </summary>
    public Sprite activeCharacterIcon;
    public Sprite firstOtherCharacterIcon;
    public Sprite secondOtherCharacterIcon;

    public CharacterInventoryUI activeCharacterInventoryUI;
    public CharacterInventoryUI firstOtherCharacterInventoryUI;
    public CharacterInventoryUI secondOtherCharacterInventoryUI;
    /// <summary>
    /// Set up without an icon, so unlike the character UIs it is never cast to IconInventoryUI.
    /// </summary>
    public CharacterInventoryUI tradingTableInventory;

    public Button tradeButton;
    public Button autoTradeButton;

    /// <summary>
    /// Receives the "SHARING COMPLETED" event after CheckLoot has saved the inventories.
    /// </summary>
    public PlayMakerFSM finishSharingFSM;

    public GameObject firstCharacterBaloon;
    public GameObject secondCharacterBaloon;
    public SelectableCharacter firstOtherSelectableCharacter;
    public SelectableCharacter secondOtherSelectableCharacter;

    /// <summary>
    /// Sums of ShareUtilities.GetSlotValue over each list, set by CalculateLootValue; they go stale
    /// after a move until the next recalculation.
    /// </summary>
    private float activePlayerLootValue;
    private float firstOtherCharacterLootValue;
    private float secondOtherCharacterLootValue;
    private float tableLootValue;

    /// <summary>
    /// Each list mirrors a grid's ItemSlot children minus DisabledItemSlot, and UpdateList rebuilds
    /// it from the grid after moves, so the grid hierarchy is what counts.
    /// </summary>
    private List<ItemSlot> activePlayerItems;
    private List<ItemSlot> firstCharacterItems;
    private List<ItemSlot> secondCharacterItems;
    private List<ItemSlot> tableItems;

    private RectTransform rectTransform;
    private List<ItemSlot> playerBestSubdivision;
    private List<ItemSlot> firstOtherCharacterBestSubdivision;
    private List<ItemSlot> secondOtherCharacterBestSubdivision;
    private TextMeshProUGUI firstOtherCharacterBaloonText;
    private TextMeshProUGUI secondOtherCharacterBaloonText;

    public void OnEnable()
    {
    }

    /// <summary>
    /// Clears the four grids whenever the canvas is disabled; Init rebuilds them.
    /// </summary>
    private void OnDisable()
    {
        Flush();
    }

    /// <summary>
    /// Call after the inventories and icons are assigned and before any drag. Listeners are cleared
    /// first so a repeated Init does not attach CheckLoot or AutoAssign twice. The balloons stay
    /// hidden until the first move, and the values and trade button are primed from the starting
    /// contents.
    /// </summary>
    public void Init()
    {
        if(rectTransform == null){
            rectTransform = GetComponent<RectTransform>();
        }

        tradeButton.onClick.RemoveAllListeners();
        autoTradeButton.onClick.RemoveAllListeners();
        tradeButton.onClick.AddListener(CheckLoot);
        autoTradeButton.onClick.AddListener(AutoAssign);

        SetupCharacter(ref activeCharacterInventoryUI, ref activeCharacterInventory, out activePlayerItems, activeCharacterIcon);
        SetupCharacter(ref firstOtherCharacterInventoryUI, ref firstOtherCharacterInventory, out firstCharacterItems, firstOtherCharacterIcon);
        SetupCharacter(ref secondOtherCharacterInventoryUI, ref secondOtherCharacterInventory, out secondCharacterItems, secondOtherCharacterIcon);
        SetupCharacter(ref tradingTableInventory, ref tableInventory, out tableItems);

        firstOtherCharacterBaloonText = firstCharacterBaloon.GetComponentInChildren<TextMeshProUGUI>();
        secondOtherCharacterBaloonText = secondCharacterBaloon.GetComponentInChildren<TextMeshProUGUI>();
        firstCharacterBaloon.SetActive(false);
        secondCharacterBaloon.SetActive(false);

        CalculateLootValue();
        SetCompleteButtonGraphic();
    }

    private void Flush()
    {
        FlushCharacter(activeCharacterInventoryUI, out activePlayerItems);
        FlushCharacter(firstOtherCharacterInventoryUI, out firstCharacterItems);
        FlushCharacter(secondOtherCharacterInventoryUI, out secondCharacterItems);
        FlushCharacter(tradingTableInventory, out tableItems);
    }

    /// <summary>
    /// A stack is split: a copy holding count − 1 stays at the same position in the source grid and
    /// only one unit is dragged, e.g. a stack of 5 leaves 4 behind and drags 1. Firearm stacks
    /// (exact type) move whole. Raycasts are turned off so the grid under the pointer can be
    /// detected, and the slot is reparented to its canvas while it follows the pointer.
    /// </summary>
    public override void OnBeginDrag(ItemSlot item)
    {
        if (item.count > 1 && item.item.GetType() != typeof(Firearm))
        {
            ItemSlot temporalItemSlot = Instantiate(item, item.transform.position, item.transform.rotation);
            temporalItemSlot.transform.SetParent(item.transform.parent);
            temporalItemSlot.transform.localScale = Vector3.one;
            temporalItemSlot.transform.SetSiblingIndex(item.transform.GetSiblingIndex());
            temporalItemSlot.count = item.count - 1;
            item.count = 1;
            // Labels change only when the copy has a count text; otherwise the counts change
            // without a visible update.
            if (temporalItemSlot.itemCount != null)
            {
                temporalItemSlot.itemCount.text = temporalItemSlot.count.ToString();
                item.itemCount.text = "1";
            }
        }

        item.backgroundImage.raycastTarget = false;
        // Remembered so OnEndDrag knows which list to take the slot from, and where to return it
        // if it is dropped outside any grid.
        startGrid = item.transform.parent;
        item.transform.SetParent(item.myCanvas.transform);
        item.transform.localScale = Vector3.one;
        IsDragging = true;
    }

    public override void OnDrag(RectTransform rect, float planeDistance)
    {
        rect.transform.position = Input.mousePosition;
    }

    /// <summary>
    /// ExchangeItem also calls this after presetting startGrid and LastGridOver to simulate a drop.
    /// A move to another grid transfers the slot between the matching lists before AddTo, whose
    /// merge branch takes it back out if it joins an existing stack. A drop on the start grid goes
    /// through the overriding AddTo, which refreshes everything itself.
    /// </summary>
    public override void OnEndDrag(ItemSlot item)
    {
        item.backgroundImage.raycastTarget = true;
        // With no grid under the pointer the slot goes back to where it came from.
        Transform targetGrid = LastGridOver ? lastGridOver : startGrid;
        if(targetGrid != startGrid){
            if(startGrid == activeCharacterInventoryUI.itemGrid){
                RemoveItemFromList(activePlayerItems, item);
            }else if(startGrid == firstOtherCharacterInventoryUI.itemGrid){
                RemoveItemFromList(firstCharacterItems, item);
            }else if(startGrid == secondOtherCharacterInventoryUI.itemGrid){
                RemoveItemFromList(secondCharacterItems, item);
            }else if(startGrid == tradingTableInventory.itemGrid){
                RemoveItemFromList(tableItems, item);
            }

            if(targetGrid == activeCharacterInventoryUI.itemGrid){
                AddItemToList(activePlayerItems, item);
                AddTo(targetGrid, item, ref activePlayerItems);
            }else if (targetGrid == firstOtherCharacterInventoryUI.itemGrid){
                AddItemToList(firstCharacterItems, item);
                AddTo(targetGrid, item, ref firstCharacterItems);
            }else if (targetGrid == secondOtherCharacterInventoryUI.itemGrid){
                AddItemToList(secondCharacterItems, item);
                AddTo(targetGrid, item, ref secondCharacterItems);
            }else if (targetGrid == tradingTableInventory.itemGrid){
                AddItemToList(tableItems, item);
                AddTo(targetGrid, item, ref tableItems);
            }
        }else{
            AddTo(targetGrid, item);
        }

        // ExchangeItem never sets IsDragging, so simulated drops skip this refresh and AutoAssign
        // recalculates once afterwards.
        if (IsDragging){
            IsDragging = false;
            UpdateList(activeCharacterInventoryUI.itemGrid, ref activePlayerItems);
            UpdateList(firstOtherCharacterInventoryUI.itemGrid, ref firstCharacterItems);
            UpdateList(secondOtherCharacterInventoryUI.itemGrid, ref secondCharacterItems);
            UpdateList(tradingTableInventory.itemGrid, ref tableItems);
            CalculateLootValue();
            SetCompleteButtonGraphic();
            UpdatePhrases();
        }
    }

    /// <summary>
    /// Handles drops back onto the start grid: the base placement runs, then values, button state,
    /// all four lists and the phrases are refreshed.
    /// </summary>
    public override void AddTo(Transform grid, ItemSlot item)
    {
        base.AddTo(grid, item);
        CalculateLootValue();
        SetCompleteButtonGraphic();
        UpdateList(activeCharacterInventoryUI.itemGrid, ref activePlayerItems);
        UpdateList(firstOtherCharacterInventoryUI.itemGrid, ref firstCharacterItems);
        UpdateList(secondOtherCharacterInventoryUI.itemGrid, ref secondCharacterItems);
        UpdateList(tradingTableInventory.itemGrid, ref tableItems);
        UpdatePhrases();
    }

    /// <summary>
    /// The label fades to 40% opacity whenever IsLootValid fails.
    /// </summary>
    private void SetCompleteButtonGraphic()
    {
        tradeButton.interactable = IsLootValid();

        if(tradeButton.interactable){
            tradeButton.GetComponentInChildren<TextMeshProUGUI>().alpha = 1;
        }else{
            tradeButton.GetComponentInChildren<TextMeshProUGUI>().alpha = 0.4f;
        }
    }

    /// <summary>
    /// If the target grid already holds a slot with the same item, the counts are added, e.g. 2 + 3
    /// shows 5, and the incoming slot is taken out of slotList and destroyed. Otherwise the slot
    /// goes last in the grid at unit scale. A null slotList leaves only the grids changed.
    /// </summary>
    public void AddTo(Transform grid, ItemSlot item, ref List<ItemSlot> slotList)
    {
        ItemSlot targetItem = CheckForItemSlotWithItem(grid, item.item);
        if (targetItem != null)
        {
            targetItem.count += item.count;
            targetItem.itemCount.text = targetItem.count.ToString();

            if (slotList != null)
            {
                slotList.Remove(item);
            }
            item.count = 0;

            // Out of every grid until destroyed at the end of the frame: no list counts it, no copy stacks onto it.
            item.transform.SetParent(null);
            Destroy(item.gameObject);
        }else{
            item.transform.SetParent(grid);
            item.transform.SetAsLastSibling();
            item.transform.localScale = Vector3.one;
        }
    }

    private void AddItemToList(ICollection<ItemSlot> list, ItemSlot item)
    {
        list.Add(item);
    } 
    
    private void RemoveItemFromList(ICollection<ItemSlot> list, ItemSlot item)
    {
        list.Remove(item);
    }

    /// <summary>
    /// Binds the inventory and moves every item whose exact type is Clue into excludedClues, so
    /// clues never appear as slots; walking backwards keeps indices valid while removing. It then
    /// builds the slots and fills items from the grid. The icon is applied through a cast to
    /// IconInventoryUI, so only the table call, which passes no icon, works with a plain
    /// CharacterInventoryUI.
    /// </summary>
    private void SetupCharacter(ref CharacterInventoryUI inventoryUI, ref Inventory inventory, out List<ItemSlot> items, Sprite icon = null)
    {
        inventoryUI.inventory = inventory;
        inventoryUI.excludedClues.Clear();
        for (int i = inventoryUI.inventory.items.Count-1; i >= 0; i--){
            if(inventoryUI.inventory.items[i].GetType() == typeof(Clue)){
                inventoryUI.excludedClues.Add((Clue)inventoryUI.inventory.items[i]);
                inventoryUI.inventory.Remove(inventoryUI.inventory.items[i]);
            }
        }
        inventoryUI.CreateInventoryItems<Item>(inventory);
        if(icon != null) ((IconInventoryUI)inventoryUI).icon = icon;
        items = new List<ItemSlot>();
        inventoryUI.itemGrid.GetComponentsInChildren<ItemSlot>(items);
        ExcludeDisabledSlots(ref items);
    }

    /// <summary>
    /// Drops slots whose exact type is DisabledItemSlot; walking backwards keeps the remaining
    /// indices valid as entries are removed.
    /// </summary>
    private void ExcludeDisabledSlots(ref List<ItemSlot> list)
    {
        for (int i = list.Count-1; i >= 0; i--){
            if(list[i].GetType() == typeof(DisabledItemSlot)){
                list.Remove(list[i]);
            }
        }
    }


    /// <summary>
    /// Refills the list in place from the grid's current ItemSlot components, so it matches the
    /// grid after merges, splits and destroys.
    /// </summary>
    public void UpdateList(Transform grid, ref List<ItemSlot> items)
    {
        items.Clear();
        if(grid.GetComponentsInChildren<ItemSlot>() != null){
            items.AddRange(grid.GetComponentsInChildren<ItemSlot>());
            ExcludeDisabledSlots(ref items);
        }
    }

    /// <summary>
    /// For each other character, the second flag is true when their value is not below the active
    /// player's and their slot count is at most one below the other character's. The third is true
    /// when their value is at least the other's, so equal values make it true for both.
    /// </summary>
    private void UpdatePhrases()
    {
        firstOtherCharacterBaloonText.SetText(CharacterSettings.Instance.GetMeetingPhrase(
            firstOtherSelectableCharacter,
            !(firstOtherCharacterLootValue < activePlayerLootValue || firstCharacterItems.Count < secondCharacterItems.Count-1),
            firstOtherCharacterLootValue >= secondOtherCharacterLootValue
            ));
        firstCharacterBaloon.SetActive(true);
        secondOtherCharacterBaloonText.SetText(CharacterSettings.Instance.GetMeetingPhrase(
            secondOtherSelectableCharacter,
            !(secondOtherCharacterLootValue < activePlayerLootValue || secondCharacterItems.Count < firstCharacterItems.Count-1),
            secondOtherCharacterLootValue >= firstOtherCharacterLootValue
            ));
        secondCharacterBaloon.SetActive(true);
    }

    /// <summary>
    /// Destroys every child of the grid and hands back a fresh empty list.
    /// </summary>
    private void FlushCharacter(CharacterInventoryUI inventory, out List<ItemSlot> items)
    {
        for (int i = inventory.itemGrid.childCount-1; i >= 0; i--)
        {
            Destroy(inventory.itemGrid.GetChild(i).gameObject);
        }

        items = new List<ItemSlot>();
    }

    /// <summary>
    /// Adds GetSlotValue with a factor of 1 over slots that hold an item; an empty list or
    /// item-less slots give 0.
    /// </summary>
    private void CalculateCharacterValue(out float total, ref List<ItemSlot> items)
    {
        total = 0;
        foreach (ItemSlot itemSlot in items)
        {
            if(itemSlot.item){
                total += ShareUtilities.GetSlotValue(itemSlot, 1f);
            }
        }
    }

    private void CalculateLootValue()
    {
        CalculateCharacterValue(out activePlayerLootValue, ref activePlayerItems);
        CalculateCharacterValue(out firstOtherCharacterLootValue, ref firstCharacterItems);
        CalculateCharacterValue(out secondOtherCharacterLootValue, ref secondCharacterItems);
        CalculateCharacterValue(out tableLootValue, ref tableItems);
    }

    /// <summary>
    /// Recalculates first so the decision uses the current lists; an invalid split changes nothing.
    /// </summary>
    private void CheckLoot()
    {
        CalculateLootValue();
        Debug.Log("Is Loot Valid? " + IsLootValid());
        if (IsLootValid())
        {
            SharingCompleted();
            finishSharingFSM.SendEvent("SHARING COMPLETED");
        }
    }


    /// <summary>
    /// Each UI is saved into the CharacterData found by casting its SelectableCharacter to an
    /// index. The first entry from GetOtherSelectableCharacters goes to the first other UI and the
    /// second to the second, so that order must match how the inventories were assigned. The table
    /// is not saved.
    /// </summary>
    private void SharingCompleted()
    {
        CharacterData[] allCharactersData = StoredGameDataManager.instance.GetCurrentLevelStatus().charactersData;
        SelectableCharacter selectedPlayableCharacter = StoredGameDataManager.instance.GetCurrentLevelStatus().selectableCharacters;
        SelectableCharacter[] otherPlayableCharacters = StoredGameDataManager.instance.GetOtherSelectableCharacters();
        activeCharacterInventoryUI.SaveInventory(allCharactersData[(int)selectedPlayableCharacter].inventory);
        firstOtherCharacterInventoryUI.SaveInventory(allCharactersData[(int)otherPlayableCharacters[0]].inventory);
        secondOtherCharacterInventoryUI.SaveInventory(allCharactersData[(int)otherPlayableCharacters[1]].inventory);
    }


#region Assign Functions

    /// <summary>
    /// Walks backwards because each ExchangeItem removes the slot from this same list through
    /// OnEndDrag.
    /// </summary>
    private void MoveToTable(List<ItemSlot> itemSlots, CharacterInventoryUI ui)
    {
        for (int i = itemSlots.Count - 1; i >= 0; i--)
        {
            if(!(itemSlots[i] is DisabledItemSlot))
                ExchangeItem(itemSlots[i], ui, tradingTableInventory);
        }
    }

    /// <summary>
    /// Lists are refreshed first so MoveToTable walks exactly the slots on screen. Once everything
    /// is on the table, stacks are split into single units and sorted by item value times count, so
    /// only firearm stacks are ranked by their stack total. Subdivision then deals them out, and
    /// values, button and phrases are refreshed once.
    /// </summary>
    private void AutoAssign()
    {
        UpdateList(activeCharacterInventoryUI.itemGrid, ref activePlayerItems);
        UpdateList(firstOtherCharacterInventoryUI.itemGrid, ref firstCharacterItems);
        UpdateList(secondOtherCharacterInventoryUI.itemGrid, ref secondCharacterItems);
        UpdateList(tradingTableInventory.itemGrid, ref tableItems);
        MoveToTable(activePlayerItems, activeCharacterInventoryUI);
        MoveToTable(firstCharacterItems, firstOtherCharacterInventoryUI);
        MoveToTable(secondCharacterItems, secondOtherCharacterInventoryUI);
        CalculateLootValue();
        SplitSlots(ref tableItems);
        tableItems = tableItems.OrderByDescending(item => (item.item.value * item.count)).ToList();
        Subdivision(tableItems.ToArray());
        CalculateLootValue();
        SetCompleteButtonGraphic();
        UpdatePhrases();
        AnalyticsEvent.Custom("auto_share", null);
    }

    /// <summary>
    /// Deals slots in turn: indexes 0, 3, 6… go to the second other character, 1, 4, 7… to the
    /// first, and 2, 5, 8… to the active one. With a descending order each round gives the active
    /// character the lowest of the three, e.g. values 10, 8, 6, 5, 3 give the second 10 and 5, the
    /// first 8 and 3, and the active 6.
    /// </summary>
    public void Subdivision(ItemSlot[] slots)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if(i%3 == 0){
                ExchangeItem(slots[i], tradingTableInventory, secondOtherCharacterInventoryUI);
            }else if(i%3 == 1){
                ExchangeItem(slots[i], tradingTableInventory, firstOtherCharacterInventoryUI);
            }else{
                ExchangeItem(slots[i], tradingTableInventory, activeCharacterInventoryUI);
            }
        }
    }

    /// <summary>
    /// Replaces each non-firearm stack with one single-unit slot per unit in the same grid, e.g. a
    /// stack of 3 becomes three slots of count 1, and destroys and removes the original. The new
    /// slots are appended only after the backwards loop, so they are not visited again.
    /// </summary>
    private void SplitSlots(ref List<ItemSlot> itemSlots)
    {
        List<ItemSlot> singleSlots = new List<ItemSlot>();
        for (int i = itemSlots.Count-1; i >= 0; i--){
            if(itemSlots[i].count > 1 && itemSlots[i].item.GetType() != typeof(Firearm)){
                for (int j = 0; j < itemSlots[i].count; j++){
                    ItemSlot temp = Instantiate(itemSlots[i], itemSlots[i].transform.position, itemSlots[i].transform.rotation);
                    temp.transform.localScale = Vector3.one;
                    temp.transform.SetParent(itemSlots[i].transform.parent);
                    temp.count = 1;
                    temp.itemCount.text = "1";
                    singleSlots.Add(temp);
                }

                Destroy(itemSlots[i].gameObject);
                itemSlots.Remove(itemSlots[i]);
            }
        }
        itemSlots.AddRange(singleSlots);
    }

    /// <summary>
    /// Returns the slot with the highest item value, or the lowest when lowest is set, skipping
    /// DisabledItemSlot; strict comparisons keep the first of equal candidates. With no eligible
    /// slot it falls back to items[0], which throws on an empty list.
    /// </summary>
    private ItemSlot PickItem(List<ItemSlot> items, bool lowest = false){
        ItemSlot itemSlot = null;
        foreach (ItemSlot candidate in items)
        {
            if(!lowest && !(candidate is DisabledItemSlot) && (itemSlot == null || (candidate.item.value > itemSlot.item.value))
            || lowest && !(candidate is DisabledItemSlot) && (itemSlot == null || (candidate.item.value < itemSlot.item.value)))
            {
                itemSlot = candidate;
            }
        }

        if(itemSlot == null) itemSlot = items[0];
        return itemSlot;
    }

    /// <summary>
    /// Presets the two grids that OnEndDrag reads, so the slot moves as if dragged from inventoryUI
    /// and dropped on tradeUI.
    /// </summary>
    private void ExchangeItem(ItemSlot item, CharacterInventoryUI inventoryUI, CharacterInventoryUI tradeUI, bool lowest = false)
    {
        startGrid = inventoryUI.itemGrid;
        LastGridOver = tradeUI.itemGrid;
        OnEndDrag(item);
    }

#endregion

    /// <summary>
    /// Also requires the two other characters' slot counts to differ by at most one, e.g. 4 and 3
    /// pass while 5 and 3 fail. Slots are counted, not units.
    /// </summary>
    private bool IsLootValid()
    {
        Debug.Log("PlayerLoot: " + activePlayerLootValue);
        Debug.Log("FirstCharacterLoot: " + firstOtherCharacterLootValue);
        Debug.Log("SecondCharacterLoot: " + secondOtherCharacterLootValue);
        Debug.Log("TableLoot: " + tableLootValue);
        return tableItems.Count == 0 && activePlayerLootValue <= firstOtherCharacterLootValue && activePlayerLootValue <= secondOtherCharacterLootValue && (secondCharacterItems.Count >= firstCharacterItems.Count-1 && !(firstCharacterItems.Count < secondCharacterItems.Count-1));
    }
}

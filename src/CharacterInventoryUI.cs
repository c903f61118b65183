/*
 * Fills a grid of item slots from a character's or an inventory's contents. It reuses existing
 * slot children in order, instantiates more from the slot prefab and destroys leftovers, and
 * SaveInventory can write the grid back into an Inventory. It also drives two message panels:
 * OnEnable wires their toggle buttons and hands them the shared Animator and item panel, and
 * ShowMessage picks one, fills it with localized text and a speaker, and can animate or shake its
 * button. When a panel is open, ShowMessage closes it and defers itself until
 * OnPanelAnimationFinish raises the static PanelAnimationFinished event. Tutorial highlights pause
 * the game until an InventoryClosed or ModeSwitched event removes them.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;


public class CharacterInventoryUI : MonoBehaviour
{
    public InventoryCanvasManager canvasManager;
    public Transform itemGrid;
    public GameObject slot;
    public Character character;
    public bool createInventoryItemsOnEnable = true;
    public Image characterImage;
    public Sprite defaultMessagesIcon;
    public TextMeshProUGUI characterName;
    public Inventory inventory;

    public GameObject itemPanel;
    public MessagePanel tutorialPanel;
    public MessagePanel messagePanel;
    private Animator uiAnimator;

    /// <summary>
    /// Static, so the open-panel flag is shared by every instance; ShowMessage and
    /// OnPanelAnimationFinish read it, and RemoveHighlight clears it for InventoryClosed tutorials.
    /// </summary>
    public static bool panelEnabled;
    /// <summary>
    /// Clues kept out of the grid; SaveInventory appends them to the items list after the slot
    /// contents.
    /// </summary>
    [HideInInspector] public List<Clue> excludedClues;

    /// <summary>
    /// Static; while true, clue slots drawn by CreateInventoryItems&lt;T&gt;(Character) are faded
    /// and their ItemSlot component disabled.
    /// </summary>
    public static bool hideMode = false;
    /// <summary>
    /// Holds the exact delegate HighlightObject subscribed, because RemoveHighlight must
    /// unsubscribe that same instance.
    /// </summary>
    private Action tutorialDelegate;
    private Animator messageButtonAnimator;
    /// <summary>
    /// Static one-shot queue: ShowMessage adds a retry of itself here, and OnPanelAnimationFinish
    /// invokes and then clears all handlers.
    /// </summary>
    public static event Action PanelAnimationFinished;

    /// <summary>
    /// Selects which event ends a tutorial highlight; None means no highlight is set up.
    /// </summary>
    public enum TutorialEvent
    {
        None,
        InventoryClosed,
        ModeSwitched
    }

    public virtual void OnEnable()
    {
        // With no character assigned, falls back to the player; if there is none either, nothing
        // below runs, so the grid and panels keep their previous state.
        if (!character)
        {
            character = Character.GetPlayer();
            if (!character)
                return;
        }

        if (createInventoryItemsOnEnable)
            CreateInventoryItems<Item>(character);

        canvasManager.Selected = null;
        uiAnimator = GetComponent<Animator>();
        
        if (messagePanel != null)
        {
            // Listeners are removed first so repeated enables leave a single toggle handler
            // instead of stacking several that would flip the panel straight back.
            messagePanel.button.onClick.RemoveAllListeners();
            messagePanel.button.onClick.AddListener(() =>
            {
                if (messagePanel.shown)
                    messagePanel.DisableMessageCanvas();
                else messagePanel.EnableMessageCanvas();
            });
            
            // Each enable resets the panel to hidden and hands it the button's Animator plus the
            // shared UI Animator and item panel it uses when opening and closing.
            messagePanel.shown = false;
            messagePanel.animator = messagePanel.button.GetComponent<Animator>();
            messagePanel.uiAnimator = uiAnimator;
            messagePanel.itemPanel = itemPanel;
        }

        if (tutorialPanel != null)
        {
            tutorialPanel.button.onClick.RemoveAllListeners();
            tutorialPanel.button.onClick.AddListener(() =>
            {
                if (tutorialPanel.shown)
                    tutorialPanel.DisableMessageCanvas();
                else tutorialPanel.EnableMessageCanvas();
            });
            
            tutorialPanel.shown = false;
            tutorialPanel.animator = tutorialPanel.button.GetComponent<Animator>();
            tutorialPanel.uiAnimator = uiAnimator;
            tutorialPanel.itemPanel = itemPanel;
        }
        
        // Both header fields are optional; each is filled only when assigned.
        if (characterImage != null) characterImage.sprite = character.person.icon;
        if (characterName != null) characterName.SetText(character.person.name);
    }

    /// <summary>
    /// Rebuilds the given inventory in the grid's slot order: it is cleared first, then each slot,
    /// inactive ones included, adds its item once per count, so a slot with count 3 adds its item
    /// three times. Excluded clues are appended straight to the items list, bypassing Add.
    /// </summary>
    public void SaveInventory(Inventory inventory)
    {
        inventory.Clear();
        List<ItemSlot> itemSlots = new List<ItemSlot>();
        itemGrid.GetComponentsInChildren(true, itemSlots);
        foreach (ItemSlot itemSlot in itemSlots)
        {
            for (var i = 0; i < itemSlot.count; i++)
                inventory.Add(itemSlot.item);
        }

        inventory.items.AddRange(excludedClues);
    }

    /// <summary>
    /// Maps each unique item of type T to one grid child by position: child i is reused while i is
    /// below the starting child count, and further items get new slots from the prefab. Example: 5
    /// children and 3 items reuse children 0–2 and destroy 3 and 4; 5 children and 7 items reuse
    /// all 5, instantiate 2 and destroy none.
    /// </summary>
    public virtual void CreateInventoryItems<T>(Character character) where T : Item
    {
        var weapon = character.HeldWeapon;
        var i = 0;
        var childCount = itemGrid.childCount;
        var uniqueItems = character.inventory.GetUniqueItems<T>();
        foreach (var item in uniqueItems)
        {
            ItemSlot slot;
            if (i < childCount)
                slot = itemGrid.GetChild(i++).GetComponent<ItemSlot>();
            else
            {
                var newSlot = Instantiate(this.slot, itemGrid);
                slot = newSlot.GetComponent<ItemSlot>();
            }
            
            

            // The exact type test means only items whose runtime type is Clue itself get the clue
            // background and hidden counter; subclasses take the other branch.
            if (item.GetType() == typeof(Clue))
            {
                slot.backgroundImage.color = slot.clueItemImageColor;
                if (slot.counterImage != null) slot.counterImage.gameObject.SetActive(false);
                if (slot.itemCount != null) slot.itemCount.gameObject.SetActive(false);
            }
            else
            {
                if (slot.counterImage != null) slot.counterImage.gameObject.SetActive(true);
                if (slot.itemCount != null) slot.itemCount.gameObject.SetActive(true);
                slot.SetUnequippedGraphic();
            }
            
            slot.canvasManager = canvasManager;
            slot.item = item;
            slot.count = character.inventory.Count(item);
            slot.SetUnselectedGraphic();
            // Comparing with the held weapon marks that slot as equipped in the canvas manager.
            if (slot.item == weapon)
                canvasManager.Equipped = slot;

            canvasManager.UpdateSlot(slot);
            
            // In hide mode a clue slot is drawn at 0.35 alpha and its ItemSlot component disabled;
            // every other slot stays fully opaque and enabled.
            if(slot.GetComponent<CanvasGroup>() != null) 
                slot.GetComponent<CanvasGroup>().alpha = slot.item.GetType() == typeof(Clue) && hideMode ? 0.35f : 1;
            slot.enabled = hideMode ? !(slot.item.GetType() == typeof(Clue)) : true;
        }

        
        
        
        // Children from i onward got no item this pass and are destroyed; Destroy is deferred to
        // the end of the frame, so childCount and the GetChild indices stay valid inside the loop.
        if (i < childCount)
        {
            for (var j = i; j < childCount; j++)
            {
                Destroy(itemGrid.GetChild(j).gameObject);
            }
        }
    }


    /// <summary>
    /// Same reuse-then-trim pass as the Character overload, but reading items and counts from the
    /// given inventory and without clue styling, equip marking or hide mode.
    /// </summary>
    public virtual void  CreateInventoryItems<T>(Inventory inventory)  where T : Item
    {
        var i = 0;
        var childCount = itemGrid.childCount;
        var uniqueItems = inventory.GetUniqueItems<T>();
        foreach (var item in uniqueItems)
        {
            ItemSlot slot;
            if (i < childCount)
                slot = itemGrid.GetChild(i++).GetComponent<ItemSlot>();
            else
            {
                var newSlot = Instantiate(this.slot, itemGrid);
                slot = newSlot.GetComponent<ItemSlot>();
            }
            
            slot.canvasManager = canvasManager;
            slot.item = item;
            slot.count = inventory.Count(item);
            canvasManager.UpdateSlot(slot);
        }

        if (i < childCount)
        {
            for (var j = i; j < childCount; j++)
            {
                Destroy(itemGrid.GetChild(j).gameObject);
            }
        }
    }

    /// <summary>
    /// Same slot reuse over an explicit list, in list order; counts still come from the assigned
    /// character's inventory, so that field must be set.
    /// </summary>
    public virtual void CreateInventoryItems(List<Item> uniqueItems)
    {
        var i = 0;
        var childCount = itemGrid.childCount;
        foreach (var item in uniqueItems)
        {
            ItemSlot slot;
            if (i < childCount)
                slot = itemGrid.GetChild(i++).GetComponent<ItemSlot>();
            else
            {
                var newSlot = Instantiate(this.slot, itemGrid);
                slot = newSlot.GetComponent<ItemSlot>();
            }
            
            slot.canvasManager = canvasManager;
            slot.item = item;
            slot.count = character.inventory.Count(item);
            canvasManager.UpdateSlot(slot);
        }

        if (i < childCount)
        {
            for (var j = i; j < childCount; j++)
            {
                Destroy(itemGrid.GetChild(j).gameObject);
            }
        }
    }

    /// <summary>
    /// Finds the first slot under this object whose item name matches, lowers its count by one and
    /// refreshes it; later matches are untouched and no slot is removed.
    /// </summary>
    public void RemoveWeaponUI(string weaponName)
    {
        foreach (ItemSlot itemSlot in GetComponentsInChildren<ItemSlot>())
        {
            if (itemSlot.item && itemSlot.item.name == weaponName)
            {
                itemSlot.count--;
                canvasManager.UpdateSlot(itemSlot);
                return;
            }
        }
    }

    /// <summary>
    /// Matches by reference and marks the first matching slot as equipped; the previous item is not
    /// used, and with no match nothing changes.
    /// </summary>
    public void EquipWeaponUI(Item previtem, Item item)
    {
        foreach (ItemSlot itemSlot in GetComponentsInChildren<ItemSlot>())
        {
            if (itemSlot.item == item)
            {
                canvasManager.Equipped = itemSlot;
                return;
            }
        }
    }

    public void ShowMessage
    (
        bool showCanvas,
        bool animate = false,
        bool shake = false,
        float shakeIntensity = 100,
        float shakeDuration = 0.5f,
        DialogueFragment messageFragment = null, DialogueFragment titleFragment = null,
        string enterAnimation = "DownUp",
        List<GameObject> highlightedObject = null,
        TutorialEvent subscription = TutorialEvent.None,
        bool isTutorial = true,
        bool hideMessage = false
    )
    {
        // An open panel is closed first: flags are reset, the Back trigger plays, and the same
        // call is queued to run again once OnPanelAnimationFinish fires with panelEnabled false.
        if (panelEnabled)
        {
            tutorialPanel.shown = false;
            messagePanel.shown = false;
            UIManager.instance.pickUpPanelShown = false;
            uiAnimator.SetTrigger("Back");
            PanelAnimationFinished += () =>
            {
                ShowMessage(
                           showCanvas,
                           animate,
                           shake,
                           shakeIntensity,
                           shakeDuration,
                           messageFragment,
                           titleFragment,
                           enterAnimation,
                           highlightedObject,
                           subscription,
                           isTutorial,
                           hideMessage
                           );
            };
        }
        else
        {
        
            // isTutorial chooses which panel shows its button; the other panel's button and panel
            // are hidden and marked not shown, so only one message button stays active.
            var buttonPanel = isTutorial ? tutorialPanel : messagePanel;
            var otherPanel = isTutorial ? messagePanel : tutorialPanel;
            buttonPanel.SetMessageButton(true);
            otherPanel.SetMessageButton(false);
            otherPanel.panel.SetActive(false);
            otherPanel.shown = false;
        
            if (isTutorial && messageFragment)
            {
                //Analytics data
                AnalyticsEvent.TutorialStart(messageFragment.name);
                
                // Text is read in the current language and falls back to the default language when
                // that entry is empty.
                var message = messageFragment.text.Get(DialogueSettings.Instance.language);
                if (message == string.Empty) message = messageFragment.text.Get(DialogueSettings.Instance.defaultLanguage);
                var title = titleFragment ? titleFragment.text.Get(DialogueSettings.Instance.language) : null;
                // With no title fragment, title stays null rather than empty, so the fallback
                // lookup is skipped.
                if (title == string.Empty) title = titleFragment.text.Get(DialogueSettings.Instance.defaultLanguage);
            
                // The speaker name prefers the resolved speaker's localized name, then its plain
                // name, then the fragment's own speaker in the same order; it stays empty when
                // neither exists.
                var speakerPerson = GameDataSettings.Instance.GetSpeaker(messageFragment, Character.GetPlayer().person);
                var person = string.Empty;
                if (speakerPerson)
                    person = speakerPerson.localizedName ? speakerPerson.localizedName.Get(DialogueSettings.Instance.language) : speakerPerson.name;
                else if (messageFragment.speaker)
                    person = messageFragment.speaker.localizedName ? messageFragment.speaker.localizedName.Get(DialogueSettings.Instance.language) : messageFragment.speaker.name;
            
                // The icon follows the same order and ends at defaultMessagesIcon.
                var icon = speakerPerson ? speakerPerson.icon : messageFragment.speaker ? messageFragment.speaker.icon : defaultMessagesIcon;
										
                buttonPanel.SetMessageCanvasData(message, icon, person, false);
            }
            else if (!isTutorial)
            {
                messagePanel.GetComponentInChildren<Button>().gameObject.SetActive(!hideMessage);
				        			
                // For regular messages the caller is chosen from the current level's selectable
                // characters, and its icon and name head the panel.
                var p = MeetingMessagePersonRules.Instance.GetCaller(StoredGameDataManager.instance.GetCurrentLevelStatus().selectableCharacters);
							
                var message = messageFragment.text.Get(DialogueSettings.Instance.language);
                if (message == string.Empty) message = messageFragment.text.Get(DialogueSettings.Instance.defaultLanguage);
							
                buttonPanel.SetMessageCanvasData(message, p.icon, p.name, true);
            }

            if (animate) buttonPanel.animator.SetTrigger("Animate");
            // With the defaults the shake amount is (100, 100, 0) for half a second.
            if (shake) iTween.ShakePosition(buttonPanel.button.gameObject, (Vector3.up+Vector3.right)*shakeIntensity, shakeDuration);
            if (showCanvas) buttonPanel.EnableMessageCanvas(enterAnimation);

            // Highlighting needs both a list of objects and an event that will end it.
            if (highlightedObject != null && subscription != TutorialEvent.None)
            {
                HighlightObject(highlightedObject, subscription);
            }
        }
    }

    /// <summary>
    /// Runs the queued ShowMessage retries only once the panel is no longer enabled, then drops all
    /// handlers so each retry runs once.
    /// </summary>
    public void OnPanelAnimationFinish()
    {
        if (!panelEnabled)
        {
            PanelAnimationFinished?.Invoke();
            PanelAnimationFinished = null;
        }
    }
    
    /// <summary>
    /// Gives each highlighted object its own Canvas at sorting order 6 and a GraphicRaycaster so it
    /// draws and takes clicks above the tutorial highlighter overlay; the game stays paused and the
    /// tutorial button locked until the chosen event fires.
    /// </summary>
    private void HighlightObject(List<GameObject> highlighted, TutorialEvent subscription)
    {
        
        var highlightedCanvases = new List<Canvas>();
        var highlightedRaycaster = new List<GraphicRaycaster>();
        foreach (var highlightedObject in highlighted)
        {
            //create canvas on top of highlighted objects
            var parentCanvas = highlightedObject.AddComponent<Canvas>();
            var raycaster =  highlightedObject.AddComponent<GraphicRaycaster>();
            parentCanvas.overrideSorting = true;
            parentCanvas.sortingOrder = 6;
            raycaster.ignoreReversedGraphics = true;
            raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;
            
            highlightedCanvases.Add(parentCanvas);
            highlightedRaycaster.Add(raycaster);
        }

        tutorialPanel.button.interactable = false;
        UIManager.instance.tutorialHighlighter.SetActive(true);
        GameManager.SetGamePause(true);
        
        // The lambda captures the lists of added components so RemoveHighlight destroys exactly
        // those.
        tutorialDelegate = () =>
        {
            RemoveHighlight(subscription, highlightedCanvases, highlightedRaycaster);
        };
        
        switch (subscription)
        {
            case TutorialEvent.InventoryClosed:
                UIManager.instance.InventoryClosed += tutorialDelegate;
                break;
            case TutorialEvent.ModeSwitched:
                Character.GetPlayer().ModeChanged += tutorialDelegate;
                break;
            // ShowMessage never passes None here, so from that path this branch is not reached.
            default:
                Debug.LogWarning("TutorialEvent not implemented!");
                break;
        }

    }

    /// <summary>
    /// Undoes HighlightObject: unpauses, hides the highlighter, re-enables the tutorial button and
    /// destroys the added components.
    /// </summary>
    private void RemoveHighlight(TutorialEvent subscription, List<Canvas> highlightedCanvas, List<GraphicRaycaster> highlightedRaycaster )
    {
        GameManager.SetGamePause(false);
        UIManager.instance.tutorialHighlighter.SetActive(false);
        tutorialPanel.button.interactable = true;

        // Raycasters go before canvases because GraphicRaycaster requires a Canvas on the same
        // object.
        foreach (var raycaster in highlightedRaycaster)
        {
            UnityEngine.Object.Destroy(raycaster);
        }
        
        foreach (var canvas in highlightedCanvas)
        {
            UnityEngine.Object.Destroy(canvas);
        }

        switch (subscription)
        {
            // Closing the inventory also hides the tutorial button and panel and clears
            // panelEnabled; a mode switch only closes the message canvas.
            case TutorialEvent.InventoryClosed:
                UIManager.instance.InventoryClosed -= tutorialDelegate;
                tutorialPanel.button.gameObject.SetActive(false);
                tutorialPanel.panel.SetActive(false);
                panelEnabled = false;
                tutorialPanel.shown = false;
                break;
            case TutorialEvent.ModeSwitched:
                Character.GetPlayer().ModeChanged -= tutorialDelegate;
                tutorialPanel.DisableMessageCanvas();
                break;
            default:
                Debug.LogWarning("TutorialEvent not implemented!");
                break;
        }

        tutorialDelegate = null;
        // Then tells the PlayMaker FSM on an object named Events FSM to handle CheckExit; if no
        // such FSM exists the null-conditional skips the call.
        PlayMakerFSM.FsmList.Find(x => x.gameObject.name == "Events FSM")?.SendEvent("CheckExit");
    }

    /// <summary>
    /// With a clue given, returns the first slot holding that exact item; with null, the first slot
    /// whose item is exactly of type Clue. Slots are searched in hierarchy order, and null comes
    /// back when none match.
    /// </summary>
    public GameObject GetClueItemSlot(Item clueToSearch)
    {
        var slots = itemGrid.GetComponentsInChildren<ItemSlot>();

        foreach (var slot in slots)
        {
            if (clueToSearch != null && slot.item == clueToSearch)
            {
                Debug.Log("Found clue to search "+clueToSearch.name);
                return slot.gameObject;
            }
            if (clueToSearch == null && slot.item.GetType() == typeof(Clue))
            {
                Debug.Log("Found first "+slot.item.name);
                return slot.gameObject;
            }
        }
        
        Debug.Log("There is no clue in inventory");
        return null;
    }
}

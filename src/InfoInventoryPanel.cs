/*
 * Shows the details of the slot that the canvas manager reports as Selected, and switches its
 * action buttons on or off to match. OnEnable subscribes UpdateItemInfo to the manager's
 * ItemSelected event and wires the five buttons, and OnDisable removes those same listeners. Each
 * button handler reads canvasManager.Selected when clicked and acts on the player returned by
 * Character.GetPlayer. The static CharacterInventoryUI.hideMode flag decides whether the panel
 * offers hide, or examine and equip.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoInventoryPanel : MonoBehaviour
{
	public InventoryCanvasManager canvasManager;

	public Image itemImage;

	public Sprite noItemSelectedImage;

	public TextMeshProUGUI itemName;

	public TextMeshProUGUI itemDescription;

	public TextMeshProUGUI itemValue;

	public GameObject itemInfo;

	public GameObject equipButton;

	public GameObject unequipButton;

	public GameObject arButton;

	public GameObject examine;

	public GameObject hide;

	/// <summary>
	/// Supplies the preview sprite when nothing is selected, so it must be assigned, because its
	/// inventoryPreview is read without a null check.
	/// </summary>
	public Item emptyItem;

	private void OnEnable()
	{
		if (!canvasManager) Debug.LogError("InfoPanel missing canvasManager SO");

		canvasManager.ItemSelected.AddListener(UpdateItemInfo);

		equipButton.GetComponentInChildren<Button>().onClick.AddListener(UseItem);
		unequipButton.GetComponentInChildren<Button>().onClick.AddListener(Unequip);
		examine.GetComponentInChildren<Button>().onClick.AddListener(Examine);
		arButton.GetComponentInChildren<Button>().onClick.AddListener(HideInAR);
		hide.GetComponentInChildren<Button>().onClick.AddListener(Hide);
	}

	private void OnDisable()
	{
		canvasManager.ItemSelected.RemoveListener(UpdateItemInfo);

		equipButton.GetComponentInChildren<Button>().onClick.RemoveListener(UseItem);
		unequipButton.GetComponentInChildren<Button>().onClick.RemoveListener(Unequip);
		examine.GetComponentInChildren<Button>().onClick.RemoveListener(Examine);
		arButton.GetComponentInChildren<Button>().onClick.RemoveListener(HideInAR);
		hide.GetComponentInChildren<Button>().onClick.RemoveListener(Hide);

		// The sprite reset depends on itemInfo being set, so a panel without itemInfo keeps its
		// last image.
		if (itemInfo != null)
		{
			itemImage.sprite = noItemSelectedImage;
			itemInfo.SetActive(false);
		}
	}

	/// <summary>
	/// A weapon joins the quick inventory and becomes the held weapon, while any other item runs
	/// its own Use. The Equipped setter then ignores a non-weapon slot, and assigning the slot that
	/// is already equipped clears Equipped instead.
	/// </summary>
	private void UseItem()
	{
		var player = Character.GetPlayer();
		if (player != null)
		{
			var selected = canvasManager.Selected;
			var weapon = selected.item as Weapon;

			if (weapon != null)
			{
				player.AddToQuickInventory(weapon);
				player.HeldWeapon = weapon;
			}
			else selected.item.Use(player);

			canvasManager.Equipped = selected;
		}

		equipButton.gameObject.SetActive(false);
		unequipButton.gameObject.SetActive(true);
	}

	private void Unequip()
	{
		var player = Character.GetPlayer();
		if (player != null)
		{
			// Using null saves a character's HeldWeapon as an empty variable
			player.HeldWeapon = null;
		}

		// This must run before Equipped is cleared, because UnEquip returns early on null and the
		// slot would keep its equipped tint.
		canvasManager.UnEquip(canvasManager.Equipped);
		canvasManager.Equipped = null;
		equipButton.gameObject.SetActive(true);
		unequipButton.gameObject.SetActive(false);
	}


	void HideInAR()
	{
		// Selected must be an ARItem here, or the cast throws.
		var selected = (ARItem)canvasManager.Selected;

		HideRoomManager.instance.HidingItem(selected);
	}

	/// <summary>
	/// Runs on every ItemSelected. For example, with hideMode on and a weapon selected, only hide
	/// shows; with hideMode off and that weapon already equipped, only unequip shows.
	/// </summary>
	public void UpdateItemInfo()
	{
		if (itemInfo != null) itemInfo.SetActive(true);

		Item item;
		if (canvasManager.Selected != null)
		{
			item = canvasManager.Selected.item;
			itemImage.sprite = item.inventoryPreview;

			if (item.itemName != null)
			{
				var title = item.itemName.text.Get(DialogueSettings.Instance.language);
				if (title == string.Empty)
				{
					title = item.itemName.text.Get(DialogueSettings.Instance.defaultLanguage);
				}
				itemName.text = title;
			}
			else
			{
				itemName.text = string.Empty;
			}

			// This is an exact type test, so subclasses of Clue get no examine button, unlike the
			// `is Weapon` test below.
			examine.gameObject.SetActive(item.GetType() == typeof(Clue) && !CharacterInventoryUI.hideMode);

			hide.SetActive(CharacterInventoryUI.hideMode);

			if (item is Weapon && !CharacterInventoryUI.hideMode)
			{
				equipButton.gameObject.SetActive(canvasManager.Equipped != canvasManager.Selected);
				unequipButton.gameObject.SetActive(canvasManager.Equipped == canvasManager.Selected);
			}
			else
			{
				equipButton.gameObject.SetActive(false);
				unequipButton.gameObject.SetActive(false);
			}
		}
		else
		{
			item = emptyItem;
			itemImage.sprite = item.inventoryPreview;
			itemName.text = string.Empty;

			examine.gameObject.SetActive(false);
			hide.SetActive(false);
			equipButton.gameObject.SetActive(false);
			unequipButton.gameObject.SetActive(false);
		}
	}

	void Examine()
	{
		var selected = canvasManager.Selected;
		UIManager.instance.GetComponent<Canvas>().enabled = false;
		GameManager.SetGamePause(true);

		var objectToShow = ((Clue)selected.item).object3DView;
		if (objectToShow == null)
		{
			objectToShow = GameDataSettings.Instance.defaultClueObject;
		}

		if (ClueVisualizerCamera.clueVisualizerCamera == null)
		{
			Instantiate(Settings.Instance.clueVisualizerCameraPrefab);
		}
		ClueVisualizerCamera.clueVisualizerCamera.Activate(objectToShow, null, true);
	}

	/// <summary>
	/// Removes the item once per unit in the slot, so a count of 3 means three Remove calls. It
	/// then stores health and inventory, switches the stored character to the player's and saves;
	/// hideMode and the UI state reset even without a player.
	/// </summary>
	void Hide()
	{
		var selected = canvasManager.Selected;

		StoredGameDataManager.instance.SetHiddenItem(selected);
		var player = Character.GetPlayer();
		if (player != null)
		{
			for (int i = 0; i < selected.count; i++)
			{
				player.inventory.Remove(selected.item);
			}

			var selected_char = StoredGameDataManager.instance.storedGameData.currentLevelStatus.selectableCharacters;
			// The old selectableCharacters value indexes charactersData before it is overwritten
			// below, so the snapshot goes to the previous character's entry.
			var data = StoredGameDataManager.instance.storedGameData.currentLevelStatus.charactersData[(int)selected_char];
			data.health = player.CurrentHealth;
			data.inventory = new Inventory(player.inventory);

			StoredGameDataManager.instance.storedGameData.currentLevelStatus.selectableCharacters = GameDataSettings.Instance.PersonToSelectableCharacter(player.Person);

			StoredGameDataManager.instance.Save();
		}

		CharacterInventoryUI.hideMode = false;
		UIManager.instance.SetState("Level");
	}
}

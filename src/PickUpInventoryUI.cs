/*
 * Loot window for another character's inventory that can take everything, take everything while
 * equipping the first weapon, or examine the first clue. Each action first requires
 * Character.GetPlayer to return a player. OnEnable rebinds the buttons and caches the quick
 * inventory UI, which Equip uses to refresh the three weapon slots afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickUpInventoryUI : CharacterInventoryUI
{
	public Button pickup;
	public Button equip;
	public Button examine;

	CharacterQuickInventoryUI inventoryUI;

	public override void OnEnable()
	{
		base.OnEnable();

		// Clearing first keeps repeated enables from stacking duplicate listeners.
		pickup.onClick.RemoveAllListeners();
		equip.onClick.RemoveAllListeners();

		if (examine != null) examine.onClick.RemoveAllListeners();

		pickup.onClick.AddListener(PickUp);
		equip.onClick.AddListener(Equip);
		if (examine != null) examine.onClick.AddListener(Examine);

		if (!inventoryUI && UIManager.instance)
		{
			inventoryUI = UIManager.instance.GetComponentInChildren<CharacterQuickInventoryUI>();
		}
	}

	void PickUp()
	{
		var player = Character.GetPlayer();
		if (player != null)
		{
			player.inventory.Add(this.character.inventory.items);

			this.character.inventory.Clear();

			player.StopLoot();
		}
	}

	void Equip()
	{
		var player = Character.GetPlayer();
		if (player != null)
		{
			if (!inventoryUI && UIManager.instance)
			{
				inventoryUI = UIManager.instance.GetComponentInChildren<CharacterQuickInventoryUI>();
			}

			FXManager.Instance.Play(null, "InventoryEquip");

			// Read before PickUp clears the looted inventory, so that inventory must hold at least
			// one weapon.
			Weapon weapon = (Weapon)this.character.inventory.GetWeapons()[0];

			player.HeldWeapon = weapon;

			PickUp();

			// Finds the same weapon reference in the player's inventory after the transfer and
			// calls Use on it.
			player.inventory.items.Find(x => x == weapon).Use(player);

			if (inventoryUI.firearmItemSlot != null) canvasManager.UpdateSlot(inventoryUI.firearmItemSlot);
			if (inventoryUI.knifeItemSlot != null) canvasManager.UpdateSlot(inventoryUI.knifeItemSlot);
			if (inventoryUI.fistItemSlot != null) canvasManager.UpdateSlot(inventoryUI.fistItemSlot);
		}
	}

	void Examine()
	{
		var player = Character.GetPlayer();
		if (player != null)
		{
			UIManager.instance.GetComponent<Canvas>().enabled = false;
			GameManager.SetGamePause(true);

			// Shows the first Clue from the looted inventory, and the same clue is passed to the
			// viewer together with the looted character.
			var objectToShow = ((Clue)(this.character.inventory.GetUniqueItems<Clue>())[0]).object3DView;
			if (objectToShow == null)
			{
				objectToShow = GameDataSettings.Instance.defaultClueObject;
			}

			if (ClueVisualizerCamera.clueVisualizerCamera == null)
			{
				Instantiate(Settings.Instance.clueVisualizerCameraPrefab);
			}
			ClueVisualizerCamera.clueVisualizerCamera.Activate(objectToShow, this.character, false, this.character.inventory.GetUniqueItems<Clue>()[0]);
		}
	}
}

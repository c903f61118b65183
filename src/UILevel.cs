/*
 * Runs the level HUD as a UI state. Entering shows the HUD, creates the quick inventory and avatar
 * if absent, gives each existing and later-added character a health bar and hooks the player's
 * loot and mode events. Leaving unhooks these and hides the HUD. Each frame Update refreshes the
 * bars, drops those of destroyed characters and completes a loot close once pickUpPanelShown goes
 * false. Health bars outlive a visit and are destroyed only at Deinitialize.
 */
using System.Collections.Generic;
using UnityEngine;

// The in-level HUD: UIManager.level (which holds the loot PickUpInventoryUI), the quick inventory,
// the player's avatar and a health bar for every character.
public class UILevel : IState
{
	public GameObject iconPrefab;
	public GameObject healthbarPrefab;
	public GameObject playerUIAvatarPrefab;
	public GameObject quickInventoryPrefab;
	public GameObject inventoryButton;

	/// <summary>
	/// Keyed by character so AddHealthbar never makes a second bar for one character, which matters
	/// because Start re-adds every character on each entry.
	/// </summary>
	Dictionary<Character, Healthbar> healthbars = new Dictionary<Character, Healthbar>();
	Character player;
	PickUpInventoryUI loot;
	/// <summary>
	/// True from OpenLoot until LootClosed; together with pickUpPanelShown it tells a closing panel
	/// apart from an open one.
	/// </summary>
	bool lootOpen;

	GameObject Hud { get { return UIManager.instance.level; } }

	public void Initialize()
	{
		if (Hud)
			Hud.SetActive(false);
	}

	public void Deinitialize()
	{
		foreach (var healthbar in healthbars.Values)
			healthbar.Destroy();
		healthbars.Clear();
	}

	public string GetName()
	{
		return "Level";
	}

	public void Start()
	{
		Hud.SetActive(true);
		inventoryButton.SetActive(UIManager.instance.inventoryButtonEnabled);
		loot = Hud.GetComponent<PickUpInventoryUI>();

		// Nothing here destroys these HUD children, so they are created only on the first entry
		// and reused on later ones.
		if (!UIManager.instance.GetComponentInChildren<CharacterQuickInventoryUI>(true))
			Object.Instantiate(quickInventoryPrefab, Hud.transform);
		if (!UIManager.instance.uiAvatar)
			UIManager.instance.uiAvatar = Object.Instantiate(playerUIAvatarPrefab, Hud.transform).GetComponent<UIAvatar>();

		if (Character.allCharacters != null)
			foreach (var character in Character.allCharacters)
				AddHealthbar(character);
		Character.CharacterAdded += AddHealthbar;

		player = Character.GetPlayer();
		if (player)
		{
			player.Looting += OpenLoot;
			player.StopLooting += CloseLoot;
			player.ModeChanged += SetAvatar;
			SetAvatar();
		}
	}

	public void Finish()
	{
		Character.CharacterAdded -= AddHealthbar;
		if (player)
		{
			player.Looting -= OpenLoot;
			player.StopLooting -= CloseLoot;
			player.ModeChanged -= SetAvatar;
		}
		// Leaving while the loot panel is open or closing finishes the close at once, since Update
		// no longer runs to do it.
		if (lootOpen)
		{
			UIManager.instance.pickUpPanelShown = false;
			LootClosed();
		}
		inventoryButton.SetActive(false);
		Hud.SetActive(false);
	}

	public void Update()
	{
		// Loops over a copy of the keys because destroyed characters are removed from the
		// dictionary inside the loop.
		foreach (var character in new List<Character>(healthbars.Keys))
		{
			var healthbar = healthbars[character];
			// A destroyed Unity object compares as false, so this catches characters destroyed
			// since the last frame.
			if (!character)
			{
				Object.Destroy(healthbar.gameObject);
				healthbars.Remove(character);
			}
			else if (healthbar.character)
			{
				healthbar.Set();
				healthbar.SetPosition();
			}
		}

		// Stands for the end of the loot panel's closing animation, whoever started it (CloseLoot or
		// CharacterInventoryUI.ShowMessage, which clears pickUpPanelShown).
		if (lootOpen && !UIManager.instance.pickUpPanelShown)
			LootClosed();
	}

	void AddHealthbar(Character character)
	{
		if (healthbarPrefab && !healthbars.ContainsKey(character))
			healthbars.Add(character, new Healthbar(character, Object.Instantiate(healthbarPrefab, Hud.transform)));
	}

	void SetAvatar()
	{
		var avatar = UIManager.instance.uiAvatar;
		avatar.icon.sprite = player.CurrentMode == Mode.Action ? player.person.actionIcon : player.person.explorationIcon;
		avatar.label.text = player.person.name;
	}

	void OpenLoot(Character looted)
	{
		loot.character = looted;
		loot.CreateInventoryItems<Item>(looted);
		if (loot.itemPanel)
			loot.itemPanel.SetActive(true);
		loot.GetComponent<Animator>().SetTrigger("DownUp");
		CharacterInventoryUI.panelEnabled = true;
		UIManager.instance.pickUpPanelShown = true;
		lootOpen = true;
	}

	void CloseLoot()
	{
		// Ignores a second close, or one after the panel was already dismissed; the item panel
		// itself is hidden later by LootClosed.
		if (!UIManager.instance.pickUpPanelShown)
			return;
		UIManager.instance.pickUpPanelShown = false;
		loot.GetComponent<Animator>().SetTrigger("Back");
	}

	void LootClosed()
	{
		lootOpen = false;
		if (loot.itemPanel)
			loot.itemPanel.SetActive(false);
		CharacterInventoryUI.panelEnabled = false;
		loot.OnPanelAnimationFinish();
	}
}

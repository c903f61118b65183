/*
 * The map screen: on entry it shows the icon of the character chosen in the saved level status and
 * shows the inventory button only when UIManager enables it; the button opens the inventory state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMapScreen : UIPanelState
{
	public GameObject mapScreen;
	public Button inventoryButton;
	public Image activePlayerSprite;

	protected override GameObject Panel { get { return mapScreen; } }

	public override string GetName()
	{
		return "MapScreen";
	}

	public override void Initialize()
	{
		base.Initialize();
		if (inventoryButton)
			inventoryButton.onClick.AddListener(UIManager.instance.SetInventoryState);
	}

	public override void Deinitialize()
	{
		if (inventoryButton)
			inventoryButton.onClick.RemoveListener(UIManager.instance.SetInventoryState);
	}

	public override void Start()
	{
		base.Start();
		var selected = StoredGameDataManager.instance.GetCurrentLevelStatus().selectableCharacters;
		activePlayerSprite.sprite = GameDataSettings.Instance.SelectableCharacterToPerson(selected).icon;
		inventoryButton.gameObject.SetActive(UIManager.instance.inventoryButtonEnabled);
	}
}

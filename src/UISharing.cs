using UnityEngine;

public class UISharing : UIPanelState
{
	public GameObject sharingScreenPanel;

	protected override GameObject Panel { get { return sharingScreenPanel; } }

	public override string GetName()
	{
		return "SharingScreen";
	}

	// Fills the sharing canvas from the saved level status; it works on copies, and only a completed
	// sharing writes the inventories back.
	public override void Start()
	{
		var data = StoredGameDataManager.instance;
		var status = data.GetCurrentLevelStatus();
		var others = data.GetOtherSelectableCharacters();
		var settings = GameDataSettings.Instance;
		var canvas = sharingScreenPanel.GetComponent<GroupExchangeCanvas>();

		canvas.activeCharacterIcon = settings.SelectableCharacterToPerson(status.selectableCharacters).icon;
		canvas.firstOtherCharacterIcon = settings.SelectableCharacterToPerson(others[0]).icon;
		canvas.secondOtherCharacterIcon = settings.SelectableCharacterToPerson(others[1]).icon;
		// The character UIs show their icon as the panel comes on, so they get it before.
		((IconInventoryUI)canvas.activeCharacterInventoryUI).icon = canvas.activeCharacterIcon;
		((IconInventoryUI)canvas.firstOtherCharacterInventoryUI).icon = canvas.firstOtherCharacterIcon;
		((IconInventoryUI)canvas.secondOtherCharacterInventoryUI).icon = canvas.secondOtherCharacterIcon;
		base.Start();

		canvas.activeCharacterInventory = new Inventory(status.charactersData[(int)status.selectableCharacters].inventory);
		canvas.firstOtherCharacterInventory = new Inventory(status.charactersData[(int)others[0]].inventory);
		canvas.secondOtherCharacterInventory = new Inventory(status.charactersData[(int)others[1]].inventory);
		canvas.tableInventory = new Inventory();
		canvas.firstOtherSelectableCharacter = others[0];
		canvas.secondOtherSelectableCharacter = others[1];
		canvas.Init();
	}
}

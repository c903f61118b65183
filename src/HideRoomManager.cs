/*
 * The AR base of the selected character, where the player hides an item. Once the table is placed
 * the inventory opens in hide mode; HidingItem puts a model of the item on the table, stashes it
 * in the saved game, takes it from the player and saves, then shows the finish screen.
 */
using UnityEngine;

public class HideRoomManager : ARRoomManager
{
	public static HideRoomManager instance;

	Transform table;

	public override void Awake()
	{
		base.Awake();

		if (instance == null)
			instance = this;
		else
			Destroy(gameObject);
	}

	public override GameObject GetTablePrefab()
	{
		return GameDataSettings.Instance.ARBasesPrefabs[(int)StoredGameDataManager.instance.GetCurrentLevelStatus().selectableCharacters];
	}

	public override void TableReady(GameObject spawnedTable)
	{
		table = spawnedTable.transform;
		CharacterInventoryUI.hideMode = true;
		UIManager.instance.SetState("Inventory");
	}

	public void HidingItem(ARItem item)
	{
		GameObject model = Instantiate(GameDataSettings.Instance.missingItemModelPrefab, table);
		item.positionOnTable = model.transform.localPosition;

		StoredGameDataManager data = StoredGameDataManager.instance;
		data.storedGameData.hiddenItem = item;
		Character player = Character.GetPlayer();
		if (player != null)
		{
			Item hidden = (Item)item;
			for (int i = 0; i < item.count; i++)
				player.inventory.Remove(hidden);

			LevelStatus status = data.GetCurrentLevelStatus();
			CharacterData record = status.charactersData[(int)status.selectableCharacters];
			record.health = player.CurrentHealth;
			record.inventory = new Inventory(player.inventory);
		}
		data.Save();

		CharacterInventoryUI.hideMode = false;
		UIManager.instance.SetState("FinishARBaseScreen");
	}
}

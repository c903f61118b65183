/*
 * Keeps the saved game (StoredGameData) for the whole session and in a small JSON file under
 * Application.persistentDataPath, read at Awake; items are written by name and found again in
 * AllItemsList. Without a file a new game starts from a copy of GameDataSettings.firstLevelStatus.
 * It also hands the dialogue variables (from DialogueManager's DialogueTable) to the DialogueManager
 * before its first dialogue, and keeps DialogueManager.activePlayer on the current player's person.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

public class StoredGameDataManager : MonoBehaviour
{
	public static StoredGameDataManager instance;

	public StoredGameData storedGameData;

	static string SavePath { get { return Path.Combine(Application.persistentDataPath, "storedGameData.json"); } }

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			Load();
		}
		else if (instance != this)
			Destroy(gameObject);
	}

	private void Update()
	{
		DialogueManager dialogueManager = DialogueManager.Instance;
		if (dialogueManager == null)
			return;

		if (DialogueManager.currentVariables == null)
			dialogueManager.LoadTableData();

		Character player = Character.GetPlayer();
		dialogueManager.activePlayer = player != null ? player.Person : GameDataSettings.Instance.SelectableCharacterToPerson(storedGameData.currentLevelStatus.selectableCharacters);
	}

	public int GetCurrentLevelIndex()
	{
		return storedGameData.currentLevelIndex;
	}

	public LevelStatus GetCurrentLevelStatus()
	{
		return storedGameData.currentLevelStatus;
	}

	// The playable characters other than the selected one, in enum order.
	public SelectableCharacter[] GetOtherSelectableCharacters()
	{
		List<SelectableCharacter> others = new List<SelectableCharacter>();
		for (SelectableCharacter character = SelectableCharacter.Lele; character < SelectableCharacter.Everyone; character++)
		{
			if (character != storedGameData.currentLevelStatus.selectableCharacters)
				others.Add(character);
		}
		return others.ToArray();
	}

	public CharacterData[] GetOtherCharactersData()
	{
		return Array.ConvertAll(GetOtherSelectableCharacters(), character => storedGameData.currentLevelStatus.charactersData[(int)character]);
	}

	public Person[] GetOtherPersons()
	{
		return Array.ConvertAll(GetOtherSelectableCharacters(), character => GameDataSettings.Instance.SelectableCharacterToPerson(character));
	}

	// Stashes the slot's item and count (null empties the stash); callers save afterwards.
	public void SetHiddenItem(ItemSlot slot)
	{
		storedGameData.hiddenItem = (ARItem)slot;
	}

	public Item[] GetHiddenItems()
	{
		return (Item[])storedGameData.hiddenItem ?? new Item[0];
	}

	public void UnlockAllLevels()
	{
		storedGameData.unlockedLevels = AllChapterInfos.Instance.chapterList.Count;
		Save();
	}

	// Starts a level afresh: default status, nothing hidden, dialogue variables reloaded next frame.
	public void StartLevel(int levelIndex)
	{
		storedGameData.currentLevelIndex = levelIndex;
		storedGameData.levelCompleted = false;
		// The character chosen on the selection screen plays the new level.
		SelectableCharacter character = storedGameData.currentLevelStatus.selectableCharacters;
		storedGameData.currentLevelStatus = CopyLevelStatus(GameDataSettings.Instance.firstLevelStatus);
		storedGameData.currentLevelStatus.selectableCharacters = character;
		storedGameData.hiddenItem = null;
		DialogueManager.currentVariables = null;
		Save();
	}

	public void SelectCharacter(SelectableCharacter character)
	{
		storedGameData.currentLevelStatus.selectableCharacters = character;
		Save();
	}

	public void Save()
	{
		JsonArray characters = new JsonArray();
		foreach (CharacterData data in storedGameData.currentLevelStatus.charactersData)
		{
			JsonArray items = new JsonArray();
			foreach (Item item in data.inventory.items)
				items.Add(item.name);
			characters.Add(new JsonObject { ["health"] = data.health, ["items"] = items });
		}

		ARItem hidden = storedGameData.hiddenItem;
		JsonObject json = new JsonObject
		{
			["currentLevelIndex"] = storedGameData.currentLevelIndex,
			["unlockedLevels"] = storedGameData.unlockedLevels,
			["levelCompleted"] = storedGameData.levelCompleted,
			["selectableCharacters"] = (int)storedGameData.currentLevelStatus.selectableCharacters,
			["charactersData"] = characters,
			["hiddenItem"] = hidden == null ? null : new JsonObject
			{
				["itemName"] = hidden.itemName,
				["count"] = hidden.count,
				["positionOnTable"] = new JsonArray(hidden.positionOnTable.x, hidden.positionOnTable.y, hidden.positionOnTable.z)
			}
		};
		File.WriteAllText(SavePath, json.ToJsonString());
	}

	void Load()
	{
		storedGameData = new StoredGameData();
		if (!File.Exists(SavePath))
		{
			storedGameData.currentLevelStatus = CopyLevelStatus(GameDataSettings.Instance.firstLevelStatus);
			return;
		}

		JsonNode json = JsonNode.Parse(File.ReadAllText(SavePath));
		storedGameData.currentLevelIndex = (int)json["currentLevelIndex"];
		storedGameData.unlockedLevels = (int)json["unlockedLevels"];
		storedGameData.levelCompleted = (bool)json["levelCompleted"];

		LevelStatus status = storedGameData.currentLevelStatus;
		status.selectableCharacters = (SelectableCharacter)(int)json["selectableCharacters"];
		JsonArray characters = json["charactersData"].AsArray();
		status.charactersData = new CharacterData[characters.Count];
		for (int i = 0; i < characters.Count; i++)
		{
			status.charactersData[i] = new CharacterData { health = (int)characters[i]["health"] };
			foreach (JsonNode itemName in characters[i]["items"].AsArray())
				status.charactersData[i].inventory.items.Add(AllItemsList.Instance.items.Find(item => item.name == (string)itemName));
		}

		JsonNode hidden = json["hiddenItem"];
		if (hidden != null)
		{
			JsonArray position = hidden["positionOnTable"].AsArray();
			storedGameData.hiddenItem = new ARItem
			{
				itemName = (string)hidden["itemName"],
				count = (int)hidden["count"],
				positionOnTable = new Vector3((float)position[0], (float)position[1], (float)position[2])
			};
		}
	}

	// A deep copy, so playing never changes the settings asset.
	static LevelStatus CopyLevelStatus(LevelStatus status)
	{
		LevelStatus copy = new LevelStatus { selectableCharacters = status.selectableCharacters, charactersData = new CharacterData[status.charactersData.Length] };
		for (int i = 0; i < copy.charactersData.Length; i++)
			copy.charactersData[i] = new CharacterData { health = status.charactersData[i].health, inventory = new Inventory(status.charactersData[i].inventory) };
		return copy;
	}
}

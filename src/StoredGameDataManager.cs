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
		LevelStatus status = storedGameData.currentLevelStatus;
		SavedGame saved = new SavedGame
		{
			currentLevelIndex = storedGameData.currentLevelIndex,
			unlockedLevels = storedGameData.unlockedLevels,
			levelCompleted = storedGameData.levelCompleted,
			selectableCharacters = status.selectableCharacters,
			charactersData = Array.ConvertAll(status.charactersData, data => new SavedCharacter { health = data.health, items = data.inventory.items.ConvertAll(item => item.name) })
		};

		ARItem hidden = storedGameData.hiddenItem;
		if (hidden != null)
		{
			saved.hiddenItemName = hidden.itemName;
			saved.hiddenItemCount = hidden.count;
			saved.hiddenItemPosition = hidden.positionOnTable;
		}
		File.WriteAllText(SavePath, JsonUtility.ToJson(saved));
	}

	void Load()
	{
		storedGameData = new StoredGameData();
		if (!File.Exists(SavePath))
		{
			storedGameData.currentLevelStatus = CopyLevelStatus(GameDataSettings.Instance.firstLevelStatus);
			return;
		}

		SavedGame saved = JsonUtility.FromJson<SavedGame>(File.ReadAllText(SavePath));
		storedGameData.currentLevelIndex = saved.currentLevelIndex;
		storedGameData.unlockedLevels = saved.unlockedLevels;
		storedGameData.levelCompleted = saved.levelCompleted;

		LevelStatus status = storedGameData.currentLevelStatus;
		status.selectableCharacters = saved.selectableCharacters;
		status.charactersData = new CharacterData[saved.charactersData.Length];
		for (int i = 0; i < saved.charactersData.Length; i++)
		{
			status.charactersData[i] = new CharacterData { health = saved.charactersData[i].health };
			foreach (string itemName in saved.charactersData[i].items)
				status.charactersData[i].inventory.items.Add(AllItemsList.Instance.items.Find(item => item.name == itemName));
		}

		// The engine writes no hidden item as one with an empty name.
		if (!string.IsNullOrEmpty(saved.hiddenItemName))
		{
			storedGameData.hiddenItem = new ARItem
			{
				itemName = saved.hiddenItemName,
				count = saved.hiddenItemCount,
				positionOnTable = saved.hiddenItemPosition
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

	// What the file holds, in plain fields for the engine's JsonUtility; items go by name.
	[Serializable]
	class SavedGame
	{
		public int currentLevelIndex;
		public int unlockedLevels;
		public bool levelCompleted;
		public SelectableCharacter selectableCharacters;
		public SavedCharacter[] charactersData;
		public string hiddenItemName;
		public int hiddenItemCount;
		public Vector3 hiddenItemPosition;
	}

	[Serializable]
	class SavedCharacter
	{
		public int health;
		public List<string> items;
	}
}

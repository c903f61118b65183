// The start: does the engine's part for the game's scripts on the engine stand-in. It makes the settings
// assets and the first scene's objects, runs frames, then presses the screens' buttons from the title
// screen into the level and back from the inventory, printing each screen it reaches.
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	static UIManager ui;
	static Button levelButton;
	static string shown;

	static int Main()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game-example").FullName;
		Application.scenesInBuild.Add("Level 1");
		StandInHost.SceneLoaded += scene => LevelScene();
		SettingsAssets();
		FirstScene();
		Run(1);

		// The title, home, character and level selection screens' buttons.
		Press(() => ui.SetState("HomeScreen"));
		Press(() => ui.SetState("CharacterSelectionScreen"));
		Press(() => ui.SetState("LevelSelection"));

		// The level entry loads its level: the loading screen (up for its minimum time while the scene
		// comes in and the engine builds its objects), then the chapter title, then the level.
		Press(() => levelButton.OnPointerClick(new PointerEventData(EventSystem.current)));
		Run(90);
		Press(() => ui.chapterTitleContinueButton.OnPointerClick(new PointerEventData(EventSystem.current)));

		// The HUD's inventory button, then the inventory's back button.
		Press(ui.SetInventoryState);
		Press(ui.SetPreviousState);
		Run(60);

		foreach (Exception e in StandInHost.Exceptions)
			Console.WriteLine("error: " + e.Message);
		return StandInHost.Exceptions.Count == 0 && shown == "Level" ? 0 : 1;
	}

	static void Press(Action button)
	{
		button();
		Run(1);
	}

	// Runs frames, printing each screen as it is reached.
	static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			StandInHost.Frame();
			string current = ui.stateMachine?.currentState?.GetName();
			if (current != shown)
			{
				shown = current;
				Console.WriteLine($"{Time.realtimeSinceStartup,5:0.00}s  screen: {current}{Detail(current)}");
			}
		}
	}

	static string Detail(string screen)
	{
		switch (screen)
		{
			case "ChapterScreen":
				return $" ({ui.chapterIndexText.text}: {ui.chapterTitleText.text})";
			case "Level":
				return $" (player {ui.uiAvatar.label.text}, time scale {Time.timeScale})";
			case "Inventory":
				return $" (time scale {Time.timeScale})";
		}
		return "";
	}

	static T Asset<T>(string name) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		asset.name = name;
		return asset;
	}

	static LocalizedString Text(string english)
	{
		LocalizedString text = Asset<LocalizedString>(english);
		text.Add("eng", english);
		return text;
	}

	// The settings assets the started code reads, with plain values.
	static void SettingsAssets()
	{
		Asset<DialogueSettings>("dialogueSettings");

		CharacterSettings characters = Asset<CharacterSettings>("characterSettings");
		characters.idleStatus = Asset<Status>("idle");
		characters.walkingStatus = Asset<Status>("walking");
		characters.runningStatus = Asset<Status>("running");
		characters.walkingSpeed = 2f;
		characters.runningSpeed = 4f;
		characters.weaponSelector = Prefab<WeaponSelector>("WeaponSelector").gameObject;

		GameDataSettings data = Asset<GameDataSettings>("GameDataSettings");
		data.lele = Person("Lele");
		data.aureliano = Person("Aureliano");
		data.spadino = Person("Spadino");

		ChapterInfos chapter = Asset<ChapterInfos>("Chapter 1");
		chapter.chapterIndex = 1;
		chapter.chapterName = Asset<DialogueFragment>("chapter 1 name");
		chapter.chapterName.text = Text("The Beginning");
		Asset<AllChapterInfos>("allChaptersInfos").chapterList.Add(chapter);
	}

	static Person Person(string name)
	{
		Person person = Asset<Person>(name);
		person.maxHealth = 100;
		person.icon = new Sprite { name = name };
		return person;
	}

	// Prefabs wait under an inactive holder, so they neither wake nor show up in the scene.
	static Transform prefabs;

	static T Prefab<T>(string name) where T : Component
	{
		if (!prefabs)
		{
			prefabs = new GameObject("Prefabs").transform;
			prefabs.gameObject.SetActive(false);
		}
		return Ui<T>(prefabs, name);
	}

	static T Ui<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static GameObject Panel(string name)
	{
		return Ui<Image>(ui.transform, name).gameObject;
	}

	// The first scene: camera, EventSystem, the managers, and the canvas with UIManager and a panel per screen state.
	static void FirstScene()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("FXManager").AddComponent<FXManager>();
		new GameObject("StoredGameDataManager").AddComponent<StoredGameDataManager>();
		new GameObject("SceneLoader").AddComponent<SceneLoader>();

		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.SetActive(false);
		canvas.AddComponent<Canvas>();
		ui = canvas.AddComponent<UIManager>();
		ui.minimumLoadingWaitTime = 1.5f;
		ui.worldBalloonsTransform = Ui<RectTransform>(canvas.transform, "WorldBalloons");

		ui.titleScreenPanel = Panel("TitleScreen");
		ui.homeScreenPanel = Panel("HomeScreen");
		ui.settingsScreenPanel = Panel("SettingsScreen");
		ui.characterSelectionScreenPanel = Panel("CharacterSelectionScreen");
		ui.levelSelectionScreenPanel = Panel("LevelSelection");
		ui.levelSelectionScreenPanel.SetActive(false);
		ui.levelSelectionScreenPanel.AddComponent<SelectionScreenManager>();
		levelButton = Ui<Button>(ui.levelSelectionScreenPanel.transform, "Level 1");
		LoadLevelAction load = Asset<LoadLevelAction>("load level 1");
		load.sceneName = "Level 1";
		levelButton.gameObject.AddComponent<ActivableObject>().actions.Add(load);
		ui.comingSoonScreen = Panel("ComingSoon");
		ui.sharingScreenPanel = Panel("SharingScreen");
		ui.tradingScreenPanel = Panel("TradingScreen");
		ui.inventoryPanel = Panel("Inventory");
		ui.arFinishScreenPanel = Panel("FinishARBaseScreen");
		ui.arHidingScreenPanel = Panel("HideRetrieveItemScreen");
		ui.arPlacingScreenPanel = Panel("ARPlacingScreen");
		ui.arPlacingButton = Ui<Button>(ui.arPlacingScreenPanel.transform, "Place");

		ui.mapScreen = Panel("MapScreen");
		ui.mapScreenIcon = Ui<Image>(ui.mapScreen.transform, "PlayerIcon");
		ui.mapScreenInventoryButton = Ui<Button>(ui.mapScreen.transform, "InventoryButton");

		ui.overwriteScreenPanel = Panel("OverwriteScreen");
		ui.overwriteScreenYesButton = Ui<Button>(ui.overwriteScreenPanel.transform, "Yes").gameObject.AddComponent<OverwriteButton>();

		ui.gameOverScreenPanel = Panel("GameOverScreen");
		ui.gameOverRestartButton = Ui<Button>(ui.gameOverScreenPanel.transform, "Restart").gameObject;

		ui.scrollableCreditsScreen = Panel("FinalCredits");
		ui.scrollableCreditsContent = Ui<RectTransform>(ui.scrollableCreditsScreen.transform, "Content");

		ui.loadingPanel = Panel("Loading");
		ui.loadingPanel.AddComponent<Loading>();
		ui.loadingFiller = Ui<Image>(ui.loadingPanel.transform, "Filler");

		ui.chapterScreenPanel = Panel("ChapterScreen");
		ui.chapterString = Text("Chapter {0}");
		ui.chapterTitleText = Ui<TextMeshProUGUI>(ui.chapterScreenPanel.transform, "Title");
		ui.chapterIndexText = Ui<TextMeshProUGUI>(ui.chapterScreenPanel.transform, "Index");
		ui.chapterBackground = Ui<Image>(ui.chapterScreenPanel.transform, "Background").gameObject;
		ui.chapterTitleContinueButton = Ui<Button>(ui.chapterScreenPanel.transform, "Continue");

		// The level HUD and the prefabs it is made from.
		ui.level = Panel("Level");
		ui.quickInventoryButton = Ui<Button>(ui.level.transform, "InventoryButton").gameObject;
		ui.iconPrefab = Prefab<Image>("HotspotIcon").gameObject;
		ui.healthbarPrefab = Prefab<Image>("Healthbar").gameObject;
		Ui<Image>(ui.healthbarPrefab.transform, "Back");
		Ui<Image>(ui.healthbarPrefab.transform, "Fill");
		UIAvatar avatar = Prefab<UIAvatar>("PlayerAvatar");
		avatar.icon = Ui<Image>(avatar.transform, "Icon");
		avatar.label = Ui<Text>(avatar.transform, "Name");
		ui.playerUIAvatarPrefab = avatar.gameObject;
		CharacterQuickInventoryUI quick = Prefab<CharacterQuickInventoryUI>("QuickInventory");
		quick.canvasManager = quick.gameObject.AddComponent<InventoryCanvas>();
		quick.itemGrid = quick.transform;
		quick.firstPivot = Ui<RectTransform>(quick.transform, "FirstPivot");
		quick.secondPivot = Ui<RectTransform>(quick.transform, "SecondPivot");
		quick.thirdPivot = Ui<RectTransform>(quick.transform, "ThirdPivot");
		FistItemSlot fist = Prefab<FistItemSlot>("FistSlot");
		fist.itemImage = fist.gameObject.AddComponent<Image>();
		quick.fistSlot = fist.gameObject;
		ui.quickInventoryPrefab = quick.gameObject;

		canvas.SetActive(true);
	}

	// What the level scene holds for this walk: the player character.
	static void LevelScene()
	{
		GameObject go = new GameObject("Lele");
		go.SetActive(false);
		go.tag = "Character";
		Character player = go.AddComponent<Character>();
		player.person = GameDataSettings.Instance.lele;
		player.brain = Asset<Player>("player brain");
		player.faction = Asset<Faction>("ally");
		go.SetActive(true);
	}
}

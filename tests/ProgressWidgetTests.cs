/*
 * Exercises saved progress, level gating, loading covers, scene resets, debug tools and UI widgets
 * by building each scene graph in code, running frames through StandInHost and asserting on the
 * resulting state. Several setups build objects under an inactive parent and activate it last, so
 * component startup code finds every field already assigned. Saved values are checked by
 * destroying the StoredGameDataManager and building a fresh one through Reloaded, so they must
 * survive a write and a read. DebugToolTests writes private fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : StagedTests
{
	public ProgressTests()
	{
		new GameObject("Saved game").AddComponent<StoredGameDataManager>();
	}

	// The saved game as a fresh StoredGameDataManager reads it back from disk.
	public static StoredGameDataManager Reloaded()
	{
		UnityEngine.Object.Destroy(StoredGameDataManager.instance.gameObject);
		// Object.Destroy takes effect only at the end of a frame, so a frame runs first; otherwise
		// the old manager would still be alive when the new one starts.
		StandInHost.Frame();
		return new GameObject("Saved game").AddComponent<StoredGameDataManager>();
	}

	/// <summary>
	/// The gating tests show such a condition holding once unlockedLevels reaches its index: with 2
	/// unlocked, levels 1 and 2 hold and 3 does not.
	/// </summary>
	static Condition Unlocked(int level)
	{
		Condition condition = World.Asset<Condition>();
		condition.levelIndex = level;
		return condition;
	}

	/// <summary>
	/// Text is given only in "eng", so a screen set to another language must fall back to the
	/// default to show it.
	/// </summary>
	static DialogueFragment Fragment(string english)
	{
		DialogueFragment fragment = World.Asset<DialogueFragment>();
		fragment.text = World.Asset<LocalizedString>();
		fragment.text.Add("eng", english);
		return fragment;
	}

	[Fact]
	public void DebugUnlockOpensEveryLevelOfTheSelectionScreen()
	{
		AllChapterInfos.Instance.chapterList = new List<ChapterInfos> { World.Asset<ChapterInfos>(), World.Asset<ChapterInfos>() };
		GameObject screen = new GameObject("Level selection");
		// Built inactive and switched on at the end, so its components start with every child and
		// field in place.
		screen.SetActive(false);
		screen.AddComponent<SelectionScreenManager>();
		GameObject art = Stage.Child(screen, "Chapter 2 art");
		EnableGameobjectsWithConditions gate = Stage.Child(screen, "Gate").AddComponent<EnableGameobjectsWithConditions>();
		gate.conditions = new[] { Unlocked(2) };
		gate.gameObjects = new[] { art };
		GameObject level2 = Stage.Child(screen, "Level 2");
		level2.AddComponent<ActivableObject>().levelIndex = 2;
		Button level2Button = Stage.Child(level2, "Button").AddComponent<Button>();
		GameObject debug = Stage.Child(screen, "Unlock all");
		debug.AddComponent<DebugUnlockAllLevels>();
		Button unlock = Stage.Child(debug, "Button").AddComponent<Button>();

		screen.SetActive(true);
		StandInHost.Frame();
		Assert.False(art.activeSelf || level2Button.interactable);
		unlock.OnPointerClick(null);
		Assert.True(art.activeSelf && level2Button.interactable);
		// Reloaded reads the file back, so the click must also have saved; the count of 2 matches
		// the two chapters listed.
		Assert.Equal(2, Reloaded().storedGameData.unlockedLevels);
	}

	[Fact]
	public void BehavioursNeedEveryConditionToHold()
	{
		// With 2 levels unlocked, open's levels 1 and 2 both hold, while shut fails on level 3
		// although its level 1 holds: one failing condition disables.
		StoredGameDataManager.instance.storedGameData.unlockedLevels = 2;
		GameObject gates = new GameObject("Gates");
		gates.SetActive(false);
		EnableComponentsWithConditions open = gates.AddComponent<EnableComponentsWithConditions>(), shut = gates.AddComponent<EnableComponentsWithConditions>();
		open.conditions = new[] { Unlocked(1), Unlocked(2) };
		shut.conditions = new[] { Unlocked(3), Unlocked(1) };
		open.behaviours = new Behaviour[] { gates.AddComponent<Button>() };
		shut.behaviours = new Behaviour[] { gates.AddComponent<Image>() };
		gates.SetActive(true);
		Assert.True(gates.GetComponent<Button>().enabled);
		Assert.False(gates.GetComponent<Image>().enabled);
	}

	[Fact]
	public void SavedGameComesBackAsItWasLeftAndANewGameCopiesTheFirstLevel()
	{
		Item ring = World.Asset<Item>("ring"), knife = World.Asset<Item>("knife");
		// The reloaded inventory and hidden items compare equal to these same registered Item
		// assets.
		AllItemsList.Instance.items.AddRange(new[] { ring, knife });
		LevelStatus first = GameDataSettings.Instance.firstLevelStatus;
		first.charactersData[1].health = 80;
		first.charactersData[1].inventory.Add(knife);
		// StartLevel copies the first level's status into currentLevelStatus: health 80 comes
		// across, yet adding the ring to the copy leaves the first level with only the knife, so
		// the inventories are separate lists.
		StoredGameDataManager.instance.StartLevel(3);
		StoredGameData data = StoredGameDataManager.instance.storedGameData;
		Assert.Equal(80, data.currentLevelStatus.charactersData[1].health);
		data.currentLevelStatus.charactersData[1].inventory.Add(ring);
		Assert.Equal(new[] { knife }, first.charactersData[1].inventory.items);

		data.unlockedLevels = 3;
		data.levelCompleted = true;
		StoredGameDataManager.instance.SelectCharacter(SelectableCharacter.Spadino);
		// A hidden item with count 2 comes back from GetHiddenItems as two entries of the same
		// Item.
		data.hiddenItem = new ARItem { itemName = "ring", count = 2, positionOnTable = new Vector3(0.1f, 0.2f, 0.3f) };
		StoredGameDataManager.instance.Save();

		StoredGameDataManager reloaded = Reloaded();
		data = reloaded.storedGameData;
		Assert.Equal((3, 3, true, SelectableCharacter.Spadino), (reloaded.GetCurrentLevelIndex(), data.unlockedLevels, data.levelCompleted, reloaded.GetCurrentLevelStatus().selectableCharacters));
		Assert.Equal(80, data.currentLevelStatus.charactersData[1].health);
		Assert.Equal(new[] { knife, ring }, data.currentLevelStatus.charactersData[1].inventory.items);
		Assert.Equal(new[] { ring, ring }, reloaded.GetHiddenItems());
		Assert.Equal(new Vector3(0.1f, 0.2f, 0.3f), data.hiddenItem.positionOnTable);
	}

	[Fact]
	public void AfterACompletedLevelTheOtherTwoCharactersStartWithTheirSavedState()
	{
		Item knife = World.Asset<Item>("knife");
		GameDataSettings settings = GameDataSettings.Instance;
		settings.lele = World.Person("Lele");
		settings.aureliano = World.Person("Aureliano");
		settings.spadino = World.Person("Spadino");
		settings.startDialogue = new[] { World.Asset<Dialogue>("start") };
		StoredGameData data = StoredGameDataManager.instance.storedGameData;
		data.levelCompleted = true;
		// With levelCompleted set, the characters spawned at the two starts take these saved
		// slots: health 40 and the knife, and health 70.
		data.currentLevelStatus.charactersData[(int)SelectableCharacter.Aureliano] = new CharacterData { health = 40 };
		data.currentLevelStatus.charactersData[(int)SelectableCharacter.Aureliano].inventory.Add(knife);
		data.currentLevelStatus.charactersData[(int)SelectableCharacter.Spadino].health = 70;
		Character ally = World.Character("Ally", World.Asset<Civilian>(), Vector3.zero);
		Stage.Child(ally.gameObject, "Mesh").AddComponent<SkinnedMeshRenderer>();
		// One exploration-effect slot on the template's Hotspot; the last assertion expects the
		// talk effect reported there.
		ally.GetComponent<Hotspot>().explorationModeEffects = new Effect[1];
		ally.transform.SetParent(Stage.Prefab("Holder").transform);
		Settings.Instance.allyMeetingPrefab = ally.gameObject;
		Settings.Instance.ally = World.Faction("ally");
		Effect talk = World.Asset<Effect>("start_dialogue");

		GameObject meeting = new GameObject("Meeting");
		meeting.SetActive(false);
		AllyStart first = Stage.Child(meeting, "Ally start 1", new Vector3(-2f, 0f, 0f)).AddComponent<AllyStart>();
		AllyStart second = Stage.Child(meeting, "Ally start 2", new Vector3(2f, 0f, 0f)).AddComponent<AllyStart>();
		// Both starts list the same pair; only the first has a start exploration effect, yet the
		// assertion finds it on the character under the second start.
		first.allyStart = second.allyStart = new[] { first, second };
		first.startExplorationEffect = talk;
		meeting.SetActive(true);
		StandInHost.Frame();

		Character aureliano = first.GetComponentInChildren<Character>(), spadino = second.GetComponentInChildren<Character>();
		Assert.Equal((settings.aureliano, 40), (aureliano.Person, aureliano.CurrentHealth));
		Assert.Equal(new[] { knife }, aureliano.inventory.items);
		Assert.Equal((settings.spadino, 70), (spadino.Person, spadino.CurrentHealth));
		Assert.True(aureliano.dialogue == settings.startDialogue[0] && spadino.faction == Settings.Instance.ally);
		Assert.Same(talk, spadino.GetComponent<Hotspot>().CurrentExplorationModeEffect);
	}

	[Fact]
	public void LoadingCoverShowsItsCardOrTheCurrentChapter()
	{
		// Every fragment has English text only, so each text checked below comes through the "eng"
		// default while the language is "ita".
		DialogueSettings.Instance.language = "ita";
		DialogueSettings.Instance.defaultLanguage = "eng";
		ChapterInfos chapter = World.Asset<ChapterInfos>();
		chapter.chapterIndex = 1;
		chapter.chapterName = Fragment("The Docks");
		AllChapterInfos.Instance.chapterList = new List<ChapterInfos> { chapter };
		LoadingCoverData tip = World.Asset<LoadingCoverData>();
		tip.title = Fragment("Tip");
		tip.infos = Fragment("Hide in the shadows");
		LocationLoadingCoverData location = World.Asset<LocationLoadingCoverData>();
		location.image = new Sprite();
		location.chapterFragment = Fragment("Chapter {0}");

		GameObject panel = new GameObject("Loading panel");
		panel.SetActive(false);
		Loading loading = panel.AddComponent<Loading>();
		loading.cover = Stage.Child(panel, "Cover").AddComponent<LoadingCover>();
		loading.cover.image = Stage.Child(panel, "Image").AddComponent<Image>();
		loading.cover.title = Stage.Child(panel, "Title").AddComponent<TextMeshProUGUI>();
		loading.cover.chapterText = Stage.Child(panel, "Chapter").AddComponent<TextMeshProUGUI>();
		loading.cover.infos = Stage.Child(panel, "Infos").AddComponent<TextMeshProUGUI>();
		loading.covers = new LoadingCoverData[] { tip };
		panel.SetActive(true);
		// Enabling the panel shows the single LoadingCoverData's title and infos, with the image
		// left at alpha 0.
		Assert.Equal(("Tip", "Hide in the shadows", 0f), (loading.cover.title.text, loading.cover.infos.text, loading.cover.image.color.a));

		// With a location cover the title becomes the listed chapter's name, chapterIndex 1 fills
		// "Chapter {0}" to give "Chapter 1", infos is cleared and the image shows at full white.
		loading.cover.Init(location);
		Assert.Equal(("The Docks", "Chapter 1", string.Empty), (loading.cover.title.text, loading.cover.chapterText.text, loading.cover.infos.text));
		Assert.Equal(Color.white, loading.cover.image.color);
	}
}

public class SceneTests : StagedTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ResettingTheLevelReloadsItsScenesBehindTheLoadingScreen(bool withSource)
	{
		// withSource decides whether a second scene is loaded additively beside Level1; after the
		// reset it must be loaded again only in that case.
		Application.scenesInBuild.AddRange(withSource ? new[] { "Level1", "Level1 source" } : new[] { "Level1" });
		int builds = 0;
		// Each Level1 load rebuilds its content, a Door and a SourceSceneAdder, and counts the
		// build: 1 now, 2 after the reset.
		StandInHost.SceneLoaded = scene =>
		{
			if (scene != "Level1")
				return;
			builds++;
			new GameObject("Door");
			new GameObject("Source scene adder").AddComponent<SourceSceneAdder>();
		};
		SceneManager.LoadSceneAsync("Level1");
		if (withSource)
			SceneManager.LoadSceneAsync("Level1 source", LoadSceneMode.Additive);
		StandInHost.Frames(2);
		GameObject door = Stage.Find("Door");
		UILoading loading = new UILoading { loadingPanel = new GameObject("Loading panel") };
		loading.loadingPanel.AddComponent<Loading>();
		UIManager ui = Stage.UI(new NamedState("Level"), loading);
		loading.loadingPanel.transform.SetParent(ui.transform);
		loading.filler = ui.loadingFiller;
		ui.gameObject.AddComponent<SceneLoader>();

		// Three frames after ResetScenes the UI state is Loading with the panel shown; fifteen
		// more bring back the Level state with the filler full.
		UnityEngine.Object.FindObjectOfType<SourceSceneAdder>().ResetScenes();
		StandInHost.Frames(3);
		Assert.Equal("Loading", Stage.State());
		Assert.True(loading.loadingPanel.activeSelf);
		StandInHost.Frames(15);
		Assert.Equal("Level", Stage.State());
		Assert.Equal(1f, loading.filler.fillAmount);
		Assert.Equal((2, "Level1"), (builds, SceneManager.GetActiveScene().name));
		// !door uses UnityEngine.Object's lifetime check, true once the first Door is destroyed,
		// so the Door found now is the reload's new one.
		Assert.True(!door && Stage.Find("Door"));
		Assert.Equal(withSource, SceneManager.GetSceneByName("Level1 source").isLoaded);
	}

	[Fact]
	public void ExitButtonClosesTheMessagesAndStartsTheExit()
	{
		UIManager ui = Stage.UI(new NamedState("Level"));
		CharacterInventoryUI inventory = Stage.Child(ui.gameObject, "Inventory").AddComponent<CharacterInventoryUI>();
		foreach (string name in new[] { "Tutorial", "Messages" })
		{
			MessagePanel message = Stage.Child(inventory.gameObject, name).AddComponent<MessagePanel>();
			message.panel = Stage.Child(message.gameObject, "Panel");
			message.EnableMessageCanvas();
			if (name == "Tutorial")
				inventory.tutorialPanel = message;
			else
				inventory.messagePanel = message;
		}
		PlayMakerFSM exit = new GameObject("Exit").AddComponent<PlayMakerFSM>();
		exit.AddState("Idle");
		exit.AddState("Leaving");
		exit.AddGlobalTransition("START EXIT", "Leaving");
		StandInHost.Frame();

		new GameObject("Exit button").AddComponent<ExitSceneButton>().ExitScene();
		// ExitScene hides both message panels, leaves CharacterInventoryUI.panelEnabled false and
		// sends START EXIT, which the global transition turns into Leaving.
		Assert.False(inventory.tutorialPanel.panel.activeSelf || inventory.messagePanel.panel.activeSelf || CharacterInventoryUI.panelEnabled);
		Assert.Equal("Leaving", exit.ActiveStateName);
	}
}

public class DebugToolTests : StagedTests
{
	static void Set(object target, string field, object value)
	{
		// GetField returns null for a misspelt name, so SetValue then throws a
		// NullReferenceException.
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}

	[Fact]
	public void DebugToolsSwitchModesLabelTheLivingAndMeasureText()
	{
		UIManager.mainCamera = new GameObject("Camera").AddComponent<Camera>();
		GameObject label = Stage.Prefab("Label");
		Stage.Child(label, "Text").AddComponent<Text>();
		CharacterNamesDebugCanvas canvas = new GameObject("Debug canvas").AddComponent<CharacterNamesDebugCanvas>();
		canvas.textPrefab = label;
		World.Character("Thug", World.Asset<Soldier>(), new Vector3(-3f, 0f, 0f), person: World.Person("Thug", 0));
		Character player = World.Player(new Vector3(2f, 0f, 5f));
		DebugSettings settings = DebugSettings.Instance;
		// Both modes start on so the check after activation shows DebugKeys switching them off
		// when it starts.
		settings.killMode = settings.fastTimeMode = true;
		settings.fastTimeMultiplier = 3f;
		GameObject go = new GameObject("Debug keys");
		go.SetActive(false);
		DebugKeys keys = go.AddComponent<DebugKeys>();
		GameObject editor = Stage.Child(go, "Editor");
		Text kill = Stage.Child(go, "Kill").AddComponent<Text>(), fast = Stage.Child(go, "Fast").AddComponent<Text>();
		kill.text = "Enable Kill Mode";
		fast.text = "Fast Time";
		Set(keys, "editor", editor);
		Set(keys, "mobileKillModeText", kill);
		Set(keys, "mobileFastModeText", fast);
		TextMeshProUGUI text = go.AddComponent<TextMeshProUGUI>();
		text.text = "Hello\nworld!";
		go.AddComponent<tmpTesting>();
		go.SetActive(true);
		StandInHost.Frames(2);
		Assert.False(settings.killMode || settings.fastTimeMode || editor.activeSelf);
		// Only one label appears, the player's; the character made with World.Person("Thug", 0)
		// gets none.
		Transform shown = Assert.Single(canvas.transform.Cast<Transform>());
		Assert.True(shown.name == "Player Text" && shown.GetComponentInChildren<Text>().text.StartsWith("Player\n"));
		Stage.Near(UIManager.mainCamera.WorldToScreenPoint(player.transform.position), shown.position);

		keys.GodMode();
		keys.KillMode();
		keys.FastMode();
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Output is captured around the P key frame only; the line printed there must hold the TMP
		// text's rendered width and height separated by a space.
		Console.SetOut(log);
		Input.PressKey(KeyCode.P);
		StandInHost.Frame();
		Console.SetOut(console);
		Vector2 size = text.GetRenderedValues(true);
		Assert.Contains(size.x + " " + size.y, log.ToString());
		// God mode puts the player's health at int.MaxValue, both labels flip, and fast mode
		// applies the multiplier 3 to Time.timeScale.
		Assert.Equal(int.MaxValue, player.CurrentHealth);
		Assert.True(settings.killMode && kill.text == "Disable Kill Mode" && fast.text == "Normal Time");
		Assert.Equal(3f, Time.timeScale);

		// In kill mode the player's hit kills at once; an NPC's hit does its usual damage.
		UnityEngine.Random.InitState(6);
		CombatSettings.Instance.damageRanges.Add(new DamageRange { range = new Range { range = new Vector2(0f, 100f) } });
		Character guard = World.Character("Guard", World.Asset<Npc>(), new Vector3(3.5f, 0f, 5f));
		StandInHost.Frame();
		guard.Attack(player, true, 10);
		guard.CallHitEvent();
		Assert.Equal(int.MaxValue - 10, player.CurrentHealth);
		player.Attack(guard, true, 10, 90);
		player.CallHitEvent();
		Assert.Equal(0, guard.CurrentHealth);
		GameManager.SetGamePause(true);
		StandInHost.Frame();
		// Pausing overrides fast mode: the scale drops from 3 to 0.
		Assert.Equal(0f, Time.timeScale);
	}
}

public class WidgetTests : StagedTests
{
	[Fact]
	public void TickBoxGatesItsButtonAndStartsUnticked()
	{
		GameObject go = new GameObject("Tick");
		go.SetActive(false);
		TickButton tick = go.AddComponent<TickButton>();
		tick.tickCover = Stage.Child(go, "Cover").AddComponent<Image>();
		tick.buttonToActivate = new GameObject("Play").AddComponent<Button>();
		tick.buttonToActivateImage = tick.buttonToActivate.gameObject.AddComponent<Image>();
		tick.buttonToActivateText = Stage.Child(tick.buttonToActivate.gameObject, "Label").AddComponent<TextMeshProUGUI>();
		go.SetActive(true);
		Assert.True(tick.tickCover.enabled && !tick.buttonToActivate.enabled);
		Assert.Equal((0.5f, 0.5f), (tick.buttonToActivateImage.color.a, tick.buttonToActivateText.alpha));

		// No Button is added to the tick object here, so the one clicked comes with TickButton;
		// the click hides the cover, enables the target and restores full alpha.
		go.GetComponent<Button>().OnPointerClick(null);
		Assert.True(!tick.tickCover.enabled && tick.buttonToActivate.enabled);
		Assert.Equal((1f, 1f), (tick.buttonToActivateImage.color.a, tick.buttonToActivateText.alpha));
	}

	[Fact]
	public void DelayedButtonSoundsAtOnceAndClicksAfterItsDelayEvenPaused()
	{
		AudioClip sound = new AudioClip();
		FXManager.Instance.events.Add(new FXManager.FXEvent { name = "GenericUIButton", clip = sound });
		DelayedButton button = new GameObject("Continue").AddComponent<DelayedButton>();
		button.delay = 0.5f;
		int clicks = 0;
		button.onClick.AddListener(() => clicks++);
		GameManager.SetGamePause(true);

		button.OnPointerClick(null);
		// The second click while one is pending adds nothing: the sound plays once and clicks ends
		// at 1.
		button.OnPointerClick(null);
		Assert.Equal(new[] { sound }, AudioSource.played);
		// At the 1/60 s frames the pause test relies on, 25 frames are about 0.42 s, short of the
		// 0.5 s delay, and 35 about 0.58 s, past it, all with scaled time at 0.
		StandInHost.Frames(25);
		Assert.Equal(0, clicks);
		StandInHost.Frames(10);
		Assert.Equal(1, clicks);
	}

	// Cells are square: sized so the rows fill the height, or the columns the width.
	[Theory]
	[InlineData(true, 140f)]
	[InlineData(false, 92.5f)]
	public void GridCellsFillTheRectOnOneAxis(bool byHeight, float size)
	{
		GameObject go = new GameObject("Grid");
		go.SetActive(false);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(400f, 320f);
		GridLayoutGroup grid = go.AddComponent<GridLayoutGroup>();
		// Worked: by height, (320 - 10 - 10 - 20 spacing) / 2 rows = 140; by width, (400 - 3 gaps
		// of 10) / 4 columns = 92.5; the cell is square either way.
		grid.padding = new RectOffset(0, 0, 10, 10);
		grid.spacing = new Vector2(10f, 20f);
		GridLayoutScaler scaler = go.AddComponent<GridLayoutScaler>();
		scaler.scaleBasedOnHeight = byHeight;
		scaler.numberOfRows = 2;
		scaler.numberOfColumns = 4;
		go.SetActive(true);
		Assert.Equal(new Vector2(size, size), grid.cellSize);
	}

	[Fact]
	public void AnchorsPivotAndOffsetFollowTheChosenCorner()
	{
		RectTransform parent = new GameObject("Parent").AddComponent<RectTransform>(), rect = new GameObject("Balloon").AddComponent<RectTransform>();
		parent.sizeDelta = new Vector2(200f, 100f);
		AnchorManager.ChangeAnchorsBasedOnParentRect(rect, parent, TextAnchor.LowerRight);
		// LowerRight puts anchors and pivot at (1, 0) and offsets by the 200 by 100 parent's size
		// as (-200, 100); with a null parent, UpperCenter still moves the anchors but leaves
		// anchoredPosition as it was.
		Assert.Equal((new Vector2(1f, 0f), new Vector2(1f, 0f), new Vector2(-200f, 100f)), (rect.anchorMin, rect.pivot, rect.anchoredPosition));
		AnchorManager.ChangeAnchorsBasedOnParentRect(rect, null, TextAnchor.UpperCenter);
		Assert.Equal((new Vector2(0.5f, 1f), new Vector2(-200f, 100f)), (rect.anchorMax, rect.anchoredPosition));
	}

	[Fact]
	public void TouchesGivePinchAndTurnWithTwoFingersAndDragWithOne()
	{
		// The second finger moved from (300, 100) to (100, 400) while the first held at (100,
		// 100): distance 200 becomes 300, a delta of 100, and the vector between them turns from 0
		// to 90 degrees.
		Input.SetTouches(new Touch { position = new Vector2(100f, 100f), phase = TouchPhase.Stationary },
			new Touch { position = new Vector2(100f, 400f), deltaPosition = new Vector2(-200f, 300f), phase = TouchPhase.Moved });
		DetectTouchMovement.Calculate();
		Assert.Equal((300f, 100f, 90f), (DetectTouchMovement.pinchDistance, DetectTouchMovement.pinchDistanceDelta, DetectTouchMovement.turnAngle));
		Assert.Equal(90f * 0.03141593f, DetectTouchMovement.turnAngleDelta, 4);

		// A touch that has only begun is not a drag; the next move of (0, -30) gives a drag delta
		// of 30 and resets the two-finger values to 0.
		Input.SetTouches(new Touch { position = new Vector2(50f, 50f), phase = TouchPhase.Began });
		DetectTouchMovement.Calculate();
		Assert.False(DetectTouchMovement.WasMoving());
		Input.SetTouches(new Touch { position = new Vector2(50f, 20f), deltaPosition = new Vector2(0f, -30f), phase = TouchPhase.Moved });
		DetectTouchMovement.Calculate();
		Assert.Equal((30f, 0f, 0f), (DetectTouchMovement.dragDistanceDelta, DetectTouchMovement.pinchDistance, DetectTouchMovement.turnAngle));
		Assert.True(DetectTouchMovement.WasMoving());
	}

	[Fact]
	public void ImageEffectPushesItsValuesToTheShaderAtEachRender()
	{
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		ImageEffectBase effect = camera.AddComponent<ImageEffectBase>();
		effect.shader = new Shader();
		StandInHost.Frame();
		// The first render creates the material with default values; changing par1 reuses that
		// same material and feeds its value into _alpha on the next render.
		Material material = Graphics.StandInLastBlitMaterial;
		Assert.Equal((1.043f, 1.07f, 0.01f), (material.GetFloat("_redShift"), material.GetFloat("_barrel"), material.GetFloat("_alpha")));
		effect.par1 = 0.5f;
		StandInHost.Frame();
		Assert.Same(material, Graphics.StandInLastBlitMaterial);
		Assert.Equal((0.5f, effect.shader), (material.GetFloat("_alpha"), material.shader));
	}
}

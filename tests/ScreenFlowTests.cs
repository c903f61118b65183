using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class ScreenFlowTests
{
	readonly UIManager ui;

	public ScreenFlowTests()
	{
		World.New();
		ui = World.Screens();
		// The tests' first checks expect the title screen to be current already, so the canvas
		// needs this frame before any test runs.
		StandInHost.Frame();
	}

	/// <summary>
	/// This state name is the string every state assertion compares against.
	/// </summary>
	string Current => ui.stateMachine.currentState.GetName();

	[Fact]
	public void PlayerGoesFromTheTitleScreenIntoTheLevelAndBackFromTheInventory()
	{
		Assert.Equal("TitleScreen", Current);
		Assert.True(ui.titleScreenPanel.activeSelf);
		Assert.False(ui.homeScreenPanel.activeSelf || ui.loadingPanel.activeSelf || ui.level.activeSelf);
		ui.SetState("HomeScreen");
		ui.SetState("CharacterSelectionScreen");
		ui.SetState("LevelSelection");
		Assert.False(ui.titleScreenPanel.activeSelf || ui.homeScreenPanel.activeSelf);
		Assert.True(ui.levelSelectionScreenPanel.activeSelf);

		// The level entry's action loads the level scene, whose objects the engine builds as it comes in.
		Character player = null;
		// The scene must be registered and the SceneLoaded handler attached before the action
		// starts, or the player would never be built.
		Application.scenesInBuild.Add("Level 1");
		StandInHost.SceneLoaded += scene => player = World.Player(Vector3.zero);
		new GameObject("SceneLoader").AddComponent<SceneLoader>();
		LoadLevelAction loadLevel = World.Asset<LoadLevelAction>();
		loadLevel.sceneName = "Level 1";
		loadLevel.StartAction(ui.levelSelectionScreenPanel);
		Assert.True(ui.loadingPanel.activeSelf);
		// At 60 frames a second, 50 frames is about 0.83 s, still under the 1 s minimum wait, so
		// the screen is still Loading; 20 more frames, about 1.17 s in all, move it to
		// ChapterScreen.
		StandInHost.Frames(50);
		Assert.NotNull(player);
		Assert.Equal("Loading", Current);
		StandInHost.Frames(20);
		Assert.Equal("ChapterScreen", Current);
		Assert.Equal(1f, ui.loadingFiller.fillAmount);
		Assert.Equal("The Beginning", ui.chapterTitleText.text);
		Assert.Equal("Chapter 1", ui.chapterIndexText.text);

		ui.chapterTitleContinueButton.OnPointerClick(null);
		StandInHost.Frame();
		Assert.Equal("Level", Current);
		Assert.False(ui.chapterScreenPanel.activeSelf);
		Assert.True(ui.level.activeSelf && ui.quickInventoryButton.activeSelf);
		Assert.Equal("Player", ui.uiAvatar.label.text);
		player.CurrentMode = Mode.Action;
		player.CurrentHealth = 25;
		StandInHost.Frame();
		Image fill = ui.level.GetComponentsInChildren<Image>().Single(i => i.name == "Fill");
		// The person's default maximum health is 100, so 25 health gives a fill of 0.25.
		Assert.Equal(0.25f, fill.fillAmount);

		ui.SetInventoryState();
		Assert.True(ui.inventoryPanel.activeSelf);
		Assert.False(ui.level.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		ui.SetPreviousState();
		Assert.Equal("Level", Current);
		Assert.True(ui.level.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Single(ui.GetComponentsInChildren<CharacterQuickInventoryUI>());
		// The prefix is stripped from each sent event; the list must match in order.
		Assert.Equal(new[] { "HomeScreen", "CharacterSelectionScreen", "LevelSelection", "Loading", "ChapterScreen", "Inventory" },
			AnalyticsEvent.Sent.Select(s => s.Replace("ScreenVisit:", "")));

		// The next level's entry replaces the running level.
		Application.scenesInBuild.Add("Level 2");
		Character firstPlayer = player;
		ui.SetState("LevelSelection");
		loadLevel.sceneName = "Level 2";
		loadLevel.StartAction(ui.levelSelectionScreenPanel);
		StandInHost.Frames(70);
		// A destroyed Unity object converts to false, so this checks that loading the new level
		// removed the first player.
		Assert.False(firstPlayer);
		Assert.Same(player, Character.GetPlayer());
		Assert.Empty(StandInHost.Exceptions);
	}

	// LoadingWait waits out the rest of minimumLoadingWaitTime (1 s here), never less than 0.1 s.
	[Theory]
	[InlineData(0.5f, 0.5f)]
	[InlineData(3f, 0.1f)]
	public void LoadingAcceptsOnlyTheStateAfterLoadingOnceItsTimeIsUp(float loadingTime, float rest)
	{
		ui.SetState("HomeScreen");
		ui.stateAfterLoading = "Level";
		ui.LoadingScene();
		// This request arrives while loading is still running and must be refused, leaving the
		// state unchanged and sending no TitleScreen visit.
		ui.SetState("TitleScreen");
		Assert.Equal("Loading", Current);
		Assert.False(ui.titleScreenPanel.activeSelf);
		// With 0.5 s of loading, 30 frames pass, then 28 frames still show Loading and 4 more
		// reach Level; with 3 s, the 0.1 s floor gives 4 and then 4 frames.
		StandInHost.Frames((int)(loadingTime * 60));
		ui.LevelLoaded();
		StandInHost.Frames((int)(rest * 60) - 2);
		Assert.Equal("Loading", Current);
		StandInHost.Frames(4);
		Assert.Equal("Level", Current);
		Assert.False(ui.loadingPanel.activeSelf);
		Assert.DoesNotContain("ScreenVisit:TitleScreen", AnalyticsEvent.Sent);
	}

	[Fact]
	public void OnlyLeavingTheInventoryRaisesInventoryClosedAndBackReturnsWhereItWasOpened()
	{
		int closed = 0;
		ui.InventoryClosed += () => closed++;
		ui.SetState("MapScreen");
		ui.SetState("SettingsScreen");
		// Going back from settings to the map leaves the inventory out of the path, so the count
		// stays at 0.
		ui.SetPreviousState();
		Assert.Equal("MapScreen", Current);
		Assert.Equal(0, closed);
		Assert.Same(GameDataSettings.Instance.lele.icon, ui.mapScreenIcon.sprite);

		ui.mapScreenInventoryButton.OnPointerClick(null);
		Assert.Equal("Inventory", Current);
		ui.SetPreviousState();
		Assert.Equal("MapScreen", Current);
		Assert.True(ui.mapScreen.activeSelf);
		Assert.False(ui.inventoryPanel.activeSelf);
		Assert.Equal(1, closed);
	}

	/// <summary>
	/// Keeps the object its action is started on, so a test can check what an element action
	/// receives.
	/// </summary>
	class RecordedAction : ElementAction
	{
		public GameObject target;

		public override void StartAction(GameObject target)
		{
			this.target = target;
		}
	}

	[Fact]
	public void OverwriteYesStartsTheLevelItWasGivenAfterOpeningThenRunsItsActions()
	{
		StoredGameDataManager.instance.SelectCharacter(SelectableCharacter.Spadino);
		RecordedAction action = World.Asset<RecordedAction>();
		// Level index 3 must become the current level once Yes is clicked, with the selected
		// character recorded in that level's status.
		ui.SetOverrideScreen(3, new List<ElementAction> { action });
		Assert.True(ui.overwriteScreenPanel.activeSelf);
		ui.overwriteScreenYesButton.GetComponent<Button>().OnPointerClick(null);
		Assert.Equal(3, StoredGameDataManager.instance.GetCurrentLevelIndex());
		Assert.Equal(SelectableCharacter.Spadino, StoredGameDataManager.instance.GetCurrentLevelStatus().selectableCharacters);
		Assert.Same(ui.overwriteScreenYesButton.gameObject, action.target);
	}
}

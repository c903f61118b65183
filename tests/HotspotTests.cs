/*
 * Tests how a hotspot is used: activation started from a PlayMaker state, the walk to the effect's
 * distance, and the loading time with its start sound. They also cover the finish that picks the
 * next exploration mode and the reservation of cover sides in Hotspot.storedHotspots. Each test
 * drives frames through StandInHost and reads state back from the characters, the hotspot and the
 * FSMs. xUnit builds a new instance per test, so the constructor's World.New() runs before every
 * one.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HotspotTests
{
	public HotspotTests()
	{
		World.New();
	}

	/// <summary>
	/// The lever is at x 5 with an effect distance of 1, so the player stops near x 4 and loads for
	/// 0.5 while the director waits in Go. Only once the effect finishes does USED move it to Done.
	/// </summary>
	[Fact]
	public void TryToActivateWalksLoadsRunsTheEffectFsmAndFinishes()
	{
		Character player = World.Player(Vector3.zero);
		Effect again = World.Asset<Effect>("pull_again");
		Effect pull = World.Effect("pull_lever", 1f, new FinishHotspotAction { setExplorationMode = true, explorationMode = again });
		pull.loadingTime = 0.5f;
		pull.stopToActivate = true;
		pull.loadingStartSoundFxName = "Creak";
		AudioClip creak = new AudioClip();
		// The loading start sound is looked up by name among FXManager's events, so registering
		// Creak here makes AudioSource.played hold exactly that clip.
		FXManager.Instance.events.Add(new FXManager.FXEvent { name = "Creak", clip = creak });
		Hotspot lever = World.Hotspot("Lever", new Vector3(5f, 0f, 0f), null, new[] { pull, again }, new Effect[0]);
		PlayMakerFSM director = new GameObject("Director").AddComponent<PlayMakerFSM>();
		director.AddState("Go", new HotspotTryToActivate { character = player, hotspot = lever, finishEvent = new FsmEvent("USED") });
		director.AddState("Done");
		director.AddTransition("Go", "USED", "Done");

		StandInHost.Frames(150);
		Assert.Equal("Go", director.ActiveStateName);
		Assert.True(lever.isLoading);
		Assert.Same(player, lever.actuator);
		Assert.InRange(player.transform.position.x, 3.9f, 4.1f);
		Assert.Equal(new[] { creak }, AudioSource.played);

		StandInHost.Frames(40);
		Assert.Empty(StandInHost.Exceptions);
		Assert.Equal("Done", director.ActiveStateName);
		Assert.False(lever.isLoading);
		Assert.Null(player.storedHotspot);
		// The finish action's setExplorationMode switches the lever's exploration mode to again,
		// which is also one of the lever's effects.
		Assert.Same(again, lever.CurrentExplorationModeEffect);
	}

	// Skipped on the way, the lever's use no longer ends the state that follows.
	[Fact]
	public void TryToActivateLeftEarlySendsNothingLater()
	{
		Character player = World.Player(Vector3.zero);
		Hotspot lever = World.Hotspot("Lever", new Vector3(3f, 0f, 0f), null, new[] { World.Effect("pull_lever", 1f, new FinishHotspotAction()) }, new Effect[0]);
		PlayMakerFSM director = new GameObject("Director").AddComponent<PlayMakerFSM>();
		director.AddState("Go", new HotspotTryToActivate { character = player, hotspot = lever, finishEvent = new FsmEvent("NEXT") });
		director.AddState("Draw", new WaitForModeChanged { actionEvent = new FsmEvent("NEXT") });
		director.AddState("Done");
		director.AddTransition("Go", "SKIP", "Draw");
		director.AddTransition("Draw", "NEXT", "Done");
		// One frame lets Go start the activation before SKIP leaves it.
		StandInHost.Frame();
		director.SendEvent("SKIP");
		// Draw must still be active after 100 frames: the skipped activation neither sends NEXT
		// nor leaves the player a stored hotspot.
		StandInHost.Frames(100);
		Assert.Null(player.storedHotspot);
		Assert.Equal("Draw", director.ActiveStateName);
	}

	[Fact]
	public void CoverSideIsReservedForItsHolderUntilHeMovesOff()
	{
		Character player = World.Player(Vector3.zero);
		Character guard = World.Character("Guard", World.Asset<Npc>(), new Vector3(9f, 0f, 0f), World.Faction("ally"));
		Transform prefabs = new GameObject("Prefabs").transform;
		// The prefab hotspot sits under an inactive holder so it never wakes itself.
		prefabs.gameObject.SetActive(false);
		Settings.Instance.hotspotPrefab = World.Hotspot("CoverSide", Vector3.zero, prefabs, new Effect[0], new Effect[0]).gameObject;
		Cover cover = World.Asset<Cover>();
		cover.coverAmount = 40f;
		GameObject crate = new GameObject("Crate");
		// The crate stays inactive until its private cover field and effect are set, so the
		// generator wakes with both in place.
		crate.SetActive(false);
		crate.transform.position = new Vector3(5f, 0f, 0f);
		CoverGenerator generator = crate.AddComponent<CoverGenerator>();
		typeof(CoverGenerator).GetField("cover", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(generator, cover);
		generator.coverEffect = World.Effect("take_cover", 0.5f, new CoverAction(), new FinishHotspotAction());
		generator.coverEffect.storeInUse = true;
		crate.SetActive(true);
		Hotspot left = crate.GetComponentsInChildren<Hotspot>()[0];
		// A crate at x 5 gives a left side at x 4, and two entries in allCovers.
		Assert.Equal(4f, left.transform.position.x);
		Assert.Equal(2, CoverGenerator.allCovers.Count);
		Assert.Contains(left, CoverGenerator.allCovers);

		StandInHost.Frame();
		player.TryToActivate(left);
		// With storeInUse the side is reserved at activation, before the walk.
		Assert.Same(player, Hotspot.storedHotspots[left]);
		StandInHost.Frames(120);
		Assert.Empty(StandInHost.Exceptions);
		Assert.Equal(40f, player.cover.coverAmount);
		// The player's cover keeps the amount of 40 but is a different object from the asset.
		Assert.NotSame(cover, player.cover);
		Assert.Null(player.storedHotspot);

		// While the player holds the side, the guard's attempt stores nothing and the reservation
		// stays with the player.
		guard.TryToActivate(left);
		Assert.Null(guard.storedHotspot);
		Assert.Same(player, Hotspot.storedHotspots[left]);

		// Moving off clears both the player's cover and the reservation, after which the guard can
		// take the side.
		player.Move(Vector3.zero, 2f);
		Assert.Null(player.cover);
		Assert.False(Hotspot.storedHotspots.ContainsKey(left));
		guard.TryToActivate(left);
		Assert.Same(guard, Hotspot.storedHotspots[left]);
	}

	// Besides moving off, a reservation ends when its holder switches mode on the way or leaves the level.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CoverReservationEndsWhenTheHolderSwitchesModeOnTheWayOrLeaves(bool switchesMode)
	{
		Character player = World.Player(Vector3.zero);
		Hotspot left = World.Cover(5f).GetComponentsInChildren<Hotspot>()[0];
		StandInHost.Frame();
		player.TryToActivate(left);
		StandInHost.Frames(30);
		Assert.Same(player, Hotspot.storedHotspots[left]);
		if (switchesMode)
			player.SwitchMode();
		else
			player.gameObject.SetActive(false);
		// In either case the reservation table ends empty.
		Assert.Empty(Hotspot.storedHotspots);
	}

	[Fact]
	public void ClickingTheIconActivatesTheHotspotAtItsPresetDistanceAndTheIconFillsWithTheLoad()
	{
		// Short distance is set to 2 and the effect uses it instead of its own distance of 0, so
		// the player stops near x 3 before the lever at 5.
		Character player = World.Player(Vector3.zero);
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		Transform prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		Button iconPrefab = World.Ui<Button>(prefabs, "Icon");
		iconPrefab.gameObject.AddComponent<Image>();
		World.Ui<Image>(iconPrefab.transform, "Fill");
		UIManager.instance.iconPrefab = iconPrefab.gameObject;
		CharacterSettings.Instance.hotspotActivationShortDistance = 2f;
		Effect pull = World.Effect("pull_lever", 0f, new FinishHotspotAction());
		pull.distanceType = HotspotActivationDistance.Short;
		pull.loadingTime = 1f;
		pull.stopToActivate = true;
		pull.icon = new Sprite();
		World.Hotspot("Lever", new Vector3(5f, 0f, 0f), null, new[] { pull }, new Effect[0]);
		StandInHost.Frame();
		Button icon = UIManager.instance.GetComponentInChildren<Button>();
		// Index 1 skips the icon's own Image and takes the Fill child.
		Image fill = icon.GetComponentsInChildren<Image>()[1];
		Assert.Equal("Lever icon", icon.name);

		icon.OnPointerClick(new PointerEventData(null));
		StandInHost.Frames(120);
		Assert.InRange(player.transform.position.x, 2.9f, 3.1f);
		// During the load the fill sits between 0.3 and 0.7; after the finish it is back to 0.
		Assert.InRange(fill.fillAmount, 0.3f, 0.7f);

		StandInHost.Frames(40);
		Assert.Empty(StandInHost.Exceptions);
		Assert.Equal(0f, fill.fillAmount);
		Assert.Null(player.storedHotspot);
	}
}

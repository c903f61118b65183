/*
 * Builds a closed door in the constructor and checks how it responds to a PlayMaker patrol walking
 * through it, to a player moving or activating its leaf in Exploration and Action modes, and to
 * setting its starting position. Asserts cover door state, leaf yaw, the hotspot's effects and
 * what a slam does to nearby characters. xUnit builds a fresh instance for each test, so each
 * starts from World.New() and the same closed door. StandInHost.Frame or Frames runs between
 * actions and asserts, and most tests also require StandInHost.Exceptions to be empty.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class DoorTests
{
	readonly Door door;
	readonly Hotspot leaf;
	/// <summary>
	/// Kept so asserts can compare by reference against the leaf's current and listed effects.
	/// </summary>
	readonly Effect open, close, slam;

	// A door as a level holds one: the root (turned 180° about y, so the closed leaf faces the way its parent does)
	// with a trigger box 2 wide, and child 0 the leaf whose hotspot opens and closes it in Exploration and slams it in Action.
	public DoorTests()
	{
		World.New();
		CharacterSettings cs = CharacterSettings.Instance;
		cs.doorDefaultOpenRotationTime = cs.doorDefaultCloseRotationTime = 0.5f;
		cs.doorDefaultSlamRotationTime = 0.2f;
		// Slam test positions follow these values: x 1.8 lies inside the 2-long slam band, 2.3
		// lies past it, and a height of 1.2 exceeds the 1 level height.
		cs.closeAreaLength = 0.3f;
		cs.slamAreaLength = 2f;
		cs.levelHeightDistance = 1f;
		FinishHotspotAction opened = new FinishHotspotAction { setExplorationMode = true };
		FinishHotspotAction closed = new FinishHotspotAction { setExplorationMode = true };
		open = Settings.Instance.openEffect = World.Effect("open_door", 1.5f, new OpenDoor(), opened);
		close = Settings.Instance.closeEffect = World.Effect("close_door", 1.5f, new CloseDoor(), closed);
		slam = Settings.Instance.slamEffect = World.Effect("slam_door", 1.5f, new SlamDoor(), new FinishHotspotAction());
		// Set after both effects exist: finishing an open makes close the next exploration effect,
		// and finishing a close makes open next.
		opened.explorationMode = close;
		closed.explorationMode = open;

		GameObject root = new GameObject("Door");
		root.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		BoxCollider box = root.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// The root sits at the origin, so the box spans x from -1 to 1: a player at -0.8 is inside
		// it and one at -1.2 is just outside.
		box.center = new Vector3(0f, 1.5f, 0f);
		box.size = new Vector3(2f, 3f, 2f);
		// Exploration effects start as close then open; the Close starting position reorders them
		// to open first, as the last test shows.
		leaf = World.Hotspot("Leaf", Vector3.zero, root.transform, new[] { close, open }, new[] { slam });
		door = root.AddComponent<Door>();
		door.SetDoorStartingPosition(DoorStartingState.Close);
	}

	[Fact]
	public void PatrolWalkingIntoTheClosedDoorOpensItAndGoesOn()
	{
		Character guard = World.Character("Guard", World.Asset<Npc>(), new Vector3(-3f, 0f, 0f), World.Faction("ally"));
		PlayMakerFSM patrol = guard.gameObject.AddComponent<PlayMakerFSM>();
		patrol.FsmName = "PatrolFSM";
		// Moving from x -3 to 3 takes the guard across the closed leaf at x 0.
		patrol.AddState("Walk", new CharacterMoveToTarget { targetPosition = new Vector3(3f, 0f, 0f), finishEvent = new FsmEvent("ARRIVED") });
		patrol.AddState("Arrived");
		patrol.AddTransition("Walk", "ARRIVED", "Arrived");
		Assert.Same(open, leaf.CurrentExplorationModeEffect);

		StandInHost.Frames(300);
		Assert.Empty(StandInHost.Exceptions);
		Assert.Equal("Arrived", patrol.ActiveStateName);
		Assert.Same(guard, leaf.actuator);
		Assert.Equal(DoorState.Open, door.doorState);
		// The root is turned 180°, so a yaw of 90 is the leaf swung 90° from its closed 180.
		Assert.Equal(90f, leaf.transform.eulerAngles.y, 2);
		Assert.Same(close, leaf.CurrentExplorationModeEffect);
	}

	/// <summary>
	/// A closed door heading through stops the player in Exploration, and stops them and starts a
	/// slam in Action; heading away does neither, and an open door never blocks.
	/// </summary>
	[Theory]
	[InlineData(DoorState.Close, Mode.Exploration, 3f, true, false)]
	[InlineData(DoorState.Close, Mode.Action, 3f, true, true)]
	[InlineData(DoorState.Close, Mode.Action, -3f, false, false)]
	[InlineData(DoorState.Open, Mode.Exploration, 3f, false, false)]
	public void PlayerInsideTheDoorIsStoppedOrSlamsOnlyWhenHeadingThroughItClosed(DoorState state, Mode mode, float towardX, bool stopped, bool slams)
	{
		Character player = World.Player(new Vector3(-0.8f, 0f, 0f));
		door.SetDoorState(state);
		StandInHost.Frame();
		player.CurrentMode = mode;
		player.Move(new Vector3(towardX, 0f, 0f), 2f);
		StandInHost.Frames(3);
		Assert.Empty(StandInHost.Exceptions);
		// Stopped means the agent's destination was pulled back to the player's own x instead of
		// the requested target.
		Assert.Equal(stopped ? player.transform.position.x : towardX, player.agent.destination.x, 3);
		// A started slam shows as the player being the leaf's actuator while the hotspot is still
		// loading.
		Assert.Equal(slams, leaf.actuator == player && leaf.isLoading);
	}

	[Fact]
	public void ClosingSetsTheStateAtOnceAndSwingsTheLeafBackOverTime()
	{
		door.SetDoorStartingPosition(DoorStartingState.OpenLeft);
		Character player = World.Player(new Vector3(-1.2f, 0f, 0f));
		StandInHost.Frame();
		player.TryToActivate(leaf);
		StandInHost.Frames(17);
		Assert.Equal(DoorState.Close, door.doorState);
		// State is already Close while yaw still lies between open 270 and closed 180.
		Assert.InRange(leaf.transform.eulerAngles.y, 200f, 250f);
		StandInHost.Frames(20);
		Assert.Equal(180f, leaf.transform.eulerAngles.y, 2);
		Assert.Same(open, leaf.CurrentExplorationModeEffect);
	}

	// With the door turned so the closed leaf faces 0°, it opens to 270° and closes back, each the short way round.
	[Fact]
	public void LeafSwingsTheShortWayWhereItsAnglesCrossZero()
	{
		leaf.transform.parent.rotation = Quaternion.identity;
		Character player = World.Player(new Vector3(-1.2f, 0f, 0f));
		StandInHost.Frame();
		foreach (DoorState state in new[] { DoorState.Open, DoorState.Close })
		{
			player.TryToActivate(leaf);
			for (int i = 0; i < 60; i++)
			{
				StandInHost.Frame();
				// Any yaw in the 90° arc running the long way round would fail this bound.
				Assert.True(leaf.transform.eulerAngles.y < 0.01f || leaf.transform.eulerAngles.y > 269.99f, "yaw " + leaf.transform.eulerAngles.y);
			}
			Assert.Equal(state, door.doorState);
			// DeltaAngle maps the open yaw 270 to -90.
			Assert.Equal(state == DoorState.Open ? -90f : 0f, Mathf.DeltaAngle(0f, leaf.transform.eulerAngles.y), 2);
		}
		Assert.Empty(StandInHost.Exceptions);
	}

	[Fact]
	public void SlamKnocksOutOnlyWhoStandsInTheBandOnTheFarSideAndAlertsNpcsOnTheLevel()
	{
		CombatSettings.Instance.meleeNotificationDistance = 5f;
		Faction ally = World.Faction("ally");
		Character player = World.Player(new Vector3(-0.8f, 0f, 0f));
		Character inBand = World.Character("InBand", World.Asset<Npc>(), new Vector3(1.8f, 0f, 0f), ally);
		Character beyond = World.Character("Beyond", World.Asset<Npc>(), new Vector3(2.3f, 0f, 0f), ally);
		Character upstairs = World.Character("Upstairs", World.Asset<Npc>(), new Vector3(1.5f, 1.2f, 0f), ally);
		Character behind = World.Character("Behind", World.Asset<Npc>(), new Vector3(-1.5f, 0f, 0f), ally);
		StandInHost.Frame();
		player.CurrentMode = Mode.Action;
		player.TryToActivate(leaf);
		StandInHost.Frames(3);
		// Three frames after activation the door is still Close; it opens once the animation event
		// fires.
		Assert.Equal(DoorState.Close, door.doorState);

		player.CallAnimationEvent();
		StandInHost.Frames(15);
		Assert.Empty(StandInHost.Exceptions);
		Assert.Equal(DoorState.Open, door.doorState);
		Assert.Equal(90f, leaf.transform.eulerAngles.y, 2);
		Assert.True(inBand.IsKnockedout);
		Assert.False(beyond.IsKnockedout || upstairs.IsKnockedout || behind.IsKnockedout);
		// Beyond is 3.1 from the player, within the 5 notification distance, so it targets the
		// player; Upstairs is 1.2 higher, past the level height of 1, and gets none.
		Assert.Contains(beyond.targets, t => t.character == player);
		Assert.Empty(upstairs.targets);
	}

	[Fact]
	public void StartingPositionSetsStateAndLeafAndPutsTheMatchingEffectsFirst()
	{
		door.SetDoorStartingPosition(DoorStartingState.OpenLeft);
		Assert.Equal(DoorState.Open, door.doorState);
		Assert.Equal(270f, leaf.transform.eulerAngles.y, 2);
		Assert.Equal(new[] { close, open }, leaf.explorationModeEffects);
		// While open, the slot that would hold the slam is null.
		Assert.Equal(new[] { null, slam }, leaf.actionModeEffects);

		door.SetDoorStartingPosition(DoorStartingState.Close);
		Assert.Equal(DoorState.Close, door.doorState);
		Assert.Equal(180f, leaf.transform.eulerAngles.y, 2);
		Assert.Equal(new[] { open, close }, leaf.explorationModeEffects);
		Assert.Equal(new[] { slam, null }, leaf.actionModeEffects);

		leaf.actionModeEffects = new Effect[0];
		door.SetDoorStartingPosition(DoorStartingState.Close);
		// An empty action array stays empty instead of being refilled.
		Assert.Empty(leaf.actionModeEffects);
	}
}

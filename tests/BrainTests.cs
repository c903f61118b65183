/*
 * Tests run the Npc, Player, Soldier, Coward and Kamikaze brains over whole frames and check the
 * modes, destinations, positions, cover and attacks that result. The constructor rebuilds the
 * world, reseeds the random generator and sets firearmStopDistance to 6 before every test. Fighter
 * creates a character with the given brain type and a person flagged willAttackFirst. The
 * player-click test instead builds its own camera, hotspot and effect, and feeds mouse presses and
 * releases frame by frame.
 */
using UnityEngine;
using Xunit;

public class BrainTests
{
	public BrainTests()
	{
		World.New();
		Random.InitState(6);
		CombatSettings.Instance.firearmStopDistance = 6f;
	}

	static Character Fighter<T>(string name, float x) where T : Brain
	{
		Person person = World.Person(name);
		person.willAttackFirst = true;
		return World.Character(name, World.Asset<T>(), new Vector3(x, 0f, 0f), person: person);
	}

	[Fact]
	public void NpcApproachesThePlayerItSeesAndAttacks()
	{
		Character player = World.Player(Vector3.zero);
		Character npc = Fighter<Npc>("Thug", 5f);
		StandInHost.Frames(2);
		Assert.Equal(Mode.Action, npc.CurrentMode);
		// A destination of x 1 for a player at x 0 is one unit short of the target.
		Assert.Equal(1f, npc.agent.destination.x);
		StandInHost.Frames(70);
		Assert.Equal(1f, npc.transform.position.x, 2);
		Assert.Same(player, npc.attackedCharacter);
		Assert.True(player.wasAttacked);
		Assert.Empty(StandInHost.Exceptions);
	}

	[Fact]
	public void NpcThatLosesSightOfItsTargetRunsToWhereItWasLastSeen()
	{
		Character player = World.Player(new Vector3(3f, 0f, 0f));
		Character npc = Fighter<Npc>("Thug", 0f);
		StandInHost.Frame();
		npc.SwitchMode();
		StandInHost.Frame();
		// The player runs to x 20 at speed 60. Twenty frames later the NPC no longer sees it but
		// keeps x 20 as the last seen position, and heads for x 19.5, half a unit short.
		player.Move(new Vector3(20f, 0f, 0f), 60f);
		StandInHost.Frames(20);
		Target target = npc.targets[0];
		Assert.False(target.inSight);
		Assert.Equal(20f, target.lastSeenPosition.x);
		Assert.Equal(19.5f, npc.agent.destination.x);
	}

	[Fact]
	public void PlayerClickWalksOnTheGroundOrActivatesTheHotspotClicked()
	{
		// The MainCamera tag and position give WorldToScreenPoint a view from which clicks map
		// back onto the ground and the desk.
		GameObject eye = new GameObject("Main Camera");
		eye.tag = "MainCamera";
		eye.transform.position = new Vector3(0f, 1f, -10f);
		Camera camera = eye.AddComponent<Camera>();
		Effect examine = World.Asset<Effect>("examine");
		// A custom activation distance of 1 and a template FSM with one Idle state make examine an
		// effect the hotspot can activate.
		examine.distanceType = HotspotActivationDistance.Custom;
		examine.activationDistance = 1f;
		examine.templateFSM = World.Asset<FsmTemplate>();
		examine.templateFSM.fsm.AddState("Idle");
		Hotspot hotspot = new GameObject("Desk").AddComponent<Hotspot>();
		hotspot.transform.position = new Vector3(-1f, 0f, 0f);
		// The collider's centre is raised one unit, matching the click aimed at the desk's
		// position plus up.
		hotspot.gameObject.AddComponent<BoxCollider>().center = Vector3.up;
		hotspot.explorationModeEffects = new[] { examine };
		Character player = World.Player(Vector3.zero);
		StandInHost.Frame();

		// A press followed by a release on the next frame makes one click. Clicking the ground at
		// x 2 records lastClickTime as the current time and walks the player there.
		Input.SetMouse(camera.WorldToScreenPoint(new Vector3(2f, 0f, 0f)), true);
		StandInHost.Frame();
		Input.SetMouse(Input.mousePosition, false);
		Assert.Equal(Time.time, ((Player)player.brain).lastClickTime);
		StandInHost.Frames(70);
		Assert.Equal(2f, player.transform.position.x, 2);

		// Clicking on the desk stores it as the player's hotspot instead of walking to the clicked
		// point.
		Input.SetMouse(camera.WorldToScreenPoint(hotspot.transform.position + Vector3.up), true);
		StandInHost.Frame();
		Input.SetMouse(Input.mousePosition, false);
		Assert.Same(hotspot, player.storedHotspot);
		StandInHost.Frames(90);
		Assert.True(hotspot.isLoading);
		Assert.Same(player, hotspot.actuator);
		// The player stops between x -1 and 0, within the effect's one-unit distance, and the
		// hotspot starts loading with the player as actuator.
		Assert.InRange(player.transform.position.x, -1f, 0f);
		Assert.Empty(StandInHost.Exceptions);
	}

	// A cover of one side hotspot each way, at x 4 and 6; the NPC takes the one with the cover between it and its target,
	// unless another character stands on that side hotspot's grid cell (a lane deeper, out of the line of sight).
	[Theory]
	[InlineData(false, 0f, 9f, 4f, false)]
	[InlineData(true, 10f, 1f, 6f, false)]
	[InlineData(false, 0f, 9f, 4f, true)]
	[InlineData(true, 10f, 1f, 6f, true)]
	public void SoldierAndCowardTakeCoverOnTheSideAwayFromTheirTarget(bool coward, float npcX, float playerX, float coverX, bool occupied)
	{
		World.Cover(5f);
		Firearm pistol = World.Asset<Firearm>("pistol");
		pistol.startingAmmo = 5;
		World.Player(new Vector3(playerX, 0f, 0f));
		if (occupied)
			World.Character("Other", World.Asset<Civilian>(), new Vector3(coverX, 0f, 1f));
		Character npc;
		if (coward)
		{
			npc = Fighter<Coward>("Coward", npcX);
			((Coward)npc.brain).coverDistance = 10f;
		}
		else
		{
			npc = Fighter<Soldier>("Soldier", npcX);
			((Soldier)npc.brain).coverDistance = 10f;
		}
		npc.inventory.Add(pistol);
		StandInHost.Frame();
		npc.SwitchMode();
		StandInHost.Frames(2);
		// With the spot occupied, no hotspot is stored at all and the test ends here.
		if (occupied)
		{
			Assert.Null(npc.storedHotspot);
			Assert.Empty(StandInHost.Exceptions);
			return;
		}
		// The two side hotspots sit at distinct x values, so x alone identifies the one expected.
		Hotspot taken = CoverGenerator.allCovers.Find(x => x.transform.position.x == coverX);
		Assert.Same(taken, npc.storedHotspot);
		// storedHotspots maps each reserved hotspot back to the character that holds it.
		Assert.Same(npc, Hotspot.storedHotspots[taken]);
		StandInHost.Frames(90);
		Assert.InRange(npc.transform.position.x, coverX - 0.5f, coverX + 0.5f);
		Assert.NotNull(npc.cover);
		Assert.Empty(StandInHost.Exceptions);
	}

	// A knife-wielding kamikaze whose teammate stands between it and the player runs past both to the player's far side.
	[Fact]
	public void KamikazeRunsThroughABlockingTeammateToTheTargetsFarSide()
	{
		Character player = World.Player(new Vector3(4f, 0f, 0f));
		Character teammate = World.Character("Teammate", World.Asset<Civilian>(), new Vector3(2f, 0f, 0f));
		Character kamikaze = Fighter<Kamikaze>("Kamikaze", 0f);
		StandInHost.Frames(3);
		Assert.Same(teammate, kamikaze.blockingCharacter);
		// x 5 is one unit past the player at x 4, on the far side from the kamikaze.
		Assert.Equal(5f, kamikaze.agent.destination.x);
		StandInHost.Frames(90);
		// The kamikaze ends between x 4.7 and 5 facing left, back toward the player, and attacks
		// it. The teammate is still at x 2, so it was run past and not moved.
		Assert.InRange(kamikaze.transform.position.x, 4.7f, 5f);
		Assert.Equal(Direction.Left, kamikaze.CurrentDirection);
		Assert.Same(player, kamikaze.attackedCharacter);
		Assert.Equal(2f, teammate.transform.position.x);
		Assert.Empty(StandInHost.Exceptions);
	}
}

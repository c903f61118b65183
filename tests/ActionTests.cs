using System.Collections.Generic;
using Cinemachine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using Xunit;

public class ActionTests
{
	/// <summary>
	/// xUnit makes a new ActionTests for every test, so World.New runs before each one.
	/// </summary>
	public ActionTests()
	{
		World.New();
	}

	// A bench hotspot: sitting seats its actuator (agent off, parented, turned, held still, knife in hand); standing
	// up releases him with a calmer brain and walks him to the exit.
	[Fact]
	public void BenchHotspotSeatsItsActuatorAndStandsHimUp()
	{
		Knife knife = World.Asset<Knife>();
		Character player = World.Player(Vector3.zero);
		player.inventory.Add(knife);
		// The seat stands where the bench hotspot is placed below, one unit to the right of the
		// player at the origin.
		Transform seat = new GameObject("Seat").transform;
		seat.position = new Vector3(1f, 0f, 0f);
		GameObject lamp = new GameObject("Lamp");
		// The lamp at x = 5 serves twice: the seated player is turned toward it, and standing up
		// walks him to it.
		lamp.transform.position = new Vector3(5f, 0f, 0f);
		Player calm = World.Asset<Player>("Calm");
		FinishHotspotAction sat = new FinishHotspotAction { setExplorationMode = true };
		FinishHotspotAction stood = new FinishHotspotAction { setExplorationMode = true };
		Effect sit = World.Effect("sit_down", 1.5f,
			new SetNavmeshAgent { navmeshAgentEnabled = false },
			new AddChild { parent = seat, localPosition = new Vector3(0f, 0.5f, 0f) },
			new CharacterSetDirection { character = player, targetObject = lamp },
			new SetCharacterHasBlockedMovements { character = player, hasMovementsBlocked = true },
			new SetHeldWeapon { setHeldWeaponToKnife = true },
			sat);
		Effect stand = World.Effect("stand_up", 1.5f,
			new DetatchSpecificChild(),
			new EnableCharacterAgent { enable = true },
			new SetCharacterHasBlockedMovements { character = player, hasMovementsBlocked = false },
			new SetBrain { newBrain = calm },
			stood,
			new CharacterMoveToTarget { character = player, targetObject = lamp });
		// The two finish actions point at each other's effect and close a loop: sitting makes
		// stand the bench's next exploration effect, and standing makes sit the next one again.
		// The links are set here because each effect has to exist before it can be named.
		sat.explorationMode = stand;
		stood.explorationMode = sit;
		Hotspot bench = World.Hotspot("Bench", new Vector3(1f, 0f, 0f), null, new[] { sit, stand }, new Effect[0]);
		StandInHost.Frame();

		// The first activation runs the bench's current exploration effect, sit.
		player.TryToActivate(bench);
		StandInHost.Frames(3);
		Assert.Same(seat, player.transform.parent);
		// The world position is the seat's (1, 0, 0) plus AddChild's local offset (0, 0.5, 0),
		// which gives (1, 0.5, 0).
		Assert.Equal(new Vector3(1f, 0.5f, 0f), player.transform.position);
		Assert.False(player.agent.enabled);
		// The lamp at x = 5 lies to the right of the seated player at x = 1, so facing it gives
		// Direction.Right.
		Assert.Equal(Direction.Right, player.CurrentDirection);
		Assert.Same(knife, player.HeldWeapon);
		Assert.True(player.hasMovementBlocked);
		// sat has swapped the bench's exploration effect to stand, so the same activation now
		// stands him up.
		Assert.Same(stand, bench.CurrentExplorationModeEffect);

		player.TryToActivate(bench);
		// Two hundred frames cover the stand_up effect and the walk of four units from the seat to
		// the lamp.
		StandInHost.Frames(200);
		Assert.Empty(StandInHost.Exceptions);
		Assert.Null(player.transform.parent);
		Assert.True(player.agent.enabled);
		Assert.False(player.hasMovementBlocked);
		Assert.Same(calm, player.brain);
		// The range accepts an end point within 0.3 on either side of the lamp at x = 5.
		Assert.InRange(player.transform.position.x, 4.7f, 5.3f);
		// stood has swapped the effect back, so the bench is ready to seat someone again.
		Assert.Same(sit, bench.CurrentExplorationModeEffect);
	}

	// Two characters take the bench in turn; standing up releases whoever sits there now.
	[Fact]
	public void BenchSeatsAndReleasesEachOfItsActuatorsInTurn()
	{
		Transform seat = new GameObject("Seat").transform;
		FinishHotspotAction sat = new FinishHotspotAction { setExplorationMode = true };
		FinishHotspotAction stood = new FinishHotspotAction { setExplorationMode = true };
		// No localPosition is given here, so only the parenting is checked. DetatchSpecificChild
		// gets no arguments and has to find the current sitter itself.
		Effect sit = World.Effect("sit_down", 1.5f, new AddChild { parent = seat }, sat);
		Effect stand = World.Effect("stand_up", 1.5f, new DetatchSpecificChild(), stood);
		sat.explorationMode = stand;
		stood.explorationMode = sit;
		Hotspot bench = World.Hotspot("Bench", new Vector3(1f, 0f, 0f), null, new[] { sit, stand }, new Effect[0]);
		// The player at x = 0 and the guard at x = 2 stand one unit on either side of the bench at
		// x = 1, and they take it one after the other.
		foreach (Character sitter in new[] { World.Player(Vector3.zero), World.Character("Guard", World.Asset<Npc>(), new Vector3(2f, 0f, 0f)) })
		{
			StandInHost.Frame();
			// Each sitter activates twice. The first run of sit leaves stand current, and the run
			// of stand leaves sit current again for the next sitter.
			sitter.TryToActivate(bench);
			StandInHost.Frames(3);
			Assert.Same(seat, sitter.transform.parent);
			sitter.TryToActivate(bench);
			StandInHost.Frames(3);
			Assert.Null(sitter.transform.parent);
		}
		Assert.Empty(StandInHost.Exceptions);
	}

	// The zone reports allies that walk into it, not the player, whether the FSM sits on the zone or watches it through a proxy.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TriggerZoneSendsItsEventForTheChosenKindOfCharacterOnly(bool onZone)
	{
		// The ally faction is put in Settings before the guard is created with it.
		Settings.Instance.ally = World.Faction("ally");
		Character player = World.Player(new Vector3(-3f, 0f, 0f));
		Character guard = World.Character("Guard", World.Asset<Npc>(), new Vector3(-4f, 0f, 0f), Settings.Instance.ally);
		GameObject zone = new GameObject("Zone");
		zone.transform.position = new Vector3(3f, 0f, 0f);
		BoxCollider box = zone.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// Centered at x = 3 with a width of 2, the trigger box spans x = 2 to x = 4, so both
		// walkers end inside it.
		box.size = new Vector3(2f, 3f, 2f);
		FsmGameObject entered = new FsmGameObject();
		// With onZone, the FSM sits on the zone and gameObject stays null. Otherwise a separate
		// Director object names the zone through SpecifyGameObject.
		PlayMakerFSM fsm = (onZone ? zone : new GameObject("Director")).AddComponent<PlayMakerFSM>();
		// With player and enemy both false, only the ally guard of the two walkers may send
		// ENTERED. storeCollider receives the object that entered.
		fsm.AddState("Watch", new CharacterTriggerEvent
		{
			gameObject = onZone ? null : new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = zone },
			player = false,
			enemy = false,
			sendEvent = new FsmEvent("ENTERED"),
			storeCollider = entered
		});
		fsm.AddState("Entered");
		fsm.AddTransition("Watch", "ENTERED", "Entered");
		StandInHost.Frame();

		player.Move(new Vector3(3f, 0f, 0f), 4f);
		StandInHost.Frames(100);
		// The player has crossed into the zone, yet the FSM must still be in Watch.
		Assert.Equal("Watch", fsm.ActiveStateName);
		guard.Move(new Vector3(3f, 0f, 0f), 4f);
		StandInHost.Frames(100);
		Assert.Empty(StandInHost.Exceptions);
		Assert.Equal("Entered", fsm.ActiveStateName);
		// The stored value is the guard's GameObject, not the collider component.
		Assert.Same(guard.gameObject, entered.Value);
	}

	// When the player draws, the scene forces him back to Exploration; when the boss dies the meeting turns hostile.
	[Fact]
	public void MeetingTurnsHostileOnceTheBossIsDead()
	{
		Knife knife = World.Asset<Knife>();
		Attack attack = World.Asset<Attack>("attack");
		attack.icons = new[] { new Sprite() };
		Settings.Instance.enemy = World.Faction("enemy");
		CombatSettings.Instance.damageRanges.Add(new DamageRange { range = new Range { range = new Vector2(0f, 100f) }, damageModifier = 1f });
		Character player = World.Player(Vector3.zero);
		// The boss stands 0.8 from the player, and the single attack below is enough to end in his
		// death.
		Character boss = World.Character("Boss", World.Asset<Npc>(), new Vector3(0.8f, 0f, 0f), World.Faction("ally"), World.Person("Boss", 10));
		Character friend = World.Character("Friend", World.Asset<Npc>(), new Vector3(-4f, 0f, 0f), World.Faction("ally"));
		Hotspot friendHotspot = friend.GetComponent<Hotspot>();
		// The friend starts with one exploration effect and two action effects. After the game
		// over, only the attack is left current.
		friendHotspot.explorationModeEffects = new[] { World.Asset<Effect>("talk") };
		friendHotspot.actionModeEffects = new Effect[] { World.Asset<Effect>("give"), attack };
		PlayMakerFSM fsm = new GameObject("Director").AddComponent<PlayMakerFSM>();
		fsm.AddState("Watch", new WaitForModeChanged { actionEvent = new FsmEvent("DRAWN") });
		fsm.AddState("Calm",
			new ForceExplorationMode { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = player.gameObject } },
			new SelectedCharactersDeath { characters = new[] { boss }, finishEvent = new FsmEvent("DEAD") });
		fsm.AddState("Over", new MeetingGameOver { alliesTargetHealth = 50, alliesAddToInventory = new Item[] { knife }, alliesEquippedWeapon = knife, playerTargetHealth = 30 });
		fsm.AddTransition("Watch", "DRAWN", "Calm");
		fsm.AddTransition("Calm", "DEAD", "Over");
		StandInHost.Frame();

		// Drawing fires DRAWN inside this call, and Calm's ForceExplorationMode runs at once, so
		// the asserts need no frame first.
		player.SwitchMode();
		Assert.Equal("Calm", fsm.ActiveStateName);
		Assert.Equal(Mode.Exploration, player.CurrentMode);
		player.Attack(boss, false, 0, 100);
		// CallHitEvent is called by hand after Attack. By the time it returns, the boss is dead,
		// DEAD has been sent and Over's MeetingGameOver has run.
		player.CallHitEvent();
		Assert.Empty(StandInHost.Exceptions);
		Assert.Equal("Over", fsm.ActiveStateName);
		// MeetingGameOver turns the allies against the player: the friend joins the enemy faction,
		// is set to 50 health, and is given the knife and armed with it. The player is set to 30.
		Assert.Same(Settings.Instance.enemy, friend.faction);
		Assert.Equal(50, friend.CurrentHealth);
		Assert.Contains(knife, friend.inventory.items);
		Assert.Same(knife, friend.HeldWeapon);
		Assert.Same(knife, friend.equippedKnife);
		// The friend now offers no exploration effect, and its action effect is the attack rather
		// than the give effect listed first.
		Assert.Null(friendHotspot.GetCurrentEffect(Mode.Exploration));
		Assert.Same(attack, friendHotspot.GetCurrentEffect(Mode.Action));
		Assert.Equal(30, player.CurrentHealth);
	}

	// The FSM waits for the player to draw, then for the guard: the player drawing again does not stand for the guard.
	[Fact]
	public void ModeWaitOfALeftStateSendsNothing()
	{
		Character player = World.Player(Vector3.zero);
		Character guard = World.Character("Guard", World.Asset<Npc>(), new Vector3(4f, 0f, 0f));
		PlayMakerFSM fsm = new GameObject("Director").AddComponent<PlayMakerFSM>();
		// No character is set here, so this wait watches the player, while the Guard state's wait
		// names the guard.
		fsm.AddState("Player", new WaitForModeChanged { actionEvent = new FsmEvent("NEXT") });
		fsm.AddState("Guard", new WaitForModeChanged { character = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = guard.gameObject }, actionEvent = new FsmEvent("NEXT") });
		fsm.AddState("Done");
		fsm.AddTransition("Player", "NEXT", "Guard");
		fsm.AddTransition("Guard", "NEXT", "Done");
		StandInHost.Frame();
		player.SwitchMode();
		// The first switch moves the FSM to Guard. These two must not, because the Player state's
		// wait has been left and the guard has not changed mode.
		player.SwitchMode();
		player.SwitchMode();
		Assert.Equal("Guard", fsm.ActiveStateName);
		// Only the guard's own switch moves the FSM on.
		guard.SwitchMode();
		Assert.Equal("Done", fsm.ActiveStateName);
	}

	// An empty entry stands for the player; with no player in the level only the others are waited for.
	[Fact]
	public void CharactersDeathWithNoPlayerWaitsForTheOthersOnly()
	{
		// No World.Player call is made, so the level has no player for the null entry to stand
		// for.
		Character boss = World.Character("Boss", World.Asset<Npc>(), Vector3.zero);
		PlayMakerFSM fsm = new GameObject("Director").AddComponent<PlayMakerFSM>();
		fsm.AddState("Watch", new SelectedCharactersDeath { characters = new[] { null, boss }, finishEvent = new FsmEvent("DEAD") });
		fsm.AddState("Over");
		fsm.AddTransition("Watch", "DEAD", "Over");
		StandInHost.Frame();
		// Destroying the boss's object is what the wait treats as his death here, and the check is
		// made after one more frame.
		Object.Destroy(boss.gameObject);
		StandInHost.Frame();
		Assert.Empty(StandInHost.Exceptions);
		Assert.Equal("Over", fsm.ActiveStateName);
	}

	/// <summary>
	/// Records each target handed to StartAction, so the test can see which object
	/// StartElementAction passed.
	/// </summary>
	class Recorder : ElementAction
	{
		public readonly List<GameObject> targets = new List<GameObject>();

		public override void StartAction(GameObject target)
		{
			targets.Add(target);
		}
	}

	// A cutscene turns input and the camera brain off while its timeline plays and back on after; then it opens a link,
	// reports the level, runs its element actions, hides the inventory button and opens the inventory until it is closed.
	[Fact]
	public void CutsceneChainsTheSceneAndUiActions()
	{
		UIManager ui = World.Screens();
		// The camera object is looked up by its MainCamera tag and given a CinemachineBrain for
		// the brain actions to toggle.
		FsmOwnerDefault camera = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = GameObject.FindGameObjectWithTag("MainCamera") };
		CinemachineBrain brain = camera.GameObject.Value.AddComponent<CinemachineBrain>();
		EventSystem input = EventSystem.current;
		Recorder recorder = World.Asset<Recorder>();
		GameObject cutscene = new GameObject("Cutscene");
		PlayableDirector timeline = cutscene.AddComponent<PlayableDirector>();
		// The timeline lasts half a second, and 40 frames later the FSM must have left Cut.
		timeline.duration = 0.5;
		PlayMakerFSM fsm = cutscene.AddComponent<PlayMakerFSM>();
		// Cut turns input and the camera brain off and plays the timeline. exitOnTimelineFinished
		// makes it send FINISHED when the timeline ends, which leads to After.
		fsm.AddState("Cut", new ChangeInput { enabled = false }, new DisableCinemachineBrain { gameObject = camera }, new PlayTimeline { exitOnTimelineFinished = true });
		fsm.AddState("After",
			new ChangeInput { enabled = true },
			new EnableCinemachineBrain { gameObject = camera },
			new OpenUrlAction { URL = "https://example.com/fair" },
			new SendAnalyticsEvent { type = SendAnalyticsEvent.EventType.LevelComplete, eventParam = "Fair" },
			new StartElementAction { actions = new ElementAction[] { recorder } },
			new SetInventoryButton { enable = false },
			new DisplayInventoryCanvas(),
			new WaitForUIStateChanged { finishEvent = new FsmEvent("CLOSED") });
		fsm.AddState("Closed");
		fsm.AddTransition("Cut", "FINISHED", "After");
		fsm.AddTransition("After", "CLOSED", "Closed");

		StandInHost.Frame();
		// After one frame Cut has run: input and brain are both off and the timeline is playing.
		Assert.False(input.enabled || brain.enabled);
		Assert.Equal(PlayState.Playing, timeline.state);
		StandInHost.Frames(40);
		Assert.Empty(StandInHost.Exceptions);
		Assert.Equal("After", fsm.ActiveStateName);
		Assert.True(input.enabled && brain.enabled);
		// Application.openedURLs and AnalyticsEvent.Sent record what was opened and sent. The
		// analytics entry reads the type, a colon, then the parameter.
		Assert.Equal(new[] { "https://example.com/fair" }, Application.openedURLs);
		Assert.Contains("LevelComplete:Fair", AnalyticsEvent.Sent);
		// StartElementAction handed the FSM's own object, the cutscene, to the recorder exactly
		// once.
		Assert.Equal(new[] { cutscene }, recorder.targets);
		Assert.False(ui.quickInventoryButton.activeSelf || ui.inventoryButtonEnabled);
		Assert.Equal("Inventory", ui.stateMachine.currentState.GetName());
		// With the inventory open, time is stopped at a timeScale of 0.
		Assert.Equal(0f, Time.timeScale);

		// Returning to the previous UI state, followed by one frame, lets WaitForUIStateChanged
		// send CLOSED.
		ui.SetPreviousState();
		StandInHost.Frame();
		Assert.Equal("Closed", fsm.ActiveStateName);
	}
}

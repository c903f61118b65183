/*
 * Tests exercise Character itself: registration on creation, mode switches, movement with depth
 * lanes and occupied spots, death and its loot, the animator state behaviours that gate attacking
 * and moving, off-mesh-link jumps, and the HUD elements tied to characters. Each test starts from
 * a fresh world made in the constructor, builds its characters and steps the host. It then checks
 * the character, its agent and animator, and the shared static tables allCharacters and
 * occupiedPositions. Animator behaviours are created as assets and their enter, update and exit
 * calls are made directly with a default AnimatorStateInfo.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class CharacterTests
{
	public CharacterTests()
	{
		World.New();
	}

	[Fact]
	public void CharacterWakesSwitchesModeAndWalksToItsDestination()
	{
		Character added = null;
		// The handler is attached only around the creation call, so it catches this character and
		// leaves no handler on the static event afterwards.
		System.Action<Character> onAdded = c => added = c;
		Character.CharacterAdded += onAdded;
		Character npc = World.Character("Guard", World.Asset<Npc>(), Vector3.zero, person: World.Person("Guard", 80));
		Character.CharacterAdded -= onAdded;
		// The PatrolFSM component is there so that the mode switch can be seen to disable it.
		PlayMakerFSM patrol = npc.gameObject.AddComponent<PlayMakerFSM>();
		patrol.FsmName = "PatrolFSM";
		StandInHost.Frame();
		Assert.Same(npc, added);
		Assert.Equal(80, npc.CurrentHealth);

		int modeChanges = 0, finished = 0;
		npc.ModeChanged += () => modeChanges++;
		// From the default Exploration mode, one switch goes to Action. It raises ModeChanged
		// once, clears the animator's exploration flag and disables the patrol FSM.
		npc.SwitchMode();
		Assert.Equal(Mode.Action, npc.CurrentMode);
		Assert.Equal(1, modeChanges);
		Assert.False(npc.animator.GetBool(Character.isExplorationHash));
		Assert.False(patrol.enabled);

		npc.FinishedPath += () => finished++;
		// Moving at running speed sets the running status at once, before any frame passes.
		npc.Move(new Vector3(4f, 0f, 0f), CharacterSettings.Instance.runningSpeed);
		Assert.Same(CharacterSettings.Instance.runningStatus, npc.status);
		// Thirty frames in, the path is not finished but the character already faces right, toward
		// x 4.
		StandInHost.Frames(30);
		Assert.Equal(0, finished);
		Assert.Equal(Direction.Right, npc.CurrentDirection);
		StandInHost.Frames(60);
		// By ninety frames it stands at x 4 and FinishedPath has fired. Its status is back to
		// idle, and occupiedPositions, keyed by instance ID, holds x 4.
		Assert.Equal(4f, npc.transform.position.x, 3);
		Assert.True(finished > 0);
		Assert.Same(CharacterSettings.Instance.idleStatus, npc.status);
		Assert.Equal(4f, Character.occupiedPositions[npc.GetInstanceID()].x);
		Assert.Empty(StandInHost.Exceptions);
	}

	// An NPC walks on its own depth lane: the path's depth is the destination's, rounded up, less the NPC offset.
	[Fact]
	public void MoveKeepsTheNpcOnItsDepthLane()
	{
		CharacterSettings.Instance.zLevelOffsetNPC = 0.5f;
		Character npc = World.Character("Guard", World.Asset<Npc>(), Vector3.zero);
		StandInHost.Frame();
		npc.Move(new Vector3(4f, 0f, 0f), CharacterSettings.Instance.walkingSpeed);
		// Worked through: the destination depth 0 rounds up to 0, and less the 0.5 offset it gives
		// z -0.5.
		Assert.Equal(new Vector3(4f, 0f, -0.5f), npc.agent.destination);
	}

	[Fact]
	public void MoveTargetTakenByAnotherCharacterStopsOneStepShort()
	{
		Character other = World.Character("Other", World.Asset<Npc>(), new Vector3(5f, 0f, 0f));
		Character npc = World.Character("Guard", World.Asset<Npc>(), Vector3.zero);
		StandInHost.Frame();

		// Another character holds x 5, so CanMoveTo still succeeds but returns x 4, one step
		// short. It also records x 4 as the mover's occupied position straight away.
		Assert.True(npc.CanMoveTo(new Vector3(5f, 0f, 0f), out NavMeshHit hit));
		Assert.Equal(4f, hit.position.x);
		Assert.Equal(4f, Character.occupiedPositions[npc.GetInstanceID()].x);
		// The character already on x 5 is not turned away from its own spot.
		Assert.True(other.CanMoveTo(new Vector3(5f, 0f, 0f), out hit));
		Assert.Equal(5f, hit.position.x);
	}

	// A dead NPC keeps its ammo give or take startingAmmo / ammoDropVariance, and its hotspot becomes examine
	// when it carries a clue, loot otherwise.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void DeathDropsAmmoAndTurnsTheBodyIntoLoot(bool carriesClue)
	{
		CombatSettings combat = CombatSettings.Instance;
		combat.damageRanges.Add(new DamageRange { range = new Range { range = new Vector2(0f, 100f) } });
		// With startingAmmo 6 and ammoDropVariance 2, the swing is 6 / 2 = 3, and the NPC cannot
		// keep more than it had, so the kept count lies between 3 and 6.
		combat.ammoDropVariance = 2;
		combat.lootEffect = World.Asset<Effect>("loot");
		combat.examineEffect = World.Asset<Effect>("examine");
		Firearm pistol = World.Asset<Firearm>("pistol");
		pistol.startingAmmo = 6;
		Character player = World.Player(Vector3.zero);
		player.person.fistDamage = 150;
		Character npc = World.Character("Thug", World.Asset<Npc>(), new Vector3(1f, 0f, 0f));
		npc.inventory.Add(pistol);
		if (carriesClue)
			npc.inventory.Add(World.Asset<Clue>());
		// Talk, loot and examine are all offered before death; afterwards only the one matching
		// the clue case is current in both modes.
		npc.GetComponent<Hotspot>().explorationModeEffects = new[] { World.Asset<Effect>("talk"), combat.lootEffect, combat.examineEffect };
		int deaths = 0;
		npc.Died += () => deaths++;
		StandInHost.Frame();
		Assert.Equal(6, npc.inventory.Count(pistol));

		// The hit event is raised directly with CallHitEvent right after Attack, and the death is
		// counted exactly once.
		player.Attack(npc, true, 0, 100);
		player.CallHitEvent();
		Assert.Equal(1, deaths);
		Assert.InRange(npc.inventory.Count(pistol), 3, 6);
		Effect body = carriesClue ? combat.examineEffect : combat.lootEffect;
		Assert.Same(body, npc.hisHotspot.GetCurrentEffect(Mode.Exploration));
		Assert.Same(body, npc.hisHotspot.GetCurrentEffect(Mode.Action));
		// The dead NPC is removed from allCharacters and occupiedPositions, and its agent and
		// capsule collider are both disabled.
		Assert.DoesNotContain(npc, Character.allCharacters);
		Assert.False(Character.occupiedPositions.ContainsKey(npc.GetInstanceID()));
		Assert.False(npc.agent.enabled || npc.GetComponent<CapsuleCollider>().enabled);
	}

	// The host plays the animator's states and calls their behaviours, as the engine does.
	[Fact]
	public void AnimatorStatesGateAttackAndMoveAndSetStatusAndSpeed()
	{
		Knife knife = World.Asset<Knife>();
		// A range of 0.5 to 0.5 fixes the knife's attack delay, so the frame counts below are
		// repeatable.
		knife.animationAttackDelay.range = new Vector2(0.5f, 0.5f);
		Character npc = World.Character("Guard", World.Asset<Npc>(), Vector3.zero);
		npc.inventory.Add(knife);
		StandInHost.Frame();
		Animator animator = npc.animator;
		AnimatorStateInfo state = default;

		// Entering both states counts one attack and blocks both attacking and moving.
		World.Asset<CharacterCanAttackOnEnter>().OnStateEnter(animator, state, 0);
		World.Asset<CharacterCanMoveOnEnter>().OnStateEnter(animator, state, 0);
		Assert.Equal(1, npc.attackCount);
		Assert.False(npc.canAttack || npc.canMove);
		CharacterCanAttackOnExit attackExit = World.Asset<CharacterCanAttackOnExit>();
		// The exit behaviours are set to give permission back. Moving returns at once, while
		// attacking is still false after 27 frames and true by 33.
		attackExit.canAttack = true;
		attackExit.OnStateExit(animator, state, 0);
		CharacterCanMoveOnExit moveExit = World.Asset<CharacterCanMoveOnExit>();
		moveExit.canMove = true;
		moveExit.OnStateExit(animator, state, 0);
		Assert.True(npc.canMove);
		StandInHost.Frames(27);
		Assert.False(npc.canAttack);
		StandInHost.Frames(6);
		Assert.True(npc.canAttack);

		StatusAnimator walking = World.Asset<StatusAnimator>();
		walking.status = CharacterSettings.Instance.walkingStatus;
		// Entering the state copies the behaviour's status onto the character.
		walking.OnStateEnter(animator, state, 0);
		Assert.Same(walking.status, npc.status);

		npc.Move(new Vector3(8f, 0f, 0f), CharacterSettings.Instance.walkingSpeed);
		StandInHost.Frames(3);
		// After three frames of walking, the update writes MovingSpeed 0.5 to the animator.
		World.Asset<CharacterAnimatorBehaviour>().OnStateUpdate(animator, state, 0);
		Assert.Equal(0.5f, animator.GetFloat("MovingSpeed"), 3);

		npc.GetKnockedout();
		// Both flags are forced off after the knockout, so the KO exit behaviour is seen to
		// restore both and to leave the agent with no path.
		npc.agent.updatePosition = npc.canMove = false;
		World.Asset<CharacterKoBehaviourExit>().OnStateExit(animator, state, 0);
		Assert.True(npc.agent.updatePosition && npc.canMove);
		Assert.False(npc.agent.hasPath);
	}

	[Fact]
	public void OffMeshLinkJumpHandsTheCharacterBackToItsPath()
	{
		Character npc = World.Character("Guard", World.Asset<Npc>(), Vector3.zero);
		StandInHost.Frame();
		npc.Move(new Vector3(6f, 0f, 0f), CharacterSettings.Instance.walkingSpeed);
		StandInHost.Frames(30);
		Vector3 start = npc.transform.position;
		// The link starts at the character's position partway along its path and ends two units
		// further along x.
		npc.agent.SetOffMeshLink(start, start + new Vector3(2f, 0f, 0f));
		StandInHost.Frames(2);
		Animator animator = npc.animator;
		AnimatorStateInfo state = default;
		// Two frames on, the jump flag is set and moving is blocked.
		Assert.True(animator.GetBool(Character.jumpObstacleHash));
		Assert.False(npc.canMove);

		// On entry the agent stops driving the transform and root motion is turned on.
		World.Asset<CharacterOffLinkBehaviourEnter>().OnStateEnter(animator, state, 0);
		Assert.False(npc.agent.updatePosition);
		Assert.True(animator.applyRootMotion);
		// The clip is given an average speed of 4 along x before the average behaviour runs thirty
		// times, one update per frame.
		animator.GetCurrentAnimatorClipInfo(0)[0].clip.averageSpeed = new Vector3(4f, 0f, 0f);
		CharacterOffLinkBehaviourAverage rootMotion = World.Asset<CharacterOffLinkBehaviourAverage>();
		for (int i = 0; i < 30; i++)
		{
			rootMotion.OnStateUpdate(animator, state, 0);
			StandInHost.Frame();
		}
		// On exit the link is finished and control returns to the agent, which then completes the
		// original path to x 6.
		World.Asset<CharacterOffLinkBehaviourExit>().OnStateExit(animator, state, 0);
		Assert.False(npc.agent.isOnOffMeshLink);
		Assert.True(npc.canMove && npc.agent.updatePosition);
		StandInHost.Frames(60);
		Assert.Equal(6f, npc.transform.position.x, 2);
		Assert.Empty(StandInHost.Exceptions);
	}

	// The level HUD gives each character a bar in its faction's colour, shown in Action mode only.
	[Fact]
	public void LevelHudShowsFactionHealthBarsInActionMode()
	{
		UIManager ui = World.Screens();
		Camera.main.transform.position = new Vector3(0f, 1f, -10f);
		World.Faction("ally").healthBarColor = Color.green;
		World.Faction("enemy").healthBarColor = Color.red;
		Character player = World.Player(Vector3.zero);
		Character npc = World.Character("Thug", World.Asset<Npc>(), new Vector3(1.5f, 0f, 0f));
		Person innocent = World.Person("Bystander");
		innocent.innocent = true;
		// Three characters exist, yet only two bars show in Action mode, in the two faction
		// colours.
		World.Character("Bystander", World.Asset<Civilian>(), new Vector3(-3f, 0f, 0f), person: innocent);
		CombatSettings.Instance.damageRanges.Add(new DamageRange { range = new Range { range = new Vector2(0f, 100f) } });
		StandInHost.Frame();
		ui.SetState("Level");
		StandInHost.Frame();
		// A bar counts only when it is active and has exactly two children, the second named Fill;
		// that child's Image is checked for colour and amount.
		System.Func<System.Collections.Generic.List<Image>> shownFills = () =>
		{
			var fills = new System.Collections.Generic.List<Image>();
			foreach (Transform bar in ui.level.transform)
				if (bar.gameObject.activeSelf && bar.childCount == 2 && bar.GetChild(1).name == "Fill")
					fills.Add(bar.GetChild(1).GetComponent<Image>());
			return fills;
		};
		// In Exploration mode no bar is shown.
		Assert.Empty(shownFills());

		player.SwitchMode();
		StandInHost.Frame();
		Image enemyFill = shownFills().Find(x => x.color.Equals(Color.red));
		Assert.Equal(2, shownFills().Count);
		Assert.Contains(shownFills(), x => x.color.Equals(Color.green));
		player.Attack(npc, true, 10, 90);
		player.CallHitEvent();
		// After one hit the red fill reads 0.9.
		Assert.Equal(0.9f, enemyFill.fillAmount, 3);

		// With fistDamage 200 the next hit removes the thug's bar within two frames. A new NPC
		// then gets a bar, bringing the count back to two.
		player.person.fistDamage = 200;
		player.Attack(npc, true, 10, 90);
		player.CallHitEvent();
		StandInHost.Frames(2);
		Assert.DoesNotContain(enemyFill, shownFills());
		World.Character("Reinforcement", World.Asset<Npc>(), new Vector3(4f, 0f, 0f));
		StandInHost.Frame();
		Assert.Equal(2, shownFills().Count);
		Assert.Empty(StandInHost.Exceptions);
	}

	// The hand shows the held weapon's model in Action mode only; the HUD's followers track their character on screen.
	[Fact]
	public void WeaponInHandAndScreenFollowersTrackTheCharacter()
	{
		World.Screens();
		Camera.main.transform.position = new Vector3(0f, 1f, -10f);
		Knife knife = World.Asset<Knife>();
		Character player = World.Player(Vector3.zero);
		player.person.explorationIcon = new Sprite();
		player.person.actionIcon = new Sprite();
		Character npc = World.Character("Thug", World.Asset<Npc>(), new Vector3(2f, 0f, 0f));
		npc.inventory.Add(knife);
		// A knife model carrying WeaponInHands sits under the weapon selector. The NPC holds the
		// knife, and its in-hand renderer is found among the NPC's children.
		GameObject model = new GameObject("Knife model");
		model.transform.SetParent(CharacterSettings.Instance.weaponSelector.transform);
		model.AddComponent<MeshRenderer>();
		model.AddComponent<WeaponInHands>().item = knife;
		UIBalloon balloon = World.Ui<UIBalloon>(null, "Balloon");
		balloon.target = npc.transform;
		FollowUITarget follower = World.Ui<FollowUITarget>(null, "Follower");
		follower.target = npc.gameObject;
		follower.offset = Vector3.up;
		FollowTargetPosition shadow = new GameObject("Shadow").AddComponent<FollowTargetPosition>();
		shadow.SetTarget(npc.transform);
		Image icon = World.Ui<Image>(null, "PlayerIcon");
		icon.gameObject.SetActive(false);
		icon.gameObject.AddComponent<SetPlayerIcon>();
		StandInHost.Frames(2);
		MeshRenderer inHand = npc.GetComponentInChildren<WeaponInHands>().meshRenderer;
		// The renderer is hidden in Exploration mode, shown after switching to Action and hidden
		// again on switching back.
		Assert.False(inHand.enabled);

		npc.SwitchMode();
		Assert.True(inHand.enabled);
		npc.Move(new Vector3(5f, 0f, 0f), CharacterSettings.Instance.runningSpeed);
		StandInHost.Frames(30);
		// After thirty frames of running, the follower sits at the screen point one unit above the
		// NPC and the balloon at two units above. The shadow matches the NPC's world position.
		Vector3 screen = Camera.main.WorldToScreenPoint(npc.transform.position + Vector3.up);
		Assert.Equal(screen, follower.transform.position);
		Assert.Equal(Camera.main.WorldToScreenPoint(npc.transform.position + new Vector3(0f, 2f, 0f)), balloon.transform.position);
		Assert.Equal(npc.transform.position, shadow.transform.position);
		npc.SwitchMode();
		Assert.False(inHand.enabled);

		// The sprite is checked right after each activation: explorationIcon in Exploration, and
		// actionIcon once the player has switched to Action while the icon was inactive.
		icon.gameObject.SetActive(true);
		Assert.Same(player.person.explorationIcon, icon.sprite);
		icon.gameObject.SetActive(false);
		player.SwitchMode();
		icon.gameObject.SetActive(true);
		Assert.Same(player.person.actionIcon, icon.sprite);
		Assert.Empty(StandInHost.Exceptions);
	}
}

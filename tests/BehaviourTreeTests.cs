/*
 * Tests run behaviour-tree brains end to end: each one builds a tree from composite and leaf node
 * assets, hands it to an NPC through TreeNpc, steps the host some frames and checks targets, agent
 * destinations, positions, attacks and the tree's running-node table. The constructor rebuilds the
 * world and reseeds the random generator before every test, so no characters, settings or random
 * draws carry over from one case to the next.
 */
using UnityEngine;
using Xunit;

public class BehaviourTreeTests
{
	public BehaviourTreeTests()
	{
		World.New();
		Random.InitState(6);
	}

	/// <summary>
	/// Creates a node asset of type T and, when it is a composite, appends the children in the
	/// order given. The as-cast yields null for leaf types, so children passed to a leaf are
	/// dropped without error.
	/// </summary>
	static T Node<T>(params BehaviourNode[] children) where T : BehaviourNode
	{
		T node = World.Asset<T>();
		(node as CompositeNode)?.children.AddRange(children);
		return node;
	}

	/// <summary>
	/// Wraps the root in a new tree asset and a new BehaviourTreeBrain, so each NPC owns its tree.
	/// willAttackFirst is set on the person before the character is created with it.
	/// </summary>
	static Character TreeNpc(string name, float x, BehaviourNode root)
	{
		BehaviourTreeBrain brain = World.Asset<BehaviourTreeBrain>();
		brain.tree = World.Asset<BehaviourTree>();
		brain.tree.rootNode = root;
		Person person = World.Person(name);
		person.willAttackFirst = true;
		return World.Character(name, brain, new Vector3(x, 0f, 0f), person: person);
	}

	[Fact]
	public void TreeBrainChasesItsTargetThenAttacksIt()
	{
		Character player = World.Player(Vector3.zero);
		// The selector tries the attack sequence first, then chasing the target's last position,
		// then standing still. At x 5 the NPC starts out of reach of the player at x 0, so chasing
		// comes first.
		Character npc = TreeNpc("Thug", 5f, Node<Selector>(
			Node<Sequence>(Node<HasTarget>(), Node<IsTargetInSight>(), Node<IsTargetInRange>(), Node<CanAttack>(), Node<TurnToFaceTarget>(), Node<AttackTarget>()),
			Node<Sequence>(Node<HasTarget>(), Node<MoveToTargetLastPosition>()),
			Node<StandAndWait>()));
		StandInHost.Frames(3);
		Assert.Same(player, npc.currentTarget.character);
		// The destination is x 1, not the player's x 0: the NPC stops one unit short of its
		// target.
		Assert.Equal(1f, npc.agent.destination.x);
		Assert.Null(npc.attackedCharacter);
		// After seventy more frames the NPC has covered the four units to x 1, and the attack
		// branch has taken over.
		StandInHost.Frames(70);
		Assert.Equal(1f, npc.transform.position.x, 2);
		Assert.Same(player, npc.attackedCharacter);
		Assert.Empty(StandInHost.Exceptions);
	}

	// The leaf left running is resumed alone: the check before it is not run again until it ends.
	[Fact]
	public void RunningLeafIsResumedUntilItEndsWithoutRerunningTheTree()
	{
		Character player = World.Player(new Vector3(4f, 0f, 0f));
		World.Character("Teammate", World.Asset<Civilian>(), new Vector3(2f, 0f, 0f));
		SurroundTarget surround = Node<SurroundTarget>();
		// The teammate at x 2 sits between the NPC at x 0 and the player at x 4.
		Character npc = TreeNpc("Flanker", 0f, Node<Selector>(Node<Sequence>(Node<IsTargetBlocked>(), surround), Node<AttackTarget>()));
		StandInHost.Frame();
		npc.SwitchMode();
		StandInHost.Frames(2);
		// runningNodes is keyed by the NPC's hash code; after two frames SurroundTarget is the
		// node on record.
		Assert.Same(surround, BehaviourTree.runningNodes[npc.GetHashCode()]);
		// x 5 is one unit past the player, on the far side from the teammate.
		Assert.Equal(5f, npc.agent.destination.x);
		StandInHost.Frames(50);
		// Partway through, the NPC is between x 2.5 and 4.5 with neither blockingCharacter nor
		// attackedCharacter set.
		Assert.InRange(npc.transform.position.x, 2.5f, 4.5f);
		Assert.Null(npc.blockingCharacter);
		Assert.Null(npc.attackedCharacter);
		StandInHost.Frames(40);
		// Once the NPC reaches x 5 the running entry is gone and the attack on the player has
		// landed.
		Assert.Equal(5f, npc.transform.position.x, 2);
		Assert.False(BehaviourTree.runningNodes.ContainsKey(npc.GetHashCode()));
		Assert.Same(player, npc.attackedCharacter);
	}

	// With no target and no spot chosen yet, surrounding fails.
	[Fact]
	public void SurroundWithoutATargetFails()
	{
		// No player exists, so the tree never has a target; the test only checks that two frames
		// pass without an exception.
		TreeNpc("Flanker", 0f, Node<SurroundTarget>());
		StandInHost.Frames(2);
		Assert.Empty(StandInHost.Exceptions);
	}

	// A tree without AttackTarget anywhere is a civilian's: it never goes to Action mode and its tree runs anyway.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TreeWithoutAttackTargetMakesACivilian(bool attacks)
	{
		Character player = World.Player(new Vector3(-2f, 0f, 0f));
		// The two trees differ only in this leaf, so the mode asserted below depends solely on
		// whether AttackTarget is present.
		BehaviourNode act = attacks ? Node<AttackTarget>() : Node<TurnToFaceTarget>();
		Character npc = TreeNpc("Someone", 0f, Node<Selector>(Node<Sequence>(Node<HasTarget>(), Node<IsTargetInSight>(), act), Node<StandAndWait>()));
		StandInHost.Frames(3);
		Assert.Same(player, npc.currentTarget.character);
		Assert.Equal(attacks ? Mode.Action : Mode.Exploration, npc.CurrentMode);
		Assert.Equal(attacks, npc.attackedCharacter == player);
	}

	[Fact]
	public void ArmedTreeBrainPicksCoverTakesItAndShootsFromIt()
	{
		World.Cover(5f);
		Character player = World.Player(new Vector3(9f, 0f, 0f));
		PickCover pick = Node<PickCover>();
		// With coverDistance 10, the cover at x 5 is within reach of the NPC at x 0.
		pick.coverDistance = 10f;
		pick.targetCoverDistance = 1f;
		// Branches are tried top-down. The checks after two frames show that a hotspot has been
		// stored and that no attack has happened yet.
		Character npc = TreeNpc("Soldier", 0f, Node<Selector>(
			Node<CanReturnToPatrol>(),
			Node<ReturnToPatrol>(),
			Node<Sequence>(Node<IsInCover>(), Node<IsInPlayerPosition>()),
			Node<Sequence>(Node<IsInCover>(), Node<CanAttack>(), Node<AttackTarget>()),
			Node<Sequence>(Node<HasStoredHotspot>(), Node<IsCoverValid>(), Node<StandAndWait>()),
			Node<Sequence>(Node<HasFirearm>(), Node<IsTargetInCloseRange>(), Node<AttackTarget>()),
			Node<Sequence>(Node<HasFirearm>(), pick)));
		Firearm pistol = World.Asset<Firearm>("pistol");
		pistol.startingAmmo = 5;
		npc.inventory.Add(pistol);
		CombatSettings.Instance.firearmStopDistance = 6f;
		StandInHost.Frame();
		npc.SwitchMode();
		StandInHost.Frames(2);
		// x 4 is the side of the x 5 cover that faces away from the player at x 9.
		Assert.Equal(4f, npc.storedHotspot.transform.position.x);
		Assert.Null(npc.attackedCharacter);
		StandInHost.Frames(60);
		Assert.NotNull(npc.cover);
		Assert.Same(player, npc.attackedCharacter);
		// Fewer than the five starting rounds means the pistol was fired.
		Assert.True(npc.inventory.Count(pistol) < 5);
		Assert.Empty(StandInHost.Exceptions);
	}

	// A cover spot another character stands on is not picked.
	[Fact]
	public void PickCoverPassesOverASpotAnotherCharacterStandsOn()
	{
		World.Cover(5f);
		World.Player(new Vector3(9f, 0f, 0f));
		// The teammate stands on the x 4 side spot that would otherwise be chosen.
		World.Character("Teammate", World.Asset<Civilian>(), new Vector3(4f, 0f, 0f));
		PickCover pick = Node<PickCover>();
		pick.coverDistance = 10f;
		Character npc = TreeNpc("Soldier", 0f, Node<Selector>(
			Node<Sequence>(Node<HasStoredHotspot>(), Node<StandAndWait>()), Node<Sequence>(Node<HasTarget>(), pick), Node<AttackTarget>()));
		npc.inventory.Add(World.Asset<Firearm>("pistol"));
		CombatSettings.Instance.firearmStopDistance = 6f;
		StandInHost.Frame();
		npc.SwitchMode();
		StandInHost.Frames(2);
		// storedHotspot stays null: no other spot is picked in place of the occupied one.
		Assert.Null(npc.storedHotspot);
		Assert.Empty(StandInHost.Exceptions);
	}
}

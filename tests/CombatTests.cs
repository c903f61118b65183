using UnityEngine;
using Xunit;

public class CombatTests
{
	readonly Character player;
	readonly Character npc;

	// The player at 0 and an NPC within melee reach at 1.5, facing each other; one damage range unless a test sets its own.
	public CombatTests()
	{
		World.New();
		Random.InitState(6);
		CombatSettings.Instance.aimingSpeed = 1f;
		CombatSettings.Instance.damageRanges.Add(new DamageRange { range = new Range { range = new Vector2(0f, 100f) } });
		player = World.Player(Vector3.zero);
		npc = World.Character("Thug", World.Asset<Npc>(), new Vector3(1.5f, 0f, 0f));
		StandInHost.Frame();
		player.SetRotation(npc.transform.position);
	}

	[Fact]
	public void PlayerAimsAtTheNpcItSeesAndHitsIt()
	{
		player.SwitchMode();
		StandInHost.Frames(10);
		Target target = player.targets.Find(x => x.character == npc);
		Assert.True(target.inSight);
		float early = target.hitChance;
		StandInHost.Frames(20);
		Assert.True(early > 0f && target.hitChance > early);

		player.Attack(target, true, 10);
		Assert.Equal(Mode.Action, npc.CurrentMode);
		Assert.True(npc.wasAttacked);
		Assert.True(player.animator.GetBool(Character.attackHash));
		Assert.Equal(100, npc.CurrentHealth);
		player.CallHitEvent();
		Assert.Equal(90, npc.CurrentHealth);
		Assert.Empty(StandInHost.Exceptions);
	}

	// In Action mode a click on the enemy's hotspot (an Attack effect) strikes it with the hit chance aimed so far, once the player can attack.
	[Fact]
	public void PlayerClickOnTheEnemyAttacksIt()
	{
		GameObject eye = new GameObject("Main Camera");
		eye.tag = "MainCamera";
		eye.transform.position = new Vector3(0f, 1f, -10f);
		Attack attack = World.Asset<Attack>("attack");
		attack.icons = new Sprite[1];
		npc.hisHotspot.actionModeEffects = new Effect[] { attack };
		player.SwitchMode();
		StandInHost.Frames(30);

		Vector3 onNpc = eye.AddComponent<Camera>().WorldToScreenPoint(npc.transform.position + Vector3.up);
		// While the player cannot attack (an attack still playing), the click is ignored.
		player.canAttack = false;
		Input.SetMouse(onNpc, true);
		StandInHost.Frame();
		Input.SetMouse(onNpc, false);
		StandInHost.Frame();
		Assert.Null(player.storedHotspot);
		player.canAttack = true;
		Input.SetMouse(onNpc, true);
		StandInHost.Frame();
		Input.SetMouse(onNpc, false);
		Assert.Same(npc.hisHotspot, player.storedHotspot);
		StandInHost.Frames(15);
		Assert.Same(npc, player.attackedCharacter);
		Assert.True(npc.wasAttacked);
		Assert.Null(player.storedHotspot);
		Assert.False(npc.hisHotspot.isLoading);
		Assert.Empty(StandInHost.Exceptions);
	}

	// The player's damage range comes from how far the roll fell under its hit chance, an NPC's from the roll alone.
	[Theory]
	[InlineData(true, 50, 30, 5)]
	[InlineData(false, -1, 30, 20)]
	public void DamageRangeIsChosenOnThePersonsCurve(bool byPlayer, int chance, int roll, int damage)
	{
		CombatSettings.Instance.damageRanges.Clear();
		CombatSettings.Instance.damageRanges.Add(new DamageRange { range = new Range { range = new Vector2(0f, 50f) }, damageModifier = 0.5f });
		CombatSettings.Instance.damageRanges.Add(new DamageRange { range = new Range { range = new Vector2(50f, 100f) }, damageModifier = 2f });
		Character attacker = byPlayer ? player : npc, victim = byPlayer ? npc : player;
		attacker.Attack(victim, true, roll, chance);
		attacker.CallHitEvent();
		Assert.Equal(100 - damage, victim.CurrentHealth);
	}

	[Fact]
	public void MissedBlowIsCounteredByTheTarget()
	{
		player.Attack(npc, true, 80, 50);
		player.CallHitEvent();
		Assert.Equal(100, npc.CurrentHealth);
		Assert.Same(player, npc.attackedCharacter);
		Assert.True(npc.animator.GetBool(Character.attackHash));
		npc.CallHitEvent();
		Assert.Equal(90, player.CurrentHealth);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void KnockedOutOrStunnedNpcRecoversAfterThePersonsTime(bool stun)
	{
		CombatSettings.Instance.damageRanges[0].knockout = !stun;
		CombatSettings.Instance.damageRanges[0].stun = stun;
		player.Attack(npc, true, 10, 90);
		player.CallHitEvent();
		StandInHost.Frames(50);
		Assert.True(stun ? npc.IsStunned : npc.IsKnockedout);
		Assert.True(npc.animator.GetBool(stun ? Character.isStunHash : Character.isKnockoutHash));
		StandInHost.Frames(20);
		Assert.False(npc.IsStunned || npc.IsKnockedout);
	}

	// Below willAskForMercy percent of its health (here of 200) the NPC begs, and does not counter a missed blow; then it
	// flees when left far away, or fights again when the player looks away or goes back to exploring.
	[Theory]
	[InlineData("flee")]
	[InlineData("backstab")]
	[InlineData("exploration")]
	public void NpcAskingForMercyFleesOrStrikesBack(string way)
	{
		npc.person.maxHealth = npc.CurrentHealth = 200;
		npc.person.willAskForMercy = 50;
		npc.person.fistDamage = 0;
		npc.person.willFlee = way == "flee";
		npc.person.willBackstab = way == "backstab";
		npc.person.willExplorationAttack = way == "exploration";
		CombatSettings.Instance.secondsToFlee = CombatSettings.Instance.secondsToBackstab = CombatSettings.Instance.secondsToExplorationAttack = 1f;
		CombatSettings.Instance.distanceToFlee = 3f;
		player.person.fistDamage = 120;
		player.SwitchMode();
		StandInHost.Frames(2);
		player.Attack(npc, true, 10, 90);
		player.CallHitEvent();
		Assert.True(npc.IsAskingForMercy);
		Assert.True(npc.animator.GetBool(Character.isMercyHash));
		player.Attack(npc, true, 80, 50);
		player.CallHitEvent();
		Assert.Null(npc.attackedCharacter);

		if (way == "exploration")
			player.SwitchMode();
		else
			player.agent.Warp(new Vector3(way == "flee" ? -6f : -30f, 0f, 0f));
		StandInHost.Frames(90);
		if (way == "flee")
			Assert.False(npc);
		else
			Assert.False(npc.IsAskingForMercy);
		Assert.Empty(StandInHost.Exceptions);
	}

	// The NPC first saw the player's friend, whose back is turned and who never marked it: begging, it counts as unseen and backstabs.
	[Fact]
	public void NpcBeggingATargetThatNeverMarkedItBackstabs()
	{
		Character friend = World.Character("Friend", World.Asset<Civilian>(), new Vector3(3f, 0f, 0f), World.Faction("ally"));
		npc.SetRotation(friend.transform.position);
		StandInHost.Frame();
		friend.SetRotation(new Vector3(9f, 0f, 0f));
		npc.person.willAskForMercy = 95;
		npc.person.willBackstab = true;
		CombatSettings.Instance.secondsToBackstab = 1f;
		StandInHost.Frames(2);
		player.Attack(npc, true, 10, 90);
		player.CallHitEvent();
		Assert.True(npc.IsAskingForMercy);
		Assert.Same(friend, npc.targets[0].character);
		StandInHost.Frames(90);
		Assert.Empty(StandInHost.Exceptions);
		Assert.False(npc.IsAskingForMercy);
	}

	// Begging, the NPC whose only target is gone just waits.
	[Fact]
	public void NpcBeggingWithNoTargetLeftWaits()
	{
		npc.person.willAskForMercy = 95;
		player.Attack(npc, true, 10, 90);
		player.CallHitEvent();
		Object.Destroy(player.gameObject);
		StandInHost.Frames(5);
		Assert.True(npc.IsAskingForMercy);
		Assert.Empty(StandInHost.Exceptions);
	}
}

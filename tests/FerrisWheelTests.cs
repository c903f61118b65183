/*
 * Drives a ferris wheel ride through a boarding hotspot and checks each stage frame by frame. The
 * rider is parented to a cabin when the hub stops, the wheel spins on with controls restored, and
 * the rider is unparented at the same stop. The hotspot then returns to Idle, ready for another
 * rider. Until is the shared stepping loop, and it fails on any recorded exception or on a
 * condition still false after its frame budget.
 */
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class FerrisWheelTests
{
	public FerrisWheelTests()
	{
		World.New();
	}

	/// <summary>
	/// Steps at most frames frames and stops early once done holds. The exception check runs before
	/// the final done check, so a thrown error is reported ahead of a timeout.
	/// </summary>
	static void Until(Func<bool> done, int frames = 1000)
	{
		for (int i = 0; i < frames && !done(); i++)
			StandInHost.Frame();
		Assert.Empty(StandInHost.Exceptions);
		Assert.True(done());
	}

	// A wheel of eight named cabins spinning at 90°/s about a hub 5 above its stop spot (10, 0.5); cabin i hangs at
	// the stop spot when the hub's z angle is i*45. Its boarding hotspot at (8, 0.5) runs the ride: finish the
	// hotspot, board, ride the loop and get off. With no walkable ground there the rider boards and gets off in place.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RideBoardsAtTheNextStopLoopsAndGetsOffThere(bool walkable)
	{
		// The last scene set is Fair source, yet the check after getting off expects the player's
		// scene to be Fair.
		StandInHost.ActiveScene = "Fair";
		StandInHost.ActiveScene = "Fair source";
		Character player = World.Player(new Vector3(8f, 0f, 0f));
		// The ground is found by casting down from (0, 50, 0); disabling its collider gives the
		// case with nowhere to walk.
		Physics.Raycast(new Vector3(0f, 50f, 0f), Vector3.down, out RaycastHit ground);
		ground.collider.enabled = walkable;
		GameObject events = new GameObject("EventSystem");
		EventSystem eventSystem = events.AddComponent<EventSystem>();
		GameObject hub = new GameObject("Hub");
		hub.transform.position = new Vector3(10f, 5.5f, 0f);
		hub.transform.eulerAngles = new Vector3(0f, 0f, 100f);
		string[] names = new string[8];
		for (int i = 0; i < 8; i++)
		{
			names[i] = "Cabin" + i;
			GameObject cabin = new GameObject(names[i]);
			cabin.transform.SetParent(hub.transform, false);
			cabin.transform.localPosition = Quaternion.Euler(0f, 0f, -i * 45f) * new Vector3(0f, -5f, 0f);
			cabin.AddComponent<ReferencePortal>();
		}
		Rotator rotator = new GameObject("Wheel").AddComponent<Rotator>();
		rotator.rotatingObject = hub;
		rotator.rotationSpeed = 90f;
		// A straight curve from (0,0) to (1,1), so each lerp's progress equals its elapsed
		// fraction.
		FsmAnimationCurve Linear() => new FsmAnimationCurve { curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)) };
		Effect ride = World.Effect("ride_wheel", 1f, new FinishHotspotAction(),
			new EnterFerrisWheel { rotatorGameObject = rotator.gameObject, cabins = names, arrivingAnimationCurve = Linear(), leavingAnimationCurve = Linear(), eventSystem = events, thresholdVariable = 10f, arrivingLerpTime = 0.5f, leavingLerpTime = 2f },
			new ExitFerrisWheel { rotatorGameObject = rotator.gameObject, cabins = names, arrivingAnimationCurve = Linear(), eventSystem = events, thresholdVariable = 10f, arrivingLerpTime = 0.5f });
		Hotspot boarding = World.Hotspot("Boarding", new Vector3(8f, 0.5f, 0f), null, new[] { ride }, new Effect[0]);
		StandInHost.Frame();
		player.TryToActivate(boarding);
		// The hub starts at 100°, so the first stop it reaches is 135°, which is i = 3: cabin 3 is
		// the one boarded.
		Transform cabin3 = ReferencePortal.Get("Cabin3").transform;

		Until(() => player.transform.parent == cabin3);
		Assert.Equal(135f, hub.transform.eulerAngles.z, 0);
		Assert.False(rotator.enabled || eventSystem.enabled || player.canAttack);
		Assert.InRange(Vector3.Distance(new Vector3(10f, 0.5f, 0f), player.transform.position), 0f, 0.1f);

		PlayMakerFSM fsm = boarding.GetComponent<PlayMakerFSM>();
		Until(() => fsm.ActiveStateName == "Step2");
		// 225° is 90° past the boarding angle, about one second of spin at 90°/s.
		Assert.InRange(hub.transform.eulerAngles.z, 220f, 230f);
		Assert.True(rotator.enabled && eventSystem.enabled && player.canAttack);

		Until(() => player.transform.parent == null);
		Assert.Equal(135f, hub.transform.eulerAngles.z, 0);
		Assert.InRange(Vector3.Distance(new Vector3(10f, 0.5f, 0f), player.transform.position), 0f, 0.1f);
		Assert.Equal("Fair", player.gameObject.scene.name);

		Until(() => fsm.ActiveStateName == "Idle");
		// On walkable ground the rider walks back to the hotspot's x of 8; otherwise he stays at
		// the stop spot's x of 10, hence the looser precision.
		Assert.Equal(walkable ? 8f : 10f, player.transform.position.x, walkable ? 2 : 1);
		Assert.True(rotator.enabled && eventSystem.enabled);

		// The next rider is whoever activates the hotspot then.
		Character guard = World.Character("Guard", World.Asset<Npc>(), new Vector3(7f, 0f, 0f), World.Faction("ally"));
		StandInHost.Frame();
		guard.TryToActivate(boarding);
		Until(() => guard.transform.parent != null);
		Assert.Null(player.transform.parent);
		Until(() => fsm.ActiveStateName == "Idle" && guard.transform.parent == null);
	}
}

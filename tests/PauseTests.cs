/*
 * Checks that a state running pauseGame freezes scaled time and a Rotator until a RESUME event
 * enters a state running UnpauseGame.
 */
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class PauseTests
{
	public PauseTests()
	{
		World.New();
	}

	[Fact]
	public void PauseGameActionStopsScaledTimeUntilUnpauseGame()
	{
		GameObject wheel = new GameObject("Wheel");
		Rotator rotator = wheel.AddComponent<Rotator>();
		rotator.rotatingObject = wheel;
		rotator.rotationSpeed = 60f;
		PlayMakerFSM fsm = new GameObject("Designer FSM").AddComponent<PlayMakerFSM>();
		fsm.AddState("Paused", new pauseGame());
		fsm.AddState("Playing", new UnpauseGame());
		fsm.AddTransition("Paused", "RESUME", "Playing");

		// The wheel turns 1 degree in this first frame, 60 degrees per second over a 1/60 s frame,
		// then holds while paused; 60 unpaused frames add 60.
		StandInHost.Frame();
		float time = Time.time;
		StandInHost.Frames(60);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(time, Time.time);
		Assert.Equal(1f, wheel.transform.eulerAngles.z, 3);

		fsm.SendEvent("RESUME");
		StandInHost.Frames(60);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(61f, wheel.transform.eulerAngles.z, 1);
	}
}

// Stand-in for UnityEngine.Playables' PlayableDirector: a timeline that only runs its clock (engine stand-in, see README).
namespace UnityEngine.Playables
{
	public enum PlayState { Paused, Playing }

	public class PlayableDirector : Behaviour
	{
		// Length of the timeline in seconds; the stand-in has no timeline asset to read it from.
		public double duration;
		public double time;
		public PlayState state { get; private set; }

		public void Play()
		{
			time = 0;
			state = PlayState.Playing;
		}

		// Plays in scaled time and holds (Paused) at the end.
		void Update()
		{
			if (state != PlayState.Playing)
				return;
			time += Time.deltaTime;
			if (time >= duration)
			{
				time = duration;
				state = PlayState.Paused;
			}
		}
	}
}

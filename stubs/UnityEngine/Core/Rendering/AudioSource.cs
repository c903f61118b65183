// Stand-in for UnityEngine's AudioSource: nothing is heard; one-shot clips are recorded (engine stand-in, see README).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		// Stand-in: every clip played with PlayClipAtPoint, in order.
		public static readonly List<AudioClip> played = new List<AudioClip>();

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
			played.Add(clip);
		}
	}
}

// Stand-in for GoogleARCore's Pose, Trackable, DetectedPlane and Anchor (engine stand-in, see README).
using UnityEngine;

namespace GoogleARCore
{
	public enum TrackingState { Tracking, Paused, Stopped }

	public struct Pose
	{
		public Vector3 position;
		public Quaternion rotation;

		public Pose(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}
	}

	public abstract class Trackable
	{
		public TrackingState TrackingState { get; set; }

		// The anchor is a new object at the pose; the stand-in's trackables never move, so neither does it.
		public Anchor CreateAnchor(Pose pose)
		{
			GameObject go = new GameObject("Anchor");
			go.transform.position = pose.position;
			go.transform.rotation = pose.rotation;
			return go.AddComponent<Anchor>();
		}
	}

	// A plane the host declares: centre pose, full size along its own x and z, and tracking state.
	public class DetectedPlane : Trackable
	{
		public Pose CenterPose { get; set; }
		public float ExtentX { get; set; }
		public float ExtentZ { get; set; }
	}

	public class Anchor : MonoBehaviour { }
}

// Stand-in for GoogleARCore's Frame.Raycast and its hit types: screen point to the nearest host-set plane (engine stand-in, see README).
using System;
using UnityEngine;

namespace GoogleARCore
{
	[Flags]
	public enum TrackableHitFlags { None = 0, PlaneWithinPolygon = 1, Default = PlaneWithinPolygon }

	public struct TrackableHit
	{
		public Pose Pose;
		public float Distance;
		public TrackableHitFlags Flags;
		public Trackable Trackable;
	}

	public static class Frame
	{
		// Casts the ray of Camera.main through (x, y) at the tracked planes (either face) and keeps the nearest hit inside one.
		public static bool Raycast(float x, float y, TrackableHitFlags filter, out TrackableHit hitResult)
		{
			hitResult = new TrackableHit();
			Camera camera = Camera.main;
			if ((filter & TrackableHitFlags.PlaneWithinPolygon) == 0 || camera == null)
				return false;
			Ray ray = camera.ScreenPointToRay(new Vector3(x, y, 0f));
			bool found = false;
			foreach (DetectedPlane plane in Session.StandInPlanes)
			{
				Pose center = plane.CenterPose;
				Vector3 normal = center.rotation * Vector3.up;
				float facing = Vector3.Dot(normal, ray.direction);
				if (plane.TrackingState != TrackingState.Tracking || Mathf.Abs(facing) < 1e-6f)
					continue;
				float distance = Vector3.Dot(center.position - ray.origin, normal) / facing;
				if (distance < 0f || (found && distance >= hitResult.Distance))
					continue;
				Vector3 point = ray.origin + ray.direction * distance;
				Vector3 local = Quaternion.Inverse(center.rotation) * (point - center.position);
				if (Mathf.Abs(local.x) > plane.ExtentX / 2f || Mathf.Abs(local.z) > plane.ExtentZ / 2f)
					continue;
				hitResult = new TrackableHit { Pose = new Pose(point, center.rotation), Distance = distance, Flags = TrackableHitFlags.PlaneWithinPolygon, Trackable = plane };
				found = true;
			}
			return found;
		}
	}
}

// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider and CapsuleCollider: shapes reduced to world boxes (engine stand-in, see README).
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// The world axis-aligned box around the shape, placed and scaled by the transform.
		public abstract Bounds bounds { get; }

		protected Vector3 WorldCenter(Vector3 center)
		{
			return transform.position + transform.rotation * Vector3.Scale(center, LossyScale());
		}

		protected Vector3 LossyScale()
		{
			Vector3 scale = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent)
				scale = Vector3.Scale(scale, t.localScale);
			return new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z));
		}

		// Box of the given local center and half size, turned by the rotation.
		protected Bounds WorldBox(Vector3 center, Vector3 halfSize)
		{
			Vector3 e = Vector3.Scale(halfSize, LossyScale());
			Quaternion q = transform.rotation;
			Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
			Vector3 extents = new Vector3(
				Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
				Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
				Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z);
			return new Bounds(WorldCenter(center), extents * 2f);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return WorldBox(center, size * 0.5f); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = LossyScale();
				float r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
				return new Bounds(WorldCenter(center), new Vector3(r, r, r) * 2f);
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		// The axis the capsule's height runs along: 0 X, 1 Y, 2 Z.
		public int direction = 1;

		public override Bounds bounds
		{
			get
			{
				float h = Math.Max(height * 0.5f, radius);
				Vector3 half = new Vector3(direction == 0 ? h : radius, direction == 1 ? h : radius, direction == 2 ? h : radius);
				return WorldBox(center, half);
			}
		}
	}
}

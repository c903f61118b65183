// Stand-in for UnityEngine's Physics, RaycastHit and QueryTriggerInteraction: ray and sphere tests against collider boxes, trigger messages (engine stand-in, see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal,
		Ignore,
		Collide
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Transform transform
		{
			get
			{
				if (collider == null)
					return null;
				Rigidbody body = collider.attachedRigidbody;
				return body != null ? body.transform : collider.transform;
			}
		}
	}

	public static class Physics
	{
		public const int AllLayers = -1;
		public const int DefaultRaycastLayers = ~(1 << 2);

		private static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
			{
				Bounds b = c.bounds;
				float distance;
				// As in Unity, a ray does not hit a collider it starts inside; one starting on its surface and going in hits it at 0.
				if ((!b.Contains(ray.origin) || !b.Contains(ray.origin - ray.direction * 1e-4f) && b.Contains(ray.origin + ray.direction * 1e-4f))
					&& Enter(b, ray, out distance) && distance <= maxDistance)
				{
					maxDistance = distance;
					hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = c };
					found = true;
				}
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
			{
				if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
					result.Add(c);
			}
			return result.ToArray();
		}

		private static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
		{
			foreach (Collider c in StandInHost.LiveComponents<Collider>())
			{
				if (c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0 && !(c.isTrigger && query == QueryTriggerInteraction.Ignore))
					yield return c;
			}
		}

		// Slab test: distance along the ray to where it enters the box.
		private static bool Enter(Bounds b, Ray ray, out float distance)
		{
			distance = 0f;
			float far = float.PositiveInfinity;
			Vector3 lo = b.min, hi = b.max, o = ray.origin, d = ray.direction;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-12f)
				{
					if (os[i] < los[i] || os[i] > his[i])
						return false;
					continue;
				}
				float t1 = (los[i] - os[i]) / ds[i], t2 = (his[i] - os[i]) / ds[i];
				distance = Math.Max(distance, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (distance > far)
					return false;
			}
			return true;
		}

		// Called by the frame loop once per frame: Enter/Stay/Exit between each trigger and the colliders its box overlaps.
		internal static void StepTriggers()
		{
			List<Collider> live = StandInHost.LiveComponents<Collider>().FindAll(c => c.enabled);
			Bounds[] boxes = live.ConvertAll(c => c.bounds).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<((Collider, Collider) pair, string method)> messages = new List<((Collider, Collider), string)>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					// Unlike Unity, which sends trigger messages only when at least one collider
					// of the pair has a Rigidbody, this stub pairs a trigger with any overlapping
					// enabled collider on another object, with or without a Rigidbody.
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject || !boxes[i].Intersects(boxes[j]))
						continue;
					Rigidbody body = a.attachedRigidbody;
					if (body != null && body == b.attachedRigidbody)
						continue;
					(Collider, Collider) pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
					now.Add(pair);
					messages.Add((pair, overlapping.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter"));
				}
			}
			// As in Unity, a pair ended by disabling or destroying a collider sends no Exit.
			HashSet<Collider> liveSet = new HashSet<Collider>(live);
			foreach ((Collider, Collider) pair in overlapping)
			{
				if (!now.Contains(pair) && liveSet.Contains(pair.Item1) && liveSet.Contains(pair.Item2))
					messages.Add((pair, "OnTriggerExit"));
			}
			overlapping = now;
			foreach (((Collider, Collider) pair, string method) in messages)
			{
				Notify(pair.Item1, pair.Item2, method);
				Notify(pair.Item2, pair.Item1, method);
			}
		}

		// The message goes to the collider's object and, as in Unity, to its rigidbody's object.
		private static void Notify(Collider self, Collider other, string method)
		{
			if (self == null)
				return;
			StandInHost.Send(self.gameObject, method, other);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
				StandInHost.Send(body.gameObject, method, other);
		}

		internal static void Reset()
		{
			overlapping.Clear();
		}
	}
}

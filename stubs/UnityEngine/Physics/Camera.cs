// Stand-in for UnityEngine's Camera: one fixed perspective projection from its transform, renders nothing (engine stand-in, see README).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Vertical field of view in degrees.
		public float fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				foreach (Camera camera in StandInHost.LiveComponents<Camera>())
				{
					if (camera.enabled && camera.gameObject.CompareTag("MainCamera"))
						return camera;
				}
				return null;
			}
		}

		private float aspect { get { return (float)Screen.width / Screen.height; } }
		private float halfHeight { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// x, y in 0..1 across the view, z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (local.z == 0f)
				return new Vector3(0.5f, 0.5f, 0f);
			return new Vector3(0.5f + local.x / local.z / (2f * halfHeight * aspect), 0.5f + local.y / local.z / (2f * halfHeight), local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float vx = position.x / Screen.width, vy = position.y / Screen.height;
			Vector3 local = new Vector3((vx - 0.5f) * 2f * halfHeight * aspect, (vy - 0.5f) * 2f * halfHeight, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}
	}
}

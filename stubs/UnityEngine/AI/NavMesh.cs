// Stand-in for UnityEngine.AI's NavMesh, NavMeshPath, NavMeshHit and OffMeshLinkData: every point is walkable, paths are straight (engine stand-in, see README).
using System;

namespace UnityEngine.AI
{
	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, hit = true };
			return true;
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.points = new[] { sourcePosition, targetPosition };
			return true;
		}
	}

	public class NavMeshPath
	{
		internal Vector3[] points = new Vector3[0];

		// As in Unity, each read gives a fresh copy of the corners.
		public Vector3[] corners { get { return (Vector3[])points.Clone(); } }
	}

	public struct NavMeshHit
	{
		public Vector3 position;
		public bool hit;
	}

	public struct OffMeshLinkData
	{
		public Vector3 startPos;
		public Vector3 endPos;
	}
}

// Stand-in for UnityEngine.AI's NavMeshAgent: walks a straight line to its destination each frame (engine stand-in, see README).
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public float radius = 0.5f;
		public bool updatePosition = true;
		public bool updateRotation = true;

		public Vector3 velocity;
		private Vector3 target;

		public bool hasPath { get; private set; }
		public Vector3 desiredVelocity { get; private set; }
		public bool pathPending { get { return false; } }
		public bool isOnNavMesh { get { return true; } }
		public bool isOnOffMeshLink { get; private set; }
		public OffMeshLinkData currentOffMeshLinkData { get; private set; }

		public Vector3 destination
		{
			get { return hasPath ? target : transform.position; }
			set { SetDestination(value); }
		}

		public Vector3 steeringTarget { get { return destination; } }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; } }

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			hasPath = true;
			return true;
		}

		public bool SetPath(NavMeshPath path)
		{
			if (path.points.Length == 0)
			{
				ResetPath();
				return false;
			}
			return SetDestination(path.points[path.points.Length - 1]);
		}

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			return NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path);
		}

		public void ResetPath()
		{
			hasPath = false;
			desiredVelocity = Vector3.zero;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			ResetPath();
			velocity = Vector3.zero;
			isOnOffMeshLink = false;
			return true;
		}

		// Stand-in host hook: puts the agent on an off-mesh link; it waits there until CompleteOffMeshLink.
		public void SetOffMeshLink(Vector3 startPos, Vector3 endPos)
		{
			currentOffMeshLinkData = new OffMeshLinkData { startPos = startPos, endPos = endPos };
			isOnOffMeshLink = true;
		}

		public void CompleteOffMeshLink()
		{
			isOnOffMeshLink = false;
		}

		// Along a path the agent heads for its destination at speed, stopping within stoppingDistance;
		// without one it drifts by the velocity last given to it (as the game's recoil does).
		private void Update()
		{
			if (!updatePosition || isOnOffMeshLink)
				return;
			Vector3 position = transform.position;
			if (hasPath)
			{
				Vector3 to = target - position;
				float distance = to.magnitude;
				if (distance <= stoppingDistance || speed <= 0f)
				{
					desiredVelocity = Vector3.zero;
					velocity = Vector3.zero;
					return;
				}
				desiredVelocity = to / distance * speed;
				velocity = desiredVelocity;
				position = Vector3.MoveTowards(position, target, System.Math.Min(speed * Time.deltaTime, distance - stoppingDistance));
			}
			else
			{
				position += velocity * Time.deltaTime;
			}
			Vector3 look = position - transform.position;
			look.y = 0f;
			if (updateRotation && look.sqrMagnitude > 0f)
				transform.rotation = Quaternion.LookRotation(look);
			transform.position = position;
		}
	}
}

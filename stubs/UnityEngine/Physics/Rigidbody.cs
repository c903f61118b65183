// Stand-in for UnityEngine's Rigidbody: holds its settings, no solver moves it (engine stand-in, see README).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 velocity;

		public void AddForce(Vector3 force)
		{
		}
	}
}

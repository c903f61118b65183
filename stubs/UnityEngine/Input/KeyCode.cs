// Stand-in for UnityEngine's KeyCode, only the keys the game reads (engine stand-in, see README).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		P = 112
	}
}

// Stand-in for UnityEngine.Assertions; the game only imports the namespace (engine stand-in, see README).
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}

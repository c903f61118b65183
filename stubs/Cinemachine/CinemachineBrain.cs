// Stand-in for Cinemachine's CinemachineBrain: only switched on and off (engine stand-in, see README).
using UnityEngine;

namespace Cinemachine
{
	public class CinemachineBrain : MonoBehaviour { }
}

// Stand-in for UnityEngine's MonoBehaviour: coroutines and Invoke (engine stand-in, see README).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			StandInHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		// Starts the IEnumerator method of that name (any visibility), as the game does with private coroutines.
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Find(GetType(), methodName, value != null);
			return StartCoroutine((IEnumerator)m.Invoke(this, value != null ? new[] { value } : null));
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.done = true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			StandInHost.StopCoroutines(this, routine);
		}

		public void Invoke(string methodName, float time)
		{
			StandInHost.invokes.Add(new StandInHost.Invocation { target = this, method = methodName, at = Time.time + time });
		}
	}
}

// Stand-in for UnityEngine.Events' UnityEvent and UnityAction (engine stand-in, see README).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// Only runtime listeners: inspector-wired calls cannot exist without the editor.
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> calls;

		List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }

		public void AddListener(UnityAction call)
		{
			Calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			Calls.RemoveAll(c => c == call);
		}

		public void RemoveAllListeners()
		{
			Calls.Clear();
		}

		// Runs a snapshot, so listeners added or removed by a listener take effect on the next Invoke.
		public void Invoke()
		{
			foreach (UnityAction call in Calls.ToArray())
				call();
		}
	}
}

// Stand-in for UnityEngine.EventSystems' UIBehaviour and EventSystem (engine stand-in, see README).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

		// Stand-in only: what IsPointerOverGameObject answers (no UI raycasts here); the host sets it.
		public static bool StandInPointerOverGameObject;

		// The most recently enabled EventSystem that is still enabled.
		public static EventSystem current
		{
			get
			{
				enabledSystems.RemoveAll(s => s == null);
				return enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null;
			}
		}

		public bool IsPointerOverGameObject()
		{
			return StandInPointerOverGameObject;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return StandInPointerOverGameObject;
		}

		void OnEnable()
		{
			enabledSystems.Add(this);
		}

		void OnDisable()
		{
			enabledSystems.Remove(this);
		}
	}
}

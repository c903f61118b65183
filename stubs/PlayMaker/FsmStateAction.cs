// Stand-in for PlayMaker's FsmStateAction, the base of every FSM action (engine stand-in, see README).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	// Not a Component: actions declare their own fields named gameObject and enabled.
	public abstract class FsmStateAction
	{
		protected FsmStateAction()
		{
			FillVariables();
		}

		public Fsm Fsm { get; internal set; }
		public GameObject Owner => Fsm?.Owner != null ? Fsm.Owner.gameObject : null;
		public bool Finished { get; internal set; }

		public virtual void Reset()
		{
		}

		public virtual void OnPreprocess()
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public virtual void OnExit()
		{
		}

		public virtual string ErrorCheck()
		{
			return string.Empty;
		}

		public virtual void DoTriggerEnter(Collider other)
		{
		}

		public virtual void DoTriggerStay(Collider other)
		{
		}

		public virtual void DoTriggerExit(Collider other)
		{
		}

		public void Finish()
		{
			Finished = true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Fsm.Owner.StartCoroutine(routine);
		}

		public void LogWarning(string text)
		{
			UnityEngine.Debug.LogWarning(GetType().Name + ": " + text);
		}

		// What the serializer does: a null Fsm* variable field holds a default instance (FsmEvent may stay null).
		internal void FillVariables()
		{
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (typeof(NamedVariable).IsAssignableFrom(field.FieldType) && field.GetValue(this) == null)
				{
					field.SetValue(this, System.Activator.CreateInstance(field.FieldType));
				}
			}
		}

		internal FsmStateAction CopyFor(Dictionary<NamedVariable, NamedVariable> copies)
		{
			FsmStateAction copy = (FsmStateAction)MemberwiseClone();
			copy.Finished = false;
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.GetValue(this) is NamedVariable variable)
				{
					field.SetValue(copy, variable.CopyOnce(copies));
				}
			}
			return copy;
		}
	}
}

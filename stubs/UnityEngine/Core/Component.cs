// Stand-in for UnityEngine's Component and Behaviour (engine stand-in, see README).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; private set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		internal virtual void Attach(GameObject go)
		{
			gameObject = go;
			go.components.Add(this);
		}

		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(List<T> results) { gameObject.GetComponentsInChildren(results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { gameObject.GetComponentsInChildren(includeInactive, results); }
		public T GetComponentInParent<T>(bool includeInactive = false) { return gameObject.GetComponentInParent<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		internal bool isEnabled = true;
		internal bool awoken;
		internal bool started;
		internal bool live;
		bool dying;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				Refresh();
			}
		}

		public bool isActiveAndEnabled { get { return live; } }

		internal override void Attach(GameObject go)
		{
			base.Attach(go);
			StandInHost.behaviours.Add(this);
		}

		// Brings the lifecycle in line with the object's state: Awake once active, OnEnable/OnDisable on changes.
		internal void Refresh()
		{
			if (destroyed)
				return;
			bool active = gameObject.activeInHierarchy && !dying;
			if (active && !awoken)
			{
				awoken = true;
				Call("Awake");
				active = gameObject.activeInHierarchy && !dying;
			}
			bool want = active && isEnabled;
			if (want && !live)
			{
				live = true;
				Call("OnEnable");
			}
			else if (!want && live)
			{
				live = false;
				Call("OnDisable");
				// Unity stops coroutines when the GameObject is deactivated or the behaviour is
				// destroyed, but not when enabled is set to false; this stub stops them on any
				// change that ends the live state, enabled = false included.
				StandInHost.StopCoroutines(this, null);
			}
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			dying = true;
			Refresh();
			if (awoken)
				Call("OnDestroy");
			StandInHost.StopCoroutines(this, null);
			base.DestroyNow();
		}

		// Calls a lifecycle or message method by name (any visibility, most derived first); false if there is none.
		internal bool Call(string method, object arg = null, bool withArg = false)
		{
			MethodInfo m = Find(GetType(), method, withArg);
			if (m == null && withArg)
				m = Find(GetType(), method, false);
			if (m == null)
				return false;
			try
			{
				object result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (result is System.Collections.IEnumerator e && this is MonoBehaviour mb)
					mb.StartCoroutine(e);
			}
			catch (Exception ex)
			{
				StandInHost.Report(ex is TargetInvocationException t ? t.InnerException : ex);
			}
			return true;
		}

		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name, withArg), out found))
				return found;
			for (Type t = type; found == null && t != typeof(Behaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0) && !m.ContainsGenericParameters)
					{
						found = m;
						break;
					}
			methods[(type, name, withArg)] = found;
			return found;
		}
	}
}

// Stand-in for UnityEngine's GameObject (engine stand-in, see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal string sceneName = SceneManagement.SceneManager.NewObjectScene;
		internal bool selfActive = true;

		public GameObject() : this("New Game Object")
		{
		}

		// The transform is a RectTransform when typeof(RectTransform) is among the given components (or one is added later).
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			Transform t = rect ? new RectTransform() : new Transform();
			t.Attach(this);
			foreach (Type c in components)
				if (!typeof(Transform).IsAssignableFrom(c))
					AddComponent(c);
		}

		// Bare object for Instantiate: its transform is cloned, not made here.
		internal GameObject(string name, bool bare)
		{
			this.name = name;
		}

		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!selfActive || destroyed)
					return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public SceneManagement.Scene scene
		{
			get { return new SceneManagement.Scene(transform.root.gameObject.sceneName); }
		}

		public void SetActive(bool value)
		{
			if (selfActive == value)
				return;
			selfActive = value;
			RefreshTree();
		}

		// Runs Awake/OnEnable/OnDisable on this object and its children after an activation change.
		internal void RefreshTree()
		{
			foreach (Component c in components.ToArray())
				(c as Behaviour)?.Refresh();
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.RefreshTree();
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null)
						AddComponent(t);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!type.IsInstanceOfType(transform))
					transform.ReplaceWith((Transform)Activator.CreateInstance(type, true));
				return transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Cloner.FillSerialized(c);
			c.Attach(this);
			(c as Behaviour)?.Refresh();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			Collect(list, false, false);
			return list.ToArray();
		}

		// The object's own components are found even while it is inactive (InfoInventoryPanel reaches the Button of a
		// button object it has hidden itself, in OnEnable and OnDisable); inactive children are skipped.
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(list, false, false);
			if (list.Count == 0)
				Collect(list, true, includeInactive);
			return list.Count > 0 ? list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(list, true, includeInactive);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(List<T> results)
		{
			GetComponentsInChildren(false, results);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			Collect(results, true, includeInactive);
		}

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
					continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		void Collect<T>(List<T> list, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in components)
				if (c is T t)
					list.Add(t);
			if (children)
				foreach (Transform child in transform.children)
					child.gameObject.Collect(list, true, includeInactive);
		}

		public void SendMessage(string methodName, object value = null)
		{
			StandInHost.Send(this, methodName, value);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// No tag list is checked here: a tag that is not defined gives an empty array, and
		/// FindGameObjectWithTag gives null, where Unity throws a UnityException for either.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (Object o in all)
				if (o is GameObject go && go.tag == tag && go.activeInHierarchy)
					list.Add(go);
			return list.ToArray();
		}

		// Children go first, then OnDisable/OnDestroy on the components, then the object leaves its parent.
		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyNow();
			for (int i = components.Count - 1; i >= 0; i--)
				if (!(components[i] is Transform))
					components[i].DestroyNow();
			transform.Detach();
			transform.destroyed = true;
			destroyed = true;
		}
	}
}

// Stand-in for UnityEngine's Object: identity, destroyed-is-null, Instantiate, Destroy, Find (engine stand-in, see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		// Every live object in creation order; destroyed ones are swept at the end of each frame.
		internal static readonly List<Object> all = new List<Object>();

		readonly int id;
		internal bool destroyed;
		string objectName = "";

		public Object()
		{
			id = ++nextId;
			all.Add(this);
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return id;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			return ((object)o != null || other == null) && this == o;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, parent, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, null, Tuple.Create(position, rotation));
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, parent, Tuple.Create(position, rotation));
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj))
				return;
			StandInHost.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				obj.DestroyNow();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// For a child object this stub moves its whole root hierarchy to the DontDestroyOnLoad
			// scene, unlike Unity, which only accepts root GameObjects (or components on them) and
			// otherwise logs a warning and leaves the object in its scene.
			if (go != null)
				go.transform.root.gameObject.sceneName = SceneManagement.SceneManager.DontDestroyOnLoadName;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in all)
			{
				T t = o as T;
				if (IsNull(t))
					continue;
				GameObject go = o as GameObject ?? (o as Component)?.gameObject;
				if (go == null || go.activeInHierarchy)
					list.Add(t);
			}
			return list.ToArray();
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}
	}
}

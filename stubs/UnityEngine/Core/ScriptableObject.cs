// Stand-in for UnityEngine's ScriptableObject and Resources (engine stand-in, see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Cloner.FillSerialized(so);
			return so;
		}
	}

	public static class Resources
	{
		// Every live instance of T, active or not, assets (ScriptableObjects) included.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Object.all)
				if (o is T t && !o.destroyed)
					list.Add(t);
			return list.ToArray();
		}
	}
}

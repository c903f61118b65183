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
			// As the engine does for a new or loaded asset: Awake, then OnEnable (any visibility).
			foreach (string message in new[] { "Awake", "OnEnable" })
				for (Type t = type; t != null && t != typeof(ScriptableObject); t = t.BaseType)
				{
					System.Reflection.MethodInfo m = t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (m != null)
					{
						try
						{
							m.Invoke(so, null);
						}
						catch (System.Reflection.TargetInvocationException e)
						{
							StandInHost.Report(e.InnerException);
						}
						break;
					}
				}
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

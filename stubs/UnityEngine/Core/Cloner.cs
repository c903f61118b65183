// Stand-in for the engine's object cloning behind Object.Instantiate (engine stand-in, see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Copies what the engine would serialize: public and [SerializeField] fields of the game's types, every field of the
	// stand-in's own types. Objects inside the cloned hierarchy are remapped, other Objects shared; lists, arrays and
	// [Serializable] classes are copied; other stand-in classes are shared (e.g. PlayMakerFSM copies its Fsm in Awake);
	// delegates and other values (dictionaries, plain game classes) stay as the clone's constructor made them.
	static class Cloner
	{
		static readonly Assembly stubs = typeof(Object).Assembly;
		static readonly object skip = new object();

		internal static Object Clone(Object original, Transform parent, Tuple<Vector3, Quaternion> at)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)Create(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject clone = CloneTree(source, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			clone.name = source.name + "(Clone)";
			Transform t = clone.transform, s = source.transform;
			if (parent != null)
				parent.Adopt(t);
			if (at != null)
			{
				t.position = at.Item1;
				t.rotation = at.Item2;
			}
			else if (parent == null)
			{
				t.position = s.position;
				t.rotation = s.rotation;
			}
			clone.RefreshTree();
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, true);
			go.tag = source.tag;
			go.layer = source.layer;
			go.selfActive = source.activeSelf;
			map[source] = go;
			foreach (Component c in source.components)
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = copy;
				copy.Attach(go);
				if (c is Behaviour b)
					((Behaviour)copy).isEnabled = b.enabled;
				if (c is Transform t)
				{
					Transform ct = (Transform)copy;
					ct.localPosition = t.localPosition;
					ct.localRotation = t.localRotation;
					ct.localScale = t.localScale;
				}
			}
			foreach (Transform child in source.transform.children)
				go.transform.Adopt(CloneTree(child.gameObject, map).transform);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && !IsCore(t); t = t.BaseType)
			{
				bool stub = t.Assembly == stubs;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || !stub && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
						continue;
					object v = Copyable(f.FieldType) ? CopyValue(f.GetValue(from), map) : skip;
					if (v != skip)
						f.SetValue(to, v);
				}
			}
		}

		static bool IsCore(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject);
		}

		/// <summary>
		/// Nested lists and jagged arrays pass this check and are copied, unlike Unity, which does
		/// not serialize a list or array of lists or arrays and so leaves such a field as the
		/// clone's constructor made it.
		/// </summary>
		static bool Copyable(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t))
				return false;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Copyable(t.GetGenericArguments()[0]);
			return true;
		}

		static bool StandIn(Type t)
		{
			for (Type b = t; b != null; b = b.BaseType)
				if (b.Assembly == stubs)
					return true;
			return false;
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value is Delegate)
				return skip;
			// A null field of a [Serializable] class type comes back as null and stays null in the
			// clone, whereas Unity's serializer gives such a field a new instance.
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			object copy;
			if (map.TryGetValue(value, out copy))
				return copy;
			if (value is Object)
				return value;
			if (value is Array a)
			{
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				map[value] = na;
				for (int i = 0; i < a.Length; i++)
					na.SetValue(Element(a.GetValue(i), map), i);
				return na;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(value.GetType());
				map[value] = nl;
				foreach (object item in list)
					nl.Add(Element(item, map));
				return nl;
			}
			Type t = value.GetType();
			if ((t.Attributes & TypeAttributes.Serializable) == 0 || t.Assembly == typeof(object).Assembly)
				return StandIn(t) ? value : skip;
			// The copy keeps the value's runtime type, and one instance reached from several
			// fields stays one shared copy through the map, unlike Unity, which serializes such
			// classes inline by the field's declared type, so shared references come out as
			// separate copies.
			copy = Create(t);
			map[value] = copy;
			CopyFields(value, copy, map);
			return copy;
		}

		// As the engine's serializer does for a new component or asset: null serialized lists, arrays and
		// [Serializable] class fields of the game's types start empty instead of null.
		internal static void FillSerialized(object o, int depth = 0)
		{
			for (Type t = o.GetType(); t != null && t.Assembly != stubs; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.IsNotSerialized || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false) || f.GetValue(o) != null)
						continue;
					if (ft.IsArray && ft.GetArrayRank() == 1)
						f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(o, Activator.CreateInstance(ft));
					else if (depth < 7 && ft.IsClass && !ft.IsAbstract && (ft.Attributes & TypeAttributes.Serializable) != 0
						&& ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
						&& ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						object v = Activator.CreateInstance(ft, true);
						FillSerialized(v, depth + 1);
						f.SetValue(o, v);
					}
				}
		}

		static object Element(object item, Dictionary<object, object> map)
		{
			object v = CopyValue(item, map);
			return v == skip ? null : v;
		}

		static object Create(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}

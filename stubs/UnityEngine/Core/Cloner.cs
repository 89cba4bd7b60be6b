// Stand-in for Unity's Instantiate of a GameObject tree (no public Unity counterpart): clones the objects and
// their components, copies serialized fields (public or [SerializeField], not [NonSerialized]) with Unity's
// serializer rules, deep-copying [Serializable] classes, List<T> and arrays, and points references into the
// original tree at the clones. Awake/OnEnable of the clone run after the whole tree is built.
// Also fills what Unity's deserializer never leaves null in scene objects and clones: serialized strings
// become "", arrays and lists empty, [Serializable] class fields fresh instances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Clones in two passes inside EngineHost's deferral. First, CloneObject builds every object
	/// and component and records each pair of original and clone in a map keyed by reference. Only
	/// after that does CopyFields copy the serialized values, so a reference to any part of the
	/// tree, even one cloned later in the walk, resolves to its clone. Copy keeps references
	/// outside the tree as they are and gives null past MaxDepth. FillSerializedDefaults applies
	/// the same field rules separately, filling null strings, collections and class fields in
	/// place.
	/// </summary>
	internal static class Cloner
	{
		const int MaxDepth = 10;

		internal static Object CloneTree(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			EngineHost.BeginDefer();
			try
			{
				GameObject root = CloneObject(source, null, map, pairs);
				root.name = source.name + "(Clone)";
				root.transform.localPosition = source.transform.position;
				root.transform.localRotation = source.transform.rotation;
				root.transform.localScale = source.transform.lossyScale;
				foreach (KeyValuePair<Component, Component> pair in pairs)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
				return (Object)map[original];
			}
			finally
			{
				EngineHost.EndDefer();
			}
		}

		static GameObject CloneObject(GameObject source, GameObject parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.activeSelfValue = source.activeSelfValue;
			go.tag = source.tag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if (parent != null)
			{
				go.transform.AttachRaw(parent.transform);
			}
			foreach (Component c in source.components.ToArray())
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component copy = go.AddComponent(c.GetType());
				if (c is Behaviour)
				{
					((Behaviour)copy).enabled = ((Behaviour)c).enabled;
				}
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transform.children.ToArray())
			{
				CloneObject(child.gameObject, go, map, pairs);
			}
			return go;
		}

		/// <summary>
		/// Run for components made by a scene builder or Instantiate before their Awake (what loading them
		/// from a scene file or prefab gives).
		/// </summary>
		internal static void FillSerializedDefaults(Component c)
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				FillDeclaredFields(t, c, 0);
			}
		}

		static void FillDeclaredFields(Type t, object target, int depth)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType, true))
				{
					continue;
				}
				object value = f.GetValue(target);
				object filled = Fill(f.FieldType, value, depth);
				if (!ReferenceEquals(filled, value) || f.FieldType.IsValueType)
				{
					f.SetValue(target, filled);
				}
			}
		}

		static object Fill(Type t, object value, int depth)
		{
			if (t == typeof(string))
			{
				return value ?? "";
			}
			if (t.IsPrimitive || t.IsEnum || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine") || depth >= 7)
			{
				return value;
			}
			if (t.IsArray)
			{
				Array array = (Array)value ?? Array.CreateInstance(t.GetElementType(), 0);
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(Fill(t.GetElementType(), array.GetValue(i), depth + 1), i);
				}
				return array;
			}
			if (t.IsGenericType)
			{
				IList list = (IList)value ?? (IList)Activator.CreateInstance(t);
				for (int i = 0; i < list.Count; i++)
				{
					list[i] = Fill(t.GetGenericArguments()[0], list[i], depth + 1);
				}
				return list;
			}
			object instance = value ?? NewInstance(t);
			for (Type b = instance.GetType(); b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
			{
				FillDeclaredFields(b, instance, depth + 1);
			}
			return instance;
		}

		static object NewInstance(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: RuntimeHelpers.GetUninitializedObject(t);
		}

		static void CopyFields(Component source, Component target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				CopyDeclaredFields(t, source, target, map, 0);
			}
		}

		static void CopyDeclaredFields(Type t, object source, object target, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType, true))
				{
					continue;
				}
				try
				{
					f.SetValue(target, Copy(f.FieldType, f.GetValue(source), map, depth));
				}
				catch (Exception e)
				{
					Debug.LogError("Instantiate: cannot copy " + t.Name + "." + f.Name + ": " + e.Message);
				}
			}
		}

		/// <summary>
		/// What Unity's serializer keeps: primitives, enums, strings, engine objects and structs, [Serializable]
		/// classes and structs of the game, and one level of arrays / List&lt;T&gt; of those.
		/// </summary>
		static bool IsSerializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
			}
			if (t.IsGenericType)
			{
				return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0], false);
			}
			if (t.IsValueType && t.Namespace == "UnityEngine")
			{
				return true;
			}
			return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly;
		}

		static object Copy(Type declared, object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Object engineObject = value as Object;
			if (!ReferenceEquals(engineObject, null))
			{
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.Namespace == "UnityEngine"))
			{
				return value;
			}
			if (depth >= MaxDepth)
			{
				return null;
			}
			if (t.IsArray)
			{
				Array from = (Array)value;
				Type element = t.GetElementType();
				Array to = Array.CreateInstance(element, from.Length);
				for (int i = 0; i < from.Length; i++)
				{
					to.SetValue(Copy(element, from.GetValue(i), map, depth + 1), i);
				}
				return to;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = t.GetGenericArguments()[0];
				IList to = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					to.Add(Copy(element, item, map, depth + 1));
				}
				return to;
			}
			// A [Serializable] class or struct: a fresh instance with its serialized fields copied.
			object copy = NewInstance(t);
			for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
			{
				CopyDeclaredFields(b, value, copy, map, depth + 1);
			}
			return copy;
		}
	}
}

// Stand-in for Unity's UnityEngine.Object: names, "fake null" after Destroy, Destroy/DontDestroyOnLoad,
// the Find* queries and Instantiate (the cloning itself lives in Cloner.cs). Also the small attributes and
// enums of the engine core (SerializeField, HideInInspector, ExecuteInEditMode, SendMessageOptions).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";

		// Set when Destroy has taken effect: from then on the object compares equal to null.
		internal bool destroyed;

		// Set by Destroy until the end of the frame.
		internal bool destroyPending;

		/// <summary>
		/// Plain non-virtual property (a project class hides it with a field). A Component reads and writes
		/// its GameObject's name.
		/// </summary>
		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null)
				{
					return c.gameObject != null ? c.gameObject.name : "";
				}
				return objectName;
			}
			set
			{
				Component c = this as Component;
				if (c != null)
				{
					if (c.gameObject != null)
					{
						c.gameObject.name = value;
					}
					return;
				}
				objectName = value ?? "";
			}
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return destroyed;
			}
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		/// <summary>
		/// Deferred to the end of the frame. A GameObject takes its subtree with it; a Component removes
		/// only itself; other objects are just marked.
		/// </summary>
		public static void Destroy(Object obj)
		{
			EngineHost.QueueDestroy(obj);
		}

		/// <summary>
		/// Marks the root object of obj as surviving scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go != null)
			{
				go.transform.root.gameObject.dontDestroyOnLoad = true;
			}
		}

		/// <summary>
		/// The first active scene object of that type (a GameObject or a component on an active object).
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			Object[] found = EngineHost.FindObjects(type, false, true);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return EngineHost.FindObjects(type, false, true);
		}

		/// <summary>
		/// Scene objects and registered assets, inactive ones included.
		/// </summary>
		public static Object[] FindObjectsOfTypeIncludingAssets(Type type)
		{
			return EngineHost.FindObjects(type, true, false);
		}

		public static Object Instantiate(Object original)
		{
			if (ReferenceEquals(original, null))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component c = original as Component;
			if (go == null && c == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.destroyed = false;
				copy.destroyPending = false;
				copy.objectName = original.objectName + "(Clone)";
				return copy;
			}
			return Cloner.CloneTree(original);
		}
	}

	/// <summary>Marks a private field as serialized (copied by Instantiate).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>Hides a field from the inspector; it is still serialized.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}
}

namespace UnityEngine.SocialPlatforms
{
	// The namespace is only imported by the game (using UnityEngine.SocialPlatforms).
	internal static class SocialPlatformsNamespace
	{
	}
}

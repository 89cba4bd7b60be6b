// Stand-in for Unity's UnityEngine.GameObject: a named node with a Transform and components, active state
// (SetActive fires OnEnable/OnDisable and first Awake at once), component queries, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool dontDestroyOnLoad;
		internal bool isAsset;
		Transform transformValue;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			EngineHost.RegisterObject(this);
			transformValue = (Transform)AddComponent(typeof(Transform));
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any string can be assigned as a tag in this stub, whereas Unity throws a UnityException
		/// when the tag is not defined in the Tag Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformValue; t != null; t = t.parent)
				{
					if (!t.gameObject.activeSelfValue)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			activeSelfValue = value;
			if (before != activeInHierarchy)
			{
				EngineHost.HierarchyActiveChanged(this, !before);
			}
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform) && transformValue != null)
			{
				return transformValue;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.owner = this;
			components.Add(c);
			EngineHost.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T)
				{
					found.Add((T)c);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// The first T on this object or its descendants, depth first, on active objects only.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components)
			{
				if (!c.destroyed && c is T)
				{
					found.Add((T)c);
				}
			}
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, includeInactive, found);
			}
		}

		public void SendMessage(string methodName)
		{
			EngineHost.SendMessage(this, methodName, false, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			EngineHost.SendMessage(this, methodName, true, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			EngineHost.SendMessage(this, methodName, false, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			EngineHost.SendMessage(this, methodName, true, value, options);
		}


		/// <summary>
		/// The first active scene object with that name; a path "A/B/C" starts at a root object.
		/// </summary>
		public static GameObject Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject root in EngineHost.SceneObjects)
				{
					if (root.transform.parent == null && root.name == rootName && root.activeInHierarchy)
					{
						if (slash < 0)
						{
							return root;
						}
						Transform t = root.transform.FindChild(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy)
						{
							return t.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in EngineHost.SceneObjects)
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}
}

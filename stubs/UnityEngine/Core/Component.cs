// Stand-in for Unity's UnityEngine.Component, Behaviour, MonoBehaviour and Coroutine: components attached to a
// GameObject, the enabled switch that fires OnEnable/OnDisable, and coroutines (run by EngineHost).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		// Lifecycle state kept by EngineHost.
		internal bool awoken;       // Awake has run
		internal bool pendingAwake; // created while Awake is deferred (scene builder, Instantiate)
		internal bool live;         // OnEnable has run and OnDisable has not since
		internal bool started;      // Start has run

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return ReferenceEquals(owner, null) ? null : owner.transform; }
		}

		public Renderer renderer
		{
			get { return owner.renderer; }
		}

		public Collider collider
		{
			get { return owner.collider; }
		}

		public ParticleSystem particleSystem
		{
			get { return owner.particleSystem; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return owner.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			owner.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			owner.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			owner.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// <summary>
		/// Switching fires OnEnable/OnDisable when the object is active in the hierarchy.
		/// </summary>
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				EngineHost.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the routine to its first yield at once; EngineHost resumes it each frame after Update.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopCoroutines(this);
		}
	}

	/// <summary>
	/// A running coroutine; yielding it waits until it has finished.
	/// </summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal bool finished;
		internal int lastStep = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}
}

// Stand-in for the Unity player loop (no Unity counterpart): the host-facing API that the start program drives,
// plus the engine internals behind GameObject/Component (object registry, lifecycle messages, SendMessage,
// deferred Destroy, coroutines, scene loading).
//
// Host API (public):
//   RegisterScene(name, build)  a builder creates the scene's objects; Awake/OnEnable are deferred until it returns.
//   LoadScene(name)             synchronous load: destroys all but DontDestroyOnLoad objects and assets, runs the builder.
//   Deferred(build)             runs build with Awake/OnEnable deferred until it returns (for assets or extra objects
//                               made outside a scene builder).
//   RegisterAsset(go)           marks a template ("prefab") tree: never updated, no lifecycle messages, survives scene
//                               loads, found by FindObjectsOfTypeIncludingAssets, cloneable with Instantiate. Create it
//                               inside a builder or Deferred(...) and register it before that returns, so it never wakes.
//   Frame()                     one frame: wait for tracked requests (at most 60 s); advance time; pending scene
//                               activation; Start for components not started; FixedUpdate; Update; coroutines;
//                               LateUpdate; end-of-frame destroys; input edges reset.
//   Busy                        a scene load is pending or a tracked request is still in flight.
//   FrameDelta (1/30 s), frameCount, QuitRequested (set by Application.Quit).
//   ApplicationPause(bool), ApplicationFocus(bool), ApplicationQuit(): OnApplicationPause/Focus/Quit to every
//                               awoken MonoBehaviour on an active object (scene and DontDestroyOnLoad, not assets).
//   SceneObjects                all live GameObjects of the scene and DontDestroyOnLoad ones (not assets), creation order.
//   TrackRequest(task)          a WWW registers its HTTP task; Frame() waits for all of them before it starts.
//   DataPath                    env GAME_DATA_DIR, default ./data (created on demand) = Application.persistentDataPath.
//   ServerAddress               env GAME_SERVER, default http://127.0.0.1:8089 (the HTTP proxy every WWW goes through).
//   Input.SetMousePosition/SetMouseButton/PressKey and Random.seed feed input and randomness.
// Only MonoBehaviours get messages (lifecycle and SendMessage), as in Unity. Instantiate copies public and
// [SerializeField] fields only, so stand-in components must mark private state fields [SerializeField] to be cloned.
// MonoBehaviours made inside a builder, Deferred(...) or Instantiate get, before Awake, what loading from a scene
// file gives: null serialized strings become "", arrays/lists empty, [Serializable] class fields new instances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Task> requests = new List<Task>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static int deferDepth;
		static AsyncOperation pendingLoad;
		static string dataPath;

		public static float FrameDelta { get; set; } = 1f / 30f;
		public static int frameCount { get; private set; }
		public static bool QuitRequested { get; set; }
		internal static string loadedLevelName = "";

		public static string DataPath
		{
			get
			{
				if (dataPath == null)
				{
					string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					dataPath = Path.GetFullPath(string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : dir);
				}
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
		}

		public static string ServerAddress
		{
			get
			{
				string address = Environment.GetEnvironmentVariable("GAME_SERVER");
				return string.IsNullOrEmpty(address) ? "http://127.0.0.1:8089" : address;
			}
		}

		public static bool Busy
		{
			get
			{
				lock (requests)
				{
					return pendingLoad != null || requests.Any(t => !t.IsCompleted);
				}
			}
		}

		public static IEnumerable<GameObject> SceneObjects
		{
			get { return objects.Where(g => !g.destroyed && !IsAsset(g)).ToList(); }
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void RegisterAsset(GameObject go)
		{
			go.transform.root.gameObject.isAsset = true;
		}

		public static void TrackRequest(Task t)
		{
			lock (requests)
			{
				requests.Add(t);
			}
		}

		public static void Deferred(Action build)
		{
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				EndDefer();
			}
		}

		/// <summary>
		/// Destroys every scene object but DontDestroyOnLoad ones (OnDisable, OnDestroy), runs the scene's builder,
		/// then Awake/OnEnable for what it made. An unregistered name logs an error and loads an empty scene.
		/// </summary>
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad && !go.isAsset)
				{
					DestroyGameObject(go);
				}
			}
			Cleanup();
			loadedLevelName = name;
			Console.WriteLine("[Engine] scene " + name);
			if (build != null)
			{
				Deferred(() =>
				{
					try
					{
						build();
					}
					catch (Exception e)
					{
						Report(e, "scene builder " + name);
					}
				});
			}
		}

		public static void Frame()
		{
			Task[] waiting;
			lock (requests)
			{
				waiting = requests.ToArray();
				requests.Clear();
			}
			try
			{
				// Bounded, so a request that never answers cannot hang the run.
				Task.WaitAll(waiting, TimeSpan.FromSeconds(60));
			}
			catch (AggregateException)
			{
				// Failures are the WWW's business (it reports them through its error).
			}

			frameCount++;
			Time.timeValue += Time.deltaTime;
			Time.realtimeValue += FrameDelta;

			if (pendingLoad != null && pendingLoad.allowSceneActivation)
			{
				AsyncOperation op = pendingLoad;
				pendingLoad = null;
				LoadScene(op.levelName);
				op.done = true;
			}

			RunPhase(null);
			RunPhase("FixedUpdate");
			RunPhase("Update");
			StepCoroutines();
			RunPhase("LateUpdate");
			ProcessDestroys();
			Input.EndFrame();
		}

		public static void ApplicationPause(bool pause)
		{
			Broadcast("OnApplicationPause", pause);
		}

		public static void ApplicationFocus(bool focus)
		{
			Broadcast("OnApplicationFocus", focus);
		}

		public static void ApplicationQuit()
		{
			Broadcast("OnApplicationQuit", null);
		}

		// ---- registry ----

		static bool IsAsset(GameObject go)
		{
			return go.transform.root.gameObject.isAsset;
		}

		static bool DestroyPending(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (t.gameObject.destroyPending)
				{
					return true;
				}
			}
			return false;
		}

		internal static void RegisterObject(GameObject go)
		{
			objects.Add(go);
		}

		internal static void BeginDefer()
		{
			deferDepth++;
		}

		internal static void EndDefer()
		{
			deferDepth--;
			if (deferDepth > 0)
			{
				return;
			}
			while (pendingAwake.Count > 0)
			{
				MonoBehaviour[] batch = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (MonoBehaviour b in batch)
				{
					b.pendingAwake = false;
					if (!b.destroyed)
					{
						Cloner.FillSerializedDefaults(b);
					}
				}
				foreach (MonoBehaviour b in batch)
				{
					if (!b.destroyed && b.gameObject.activeInHierarchy && !IsAsset(b.gameObject))
					{
						Activate(b);
					}
				}
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
			{
				return;
			}
			behaviours.Add(b);
			if (deferDepth > 0)
			{
				b.pendingAwake = true;
				pendingAwake.Add(b);
			}
			else if (b.gameObject.activeInHierarchy && !IsAsset(b.gameObject))
			{
				Activate(b);
			}
		}

		// Awake (once), then OnEnable when enabled and still active.
		static void Activate(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Invoke(b, "Awake", false, null);
			}
			if (!b.destroyed && b.enabled && !b.live && b.gameObject.activeInHierarchy)
			{
				b.live = true;
				Invoke(b, "OnEnable", false, null);
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour b = behaviour as MonoBehaviour;
			if (b == null || !b.awoken || b.destroyed || ReferenceEquals(b.gameObject, null))
			{
				return;
			}
			if (b.enabled && !b.live && b.gameObject.activeInHierarchy && !IsAsset(b.gameObject))
			{
				b.live = true;
				Invoke(b, "OnEnable", false, null);
			}
			else if (!b.enabled && b.live)
			{
				b.live = false;
				Invoke(b, "OnDisable", false, null);
			}
		}

		/// <summary>
		/// The subtree of go whose activeInHierarchy just changed: first Awake/OnEnable, or OnDisable (and its
		/// coroutines stop, as in Unity).
		/// </summary>
		internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
		{
			if (IsAsset(go))
			{
				return;
			}
			List<MonoBehaviour> affected = new List<MonoBehaviour>();
			CollectActiveSubtree(go, affected);
			foreach (MonoBehaviour b in affected)
			{
				if (b.destroyed || b.pendingAwake)
				{
					continue;
				}
				if (nowActive)
				{
					if (b.gameObject.activeInHierarchy)
					{
						Activate(b);
					}
				}
				else
				{
					StopCoroutines(b);
					if (b.live)
					{
						b.live = false;
						Invoke(b, "OnDisable", false, null);
					}
				}
			}
		}

		static void CollectActiveSubtree(GameObject go, List<MonoBehaviour> into)
		{
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour)
				{
					into.Add((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					CollectActiveSubtree(child.gameObject, into);
				}
			}
		}

		internal static Object[] FindObjects(Type type, bool includeAssetsAndInactive, bool activeOnly)
		{
			List<Object> found = new List<Object>();
			IEnumerable<GameObject> order = objects.Where(g => !g.destroyed);
			if (includeAssetsAndInactive)
			{
				order = order.OrderBy(g => IsAsset(g) ? 0 : 1);
			}
			foreach (GameObject go in order.ToList())
			{
				if ((!includeAssetsAndInactive && IsAsset(go)) || (activeOnly && !go.activeInHierarchy))
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			Type elementType = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
			Array result = Array.CreateInstance(elementType, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		// ---- messages ----

		static MethodInfo[] Lookup(Type type, string name)
		{
			MethodInfo[] found;
			if (methodCache.TryGetValue((type, name), out found))
			{
				return found;
			}
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				MethodInfo[] here = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
				if (here.Length > 0)
				{
					found = here;
					break;
				}
			}
			methodCache[(type, name)] = found;
			return found;
		}

		/// <summary>
		/// Calls the most-derived instance method of that name (public or private, base classes included). A
		/// parameterless method also receives a message carrying a value. Exceptions are logged, not thrown.
		/// Returns whether a receiver was found.
		/// </summary>
		internal static bool Invoke(MonoBehaviour target, string name, bool hasValue, object value)
		{
			MethodInfo[] methods = Lookup(target.GetType(), name);
			if (methods.Length == 0)
			{
				return false;
			}
			MethodInfo chosen = null;
			object[] args = null;
			if (hasValue)
			{
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && Accepts(ps[0].ParameterType, value))
					{
						chosen = m;
						args = new[] { value };
						break;
					}
				}
			}
			if (chosen == null)
			{
				chosen = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
			}
			if (chosen == null)
			{
				Type p = methods[0].GetParameters()[0].ParameterType;
				if (hasValue)
				{
					Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the value does not fit " + p.Name);
					return true;
				}
				chosen = methods[0];
				args = new[] { p.IsValueType ? Activator.CreateInstance(p) : null };
			}
			try
			{
				object result = chosen.Invoke(target, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null)
				{
					StartCoroutine(target, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e, target.GetType().Name + "." + name);
			}
			return true;
		}

		static bool Accepts(Type p, object value)
		{
			if (value == null)
			{
				return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
			}
			return p.IsInstanceOfType(value);
		}

		internal static void Report(Exception e, string where)
		{
			string top = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
			Debug.LogError(e.GetType().Name + " in " + where + ": " + e.Message + (top.Length > 0 ? "\n  " + top : ""));
		}

		internal static void SendMessage(GameObject go, string name, bool hasValue, object value, SendMessageOptions options)
		{
			bool received = false;
			if (!go.destroyed && go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b.destroyed && Invoke(b, name, hasValue, value))
					{
						received = true;
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		static void Broadcast(string name, object value)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy && !IsAsset(b.gameObject))
				{
					Invoke(b, name, value != null, value);
				}
			}
		}

		// Start (phase null) or a per-frame message for every live component, Start first if it has not run.
		static void RunPhase(string name)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.live || b.destroyed || b.destroyPending || DestroyPending(b.gameObject))
				{
					continue;
				}
				if (!b.started)
				{
					b.started = true;
					Invoke(b, "Start", false, null);
					if (!b.live || b.destroyed)
					{
						continue;
					}
				}
				if (name != null)
				{
					Invoke(b, name, false, null);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				throw new ArgumentNullException("routine");
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
			{
				if (ReferenceEquals(co.owner, owner))
				{
					co.finished = true;
				}
			}
		}

		static void Step(Coroutine co)
		{
			co.lastStep = frameCount;
			try
			{
				if (co.routine.MoveNext())
				{
					co.waitFor = co.routine.Current;
					return;
				}
			}
			catch (Exception e)
			{
				Report(e, co.owner.GetType().Name + " coroutine");
			}
			co.finished = true;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.finished || co.lastStep == frameCount)
				{
					continue;
				}
				if (co.owner.destroyed)
				{
					co.finished = true;
					continue;
				}
				object w = co.waitFor;
				if ((w is WWW && !((WWW)w).isDone) || (w is Coroutine && !((Coroutine)w).finished) || (w is AsyncOperation && !((AsyncOperation)w).isDone))
				{
					continue;
				}
				Step(co);
			}
			coroutines.RemoveAll(co => co.finished);
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed || obj.destroyPending)
			{
				return;
			}
			obj.destroyPending = true;
			destroyQueue.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch)
				{
					DestroyNow(o);
				}
			}
			Cleanup();
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed)
			{
				return;
			}
			if (o is GameObject)
			{
				DestroyGameObject((GameObject)o);
			}
			else if (o is Transform)
			{
				o.destroyPending = false;
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			}
			else if (o is Component)
			{
				Component c = (Component)o;
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null)
				{
					Retire(b);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				o.destroyed = true;
			}
		}

		// OnDisable (when live) and OnDestroy (when awoken), and its coroutines stop.
		static void Retire(MonoBehaviour b)
		{
			StopCoroutines(b);
			if (b.live)
			{
				b.live = false;
				Invoke(b, "OnDisable", false, null);
			}
			if (b.awoken)
			{
				Invoke(b, "OnDestroy", false, null);
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					if (c is MonoBehaviour && !c.destroyed)
					{
						Retire((MonoBehaviour)c);
					}
				}
			}
			go.transform.DetachRaw();
			foreach (GameObject g in tree)
			{
				g.destroyed = true;
				foreach (Component c in g.components)
				{
					c.destroyed = true;
				}
			}
		}

		static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children)
			{
				CollectTree(child.gameObject, into);
			}
		}

		static void Cleanup()
		{
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			pendingAwake.RemoveAll(b => b.destroyed);
		}

		// ---- scene loading ----

		internal static AsyncOperation QueueLoad(string levelName)
		{
			pendingLoad = new AsyncOperation { levelName = levelName };
			return pendingLoad;
		}
	}
}

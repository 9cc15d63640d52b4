// Stand-in for the Unity engine's runtime: the scenes, the lifecycle of the scripts (Awake, OnEnable,
// Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy, the application messages),
// coroutines, Invoke, Instantiate, Destroy and scene loads. Host is the stand-in's own entry for
// the program that plays Unity's part (example/): it registers the scenes that it builds in code,
// marks prefabs and steps the player loop one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const string DontDestroyOnLoadScene = "DontDestroyOnLoad";

		static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Invocation> invocations = new List<Invocation>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingScene;
		static AsyncOperation pendingOperation;
		static bool building;
		static float fixedTimer;

		public static string activeScene { get; private set; }
		public static bool quitRequested { get; internal set; }

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at, repeat;
		}

		/// <summary>A new launch of the app: every object, coroutine and pending call is gone
		/// (nothing is kept in memory from an earlier launch) and the prefs are read again.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Roots())
				destroyNow(go);
			coroutines.Clear();
			invocations.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			pendingOperation = null;
			quitRequested = false;
			fixedTimer = 0;
			Time.reset();
			Physics2D.touching.Clear();
			PlayerPrefs.Load();
		}

		/// <summary>Registers a scene that SceneManager.LoadScene builds by name.</summary>
		public static void AddScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Takes a GameObject and its children out of the scene: an asset that Instantiate copies.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.isAsset = true;
				objects.Remove(t.gameObject);
			}
			return go;
		}

		/// <summary>Loads a scene at once: what is not kept is destroyed, the scene is built, and
		/// every active object wakes (Awake and OnEnable) before any Start.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in sceneObjects().Where(g => g.transform.parent == null && g.sceneName != DontDestroyOnLoadScene).ToList())
				destroyNow(go);
			activeScene = name;
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			foreach (GameObject go in sceneObjects().Where(g => g.transform.parent == null && g.sceneName == name).ToList())
				activate(go);
			// What the scene's scripts destroyed while waking is gone before the first frame.
			flushDestroyQueue();
		}

		static void flushDestroyQueue()
		{
			foreach (var entry in destroyQueue.Where(e => e.Value <= Time.time).ToList())
			{
				destroyQueue.Remove(entry);
				destroyNow(entry.Key);
			}
		}

		internal static void requestScene(string name, AsyncOperation operation)
		{
			// An unknown scene name throws an ArgumentException here, while Unity's
			// SceneManager.LoadScene logs an error that the scene is not in the build settings and
			// loads nothing.
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not in the build");
			pendingScene = name;
			pendingOperation = operation;
		}

		/// <summary>Runs one frame of the player loop, with deltaTime seconds of unscaled time.</summary>
		public static void Frame(float deltaTime)
		{
			Time.beginFrame(deltaTime);

			runStarts();

			fixedTimer += Time.deltaTime;
			while (fixedTimer >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				fixedTimer -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				foreach (MonoBehaviour mb in liveBehaviours("FixedUpdate")) send(mb, "FixedUpdate");
				Time.inFixedStep = false;
				Physics2D.step(Time.fixedDeltaTime);
				resumeCoroutines(c => c.waitFixed);
			}

			foreach (MonoBehaviour mb in liveBehaviours("Update")) send(mb, "Update");
			runInvocations();
			resumeCoroutines(c => !c.waitFixed && !c.waitEndOfFrame && c.ready());
			Animator.stepAll(Time.deltaTime, Time.unscaledDeltaTime);
			foreach (MonoBehaviour mb in liveBehaviours("LateUpdate")) send(mb, "LateUpdate");
			Renderer.updateVisibility();
			GUI.labels.Clear();
			foreach (MonoBehaviour mb in liveBehaviours("OnGUI")) send(mb, "OnGUI");
			resumeCoroutines(c => c.waitEndOfFrame);

			flushDestroyQueue();

			if (pendingScene != null && (pendingOperation == null || pendingOperation.allowSceneActivation))
			{
				string name = pendingScene;
				AsyncOperation operation = pendingOperation;
				pendingScene = null;
				pendingOperation = null;
				LoadScene(name);
				if (operation != null) operation.finish();
			}
			else if (pendingOperation != null)
			{
				pendingOperation.progress = 0.9f;
			}

			Input.endFrame();
		}

		/// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus,
		/// OnApplicationQuit) to every script of the scene.</summary>
		public static void SendToAll(string message, object value = null)
		{
			foreach (GameObject go in sceneObjects().ToList())
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
					if (mb.awoken && !mb.destroyed) call(mb, message, value);
		}

		/// <summary>Stand-in entry: the root objects of the loaded scenes, inactive ones included.</summary>
		public static GameObject[] Roots()
		{
			return sceneObjects().Where(g => g.transform.parent == null).ToArray();
		}

		/// <summary>Every registered object, prefabs and destroyed ones included: for the loops of the
		/// stand-in that look at an object's components before they ask for its activity.</summary>
		internal static List<GameObject> allObjects { get { return objects; } }

		internal static IEnumerable<GameObject> sceneObjects()
		{
			return objects.Where(g => !g.destroyed && !g.isAsset);
		}

		/// <summary>The started, enabled scripts of active objects whose type has the message's method
		/// (an object's activity is asked only when it holds such a script).</summary>
		static List<MonoBehaviour> liveBehaviours(string message)
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				bool? active = null;
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb && mb.started && mb.onEnabledCalled && findMethod(mb.GetType(), message) != null
						&& (active ?? (active = go.activeInHierarchy).Value)) live.Add(mb);
			}
			return live;
		}

		static void runStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<MonoBehaviour> pending = new List<MonoBehaviour>();
				foreach (GameObject go in objects)
				{
					bool? active = null;
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && !mb.started && mb.onEnabledCalled && (active ?? (active = go.activeInHierarchy).Value)) pending.Add(mb);
				}
				if (pending.Count == 0) return;
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					call(mb, "Start", null);
				}
			}
		}

		// ---- lifecycle ----

		internal static void register(GameObject go)
		{
			go.sceneName = activeScene;
			objects.Add(go);
		}

		static bool live(GameObject go) { return !building && !go.isAsset && !go.destroyed; }

		internal static void componentAdded(Component c)
		{
			if (c is MonoBehaviour mb && live(c.gameObject) && c.gameObject.activeInHierarchy) wake(mb);
		}

		static void wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				send(mb, "Awake");
			}
			if (mb.enabled && !mb.onEnabledCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.onEnabledCalled = true;
				send(mb, "OnEnable");
			}
		}

		static void sleep(MonoBehaviour mb)
		{
			if (!mb.onEnabledCalled) return;
			mb.onEnabledCalled = false;
			send(mb, "OnDisable");
		}

		internal static void activate(GameObject go)
		{
			if (!live(go) || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour mb) wake(mb);
			foreach (Transform child in go.transform.children.ToList())
				activate(child.gameObject);
		}

		internal static void deactivate(GameObject go)
		{
			if (building || go.isAsset) return;
			foreach (Component c in go.components.ToList())
				if (c is Animator animator) animator.reset();
				else if (c is MonoBehaviour mb)
				{
					sleep(mb);
					stopCoroutines(mb, co => true);
				}
			foreach (Transform child in go.transform.children.ToList())
				deactivate(child.gameObject);
		}

		internal static void enabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !live(b.gameObject) || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) wake(mb);
			else sleep(mb);
		}

		internal static void dontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
			if (go == null) return;
			foreach (Transform t in go.transform.root.GetComponentsInChildren<Transform>(true))
				t.gameObject.sceneName = DontDestroyOnLoadScene;
		}

		internal static void destroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null)) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void destroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) deactivate(go);
				destroyTree(go);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (obj is Transform t)
			{
				Debug.LogError("Destroying the transform component is not permitted (" + t.name + ")");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					sleep(mb);
					stopCoroutines(mb, co => true);
					if (mb.awoken) send(mb, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void destroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToList())
			{
				if (c is MonoBehaviour mb)
				{
					stopCoroutines(mb, co => true);
					invocations.RemoveAll(i => i.owner == mb);
					if (mb.awoken && !go.isAsset) send(mb, "OnDestroy");
				}
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children.ToList())
				destroyTree(child.gameObject);
			go.destroyed = true;
			objects.Remove(go);
		}

		// ---- messages ----

		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo findMethod(Type type, string name)
		{
			var key = (type, name);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			methods[key] = found;
			return found;
		}

		static void send(MonoBehaviour mb, string message) { call(mb, message, null); }

		/// <summary>Calls a method of a script by name, as Unity does for messages and animation
		/// events; an exception is logged and the loop goes on, as in Unity.</summary>
		internal static bool call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo method = findMethod(mb.GetType(), name);
			if (method == null) return false;
			try
			{
				object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
				object result = method.Invoke(mb, args);
				if (result is IEnumerator routine) startCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			advance(c);
			return c;
		}

		internal static void stopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList())
			{
				c.done = true;
				coroutines.Remove(c);
			}
		}

		static void resumeCoroutines(Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && coroutines.Contains(c) && which(c)) advance(c);
		}

		static void advance(Coroutine c)
		{
			c.clearWait();
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					moved = false;
					c.stack.Clear();
					break;
				}
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.wait(current);
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}

		internal static void invoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void cancelInvoke(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		internal static bool isInvoking(MonoBehaviour owner, string method)
		{
			return invocations.Any(i => i.owner == owner && i.method == method);
		}

		static void runInvocations()
		{
			foreach (Invocation i in invocations.ToList())
			{
				if (!invocations.Contains(i) || i.at > Time.time) continue;
				// A repeat of zero is raised to 0.0001 seconds here, so the call then runs again
				// every 0.0001 seconds, while Unity's InvokeRepeating throws for a zero repeat
				// rate.
				if (i.repeat >= 0) i.at += Math.Max(i.repeat, 0.0001f);
				else invocations.Remove(i);
				if (!i.owner.destroyed) call(i.owner, i.method, null);
			}
		}

		// ---- Instantiate ----

		internal static Object instantiate(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = original.shallowCopy();
				copy.instanceId = Object.newId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component) original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = copyTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) copyFields(from, (Component) pair.Value, map);

			Transform ct = clone.transform;
			if (placement != null)
			{
				if (parent != null) ct.SetParent(parent, true);
				ct.position = placement.Item1;
				ct.rotation = placement.Item2;
			}
			else if (parent != null)
			{
				Vector3 pos = ct.position;
				Quaternion rot = ct.rotation;
				ct.SetParent(parent, false);
				if (worldPositionStays) { ct.position = pos; ct.rotation = rot; }
			}
			if (parent == null) setScene(clone, activeScene);
			activate(clone);
			return map[original];
		}

		static void setScene(GameObject go, string scene)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.sceneName = scene;
		}

		static GameObject copyTree(GameObject source, Dictionary<Object, Object> map)
		{
			Transform t = (Transform) source.transform.shallowCopy();
			t.children = new List<Transform>();
			t.parentTransform = null;
			GameObject go = new GameObject(t);
			t.owner = go;
			t.instanceId = Object.newId();
			go.name = source.name;
			go.tag = source.tag;
			go.layer = source.layer;
			go.active = source.active;
			go.sceneName = activeScene;
			go.components.Add(t);
			map[source] = go;
			map[source.transform] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component copy = c is MonoBehaviour ? (Component) Activator.CreateInstance(c.GetType(), true) : (Component) c.shallowCopy();
				copy.owner = go;
				copy.instanceId = Object.newId();
				go.components.Add(copy);
				map[c] = copy;
			}
			objects.Add(go);
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = copyTree(child.gameObject, map);
				childCopy.transform.parentTransform = t;
				t.children.Add(childCopy.transform);
			}
			return go;
		}

		static bool isSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
			return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
		}

		static Dictionary<Type, FieldInfo[]> fieldsByType = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] fields(Type type)
		{
			if (fieldsByType.TryGetValue(type, out FieldInfo[] found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return fieldsByType[type] = list.ToArray();
		}

		static bool isEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		/// <summary>Scripts get their serialized fields copied (as Unity serializes them);
		/// engine components are copied whole. References into the copied tree are remapped.</summary>
		static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool script = from is MonoBehaviour && !isEngineType(from.GetType());
			foreach (FieldInfo f in fields(from.GetType()))
			{
				if (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(MonoBehaviour)) continue;
				if (script && f.DeclaringType != typeof(Behaviour) && !isSerialized(f)) continue;
				object value = copyValue(f.GetValue(from), map, 0);
				if (value != Unserialized) f.SetValue(to, value);
			}
		}

		static readonly object Unserialized = new object();

		static object copyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || depth > 10) return value;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type type = value.GetType();
			// A delegate is handed to the clone as it stands here, while Unity does not serialize
			// a field of delegate type, so a script's clone in Unity keeps whatever its own
			// constructor set.
			if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate) return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(copyElement(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				IList copy = (IList) Activator.CreateInstance(type);
				foreach (object item in list) copy.Add(copyElement(item, map, depth));
				return copy;
			}
			if (type.IsValueType) return value;
			if (!type.IsSerializable || type.Assembly != typeof(Host).Assembly) return Unserialized;
			object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			foreach (FieldInfo f in fields(type))
				if (!f.IsStatic) f.SetValue(clone, copyElement(f.GetValue(value), map, depth));
			return clone;
		}

		static object copyElement(object value, Dictionary<Object, Object> map, int depth)
		{
			object copy = copyValue(value, map, depth + 1);
			return copy == Unserialized ? value : copy;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, waitFixed, waitEndOfFrame;
		object waitingFor;
		float resumeAt;
		int yieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}

		internal void clearWait()
		{
			waitingFor = null;
			waitFixed = waitEndOfFrame = false;
		}

		internal void wait(object instruction)
		{
			yieldFrame = Time.frameCount;
			waitingFor = instruction;
			if (instruction is WaitForSeconds s) resumeAt = Time.time + s.seconds;
			if (instruction is WaitForSecondsRealtime r) { resumeAt = Time.realtimeSinceStartup + r.seconds;  }
			waitFixed = instruction is WaitForFixedUpdate;
			waitEndOfFrame = instruction is WaitForEndOfFrame;
		}

		internal bool ready()
		{
			switch (waitingFor)
			{
				case WaitForSeconds s: return Time.time >= resumeAt;
				case WaitForSecondsRealtime r: return Time.realtimeSinceStartup >= resumeAt;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction custom: return !custom.keepWaiting;
				default: return Time.frameCount > yieldFrame;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime : YieldInstruction
	{
		internal float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;

		internal void finish()
		{
			isDone = true;
			progress = 1;
		}
	}
}

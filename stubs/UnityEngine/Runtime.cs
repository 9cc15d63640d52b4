// Stand-in for the Unity engine: Time, Input, Application, Screen, Debug, PlayerPrefs (kept in a
// file in the data folder), JsonUtility and the inspector attributes. The host program (example/)
// sets the input of each frame through Input's stand-in entries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Here this is the sum of the frame steps the host passes in, not the real clock that
		/// Unity reads, so it stands still while the host does not step.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		/// <summary>
		/// This is never reset here, because no scene load touches time; in Unity it starts again
		/// from zero when a scene loads.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		internal static bool inFixedStep;
		static float frameDelta;

		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

		internal static void reset()
		{
			timeScale = 1;
			time = unscaledTime = unscaledDeltaTime = frameDelta = 0;
			frameCount = 0;
		}

		internal static void beginFrame(float unscaled)
		{
			frameCount++;
			unscaledDeltaTime = unscaled;
			unscaledTime += unscaled;
			frameDelta = unscaled * timeScale;
			time += frameDelta;
		}
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32 }

	public static class Input
	{
		public static Vector3 mousePosition;
		static bool button, buttonDown, buttonUp;
		static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		/// <summary>
		/// Only button 0 is tracked, so any other button number reads false, where Unity also
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && button; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && buttonDown; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && buttonUp; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || buttonDown; } }

		/// <summary>Stand-in entry: the finger goes down (or moves, while down) at a screen position for the next frame.</summary>
		public static void SetTouch(Vector3 position, bool down)
		{
			mousePosition = position;
			buttonDown = down && !button;
			buttonUp = !down && button;
			button = down;
		}

		/// <summary>Stand-in entry: a key pressed and released in the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
			keysUp.Add(key);
		}

		internal static void endFrame()
		{
			buttonDown = buttonUp = false;
			keysUp.Clear();
			keysDown.Clear();
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		// Online, unless the host's GAME_OFFLINE setting is true.
		public static NetworkReachability internetReachability = Environment.GetEnvironmentVariable("GAME_OFFLINE") == "true"
			? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>
		/// This is GAME_DATA or a data folder under the working directory, and it is created on
		/// each read, unlike Unity's folder that the platform picks for each application.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA");
				path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "data" : path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// This only prints and sets the host's quit flag; nothing ends the process here, unlike a
		/// Unity player build.
		/// </summary>
		public static void Quit()
		{
			System.Console.WriteLine("[Application] Quit");
			Host.quitRequested = true;
		}

		public static void OpenURL(string url) { System.Console.WriteLine("[Application] OpenURL " + url); }

		internal static void log(string message, LogType type)
		{
			System.Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
			logMessageReceived?.Invoke(message, "", type);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed at 720 by 1280 unless code assigns them, where Unity reports the real
		/// screen size.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Debug
	{
		public static void Log(object message) { Application.log(Convert.ToString(message), LogType.Log); }
		public static void LogWarning(object message) { Application.log(Convert.ToString(message), LogType.Warning); }
		public static void LogError(object message) { Application.log(Convert.ToString(message), LogType.Error); }
		public static void LogException(Exception e) { Application.log(e.ToString(), LogType.Exception); }
	}

	/// <summary>Kept in memory and written to prefs.json in the data folder by Save (and on quit).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string file { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

		static Dictionary<string, object> store
		{
			get
			{
				if (values == null) Load();
				return values;
			}
		}

		/// <summary>Stand-in entry: reads the file again (the host calls it at start).</summary>
		public static void Load()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(file)) return;
			JsonNode json = JsonNode.Parse(File.ReadAllText(file));
			foreach (var pair in json["ints"].AsObject()) values[pair.Key] = pair.Value.GetValue<int>();
			foreach (var pair in json["floats"].AsObject()) values[pair.Key] = pair.Value.GetValue<float>();
			foreach (var pair in json["strings"].AsObject()) values[pair.Key] = pair.Value.GetValue<string>();
		}

		public static void Save()
		{
			JsonObject ints = new JsonObject(), floats = new JsonObject(), strings = new JsonObject();
			foreach (var pair in store)
			{
				if (pair.Value is int i) ints[pair.Key] = i;
				else if (pair.Value is float f) floats[pair.Key] = f;
				else strings[pair.Key] = (string) pair.Value;
			}
			JsonObject json = new JsonObject { ["ints"] = ints, ["floats"] = floats, ["strings"] = strings };
			File.WriteAllText(file, json.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		public static void SetInt(string key, int value) { store[key] = value; }
		public static void SetFloat(string key, float value) { store[key] = value; }
		public static void SetString(string key, string value) { store[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return store.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return store.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return store.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return store.ContainsKey(key); }
		public static void DeleteKey(string key) { store.Remove(key); }
		public static void DeleteAll() { store.Clear(); }
	}

	/// <summary>Public fields and [SerializeField] fields of [Serializable] classes, as JSON.</summary>
	public static class JsonUtility
	{
		/// <summary>
		/// Unlike Unity, a null field is written as JSON null, and an array or list, even at the
		/// top level, becomes a JSON array.
		/// </summary>
		public static string ToJson(object obj) { return write(obj).ToJsonString(); }

		public static T FromJson<T>(string json) { return (T) read(JsonNode.Parse(json), typeof(T)); }

		static IEnumerable<FieldInfo> serialized(Type type)
		{
			return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(f => !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));
		}

		static JsonNode write(object value)
		{
			if (value == null) return null;
			Type type = value.GetType();
			if (value is string || type.IsPrimitive) return JsonValue.Create(value);
			if (type.IsEnum) return JsonValue.Create(Convert.ToInt32(value));
			if (value is System.Collections.IEnumerable list)
			{
				JsonArray array = new JsonArray();
				foreach (object item in list) array.Add(write(item));
				return array;
			}
			JsonObject obj = new JsonObject();
			foreach (FieldInfo f in serialized(type)) obj[f.Name] = write(f.GetValue(value));
			return obj;
		}

		static object read(JsonNode node, Type type)
		{
			if (node == null) return null;
			if (type == typeof(string)) return node.GetValue<string>();
			if (type.IsEnum) return Enum.ToObject(type, node.GetValue<int>());
			if (type.IsPrimitive) return node.AsValue().Deserialize(type);
			if (type.IsArray)
			{
				JsonArray items = node.AsArray();
				Array array = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(read(items[i], type.GetElementType()), i);
				return array;
			}
			if (typeof(System.Collections.IList).IsAssignableFrom(type))
			{
				System.Collections.IList list = (System.Collections.IList) Activator.CreateInstance(type);
				foreach (JsonNode item in node.AsArray()) list.Add(read(item, type.GetGenericArguments()[0]));
				return list;
			}
			object result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			JsonObject obj = node.AsObject();
			foreach (FieldInfo f in serialized(type))
				if (obj.ContainsKey(f.Name)) f.SetValue(result, read(obj[f.Name], f.FieldType));
			return result;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } public SpaceAttribute() { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	/// <summary>
	/// The type is not kept, so nothing can read which component is required; Unity adds that
	/// component along with the one that carries the attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine
{
	public enum ConnectionTesterStatus { Error = -2, Undetermined = -1, PublicIPIsConnectable = 2 }

	/// <summary>The machine is taken to be online; no connection is tested.</summary>
	public static class Network
	{
		public static ConnectionTesterStatus TestConnection() { return ConnectionTesterStatus.PublicIPIsConnectable; }
	}
}

using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Unity's part: loads the first scene and runs the player loop, 60 frames a second, with the
	/// host events of JOBS.md, one a line.
	/// </summary>
	public class HostLoop
	{
		public const float FrameTime = 1f / 60f;

		public bool quit { get; private set; }

		public void Start()
		{
			string seed = Environment.GetEnvironmentVariable("GAME_SEED");
			if (!string.IsNullOrEmpty(seed)) UnityEngine.Random.InitState(int.Parse(seed));
			PlayerPrefs.Load();
			Scenes.Register();
			Host.LoadScene("loading");
		}

		public void Execute(string line)
		{
			int comment = line.IndexOf('#');
			if (comment >= 0) line = line.Substring(0, comment);
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || quit) return;
			switch (words[0])
			{
				case "wait": Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
				case "click": Click(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null); break;
				case "swipe": Swipe(words[1] == "left" ? -1 : 1); break;
				case "back":
					Input.PressKey(KeyCode.Escape);
					Frames(1);
					break;
				case "pause":
					Host.SendToAll("OnApplicationPause", true);
					Host.SendToAll("OnApplicationFocus", false);
					break;
				case "resume":
					Host.SendToAll("OnApplicationPause", false);
					Host.SendToAll("OnApplicationFocus", true);
					break;
				case "dialog":
					if (!MobileNativeDialog.Answer(words[1] == "yes")) System.Console.WriteLine("[Host] no dialog is open");
					break;
				case "screen": Screen(); break;
				case "quit": Quit(); break;
				default: System.Console.WriteLine("[Host] unknown event: " + line); break;
			}
			if (Host.quitRequested && !quit) Quit();
		}

		public void Run(float seconds)
		{
			Frames(Mathf.RoundToInt(seconds / FrameTime));
		}

		void Frames(int count)
		{
			for (int i = 0; i < count && !Host.quitRequested; i++)
				Host.Frame(FrameTime);
		}

		/// <summary>A finger down at the middle of the screen, moved a third of its width, lifted.</summary>
		void Swipe(int direction)
		{
			Vector3 start = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
			Input.SetTouch(start, true);
			Frames(1);
			Input.SetTouch(start + Vector3.right * (direction * UnityEngine.Screen.width / 3f), true);
			Frames(1);
			Input.SetTouch(Input.mousePosition, false);
			Frames(1);
		}

		/// <summary>A tap on a UI button: the public method of the first active, enabled component
		/// whose type name or GameObject name is the given name.</summary>
		void Click(string target, string argument)
		{
			int dot = target.LastIndexOf('.');
			string name = target.Substring(0, dot), methodName = target.Substring(dot + 1);
			int skip = Index(ref name);
			foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (!mb.isActiveAndEnabled || (mb.GetType().Name != name && mb.gameObject.name != name)) continue;
				MethodInfo method = mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
					.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
				if (method == null || skip-- > 0) continue;
				object[] args = argument == null ? null : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
				System.Console.WriteLine("[Host] click " + target + (argument != null ? " " + argument : ""));
				try { method.Invoke(mb, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				return;
			}
			System.Console.WriteLine("[Host] nothing to click: " + target);
		}

		/// <summary>"Name@n" stands for the n-th active object of that name (n from 1), as the
		/// copies a list makes of one prefab share a name.</summary>
		static int Index(ref string name)
		{
			int at = name.LastIndexOf('@');
			if (at < 0) return 0;
			int n = int.Parse(name.Substring(at + 1));
			name = name.Substring(0, at);
			return n - 1;
		}

		static object Convert(string argument, Type type)
		{
			if (type == typeof(string)) return argument;
			if (type == typeof(bool)) return bool.Parse(argument);
			if (type.IsEnum) return Enum.Parse(type, argument);
			if (type.IsPrimitive) return System.Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
			int skip = Index(ref argument);
			GameObject go = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == argument).Skip(skip).FirstOrDefault();
			if (go == null) return null;
			return type == typeof(GameObject) ? (object) go : go.GetComponent(type);
		}

		/// <summary>Each active Text and TextMesh: its GameObject's name and its text; then the labels
		/// that OnGUI drew in the last frame.</summary>
		void Screen()
		{
			foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
			{
				if (c is Text text && text.isActiveAndEnabled) System.Console.WriteLine("[Screen] " + text.name + ": " + text.text);
				else if (c is TextMesh mesh) System.Console.WriteLine("[Screen] " + mesh.name + ": " + mesh.text);
			}
			foreach (string label in GUI.labels) System.Console.WriteLine("[Screen] GUI: " + label);
		}

		void Quit()
		{
			quit = true;
			Host.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
			System.Console.WriteLine("[Host] quit");
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// What the scenes are made of, as Unity's editor would make them: objects, components, blank
	/// placeholder art (sprites, clips, materials), animation clips with their events, prefabs.
	/// </summary>
	public static class Kit
	{
		public static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			if (tag != null) go.tag = tag;
			if (!active) go.SetActive(false);
			return go;
		}

		/// <summary>A UI object (with a RectTransform).</summary>
		public static GameObject UI(string name, GameObject parent = null, bool active = true)
		{
			GameObject go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent.transform, false);
			if (!active) go.SetActive(false);
			return go;
		}

		public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
		{
			T c = go.AddComponent<T>();
			init?.Invoke(c);
			return c;
		}

		public static Text Text(string name, GameObject parent, string text = "", bool active = true)
		{
			Text t = UI(name, parent, active).AddComponent<Text>();
			t.text = text;
			return t;
		}

		public static Image Image(string name, GameObject parent, bool active = true)
		{
			Image image = UI(name, parent, active).AddComponent<Image>();
			image.sprite = Sprite(name);
			return image;
		}

		public static Button Button(string name, GameObject parent, bool active = true)
		{
			Image image = Image(name, parent, active);
			return image.gameObject.AddComponent<Button>();
		}

		/// <summary>Blank placeholder art.</summary>
		public static Sprite Sprite(string name, int width = 100, int height = 100)
		{
			Texture2D texture = new Texture2D(width, height) { name = name };
			return UnityEngine.Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
		}

		public static Sprite[] Sprites(string name, int count)
		{
			return Enumerable.Range(0, count).Select(i => Sprite(name + i)).ToArray();
		}

		public static AudioClip Clip(string name, float length = 1) { return new AudioClip { name = name, length = length }; }

		public static Material Material(string name) { return new Material { name = name }; }

		public static Texture2D Texture(string name) { return new Texture2D(4, 4) { name = name }; }

		/// <summary>An animation clip of the given length whose events call methods by name.</summary>
		public static AnimationClip Anim(string name, float length, bool loop = false, params (float time, string function)[] events)
		{
			AnimationClip clip = new AnimationClip(name, length, loop ? WrapMode.Loop : WrapMode.Once);
			foreach (var e in events) clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.function });
			return clip;
		}

		/// <summary>A legacy Animation with its clips; the first is the default clip.</summary>
		public static Animation Animation(GameObject go, bool playAutomatically, params AnimationClip[] clips)
		{
			Animation animation = go.AddComponent<Animation>();
			animation.playAutomatically = playAutomatically;
			animation.clips.AddRange(clips);
			animation.clip = clips.FirstOrDefault();
			return animation;
		}

		public static Animator Animator(GameObject go) { return go.AddComponent<Animator>(); }

		/// <summary>A UI object with an Animator whose clips switch its objects on and off (ClipObjects).</summary>
		public static GameObject Animated(string name, GameObject parent, out Animator animator)
		{
			GameObject go = UI(name, parent);
			animator = Animator(go);
			go.AddComponent<ClipObjects>();
			return go;
		}

		public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = true)
		{
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(width, height);
			box.isTrigger = trigger;
			return box;
		}

		/// <summary>Takes a built object out of the scene: Instantiate copies it.</summary>
		public static GameObject Prefab(GameObject go) { return Host.MakePrefab(go); }

		/// <summary>Objects of the scenes loaded so far, inactive ones included (prefabs not).</summary>
		public static IEnumerable<T> FindAll<T>()
		{
			return Host.Roots().SelectMany(g => g.GetComponentsInChildren<T>(true));
		}

		public static T Find<T>() { return FindAll<T>().FirstOrDefault(); }

		public static GameObject FindObj(string name)
		{
			return FindAll<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
		}

		/// <summary>An event on the clip that switches an object of the animated tree on or off at that
		/// time, as Unity's m_IsActive curves do. The Animator's object needs a ClipObjects.</summary>
		public static AnimationClip Active(AnimationClip clip, float time, GameObject target, bool active)
		{
			clip.AddEvent(new AnimationEvent { time = time, functionName = "clipSetActive", objectReferenceParameter = target, intParameter = active ? 1 : 0 });
			return clip;
		}

		/// <summary>An event on the clip that calls a method by name on another object's scripts (where
		/// Unity has it on that object's own clip). The Animator's object needs a ClipObjects.</summary>
		public static AnimationClip Send(AnimationClip clip, float time, GameObject target, string method)
		{
			clip.AddEvent(new AnimationEvent { time = time, functionName = "clipSendMessage", objectReferenceParameter = target, stringParameter = method });
			return clip;
		}
	}

	/// <summary>
	/// What a clip does to other objects of the animated tree (the stand-in animates nothing): goes
	/// beside an Animator whose clips have Kit.Active / Kit.Send events. For scene objects (a copy of
	/// a prefab would still point into the prefab).
	/// </summary>
	public class ClipObjects : MonoBehaviour
	{
		public void clipSetActive(AnimationEvent e) { ((GameObject) e.objectReferenceParameter).SetActive(e.intParameter != 0); }

		public void clipSendMessage(AnimationEvent e) { ((GameObject) e.objectReferenceParameter).SendMessage(e.stringParameter); }
	}
}

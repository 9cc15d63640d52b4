// Stand-in for the Unity engine's animation: clips take their time and fire their events (a method
// of the object's scripts called by name); Animation plays clips by name and queues them; Animator
// keeps its parameters and plays the clip of the state that a parameter's value selects. What a
// clip does to the object is not animated. The scene (example/) gives each clip its length and
// events, and wires each Animator state with AddState.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public int intParameter;
		public float floatParameter;
		public Object objectReferenceParameter;
	}

	public class AnimationClip : Object
	{
		public float length = 1;
		public WrapMode wrapMode = WrapMode.Once;
		public List<AnimationEvent> events = new List<AnimationEvent>();

		public AnimationClip() { }

		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Once)
		{
			this.name = name;
			this.length = length;
			this.wrapMode = wrapMode;
		}

		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float time, speed = 1;
		public bool enabled;

		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }

		/// <summary>Advances the clip, firing the events passed; false once a clip that does not loop has ended.</summary>
		internal bool advance(GameObject target, float dt)
		{
			float from = time;
			time += dt * speed;
			foreach (AnimationEvent e in clip.events.ToList())
				if ((e.time > from || (from == 0 && e.time == 0)) && e.time <= time) fire(target, e);
			if (time < clip.length) return true;
			if (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong)
			{
				time = clip.length > 0 ? time % clip.length : 0;
				return true;
			}
			return false;
		}

		static void fire(GameObject target, AnimationEvent e)
		{
			foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToList())
			{
				var method = Host.findMethod(mb.GetType(), e.functionName);
				if (method == null) continue;
				var parameters = method.GetParameters();
				object value = null;
				if (parameters.Length == 1)
				{
					Type t = parameters[0].ParameterType;
					value = t == typeof(string) ? e.stringParameter : t == typeof(int) ? e.intParameter : t == typeof(float) ? e.floatParameter : t == typeof(AnimationEvent) ? e : (object) e.objectReferenceParameter;
				}
				Host.call(mb, e.functionName, value);
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized] Dictionary<string, AnimationState> states;
		[NonSerialized] AnimationState current;
		[NonSerialized] Queue<string> queue;
		[NonSerialized] bool autoPlayed;

		public void AddClip(AnimationClip added, string newName)
		{
			added.name = newName;
			clips.Add(added);
		}

		public AnimationState this[string name] { get { return state(name); } }

		AnimationState state(string name)
		{
			if (states == null) states = new Dictionary<string, AnimationState>();
			if (!states.TryGetValue(name, out AnimationState s))
			{
				AnimationClip c = clips.FirstOrDefault(x => x.name == name) ?? (clip != null && clip.name == name ? clip : null);
				if (c == null) return null;
				states[name] = s = new AnimationState { clip = c };
			}
			return s;
		}

		public bool isPlaying { get { return current != null; } }

		public bool IsPlaying(string name) { return current != null && current.name == name; }

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string name)
		{
			autoPlayed = true;
			AnimationState s = state(name);
			if (s == null) return false;
			queue?.Clear();
			s.time = current == s ? 0 : s.time;
			s.enabled = true;
			current = s;
			return true;
		}

		public void PlayQueued(string name)
		{
			if (current == null) { Play(name); return; }
			if (queue == null) queue = new Queue<string>();
			queue.Enqueue(name);
		}

		public void Stop()
		{
			if (current != null) { current.enabled = false; current.time = 0; }
			current = null;
			queue?.Clear();
		}

		public IEnumerator GetEnumerator() { return clips.Select(c => state(c.name)).GetEnumerator(); }

		internal void step(float dt)
		{
			if (!autoPlayed)
			{
				autoPlayed = true;
				if (playAutomatically && clip != null && current == null) Play(clip.name);
			}
			if (current == null) return;
			AnimationState s = current;
			if (s.advance(gameObject, dt) || current != s) return;
			s.enabled = false;
			s.time = 0;
			current = null;
			if (queue != null && queue.Count > 0) Play(queue.Dequeue());
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		public AnimatorUpdateMode updateMode;
		public List<StateWiring> wiring = new List<StateWiring>();
		[NonSerialized] Dictionary<string, object> parameters;
		[NonSerialized] AnimationState current;
		[NonSerialized] bool entered;

		/// <summary>A state of the controller: entered when the parameter takes the value (a trigger:
		/// true); the state without a parameter is the default state, entered when the Animator
		/// starts (again, after its object was deactivated).</summary>
		[Serializable]
		public class StateWiring
		{
			public string parameter;
			public object value;
			public AnimationClip clip;
		}

		/// <summary>Stand-in entry: the scene wires a state of the controller.</summary>
		public Animator AddState(string parameter, object value, AnimationClip clip)
		{
			wiring.Add(new StateWiring { parameter = parameter, value = value, clip = clip });
			return this;
		}

		Dictionary<string, object> values { get { return parameters ?? (parameters = new Dictionary<string, object>()); } }

		void set(string name, object value)
		{
			object old;
			bool changed = !values.TryGetValue(name, out old) || !Equals(old, value);
			values[name] = value;
			if (!changed) return;
			StateWiring w = wiring.FirstOrDefault(x => x.parameter == name && Equals(x.value, value));
			if (w != null) current = new AnimationState { clip = w.clip, enabled = true };
		}

		public void SetBool(string name, bool value) { set(name, value); }
		public void SetInteger(string name, int value) { set(name, value); }
		public void SetFloat(string name, float value) { set(name, value); }

		public void SetTrigger(string name)
		{
			values.Remove(name);
			set(name, true);
			values.Remove(name);
		}

		public void ResetTrigger(string name) { values.Remove(name); }

		public bool GetBool(string name) { return values.TryGetValue(name, out object v) && v is bool b && b; }
		public int GetInteger(string name) { return values.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public float GetFloat(string name) { return values.TryGetValue(name, out object v) && v is float f ? f : 0; }

		/// <summary>Stand-in entry: the clip of the state playing now, if any.</summary>
		public string playingClip { get { return current != null ? current.name : null; } }

		/// <summary>A deactivated Animator starts again from its default state and parameters.</summary>
		internal void reset()
		{
			parameters = null;
			current = null;
			entered = false;
		}

		internal void step(float dt)
		{
			if (!entered)
			{
				entered = true;
				StateWiring entry = wiring.FirstOrDefault(x => x.parameter == null);
				if (entry != null && current == null) current = new AnimationState { clip = entry.clip, enabled = true };
			}
			if (current != null && !current.advance(gameObject, dt * speed)) current = null;
		}

		internal static void stepAll(float scaled, float unscaled)
		{
			// An object's activity is asked only when it holds an Animator or an Animation.
			foreach (GameObject go in Host.allObjects.FindAll(g => !g.isAsset && g.components.Exists(c => c is Animator || c is Animation) && g.activeInHierarchy))
				foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
				{
					if (!b.enabled || b.destroyed) continue;
					if (b is Animator animator) animator.step(animator.updateMode == AnimatorUpdateMode.UnscaledTime ? unscaled : scaled);
					else if (b is Animation animation) animation.step(scaled);
				}
		}
	}
}

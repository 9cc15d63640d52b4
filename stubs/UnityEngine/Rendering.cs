// Stand-in for the Unity engine's rendering, audio and GUI: renderers, materials, sprites, textures,
// cameras (orthographic view maths), particle systems, text meshes, audio sources, GUI and Gizmos.
// They keep the state that the scripts set and read and draw or play nothing. Renderers send
// OnBecameVisible and OnBecameInvisible as they enter and leave a camera's view.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		[NonSerialized] bool visible;

		/// <summary>
		/// Both properties share one field, so changing the color through material also changes
		/// what sharedMaterial holds; in Unity, reading material gives the renderer its own copy of
		/// the shared material.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public bool isVisible { get { return visible; } }

		/// <summary>The transform's scale stands for the size of what is drawn.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		internal static void updateVisibility()
		{
			Camera[] cameras = Camera.allCameras;
			foreach (GameObject go in Host.allObjects.ToArray())
			{
				// An object's activity is asked only when it holds a renderer.
				if (go.isAsset || !go.components.Exists(c => c is Renderer) || !go.activeInHierarchy) continue;
				foreach (Renderer r in go.components.OfType<Renderer>().ToList())
				{
					bool now = false;
					if (r.enabled)
					{
						Bounds bounds = r.bounds;
						now = cameras.Any(c => c.sees(bounds));
					}
					if (now == r.visible) continue;
					r.visible = now;
					go.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Bounds b = sprite.bounds;
				return new Bounds(transform.position + Vector3.Scale(b.center, transform.lossyScale), Vector3.Scale(b.size, transform.lossyScale));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Color startColor = Color.white, endColor = Color.white;
		public int positionCount = 2;

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 1;
		public void Clear() { }
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;

		public Material() { }
		public Material(Material source) { color = source.color; shader = source.shader; name = source.name; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>Nothing is rendered: the pixels read from the screen are blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public Color[] GetPixels() { return (Color[]) pixels.Clone(); }
		/// <summary>
		/// Gives a blank block rather than the stored pixels, and the block overload of SetPixels
		/// below stores nothing; Unity reads and writes that part of the texture.
		/// </summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) { return new Color[blockWidth * blockHeight]; }
		public void SetPixels(Color[] colors) { pixels = (Color[]) colors.Clone(); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { }
		/// <summary>
		/// An empty array, where Unity returns the encoded PNG bytes.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public void Release() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit = 100;

		public Bounds bounds { get { return new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public Color backgroundColor;
		public RenderTexture targetTexture;

		public float aspect { get { return (float) Screen.width / Screen.height; } }

		public static Camera main { get { return cameras(true).FirstOrDefault(); } }

		public static Camera[] allCameras { get { return cameras(false).ToArray(); } }

		/// <summary>The enabled cameras of active objects (those tagged MainCamera only, for main); an
		/// object's activity is asked only when it holds an enabled camera.</summary>
		static System.Collections.Generic.IEnumerable<Camera> cameras(bool main)
		{
			foreach (GameObject go in Host.allObjects)
			{
				if (go.destroyed || go.isAsset || (main && go.tag != "MainCamera")) continue;
				bool? active = null;
				foreach (Component c in go.components)
					if (c is Camera camera && camera.enabled && (active ?? (active = go.activeInHierarchy).Value)) yield return camera;
			}
		}

		public void Render() { }

		/// <summary>
		/// The view is always an unrotated box in x and y sized by orthographicSize: the
		/// orthographic flag, the camera's rotation and its clipping planes are ignored, unlike
		/// Unity.
		/// </summary>
		internal bool sees(Bounds b)
		{
			Vector3 p = transform.position;
			Bounds view = new Bounds(new Vector3(p.x, p.y, 0), new Vector3(orthographicSize * aspect * 2, orthographicSize * 2, 0));
			return view.Intersects(new Bounds(new Vector3(b.center.x, b.center.y, 0), b.size));
		}

		/// <summary>
		/// As in sees, the maths is orthographic whatever the orthographic flag holds, and the
		/// camera's rotation is not applied.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * orthographicSize * aspect * 2, p.y + (v.y - 0.5f) * orthographicSize * 2, p.z + v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			return new Vector3((w.x - p.x) / (orthographicSize * aspect * 2) + 0.5f, (w.y - p.y) / (orthographicSize * 2) + 0.5f, w.z - p.z);
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool loop;
		[NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;

		/// <summary>The texts of the labels drawn in the last OnGUI pass (the host's `screen` prints them).</summary>
		public static readonly System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();

		public static void DrawTexture(Rect position, Texture image) { }
		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
	}

	public enum EventType { Repaint = 7, Layout = 8 }

	/// <summary>The GUI event that OnGUI is handling: the host runs OnGUI once a frame, for the repaint.</summary>
	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute, playOnAwake = true, bypassEffects, bypassListenerEffects, bypassReverbZones;
		[NonSerialized] bool playing;

		/// <summary>
		/// Once started, isPlaying stays true until Stop or Pause, whereas in Unity it turns false
		/// when a clip that does not loop ends.
		/// </summary>
		public bool isPlaying { get { return playing; } }

		public void Play() { playing = clip != null; }
		/// <summary>
		/// Starts at once: the delay is ignored, unlike Unity.
		/// </summary>
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void UnPause() { playing = clip != null; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}

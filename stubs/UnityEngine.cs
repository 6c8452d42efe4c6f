// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members the
// game's scripts call, plus PlayerLoop, which lets the example play Unity's part. It renders
// nothing: GUI calls are recorded, and Camera.Render fills its target with a plain colour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using BigGustave;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) => Alive(a) ? Alive(b) && ReferenceEquals(a, b) : !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		/// <summary>
		/// Position and rotation are ignored here, unlike Unity, which places the copy there; each
		/// component is a shallow copy of the original's fields.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var prefab = (GameObject)original;
			var copy = new GameObject(prefab.name + "(Clone)");
			foreach (var component in prefab.components)
			{
				var c = (Component)component.MemberwiseClone();
				c.gameObject = copy;
				copy.components.Add(c);
			}
			PlayerLoop.Load(copy);
			return copy;
		}

		/// <summary>As in a player build, an asset such as a scene's texture is destroyed too.</summary>
		public static void Destroy(Object o)
		{
			// Destruction takes effect at once here, while Unity delays it until after the current
			// Update loop.
			o.destroyed = true;
			if (o is GameObject go)
				go.components.ForEach(c => c.destroyed = true);
		}
	}

	public class GameObject : Object
	{
		public List<Component> components = new List<Component>();
		public bool activeSelf = true;
		internal bool live;

		public GameObject(string name) { this.name = name; }
		public Renderer renderer => components.OfType<Renderer>().FirstOrDefault();
		/// <summary>
		/// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this, name = name };
			components.Add(c);
			if (live)
				PlayerLoop.Join(c);
			return c;
		}
	}

	public class Component : Object { public GameObject gameObject; }
	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { routine = routine, owner = this };
			PlayerLoop.coroutines.Add(c);
			c.Step();
			return c;
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object wait;
		internal float until;
		internal bool done;

		internal bool Ready => wait is Coroutine c ? c.done : wait is WWW w ? w.isDone : Time.time >= until;

		internal void Step()
		{
			done = !routine.MoveNext();
			wait = done ? null : routine.Current;
			until = wait is WaitForSeconds s ? Time.time + s.seconds : 0;
		}
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>The stand-in's player loop: Awake when a component joins the scene, Start once
	/// before its first Update, then each frame Update, coroutines and OnGUI, called by name.</summary>
	public static class PlayerLoop
	{
		public static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();

		public static void Clear()
		{
			behaviours.Clear();
			coroutines.Clear();
			Time.time = 0;
			Application.loadedLevel = null;
			TouchScreenKeyboard.current = null;
			TouchScreenKeyboard.visible = false;
			Input.touches = new Touch[0];
		}

		public static void Load(params GameObject[] objects)
		{
			foreach (var go in objects)
			{
				go.live = true;
				go.components.ToList().ForEach(Join);
			}
		}

		internal static void Join(Component c)
		{
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
				// Awake is called here even on an inactive GameObject, unlike Unity, which waits
				// until the object is activated.
				Call(b, "Awake");
			}
		}

		static bool Runs(MonoBehaviour b) => b != null && b.enabled && b.gameObject.activeSelf;

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (var b in behaviours.Where(Runs).ToList())
			{
				if (!b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
				Call(b, "Update");
			}
			foreach (var c in coroutines.ToList())
				if (!c.done && c.owner != null && c.Ready)
					c.Step();
			coroutines.RemoveAll(c => c.done || c.owner == null);
			GUI.drawn.Clear();
			// OnGUI is called once a frame here, while Unity calls it for each GUI event, layout
			// and repaint included.
			foreach (var b in behaviours.Where(b => Runs(b) && b.started).ToList())
				Call(b, "OnGUI");
			GUI.tap = null;
		}

		/// <summary>Runs frames of 1/64 s (sums of these stay exact in a float) for that long.</summary>
		public static void Run(double seconds)
		{
			int frames = (int)Math.Floor(seconds * 64);
			for (int i = 0; i < frames; i++)
				Frame(1 / 64f);
			if (seconds * 64 > frames)
				Frame((float)(seconds - frames / 64.0));
		}

		static void Call(MonoBehaviour b, string method)
		{
			try
			{
				b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes)?.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				// Unity logs an exception in a script and goes on with the next frame.
				Debug.LogError(b.GetType().Name + "." + method + ": " + e.InnerException);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath = ".";
		public static bool isEditor = false;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevel;

		public static void LoadLevel(string level)
		{
			// The name is only recorded and logged; Unity would replace the running scene with
			// that level.
			loadedLevel = level;
			Debug.Log("Level loaded: " + level);
		}
	}

	/// <summary>Kept in a plain file in Application.persistentDataPath, as on a device.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string file;

		static Dictionary<string, string> Prefs()
		{
			string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			if (path != file)
			{
				file = path;
				prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
			}
			return prefs;
		}

		static void Set(string key, string value)
		{
			Prefs()[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			// Every change is written to the file at once, whereas Unity writes preferences on
			// quit or on PlayerPrefs.Save.
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}

		static string Get(string key, string kind) => Prefs().TryGetValue(key, out var v) && v.StartsWith(kind) ? v.Substring(2) : null;

		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static int GetInt(string key) => int.Parse(Get(key, "i:") ?? "0");
		public static float GetFloat(string key) => float.Parse(Get(key, "f:") ?? "0", CultureInfo.InvariantCulture);
		public static string GetString(string key) => Get(key, "s:") ?? "";
		public static bool HasKey(string key) => Prefs().ContainsKey(key);

		public static void DeleteKey(string key)
		{
			if (Prefs().Remove(key))
				File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed here, while Unity reports the actual screen.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0);
		public static Color white => new Color(1, 1, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f);
		public override string ToString() => FormattableString.Invariant($"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})");
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3();
	}

	public struct Quaternion { public static Quaternion identity => new Quaternion(); }

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
		public override string ToString() => FormattableString.Invariant($"({x:0.#}, {y:0.#}, {width:0.#}, {height:0.#})");
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component { public Material material; }

	public class GUITexture : Behaviour { public Rect pixelInset; }

	public class Texture : Object
	{
		public int width, height;
		internal Color[] pixels;

		internal void Resize(int w, int h)
		{
			width = w;
			height = h;
			pixels = new Color[w * h];
		}
	}

	public enum TextureFormat { RGB24, PVRTC_RGB4 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipmap = false) { Resize(width, height); }

		public void ReadPixels(Rect source, int destX, int destY)
		{
			var from = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
		}

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			var png = PngBuilder.Create(width, height, false);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					// Unity's rows run bottom-up, a PNG's top-down.
					var c = pixels[(height - 1 - y) * width + x];
					png.SetPixel((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), x, y);
				}
			var stream = new MemoryStream();
			png.Save(stream);
			return stream.ToArray();
		}

		internal void LoadImage(byte[] data)
		{
			var png = Png.Open(data);
			Resize(png.Width, png.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					var p = png.GetPixel(x, height - 1 - y);
					pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
				}
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { Resize(width, height); }
	}

	/// <summary>A plain stand-in renderer: it draws no scene, it fills its target with its background colour.</summary>
	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		public Color backgroundColor = Color.gray;
		public void Render() { Array.Fill(targetTexture.pixels, backgroundColor); }
	}

	/// <summary>Reads a file:// URL at once; error is set when the file can't be read.</summary>
	public class WWW : IDisposable
	{
		public string error;
		public bool isDone = true;
		byte[] data;

		public WWW(string url)
		{
			try { data = File.ReadAllBytes(new Uri(url).LocalPath); }
			catch (Exception e) { error = e.Message; }
		}

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(data); }
		public void Dispose() { data = null; }
	}

	public class GUIContent { public string text; }

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.white;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		/// <summary>
		/// Allows a fixed 10 pixels a character and a height of 20, whereas Unity measures the text
		/// with the style's font.
		/// </summary>
		public Vector2 CalcSize(GUIContent content) => new Vector2(content.text.Length * 10, 20);
	}

	public class GUISkin : Object
	{
		public GUIStyle window = new GUIStyle();
		public GUIStyle[] customStyles;
	}

	/// <summary>What one GUI call drew, in screen coordinates.</summary>
	public class Drawn
	{
		public string kind, text;
		public Rect rect;
		public Color color;
	}

	/// <summary>Records what is drawn; a Button is pressed when this frame's tap falls inside it.</summary>
	public static class GUI
	{
		public static GUISkin skin;
		public static List<Drawn> drawn = new List<Drawn>();
		public static Vector2? tap;
		static Stack<Vector2> origins = new Stack<Vector2>(new[] { new Vector2() });
		static Rect? view;

		static Rect Record(string kind, Rect r, string text, Color color)
		{
			var o = origins.Peek();
			// Inside a scroll view, only items wholly above or below it are left out; Unity also
			// clips partly visible items and horizontal overflow.
			r = new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
			// What a scroll view clips is not on the screen.
			if (view is Rect v && (r.y + r.height <= v.y || r.y >= v.y + v.height))
				return r;
			drawn.Add(new Drawn { kind = kind, rect = r, text = text, color = color });
			return r;
		}

		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, text, style.normal.textColor); }
		public static void DrawTexture(Rect position, Texture image) { Record("texture", position, image.name, Color.white); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			var r = Record("button", position, style.normal.background?.name ?? text, Color.white);
			return tap.HasValue && r.Contains(tap.Value);
		}

		public static Rect Window(int id, Rect clientRect, Action<int> func, string text)
		{
			Begin(clientRect.x, clientRect.y);
			func(id);
			origins.Pop();
			return clientRect;
		}

		/// <summary>As in Unity, the scroll position is kept within content height less view height.</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - position.height));
			var o = origins.Peek();
			view = new Rect(o.x + position.x, o.y + position.y, position.width, position.height);
			Begin(position.x - scrollPosition.x, position.y - scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			origins.Pop();
			view = null;
		}

		static void Begin(float x, float y)
		{
			var o = origins.Peek();
			origins.Push(new Vector2(o.x + x, o.y + y));
		}
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable }

	/// <summary>The on-screen keyboard: the example types into the open one and closes it with done.</summary>
	public class TouchScreenKeyboard
	{
		public static bool hideInput;
		public static bool visible;
		public static TouchScreenKeyboard current;
		public string text;
		public bool done;

		/// <summary>
		/// Only text is used; the keyboard type, flags and placeholder are ignored, whereas Unity
		/// opens a keyboard set up with them.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string placeholder)
		{
			visible = true;
			return current = new TouchScreenKeyboard { text = text };
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
	}
}

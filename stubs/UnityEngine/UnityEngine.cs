// A stand-in for the Unity 4 engine (UnityEngine), not Unity: only the members that the game's scripts and the
// example call. No rendering, physics or sound device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		public static GameObject Instantiate(GameObject original) {
			var map = new Dictionary<object, object>();
			var copy = Copy(original, map);
			copy.name += "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component).ToList()){
				foreach (var f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)){
					var value = f.GetValue(pair.Key);
					f.SetValue(pair.Value, value != null && map.TryGetValue(value, out var mapped) ? mapped : value);
				}
				if (pair.Value is Renderer r){
					r.materials = r.materials.Select(m => new Material { color = m.color }).ToArray();
				}
			}
			Engine.Add(copy);
			return copy;
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			var copy = Instantiate(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Copy(GameObject original, Dictionary<object, object> map) {
			var copy = new GameObject(original.name) { tag = original.tag };
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (var c in original.components){
				map[c] = copy.AddComponent(c.GetType());
			}
			foreach (var child in original.children){
				copy.children.Add(Copy(child, map));
			}
			return copy;
		}

		public static void Destroy(GameObject obj) {
			if (obj != null){
				Engine.doomed.Add(obj);
			}
		}
	}

	public class GameObject : Object {
		public static List<GameObject> scene = new();
		public string tag;
		public Transform transform;
		internal List<Component> components = new();
		internal List<GameObject> children = new();

		public GameObject(string name, GameObject parent = null) {
			this.name = name;
			transform = new Transform { gameObject = this };
			parent?.children.Add(this);
		}

		internal IEnumerable<GameObject> Tree => children.SelectMany(c => c.Tree).Prepend(this);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// In this stub a message with no receiving method is silently dropped, unlike Unity, whose
		/// default options log an error.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			foreach (var s in components.OfType<MonoBehaviour>()){
				s.Send(methodName, value);
			}
		}

		/// <summary>
		/// Unlike Unity, which only finds active objects, this stub also matches inactive or
		/// disabled objects because it has no active state.
		/// </summary>
		public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name);

		/// <summary>
		/// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.GetComponent<Renderer>();
		public AudioSource audio => gameObject.GetComponent<AudioSource>();
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		/// <summary>
		/// In this stub localPosition is the same as position and ignores the parent, unlike Unity,
		/// where it is relative to the parent.
		/// </summary>
		public Vector3 localPosition { get => position; set => position = value; }

		public void Rotate(Vector3 eulerAngles) => rotation = rotation * Quaternion.Euler(eulerAngles);
	}

	public class MonoBehaviour : Component {
		internal bool started;

		internal void Send(string methodName, object value = null) {
			var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(this, value == null ? null : new[] { value });
		}

		public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
		public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
	}

	public class Renderer : Component {
		public Material[] materials;
		public Material material => materials[0];
	}

	public class Material {
		public Color color = new Color(1, 1, 1);
	}

	public class AudioSource : Component {
		public bool mute;
		public float time;

		public void Play() => Console.WriteLine("sound " + gameObject.name);
	}

	public class Camera : Component {
		public static Camera main => GameObject.scene.FirstOrDefault(g => g.tag == "MainCamera")?.GetComponent<Camera>();
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class Texture2D : Object { }

	public class GUIStyleState {
		public Texture2D background;
	}

	public class GUIStyle {
		public string name;
		public int fontSize;
		public GUIStyleState normal = new();
	}

	public class WaitForSeconds(float seconds) {
		public float seconds = seconds;
	}

	public static class Time {
		/// <summary>
		/// The frame time is fixed here, while in Unity it varies from frame to frame.
		/// </summary>
		public const float deltaTime = 1 / 30f;
	}

	public static class Screen {
		public const int width = 980;
		public const int height = 640;
	}

	public static class Application {
		/// <summary>
		/// This stub ends the process at once with exit code 0.
		/// </summary>
		public static void Quit() => Environment.Exit(0);

		public static void LoadLevel(string name) => Engine.level = name;
	}

	/// <summary>
	/// In this stub the values are kept in a text file in the working directory and written on
	/// every change, whereas Unity stores them per platform and saves them on Save or quit.
	/// </summary>
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> values = File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? v : defaultValue;

		public static void SetInt(string key, int value) {
			if (GetInt(key, value + 1) != value){
				values[key] = value;
				File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
			}
		}
	}

	public enum EventType { MouseDown, MouseUp, Repaint }

	public class Event {
		public static Event current;
		public EventType type;
		public Vector2 mousePosition;
	}

	public static class GUI {
		public static List<string> drawn = new();

		static void Draw(string kind, Rect rect, string text, GUIStyle style) {
			if (Event.current.type == EventType.Repaint){
				drawn.Add($"{kind} {style.name} {style.normal.background?.name ?? "-"} \"{text}\" {rect}");
			}
		}

		public static bool Button(Rect rect, string text, GUIStyle style) {
			Draw("Button", rect, text, style);
			// This stub returns true for any MouseUp inside the rect, unlike Unity, which also
			// requires that the press began on the same button.
			return Event.current.type == EventType.MouseUp && rect.Contains(Event.current.mousePosition);
		}

		public static bool RepeatButton(Rect rect, string text, GUIStyle style) {
			Draw("RepeatButton", rect, text, style);
			return Engine.mouseHeld && rect.Contains(Event.current.mousePosition);
		}

		public static void Label(Rect rect, string text, GUIStyle style) => Draw("Label", rect, text, style);
	}

	// The frame loop: the example builds the scenes and calls Frame with each frame's input.
	public static class Engine {
		public static Action<string> loadScene;
		internal static bool mouseHeld;
		internal static List<GameObject> doomed = new();
		internal static string level;
		static int frame;
		internal static List<(MonoBehaviour owner, IEnumerator routine, int at)> routines = new();

		public static void Add(params GameObject[] roots) => GameObject.scene.AddRange(roots.SelectMany(r => r.Tree));

		internal static void Step(MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext()){
				var wait = routine.Current is WaitForSeconds w ? Math.Max(1, (int)Math.Round(w.seconds / Time.deltaTime)) : 1;
				routines.Add((owner, routine, frame + wait));
			}
		}

		public static void Frame(params Event[] input) {
			var scripts = GameObject.scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var s in scripts.Where(s => !s.started)){
				s.started = true;
				s.Send("Start");
			}
			foreach (var s in scripts){
				s.Send("Update");
			}
			foreach (var r in routines.Where(r => r.at <= frame).ToList()){
				routines.Remove(r);
				Step(r.owner, r.routine);
			}
			GUI.drawn.Clear();
			var mouse = input.Length > 0 ? input[^1].mousePosition : Event.current?.mousePosition ?? default;
			foreach (var e in input.Append(new Event { type = EventType.Repaint, mousePosition = mouse })){
				Event.current = e;
				mouseHeld = e.type == EventType.MouseDown || mouseHeld && e.type != EventType.MouseUp;
				foreach (var s in scripts){
					s.Send("OnGUI");
				}
			}
			GameObject.scene.RemoveAll(doomed.SelectMany(g => g.Tree).ToHashSet().Contains);
			doomed.Clear();
			if (level != null){
				GameObject.scene.Clear();
				routines.Clear();
				loadScene(level);
				level = null;
			}
			frame++;
		}
	}

	public struct Vector2(float x, float y) {
		public float x = x, y = y;
	}

	public struct Rect(float x, float y, float width, float height) {
		public float x = x, y = y, width = width, height = height;

		public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;

		public override string ToString() => $"({x:0.#}, {y:0.#}, {width:0.#}, {height:0.#})";
	}

	public struct Color(float r, float g, float b) {
		public float r = r, g = g, b = b;

		public override string ToString() => $"({r}, {g}, {b})";
	}

	public struct Vector3(float x, float y, float z) {
		public float x = x, y = y, z = z;

		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && this == v;
		public override int GetHashCode() => 0;

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			var toTarget = target - current;
			var distance = toTarget.magnitude;
			return distance <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / distance);
		}

		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion(float x, float y, float z, float w) {
		public float x = x, y = y, z = z, w = w;

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		static Quaternion Axis(float degrees, float x, float y, float z) {
			var half = degrees * Math.PI / 360;
			var s = (float)Math.Sin(half);
			return new Quaternion(x * s, y * s, z * s, (float)Math.Cos(half));
		}

		// Unity's order: about z, then x, then y.
		public static Quaternion Euler(Vector3 e) => Axis(e.y, 0, 1, 0) * Axis(e.x, 1, 0, 0) * Axis(e.z, 0, 0, 1);

		public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###}, {w:0.###})";
	}
}

// Stand-in for the Unity engine (UnityEngine): only the members that src/ calls, named as Unity 4
// names them, plus Engine, the frame loop that a host steps in place of Unity's player. No
// rendering, physics or audio: what a player would see or hear is printed as a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>The engine's part: scene, frame loop, delayed destruction and shared state.</summary>
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject> ();
		static HashSet<Behaviour> awoken = new HashSet<Behaviour> (), started = new HashSet<Behaviour> ();
		internal static List<(Object obj, float at)> dying = new List<(Object, float)> ();

		/// <summary>Empties the scene and puts time, input, prefs and counters back as at launch.</summary>
		public static void Reset () {
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear (); awoken.Clear (); started.Clear (); dying.Clear ();
			Time.timeScale = 1; Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			PlayerPrefs.prefs.Clear ();
			Input.acceleration = Vector3.zero;
			Handheld.vibrations = 0;
			GUI.drawn.Clear ();
		}

		/// <summary>Keeps a GameObject out of the frame loop, as a prefab is.</summary>
		public static GameObject Prefab (GameObject go) {
			objects.Remove (go);
			return go;
		}

		/// <summary>One frame of the given real seconds.</summary>
		public static void Frame (float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += seconds;
			foreach (Behaviour b in Object.FindObjectsOfType<Behaviour> ()) if (awoken.Add (b)) Call (b, "Awake");
			foreach (Behaviour b in Object.FindObjectsOfType<Behaviour> ()) if (b.enabled && started.Add (b)) Call (b, "Start");
			Event.current.type = EventType.Repaint;
			foreach (string message in new[] { "Update", "LateUpdate", "OnGUI" }) {
				if (message == "OnGUI") GUI.drawn.Clear ();
				foreach (Behaviour b in Object.FindObjectsOfType<Behaviour> ()) if (b.enabled && started.Contains (b)) Call (b, message);
			}
			foreach (var due in dying.Where (d => d.at <= Time.time).ToList ()) {
				dying.Remove (due);
				Kill (due.obj);
			}
		}

		/// <summary>Calls a message, private or public, as Unity does; an exception is logged, not thrown.</summary>
		internal static void Call (Component c, string message, object value = null) {
			MethodInfo m = c.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try {
				m.Invoke (c, m.GetParameters ().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				Debug.Log (e.InnerException.GetType ().Name + " in " + c.GetType ().Name + "." + message + ": " + e.InnerException.Message);
			}
		}

		static void Kill (Object obj) {
			if (obj is Component c) c.gameObject.components.Remove (c);
			if (obj is GameObject go) {
				objects.Remove (go);
				foreach (GameObject child in objects.Where (o => (object) o.transform.parent == go.transform).ToList ()) Kill (child);
			}
			// Nothing is called on the dying object or its children here, while Unity sends them
			// OnDisable and OnDestroy.
			obj.destroyed = true;
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;

		internal virtual bool Gone => destroyed;

		/// <summary>A clone of the original's GameObject, whose references to the original's own parts point at the clone's.</summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component) original).gameObject;
			// The clone's Awake and Start wait for the next Engine.Frame, while Unity runs Awake
			// inside Instantiate.
			GameObject clone = new GameObject (source.name + "(Clone)") { tag = source.tag, layer = source.layer };
			clone.components.Clear ();
			var map = new Dictionary<Object, Object> { [source] = clone };
			foreach (Component c in source.components) {
				// Every field, private ones too, is copied as it stands, so arrays and lists are
				// shared with the original. Unity copies only serialized fields, gives the clone
				// its own arrays and lists, and also clones child objects, which are left out
				// here.
				Component copy = (Component) c.MemberwiseClone ();
				copy.gameObject = clone;
				clone.components.Add (copy);
				map[c] = copy;
			}
			foreach (Component copy in clone.components)
				for (Type t = copy.GetType (); t != typeof (Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue (copy) is Object o && map.TryGetValue (o, out Object mapped)) f.SetValue (copy, mapped);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return map[original];
		}

		public static void Destroy (Object obj, float t = 0) {
			Engine.dying.Add ((obj, Time.time + t));
		}

		public static T[] FindObjectsOfType<T> () {
			// Only a GameObject's own activeSelf is checked, so children of an inactive parent are
			// still found, while Unity leaves out anything that is not active in the hierarchy.
			return Engine.objects.Where (o => o.activeSelf).SelectMany (o => o.components).OfType<T> ().ToArray ();
		}

		public static T FindObjectOfType<T> () {
			return FindObjectsOfType<T> ().FirstOrDefault ();
		}

		/// <summary>A destroyed object equals null, as in Unity.</summary>
		public static bool operator == (Object a, Object b) {
			return ReferenceEquals (a, b) || (a is null || a.Gone) && (b is null || b.Gone);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name = "GameObject") {
			this.name = name;
			AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform) components[0];

		public void SetActive (bool value) {
			// Only the flag changes, and no OnEnable or OnDisable is sent, unlike Unity.
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new() {
			// Awake waits for the next Engine.Frame, while Unity calls it inside AddComponent on
			// an active object.
			T c = new T { gameObject = this };
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public Component GetComponent (Type type) {
			return components.FirstOrDefault (type.IsInstanceOfType);
		}

		/// <summary>Calls the method on each component that has it, as Unity delivers collisions, triggers and touches.</summary>
		public void SendMessage (string methodName, object value = null) {
			// A message that no component has is silently dropped, while Unity's default
			// SendMessage logs an error when nothing receives it.
			foreach (Component c in components.ToList ()) Engine.Call (c, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		internal override bool Gone => destroyed || gameObject.destroyed;

		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => GetComponent<Rigidbody> ();
		public Camera camera => GetComponent<Camera> ();

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		public Component GetComponent (Type type) {
			return gameObject.GetComponent (type);
		}

		public bool CompareTag (string tag) {
			return gameObject.tag == tag;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Transform parent;

		public Vector3 forward => rotation * new Vector3 (0, 0, 1);
		public Vector3 right => rotation * new Vector3 (1, 0, 0);
		public Vector3 up => rotation * Vector3.up;

		public void LookAt (Vector3 target) {
			rotation = Quaternion.LookRotation (target - position);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3 ();
		public static Vector3 up => new Vector3 (0, 1, 0);
		public float magnitude => (float) Math.Sqrt (x * x + y * y + z * z);

		public static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => a * d;
		public static Vector3 operator / (Vector3 a, float d) => a * (1 / d);
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		/// <summary>The rotation whose forward is the given direction and whose up is as near world up as it can be.</summary>
		public static Quaternion LookRotation (Vector3 forward) {
			Vector3 f = forward / forward.magnitude;
			Vector3 r = Vector3.Cross (Vector3.up, f);
			r = r.magnitude < 1e-6f ? new Vector3 (1, 0, 0) : r / r.magnitude;
			Vector3 u = Vector3.Cross (f, r);
			float trace = r.x + u.y + f.z;
			if (trace > 0) {
				float s = (float) Math.Sqrt (trace + 1) * 2;
				return new Quaternion ((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			} else if (r.x > u.y && r.x > f.z) {
				float s = (float) Math.Sqrt (1 + r.x - u.y - f.z) * 2;
				return new Quaternion (s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			} else if (u.y > f.z) {
				float s = (float) Math.Sqrt (1 + u.y - r.x - f.z) * 2;
				return new Quaternion ((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			} else {
				float s = (float) Math.Sqrt (1 + f.z - r.x - u.y) * 2;
				return new Quaternion ((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
			}
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 axis = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Vector3.Cross (axis, v) * 2;
			return v + t * q.w + Vector3.Cross (axis, t);
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float angularDrag = 0.05f;
	}

	public struct ContactPoint {
		public Vector3 point;
		public Collider otherCollider;
	}

	public class Collision {
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3 (1, 1, 1);
	}

	public struct Bounds {
		public Vector3 size;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material ();
		public Bounds bounds;
	}

	public class MeshRenderer : Renderer {
	}

	public class Material : Object {
		public Texture2D mainTexture;
	}

	public class Texture2D : Object {
		public int width, height;

		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
		}

		/// <summary>Reads the size from a PNG header; the pixels are not decoded.</summary>
		public bool LoadImage (byte[] data) {
			// Only PNG data is accepted, and JPEG data gives false here, while Unity loads JPEG as
			// well.
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;

		public void Play () {
			Debug.Log ("Sound: " + clip.name);
		}
	}

	public class ParticleSystem : Component {
		public float duration;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
	}

	public static class Time {
		public static float deltaTime, time, realtimeSinceStartup, timeScale = 1;
	}

	public static class Random {
		/// <summary>
		/// The generator is seeded with 0, so every run draws the same numbers, while Unity's
		/// generator starts from a varying seed.
		/// </summary>
		static System.Random random = new System.Random (0);

		public static void InitState (int seed) {
			random = new System.Random (seed);
		}

		public static float value => (float) random.NextDouble ();

		public static int Range (int min, int max) {
			return max > min ? random.Next (min, max) : min;
		}

		public static float Range (float min, float max) {
			return min + value * (max - min);
		}
	}

	public static class Mathf {
		public static float Clamp (float value, float min, float max) => Math.Min (Math.Max (value, min), max);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp (t, 0, 1);
		public static float Max (float a, float b) => Math.Max (a, b);
		public static int Min (int a, int b) => Math.Min (a, b);
		public static float Abs (float f) => Math.Abs (f);
		public static int FloorToInt (float f) => (int) Math.Floor (f);
	}

	public static class Input {
		public static Vector3 acceleration;
	}

	public static class Handheld {
		public static int vibrations;

		public static void Vibrate () {
			vibrations++;
		}
	}

	public static class Application {
		public static void OpenURL (string url) {
			Debug.Log ("Open URL: " + url);
		}

		public static void CaptureScreenshot (string filename) {
			Debug.Log ("Screenshot: " + filename);
		}
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, object> prefs = new Dictionary<string, object> ();

		public static float GetFloat (string key, float defaultValue) => prefs.TryGetValue (key, out object v) ? (float) v : defaultValue;
		public static void SetFloat (string key, float value) => prefs[key] = value;
		public static int GetInt (string key, int defaultValue) => prefs.TryGetValue (key, out object v) ? (int) v : defaultValue;
		public static void SetInt (string key, int value) => prefs[key] = value;
		/// <summary>
		/// Nothing is written, so prefs last only as long as the process, while Unity keeps them
		/// between runs.
		/// </summary>
		public static void Save () {
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public static class Screen {
		public static int width = 1280, height = 720;
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class GUISkin : Object {
	}

	/// <summary>Draws nothing: what the last OnGUI pass drew is kept in drawn, text or [texture name].</summary>
	public static class GUI {
		public delegate void WindowFunction (int id);

		public static GUISkin skin;
		public static List<string> drawn = new List<string> ();

		public static Rect Window (int id, Rect clientRect, WindowFunction func, string text, string style) {
			if (text != string.Empty) drawn.Add (text);
			func (id);
			return clientRect;
		}

		public static void Label (Rect position, string text, string style) {
			drawn.Add (text);
		}

		public static void DrawTexture (Rect position, Texture2D image) {
			drawn.Add ("[" + image.name + "]");
		}
	}

	public enum EventType {
		Repaint = 7,
	}

	public class Event {
		public static Event current = new Event ();
		public EventType type;
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) {
		}
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public RequireComponent (Type requiredComponent) {
		}
	}
}

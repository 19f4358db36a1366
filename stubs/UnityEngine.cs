// Stand-in for the Unity engine (namespace UnityEngine), which can't be had here. It holds only the
// members that src/ calls and plainly does the engine's part that the scripts rely on: objects and
// components, frames (Start, Update, coroutines, rigidbodies, box colliders, OnGUI), raycasts and
// taps on GUI buttons. Nothing is rendered and no sound plays. Engine is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		// builds the scene; Application.LoadLevel(0) runs it again
		public static Action loader;
		// a screen point tapped in the next frame
		public static Vector2? tap;
		// each label and button that OnGUI drew in the last frame
		public static List<(string kind, string text, Rect rect)> drawn = new List<(string, string, Rect)>();
		internal static float time;
		internal static int frameCount;
		internal static bool levelToLoad;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// as a new process: PlayerPrefs empty, time running, the scene loaded
		public static void start() {
			PlayerPrefs.prefs.Clear();
			Time.timeScale = 1f;
			Application.openedURL = null;
			load();
		}

		internal static void load() {
			levelToLoad = false;
			// The old scene's objects get OnDisable and lose their coroutines, but no OnDestroy,
			// which Unity also calls on the scripts of a scene that unloads.
			foreach (GameObject o in objects.ToArray()) {
				if (o.activeSelf) o.SetActive(false);
			}
			objects.Clear();
			touching.Clear();
			Vectrosity.VectorLine.drawing.Clear();
			loader();
		}

		static IEnumerable<MonoBehaviour> behaviours() {
			foreach (GameObject o in objects.ToArray()) {
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray()) {
					if (b.enabled && o.activeSelf && objects.Contains(o)) yield return b;
				}
			}
		}

		internal static IEnumerable<T> active<T>() where T : Component {
			return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		// one frame of 1/60 s times Time.timeScale
		public static void frame() {
			frameCount++;
			Time.deltaTime = Time.timeScale / 60f;
			time += Time.deltaTime;
			foreach (MonoBehaviour b in behaviours()) {
				if (!b.started) {
					b.started = true;
					b.call("Start");
				}
			}
			foreach (MonoBehaviour b in behaviours()) {
				if (b.started) b.call("Update");
			}
			foreach (MonoBehaviour b in behaviours()) b.stepCoroutines();
			// Physics runs once per frame, after Update and the coroutines, with that frame's
			// deltaTime, while Unity steps it at a fixed interval before Update.
			physics();
			drawn.Clear();
			foreach (MonoBehaviour b in behaviours()) b.call("OnGUI");
			tap = null;
			if (levelToLoad) load();
		}

		static void physics() {
			foreach (Rigidbody body in active<Rigidbody>()) {
				if (body.isKinematic) continue;
				if (body.useGravity) body.velocity = body.velocity + Vector3.down * 9.81f * Time.deltaTime;
				body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
			}
			Collider[] colliders = active<Collider>().ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider a = colliders[i], b = colliders[j];
					// Any two overlapping colliders raise enter messages here, even when neither
					// has a Rigidbody, which Unity requires on at least one; solid boxes also pass
					// through each other instead of being pushed apart.
					if (!a.overlaps(b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					if (a.isTrigger || b.isTrigger) {
						a.gameObject.send("OnTriggerEnter", b);
						b.gameObject.send("OnTriggerEnter", a);
					} else {
						a.gameObject.send("OnCollisionEnter", new Collision { gameObject = b.gameObject });
						b.gameObject.send("OnCollisionEnter", new Collision { gameObject = a.gameObject });
					}
				}
			}
			touching = now;
		}
	}

	public class Object {
		public string name;

		/// <summary>
		/// True for any object that is not null; Unity's also gives false for an object that has
		/// been destroyed.
		/// </summary>
		public static implicit operator bool(Object exists) {
			return (object)exists != null;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool active {
			get { return activeSelf; }
			set { SetActive(value); }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			// Only OnEnable is called, while Unity calls Awake first.
			if (activeSelf) (component as MonoBehaviour)?.call("OnEnable");
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value) {
			if (activeSelf == value) return;
			activeSelf = value;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
				if (!value) b.StopAllCoroutines();
				// OnEnable and OnDisable also reach scripts whose enabled is false, which Unity
				// skips.
				b.call(value ? "OnEnable" : "OnDisable");
			}
		}

		internal void send(string message, object argument) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
				// Disabled scripts get no collision or trigger message here, while Unity sends
				// those to disabled MonoBehaviours as well.
				if (b.enabled && activeSelf) b.call(message, argument);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
		public bool enabled = true;
		internal bool started;
		class Routine { public IEnumerator steps; public string name; public float until; public int frame; }
		List<Routine> routines = new List<Routine>();

		public static void print(object message) {
			Debug.Log(message);
		}

		MethodInfo method(string name) {
			return GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		// as in the engine, an exception in a script is logged and the frame goes on
		internal void call(string name, params object[] arguments) {
			MethodInfo m = method(name);
			try {
				m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
			} catch (Exception e) {
				Debug.Log(e);
			}
		}

		public void StartCoroutine(IEnumerator routine) {
			start(routine, null);
		}

		public void StartCoroutine(string methodName) {
			start((IEnumerator)method(methodName).Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName) {
			routines.RemoveAll(r => r.name == methodName);
		}

		public void StopAllCoroutines() {
			routines.Clear();
		}

		void start(IEnumerator steps, string name) {
			Routine routine = new Routine { steps = steps, name = name };
			routines.Add(routine);
			step(routine);
		}

		// runs to the next yield: null waits a frame, WaitForSeconds waits scaled time
		void step(Routine routine) {
			routine.frame = Engine.frameCount;
			bool more = false;
			try {
				more = routine.steps.MoveNext();
			} catch (Exception e) {
				Debug.Log(e);
			}
			if (!more) {
				routines.Remove(routine);
				return;
			}
			// Any value yielded other than WaitForSeconds waits one frame; Unity would wait for a
			// nested coroutine to finish.
			WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
			routine.until = wait == null ? 0f : Engine.time + wait.seconds;
		}

		internal void stepCoroutines() {
			foreach (Routine routine in routines.ToArray()) {
				if (routines.Contains(routine) && routine.frame < Engine.frameCount && Engine.time >= routine.until) step(routine);
			}
		}
	}

	public class Transform : Component {
		public Vector3 position;
	}

	// a box of the given size around its object's position
	public class Collider : Component {
		public Vector3 size = new Vector3(1f, 1f, 1f);
		public bool isTrigger;

		internal bool overlaps(Collider other) {
			Vector3 d = transform.position - other.transform.position;
			Vector3 reach = (size + other.size) * 0.5f;
			return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
		}
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool useGravity;
		public bool isKinematic;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Material {
		public Color color;
	}

	public class AudioSource : Component {
		public bool mute;
	}

	public class GUIText : Component {
		public string text;
	}

	public class Texture {
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
		}
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public static class Physics {
		// the nearest box on the masked layers that the ray enters within distance; a box that holds
		// the ray's start is not hit
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float nearest = distance;
			foreach (Collider c in Engine.active<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0)) {
				Vector3 low = c.transform.position - c.size * 0.5f, high = c.transform.position + c.size * 0.5f;
				float enter = 0f, leave = nearest;
				bool inside = true;
				float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z }, lo = { low.x, low.y, low.z }, hi = { high.x, high.y, high.z };
				for (int i = 0; i < 3; i++) {
					inside &= o[i] > lo[i] && o[i] < hi[i];
					if (dir[i] == 0f) {
						if (o[i] < lo[i] || o[i] > hi[i]) leave = -1f;
						continue;
					}
					float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
					enter = Math.Max(enter, Math.Min(t1, t2));
					leave = Math.Min(leave, Math.Max(t1, t2));
				}
				if (inside || enter > leave) continue;
				nearest = enter;
				hitInfo.transform = c.transform;
			}
			return hitInfo.transform != null;
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3 normalized {
			get {
				float length = (float)Math.Sqrt(x * x + y * y + z * z);
				return length > 0f ? this * (1f / length) : zero;
			}
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

		public override string ToString() {
			return String.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color Lerp(Color a, Color b, float t) {
			return new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
		}
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}

		// a critically damped spring that reaches target in about smoothTime seconds
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) {
			float omega = 2f / Math.Max(0.0001f, smoothTime);
			float x = omega * Time.deltaTime;
			float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * Time.deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			// Unity's version also takes a maximum speed and keeps the result from passing the
			// target, which this one does not check.
			return target + (change + temp) * decay;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1f;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}

		// nothing is rendered
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) {
		}
	}

	public struct Resolution {
		public int width, height;
	}

	public static class Screen {
		public static int width = 1080;
		public static int height = 1920;
		public static Resolution currentResolution = new Resolution { width = 1080, height = 1920 };

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(Vector2 point) {
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyle {
		public int fontSize;
		public TextAnchor alignment;

		public GUIStyle() {
		}

		public GUIStyle(GUIStyle other) {
			fontSize = other.fontSize;
			alignment = other.alignment;
		}
	}

	public static class GUI {
		public static void Label(Rect position, string text, GUIStyle style) {
			Engine.drawn.Add(("label", text, position));
		}

		// true in the frame in which a tap falls in position; the tap is used up
		public static bool Button(Rect position, string text, GUIStyle style) {
			// OnGUI is called once a frame here; Unity calls it once per GUI event, several times
			// a frame, and its Button answers true when a click is released.
			Engine.drawn.Add(("button", text, position));
			if (Engine.tap == null || !position.Contains(Engine.tap.Value)) return false;
			Engine.tap = null;
			return true;
		}
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live only in this dictionary and are gone when the process ends, while Unity
		/// keeps PlayerPrefs on disk.
		/// </summary>
		internal static Dictionary<string, int> prefs = new Dictionary<string, int>();

		public static int GetInt(string key) {
			return prefs.TryGetValue(key, out int value) ? value : 0;
		}

		public static void SetInt(string key, int value) {
			prefs[key] = value;
		}

		public static bool HasKey(string key) {
			return prefs.ContainsKey(key);
		}
	}

	public static class QualitySettings {
		public static int antiAliasing;
	}

	public static class Application {
		// the last address that OpenURL was asked to open; no browser is opened
		public static string openedURL;

		public static void OpenURL(string url) {
			openedURL = url;
			Debug.Log("OpenURL " + url);
		}

		// at the end of the frame every object ends and the loader builds the scene again
		public static void LoadLevel(int index) {
			Engine.levelToLoad = true;
		}
	}
}

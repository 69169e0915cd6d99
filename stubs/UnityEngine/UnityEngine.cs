// A plain stand-in for the Unity engine: only what the game's scripts, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public override string ToString() => $"({x:0.00}, {y:0.00})";
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion {
		public Vector3 eulerAngles;
	}

	public class Object {
		public string name;

		/// <summary>
		/// Unlike Unity, which clones the whole hierarchy, this copies only the object's own
		/// components and their public fields, not child objects; references into the original are
		/// remapped to the copies.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject from = (GameObject)original, to = new GameObject(from.name);
			var map = new Dictionary<Object, Object> { [from] = to, [from.transform] = to.transform };
			foreach (Component c in from.components)
				if (c != from.transform)
					map[c] = to.AddComponent(c.GetType());
			foreach (var pair in map)
				foreach (FieldInfo f in pair.Key.GetType().GetFields()) {
					object v = f.GetValue(pair.Key);
					if (f.FieldType.IsValueType || v is string || v is Object)
						f.SetValue(pair.Value, v is Object o && map.ContainsKey(o) ? map[o] : v);
				}
			to.transform.position = position;
			to.transform.rotation = rotation;
			return to;
		}

		/// <summary>
		/// Removes the object at once and only for GameObjects, whereas Unity destroys at the end
		/// of the frame and also accepts components.
		/// </summary>
		public static void Destroy(Object obj) {
			Engine.objects.Remove(obj as GameObject);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		public List<Component> components = new List<Component>();

		public GameObject(string name = "") {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) { activeSelf = value; }
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public AudioSource audio => gameObject.GetComponent<AudioSource>();
	}

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition;
		/// <summary>
		/// A plain field, so transform.rotation.eulerAngles.z can be assigned in place; Unity's
		/// rotation is a property and that assignment would not compile.
		/// </summary>
		public Quaternion rotation;
		public Vector3 localScale = new Vector3(1, 1, 1);

		/// <summary>
		/// Adds only the parent's position and ignores its rotation and scale, unlike Unity.
		/// </summary>
		public Vector3 position {
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;
		public static void print(object message) => Debug.Log(message);
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public void AddForce(Vector2 force) { velocity += force * Time.deltaTime; }
		public void AddTorque(float torque) { angularVelocity += torque * 57.3f * Time.deltaTime; }
	}

	public class Collider2D : Component {
		public Vector2 size = new Vector2(1, 1);
		public bool isTrigger;
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public AudioClip clip;
		/// <summary>
		/// The bodies are empty, so nothing is played, unlike Unity.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public class Animator : Component {
		Dictionary<string, int> values = new Dictionary<string, int>();
		public void SetInteger(string name, int value) { values[name] = value; }
		public int GetInteger(string name) => values.GetValueOrDefault(name);
	}

	public static class Input {
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static HashSet<string> buttons = new HashSet<string>();
		public static float GetAxis(string name) => axes.GetValueOrDefault(name);
		public static bool GetButton(string name) => buttons.Contains(name);
	}

	public static class Time {
		public static float deltaTime, timeScale = 1;
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static float value => (float)random.NextDouble();
		public static float Range(float min, float max) => min + value * (max - min);
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application {
		public static string loadedLevelName;
		public static bool quit;

		public static void LoadLevel(string name) {
			Engine.objects.Clear();
			Engine.touching.Clear();
			loadedLevelName = name;
			Engine.scenes[name]();
		}

		public static void Quit() { quit = true; }
	}

	/// <summary>
	/// The host's side: the loaded scene, the scene builders and one frame step.
	/// </summary>
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static List<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

		static void Call(Component c, string method, params object[] args) {
			if (c is MonoBehaviour)
				c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
		}

		static void Trigger((Collider2D a, Collider2D b) pair, string method) {
			foreach (Component c in pair.a.gameObject.components.ToList())
				Call(c, method, pair.b);
			foreach (Component c in pair.b.gameObject.components.ToList())
				Call(c, method, pair.a);
		}

		public static void Step(float seconds) {
			float dt = Time.deltaTime = seconds * Time.timeScale;
			List<MonoBehaviour> behaviours = Active<MonoBehaviour>();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in behaviours)
				Call(b, "Update");
			foreach (Rigidbody2D rb in Active<Rigidbody2D>()) {
				rb.transform.position += (Vector3)(rb.velocity * dt);
				rb.transform.rotation.eulerAngles.z += rb.angularVelocity * dt;
			}
			List<Collider2D> colliders = Active<Collider2D>();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					Vector2 d = a.transform.position - b.transform.position;
					// Trigger messages come from overlapping axis-aligned boxes where at least one
					// collider is a trigger, with no Rigidbody2D needed; Unity requires one.
					if ((a.isTrigger || b.isTrigger) && Math.Abs(d.x) * 2 < a.size.x + b.size.x && Math.Abs(d.y) * 2 < a.size.y + b.size.y)
						now.Add((a, b));
				}
			foreach (var pair in now.Except(touching).ToList())
				Trigger(pair, "OnTriggerEnter2D");
			foreach (var pair in touching.Except(now).ToList())
				Trigger(pair, "OnTriggerExit2D");
			touching = now;
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}
}

// Stand-in for the Unity engine, the host that the scripts in src/ run in. It is not the engine: it holds the
// members that src/ calls and a plain frame loop (Engine.Frame) so that the scripts really run. Nothing is
// simulated or drawn: the host feeds collisions, and bodies, renderers, sounds and particles keep their state.
// All turns in src/ are about the up axis, so a rotation is kept as a heading in degrees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(GameObject obj, float at)> destroys = new List<(GameObject, float)>();
		internal static List<Routine> routines = new List<Routine>();

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float resumeAt;
		}

		// One frame: Start before the first Update, Update, coroutines, due Destroys, then a pending scene load.
		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.unscaledTime += deltaTime;
			foreach (MonoBehaviour b in running().Where(b => !b.started)) {
				b.started = true;
				b.call("Start");
			}
			foreach (MonoBehaviour b in running().Where(b => b.enabled)) {
				b.call("Update");
			}
			// A coroutine started in this frame's Start or Update that yields null resumes again
			// before the frame ends, its resumeAt being the current time; Unity waits for the next
			// frame.
			foreach (Routine r in routines.ToArray()) {
				if (r.owner.gameObject.destroyed) {
					routines.Remove(r);
				} else if (Time.time >= r.resumeAt) {
					step(r);
				}
			}
			foreach (var d in destroys.Where(d => d.at <= Time.time).ToArray()) {
				destroys.Remove(d);
				d.obj.destroy();
			}
			if (SceneManager.pending is int scene) {
				SceneManager.pending = null;
				clear();
				SceneManager.sceneBuilder(scene);
			}
		}

		static List<MonoBehaviour> running() {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		internal static void step(Routine r) {
			if (r.body.MoveNext()) {
				r.resumeAt = Time.time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
			} else {
				routines.Remove(r);
			}
		}

		internal static void clear() {
			foreach (GameObject o in objects.ToArray()) {
				o.destroy();
			}
			destroys.Clear();
		}
	}

	public class Object {
		public virtual string name { get; set; }

		// The clone's components are new instances with the original's public fields copied.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			// The clone keeps the source's name, where Unity appends (Clone), and child objects
			// are not copied.
			GameObject clone = new GameObject(source.name) { tag = source.tag };
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (Component c in source.components) {
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
					f.SetValue(copy, f.GetValue(c));
				}
				clone.attach(copy);
			}
			foreach (MonoBehaviour b in clone.components.OfType<MonoBehaviour>()) {
				b.call("Awake");
			}
			return original is GameObject ? (T)(Object)clone : (T)(Object)clone.components[source.components.IndexOf((Component)(Object)original)];
		}

		public static void Destroy(Object obj, float t = 0) {
			// Only GameObjects can be destroyed: a component fails the cast, where Unity removes
			// just that component.
			Engine.destroys.Add(((GameObject)obj, Time.time + t));
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool destroyed;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		internal bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			attach(c);
			(c as MonoBehaviour)?.call("Awake");
			return c;
		}

		internal void attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public T GetComponent<T>() {
			// The Transform is not in components, so GetComponent<Transform>() gives null, unlike
			// Unity.
			return components.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(string type) {
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}

		public T[] GetComponents<T>() {
			return components.OfType<T>().ToArray();
		}

		// Calls the named method, private ones too, on each MonoBehaviour of this object.
		public void SendMessage(string methodName, object value) {
			// A message no method receives is dropped silently; Unity's default logs an error.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
				b.call(methodName, value);
			}
		}

		internal void destroy() {
			if (destroyed) {
				return;
			}
			destroyed = true;
			Engine.objects.Remove(this);
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>()) {
				b.call("OnDestroy");
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(string type) {
			return gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>() {
			return gameObject.GetComponents<T>();
		}

		public void SendMessage(string methodName, object value) {
			gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		// Runs to the first yield at once, then on from the frame loop.
		public void StartCoroutine(IEnumerator routine) {
			Engine.Routine r = new Engine.Routine { owner = this, body = routine };
			Engine.routines.Add(r);
			Engine.step(r);
		}

		internal void call(string method, params object[] args) {
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(this, m.GetParameters().Length == 0 ? null : args);
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation;

		public Transform parent {
			get { return parentTransform; }
			// Unlike Unity, setting null throws, and the old parent keeps this transform among its
			// children.
			set { parentTransform = value; value.children.Add(this); }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			// Only the heading changes and worldUp is ignored; Unity turns about every axis.
			rotation.heading = MathF.Atan2(worldPosition.x - position.x, worldPosition.z - position.z) * 180f / MathF.PI;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			// xAngle and zAngle are ignored.
			rotation.heading += yAngle;
		}

		// Turns the position about the vertical line through point, clockwise seen from above for a positive angle.
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			float r = angle * MathF.PI / 180f, dx = position.x - point.x, dz = position.z - point.z;
			position = new Vector3(point.x + dx * MathF.Cos(r) + dz * MathF.Sin(r), position.y, point.z - dx * MathF.Sin(r) + dz * MathF.Cos(r));
			rotation.heading += angle;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }

		public static float Distance(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z).magnitude;
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			float d = Distance(current, target);
			if (d <= maxDistanceDelta) {
				return target;
			}
			float f = maxDistanceDelta / d;
			return new Vector3(current.x + (target.x - current.x) * f, current.y + (target.y - current.y) * f, current.z + (target.z - current.z) * f);
		}

		public override string ToString() {
			return $"({x:F1}, {y:F1}, {z:F1})";
		}
	}

	public struct Quaternion {
		internal float heading;
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class Material : Object {
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	// No physics runs: the host feeds collisions, so there is nothing to put to sleep.
	public class Rigidbody : Component {
		public bool isKinematic;
		public bool useGravity = true;

		public void Sleep() {
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class Collision {
		public Vector3 relativeVelocity { get; }

		public Collision(Vector3 relativeVelocity) {
			this.relativeVelocity = relativeVelocity;
		}
	}

	public class Renderer : Component {
		public Material material;
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer {
	}

	public class ParticleSystemRenderer : Renderer {
	}

	public class ParticleSystem : Component {
		public float duration = 1f;
		float born = Time.time;

		public bool IsAlive() {
			// Alive for duration seconds from when the component was made, whatever its particles;
			// Unity checks for live particles.
			return Time.time < born + duration;
		}
	}

	public class AudioClip : Object {
		public float length;
	}

	// Plays nothing: it keeps whether it is playing and prints each one-shot clip.
	public class AudioSource : Behaviour {
		public float pitch = 1f;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip) {
			Debug.Log(name + " plays " + clip.name);
		}
	}

	public class TextMesh : Component {
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class TooltipAttribute : Attribute {
		public TooltipAttribute(string tooltip) {
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range(int minInclusive, int maxExclusive) {
			return random.Next(minInclusive, maxExclusive);
		}

		public static float Range(float minInclusive, float maxInclusive) {
			// Unity's float Range can return maxInclusive; NextDouble stays below 1, so this never
			// does.
			return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
		}
	}

	public static class Mathf {
		public const float PI = MathF.PI;

		public static float Sin(float f) {
			return MathF.Sin(f);
		}

		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.WriteLine(message);
		}
	}

	// Kept in a file of the user's application data, one for each program, so values last between launches.
	public static class PlayerPrefs {
		static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PlayerPrefs", AppDomain.CurrentDomain.FriendlyName + ".txt");
		static Dictionary<string, int> prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) {
			return prefs.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			prefs[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class SystemInfo {
		public static string deviceModel { get { return Environment.MachineName; } }
	}

	public static class Application {
		// OnApplicationQuit to every MonoBehaviour, then every object is destroyed.
		public static void Quit() {
			foreach (MonoBehaviour b in Engine.objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray()) {
				b.call("OnApplicationQuit");
			}
			Engine.clear();
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// The host's: builds a scene's objects when it loads.
		public static Action<int> sceneBuilder;
		internal static int? pending;

		// Carried out at the end of the next frame: every object is destroyed, then the scene is built anew.
		public static void LoadScene(int sceneBuildIndex) {
			pending = sceneBuildIndex;
		}
	}
}

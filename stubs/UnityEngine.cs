// Stand-in for the Unity engine (UnityEngine), which is on no machine here: only the members that the
// game's scripts call, and a small player loop (Engine) that the start and the tests step. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		public static void Destroy(GameObject obj, float t) {
			Engine.later.Add((Engine.now + t, null, null, () => Engine.Remove(obj)));
		}
	}

	public class GameObject : Object {
		public readonly Transform transform;
		public readonly List<Component> components = new List<Component>();
		/// <summary>
		/// SetActive only sets this flag, without the OnEnable and OnDisable calls that Unity
		/// makes.
		/// </summary>
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) { activeSelf = value; }

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			// Only OnEnable is called here; Unity also calls Awake on an added script.
			if (c is MonoBehaviour b && activeInHierarchy) Engine.Call(b, "OnEnable");
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
	}

	public class Transform : Component {
		private Transform _parent;
		private readonly List<Transform> children = new List<Transform>();
		public Vector3 position;
		public int childCount => children.Count;

		public Transform parent {
			get => _parent;
			set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
		}

		public Transform GetChild(int index) => children[index];
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field here: switching it calls no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke(string methodName, float time) {
			Engine.later.Add((Engine.now + time, this, methodName, () => Engine.Call(this, methodName)));
		}

		public void CancelInvoke(string methodName) {
			Engine.later.RemoveAll(l => l.owner == this && l.method == methodName);
		}
	}

	/// <summary>The player loop: a frame is Time.deltaTime long.</summary>
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		/// <summary>Lines written where a phone would buzz, sound or show an ad.</summary>
		public static readonly List<string> said = new List<string>();
		internal static readonly List<(float due, MonoBehaviour owner, string method, Action act)> later = new();
		internal static float now;

		public static void Say(string line) { said.Add(line); }

		internal static void Call(MonoBehaviour b, string method) {
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
				?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		static List<MonoBehaviour> Running() =>
			objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

		public static void Frame() {
			now += Time.deltaTime;
			foreach (var b in Running().Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			// FixedUpdate runs exactly once a frame here; Unity runs it on its own fixed step,
			// zero or more times a frame.
			foreach (var b in Running().Where(b => b.started)) Call(b, "FixedUpdate");
			foreach (var b in Running().Where(b => b.started)) Call(b, "Update");
			foreach (var l in later.Where(l => l.due <= now + 0.001f).ToList()) {
				later.Remove(l);
				l.act();
			}
		}

		internal static void Remove(GameObject obj) {
			if (!objects.Remove(obj)) return;
			foreach (var b in obj.components.OfType<MonoBehaviour>()) {
				later.RemoveAll(l => l.owner == b);
				// Only OnDisable is called on removal; Unity also calls OnDestroy.
				Call(b, "OnDisable");
			}
			while (obj.transform.childCount > 0) Remove(obj.transform.GetChild(0).gameObject);
			obj.transform.parent = null;
		}

		/// <summary>Unloads the scene: every object is destroyed; static fields keep their values.</summary>
		public static void Clear() {
			while (objects.Count > 0) Remove(objects[0]);
			later.Clear();
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public float sqrMagnitude => x * x + y * y + z * z;
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Engine.Say("play " + clip.name); }
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class MeshRenderer : Component {
		public string sortingLayerName;
		public int sortingOrder;
	}

	public class Animator : Behaviour { }

	public static class Resources {
		/// <summary>An object of the asked type, named after the file at Resources/path (any extension), else null.</summary>
		public static Object Load(string path, Type systemTypeInstance) {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir) || !Directory.EnumerateFiles(dir, Path.GetFileName(path) + ".*").Any()) return null;
			var o = (Object)Activator.CreateInstance(systemTypeInstance);
			o.name = Path.GetFileName(path);
			return o;
		}
	}

	/// <summary>Settings kept as key=value lines in a file beside the program, so that they outlive the run.</summary>
	public static class PlayerPrefs {
		public static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		static Dictionary<string, int> Read() => File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out int v) ? v : defaultValue;

		public static void SetInt(string key, int value) {
			var all = Read();
			all[key] = value;
			File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Random {
		static readonly System.Random source = new System.Random();
		/// <summary>From min up to max, never max itself.</summary>
		public static int Range(int min, int max) => source.Next(min, max);
	}

	public enum KeyCode { Escape }

	public static class Input {
		/// <summary>Set by the host: the accelerometer's reading and the keys held in this frame.</summary>
		public static Vector3 acceleration;
		public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) => held.Contains(key);
	}

	public static class Handheld {
		public static void Vibrate() { Engine.Say("vibrate"); }
	}

	public enum RuntimePlatform { Android }

	public static class Application {
		/// <summary>
		/// Always Android in this stub, whatever machine runs it; Unity reports the real platform.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static event Action quitting;
		/// <summary>
		/// Only raises quitting here, and the process keeps running; a Unity build closes.
		/// </summary>
		public static void Quit() { quitting?.Invoke(); }
	}

	public static class Time {
		/// <summary>
		/// A fixed 0.02 s in this stub; in Unity it is the real length of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
	}
}

// Stand-in for the Unity engine (not Unity's code): objects, components, messages, the frame loop,
// scene loading and the static services that the game's scripts call. The start in example/ drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool (Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator == (Object a, Object b) {
			if (ReferenceEquals(a, b)) { return true; }
			if (ReferenceEquals(a, null)) { return b.destroyed; }
			if (ReferenceEquals(b, null)) { return a.destroyed; }
			return false;
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static T Instantiate<T> (T original) where T : Object {
			// Only GameObjects can be cloned here: a component throws on the cast, where Unity
			// would clone its object and return the copy's component.
			GameObject copy = Engine.Clone((GameObject)(Object)original, null);
			copy.name = original.name + "(Clone)";
			return (T)(Object)copy;
		}
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			((GameObject)(Object)copy).transform.position = position;
			((GameObject)(Object)copy).transform.rotation = rotation;
			return copy;
		}
		/// <summary>
		/// A component passed here throws on the cast, where Unity would remove just that
		/// component.
		/// </summary>
		public static void Destroy (Object obj) { if (obj) { Engine.doomed.Add((GameObject)obj); } }
		public static void DestroyImmediate (Object obj) { if (obj) { Engine.Remove((GameObject)obj); } }
		public static void DontDestroyOnLoad (Object obj) { ((GameObject)obj).transform.root.gameObject.kept = true; }
		public static Object[] FindObjectsOfType (Type type) {
			return Engine.Active().SelectMany(g => g.components.Cast<Object>().Prepend(g)).Where(type.IsInstanceOfType).ToArray();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { owner = this };
			Engine.objects.Add(this);
		}

		/// <summary>
		/// No OnEnable or OnDisable is sent here, unlike Unity.
		/// </summary>
		public void SetActive (bool value) { activeSelf = value; }

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent (Type type) {
			foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(need.type) == null) { AddComponent(need.type); }
			}
			return Add(type);
		}
		internal Component Add (Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.owner = this;
			components.Add(c);
			return c;
		}
		public Component GetComponent (Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T> () { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T> () { return components.OfType<T>().ToArray(); }

		public void SendMessage (string methodName) { SendMessage(methodName, null); }
		public void SendMessage (string methodName, object value) {
			if (!activeInHierarchy) { return; }
			bool received = false;
			foreach (Component c in components.ToArray()) {
				MethodInfo m = Engine.Method(c.GetType(), methodName);
				if (m != null) {
					received = true;
					m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
				}
			}
			if (received == false) { Debug.LogError("SendMessage " + methodName + " has no receiver!"); }
		}

		/// <summary>
		/// The name is matched whole, whereas Unity also reads a slash as a path to a child.
		/// </summary>
		public static GameObject Find (string name) { return Engine.Active().FirstOrDefault(g => g.name == name); }
		public static GameObject[] FindGameObjectsWithTag (string tag) { return Engine.Active().Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object {
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public T GetComponent<T> () { return owner.GetComponent<T>(); }
		public T[] GetComponents<T> () { return owner.GetComponents<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public Coroutine StartCoroutine (IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.routines.Add(c);
			c.Step();
			return c;
		}
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wake;
		internal void Step () {
			if (routine.MoveNext() == false) { Engine.routines.Remove(this); return; }
			WaitForSeconds w = routine.Current as WaitForSeconds;
			// Any yielded value other than WaitForSeconds resumes the next frame, so a yielded
			// nested coroutine is not waited for as it is in Unity.
			wake = w == null ? 0.0f : Time.time + w.seconds;
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;
		public RequireComponent (Type type) { this.type = type; }
	}

	/// <summary>The engine's own loop and lists, for the start: what Unity does between the scripts' calls.</summary>
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<GameObject> doomed = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static string pendingScene;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>A clean engine: no objects, scenes, prefabs, input or time.</summary>
		public static void Reset () {
			objects.Clear(); scenes.Clear(); doomed.Clear(); routines.Clear(); Resources.prefabs.Clear();
			pendingScene = null; Social.Active = null; Time.time = 0.0f; Input.Clear(); Input.keys.Clear(); Input.mouse = new bool[3];
			// Seeded with 0, so runs repeat exactly, where Unity's seed differs from run to run.
			Random.random = new System.Random(0);
		}

		internal static IEnumerable<GameObject> Active () { return objects.Where(g => g.activeInHierarchy); }

		internal static MethodInfo Method (Type type, string name) {
			MethodInfo m;
			if (!methods.TryGetValue((type, name), out m)) {
				m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			return m;
		}

		/// <summary>Runs an action as Unity runs a script's call: an exception is logged and the frame goes on.</summary>
		public static void Safe (Action action) {
			try { action(); } catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
		}

		static void Call (MonoBehaviour b, string name) {
			MethodInfo m = Method(b.GetType(), name);
			if (m != null) { Safe(() => m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null)); }
		}

		static void StartNew () {
			bool found = true;
			while (found) {
				found = false;
				foreach (GameObject g in objects.ToArray()) {
					foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) {
						if (!b.started && !b.destroyed && b.enabled && g.activeInHierarchy) {
							b.started = true;
							found = true;
							// Only Start and Update are called; Awake is never sent, unlike Unity.
							Call(b, "Start");
						}
					}
				}
			}
		}

		/// <summary>One frame: start new components, Update the active ones, resume coroutines, apply destroys and a scene load, advance time.</summary>
		public static void Frame () {
			StartNew();
			foreach (GameObject g in objects.ToArray()) {
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) {
					if (b.started && !b.destroyed && b.enabled && g.activeInHierarchy) { Call(b, "Update"); }
				}
			}
			foreach (Coroutine c in routines.ToArray()) {
				// Coroutines of deactivated objects keep running here, while Unity stops them.
				if (c.owner.destroyed) { routines.Remove(c); } else if (Time.time >= c.wake) { Safe(c.Step); }
			}
			foreach (GameObject g in doomed.ToArray()) { Remove(g); }
			doomed.Clear();
			if (pendingScene != null) {
				string scene = pendingScene;
				pendingScene = null;
				foreach (GameObject g in objects.ToArray()) {
					if (!g.transform.root.gameObject.kept) { Remove(g); }
				}
				Console.WriteLine("Scene: " + scene);
				scenes[scene]();
			}
			Time.time += Time.deltaTime;
		}

		internal static void Remove (GameObject g) {
			foreach (Transform child in g.transform.children.ToArray()) { Remove(child.gameObject); }
			g.destroyed = true;
			foreach (Component c in g.components) { c.destroyed = true; }
			g.transform.children.Clear();
			if (g.transform.parent != null) { g.transform.parent.children.Remove(g.transform); }
			objects.Remove(g);
			routines.RemoveAll(c => c.owner.owner == g);
		}

		internal static GameObject Clone (GameObject source, Transform parent) {
			GameObject copy = new GameObject(source.name) { tag = source.tag };
			copy.SetActive(source.activeSelf);
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				Component n = copy.Add(c.GetType());
				// Only public fields are copied, and object references inside the tree still point
				// at the original, where Unity copies serialized private fields and remaps those
				// references to the copies.
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) { f.SetValue(n, f.GetValue(c)); }
			}
			foreach (Transform child in source.transform.children) { Clone(child.gameObject, copy.transform); }
			return copy;
		}
	}

	public static class Resources {
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		public static Object Load (string name) { GameObject p; prefabs.TryGetValue(name, out p); return p; }

		/// <summary>For the start: takes a built object out of the scene and keeps it as a prefab under its name.</summary>
		public static void Add (GameObject prefab) {
			prefabs[prefab.name] = prefab;
			Stack<Transform> open = new Stack<Transform>();
			open.Push(prefab.transform);
			while (open.Count > 0) {
				Transform t = open.Pop();
				Engine.objects.Remove(t.gameObject);
				foreach (Transform c in t.children) { open.Push(c); }
			}
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application {
		public static string persistentDataPath;
		public static RuntimePlatform platform;
		public static void OpenURL (string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
		public static void LogError (object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Time {
		public static float time { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 seconds, where Unity measures each frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
	}

	public static class Screen {
		public static int width = 1080;
		public static int height = 1920;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>What the player presses this frame, as the start sets it.</summary>
	public static class Input {
		public static HashSet<string> keys = new HashSet<string>();
		public static HashSet<string> keysDown = new HashSet<string>();
		public static bool[] mouse = new bool[3];
		public static bool[] mouseDown = new bool[3];
		public static bool[] mouseUp = new bool[3];
		public static Vector3 mousePosition;
		public static List<Touch> touches = new List<Touch>();

		/// <summary>Ends a frame's presses: what went down or up, and the touches, last one frame.</summary>
		public static void Clear () {
			keysDown.Clear(); touches.Clear();
			mouseDown = new bool[3]; mouseUp = new bool[3];
		}
		public static bool GetKey (string name) { return keys.Contains(name); }
		public static bool GetKeyDown (string name) { return keysDown.Contains(name); }
		public static bool GetMouseButton (int button) { return mouse[button]; }
		public static bool GetMouseButtonDown (int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp (int button) { return mouseUp[button]; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch (int index) { return touches[index]; }
	}

	public static class Random {
		internal static System.Random random = new System.Random(0);
		public static float Range (float min, float max) { return min + (float)(random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1) * (max - min)); }
		public static int Range (int min, int max) { return random.Next(min, max); }
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene (string name) { Engine.pendingScene = name; }
	}
}

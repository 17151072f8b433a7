// Stand-in for the Unity engine's player loop, the part the host program drives: scenes built by
// registered builders, prefabs kept out of the running scene, the lifecycle messages in Unity's
// order, coroutines, Invoke, delayed Destroy, a simulated clock stepped a frame at a time, and the
// input of one frame. Time, Input, Application, Resources, PlayerPrefs and Debug read from here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 0.02f;

		static readonly List<GameObject> live = new List<GameObject>();
		static List<GameObject> building, prefabBuild;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
		static string pendingScene;
		static GameObject pressed;

		internal static float time, realtime, deltaTime, timeScale = 1f;
		internal static Vector3 mousePosition;
		internal static bool mouseDown, mouseUp;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		/// <summary>Every line Debug printed; also written to the console while Echo is set.</summary>
		public static readonly List<string> Log = new List<string>();
		public static bool Echo;
		public static int FrameCount { get; private set; }
		public static string LoadedScene { get; private set; }
		public static int SceneLoads { get; private set; }

		internal static void Write(string line) {
			Log.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		internal static IEnumerable<GameObject> Live() { return live.ToArray().Where(go => !go.destroyed); }

		/// <summary>Every component of that type in the running scene, inactive ones too (for the host).</summary>
		public static IEnumerable<T> All<T>() { return Live().SelectMany(go => go.components.OfType<T>()); }

		// ---- host side ----

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Builds a prefab: kept out of the scene, never woken, found by Resources.Load.</summary>
		public static GameObject RegisterPrefab(string name, Func<GameObject> build) {
			prefabBuild = new List<GameObject>();
			try {
				GameObject go = build();
				prefabs[name] = go;
				return go;
			} finally {
				prefabBuild = null;
			}
		}

		internal static GameObject Prefab(string name) { GameObject go; prefabs.TryGetValue(name, out go); return go; }

		public static void LoadScene(string name) {
			foreach (GameObject go in Live().Where(g => g.transform.parent == null && !g.keepOnLoad)) DestroyNow(go);
			Physics.Clear();
			building = new List<GameObject>();
			List<GameObject> made = building;
			try {
				scenes[name]();
			} finally {
				building = null;
			}
			LoadedScene = name;
			SceneLoads++;
			foreach (GameObject go in made)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray()) Wake(b);
		}

		internal static void RequestScene(string name) {
			// An unregistered scene throws here, while Unity's Application.LoadLevel only logs an
			// error for a scene missing from the build.
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
			pendingScene = name;
		}

		/// <summary>Ends the session's objects, coroutines and timers (tests start from here).</summary>
		public static void Reset() {
			foreach (GameObject go in Live().Where(g => g.transform.parent == null)) DestroyNow(go);
			coroutines.Clear();
			timers.Clear();
			Physics.Clear();
			pendingScene = null;
			pressed = null;
			timeScale = 1f;
			Log.Clear();
		}

		public static void Press(Vector3 screenPoint) { mousePosition = screenPoint; mouseDown = true; }
		public static void Release(Vector3 screenPoint) { mousePosition = screenPoint; mouseUp = true; }
		public static void Key(KeyCode key) { keys.Add(key); }

		public static void Run(float seconds) {
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
		}

		/// <summary>One frame, in Unity's order.</summary>
		public static void Step() {
			FrameCount++;
			realtime += FrameTime;
			deltaTime = FrameTime * timeScale;
			time += deltaTime;
			StartPending();
			// FixedUpdate and physics run exactly once per frame with the frame's scaled step, for
			// example 0.02 s at timeScale 1 and 0.01 s at 0.5. Unity runs them zero or more times
			// per frame at a fixed 0.02 s step, and fewer times as timeScale drops.
			if (timeScale > 0) {
				Each("FixedUpdate");
				Physics.Step(deltaTime);
			}
			StartPending();
			MouseMessages();
			Each("Update");
			RunCoroutines();
			RunTimers();
			Each("LateUpdate");
			GUI.controls.Clear();
			// OnGUI runs once per frame here, while Unity calls it at least twice per frame, for
			// the layout and repaint events, and again for each input event.
			Each("OnGUI");
			mouseDown = mouseUp = false;
			keys.Clear();
			RunTimers();
			if (pendingScene != null) {
				string scene = pendingScene;
				pendingScene = null;
				LoadScene(scene);
			}
		}

		static void MouseMessages() {
			Camera cam = Camera.main;
			RaycastHit hit;
			if (mouseDown && cam != null && Physics.Raycast(cam.ScreenPointToRay(mousePosition), out hit, 1000f)) {
				pressed = hit.collider.gameObject;
				pressed.SendMessage("OnMouseDown");
			}
			if (mouseUp && pressed != null) {
				pressed.SendMessage("OnMouseUp");
				pressed = null;
			}
		}

		// ---- lifecycle ----

		internal static void Created(GameObject go) {
			if (prefabBuild != null) {
				go.isPrefab = true;
				prefabBuild.Add(go);
			} else {
				live.Add(go);
				if (building != null) building.Add(go);
			}
		}

		static bool Asleep(GameObject go) { return building != null || go.isPrefab || go.destroyed; }

		internal static void Added(Component c) {
			if (c is Behaviour && !Asleep(c.gameObject) && c.gameObject.activeInHierarchy) Wake((Behaviour)c);
		}

		static void Wake(Behaviour b) {
			if (b.awoken || b.destroyed) return;
			b.awoken = true;
			Call(b, "Awake", null);
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
		}

		internal static void Activated(GameObject go) {
			if (Asleep(go) || !go.activeInHierarchy) return;
			foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray()) {
				if (!b.awoken) Wake(b);
				else if (b.enabled) Call(b, "OnEnable", null);
			}
			foreach (Transform child in go.transform.children.ToArray()) Activated(child.gameObject);
		}

		internal static List<Behaviour> Running(GameObject go) {
			List<Behaviour> list = new List<Behaviour>();
			if (!Asleep(go)) CollectRunning(go, list);
			return list;
		}

		static void CollectRunning(GameObject go, List<Behaviour> list) {
			if (!go.activeInHierarchy) return;
			list.AddRange(go.components.OfType<Behaviour>().Where(b => b.awoken && b.enabled));
			foreach (Transform child in go.transform.children) CollectRunning(child.gameObject, list);
		}

		internal static void Deactivated(List<Behaviour> running) {
			foreach (Behaviour b in running)
				if (!b.destroyed && !b.gameObject.activeInHierarchy) Call(b, "OnDisable", null);
		}

		static void StartPending() {
			foreach (GameObject go in Live()) {
				if (!go.activeInHierarchy) continue;
				foreach (Behaviour b in go.components.OfType<MonoBehaviour>().ToArray())
					if (b.awoken && !b.started && b.enabled && !b.destroyed && go.activeInHierarchy) {
						b.started = true;
						Call(b, "Start", null);
					}
			}
		}

		static void Each(string message) {
			foreach (GameObject go in Live()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.started && b.enabled && !b.destroyed && !go.destroyed && go.activeInHierarchy) Call(b, message, null);
				}
			}
		}

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>A message goes to the most derived method of that name, of any visibility.</summary>
		static MethodInfo FindMethod(Type type, string name) {
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (byName.TryGetValue(name, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			return byName[name] = found;
		}

		internal static void Call(Component c, string name, object arg) {
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return;
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				LogException(e.InnerException);
			}
		}

		internal static void LogException(Exception e) {
			Write(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
		}

		// ---- coroutines, Invoke, Destroy ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Advance(Coroutine co) {
			while (co.stack.Count > 0) {
				IEnumerator top = co.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					LogException(e);
					break;
				}
				if (!moved) {
					co.stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator) {
					co.stack.Push((IEnumerator)current);
					continue;
				}
				co.wait = current;
				co.frame = FrameCount;
				WaitForSeconds w = current as WaitForSeconds;
				if (w != null) co.resumeAt = time + w.seconds;
				return;
			}
			co.done = true;
		}

		static void RunCoroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) {
					co.done = true;
					continue;
				}
				Coroutine inner = co.wait as Coroutine;
				bool ready = co.wait is WaitForSeconds ? time >= co.resumeAt
					: inner != null ? inner.done : FrameCount > co.frame;
				if (ready) Advance(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay) {
			timers.Add(new KeyValuePair<float, Action>(time + delay, () => {
				if (!owner.destroyed && owner.gameObject.activeInHierarchy) Call(owner, method, null);
			}));
		}

		internal static void ScheduleDestroy(Object obj, float delay) {
			timers.Add(new KeyValuePair<float, Action>(time + delay, () => DestroyNow(obj)));
		}

		static void RunTimers() {
			List<KeyValuePair<float, Action>> due = timers.Where(t => t.Key <= time).ToList();
			timers.RemoveAll(t => t.Key <= time);
			foreach (KeyValuePair<float, Action> t in due) t.Value();
		}

		/// <summary>
		/// No OnDestroy message is sent for a destroyed object or component, unlike Unity, which
		/// calls OnDestroy on each behaviour that was awoken.
		/// </summary>
		static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null) {
				List<Behaviour> running = Running(go);
				go.active = false;
				Deactivated(running);
				go.transform.SetParentRaw(null);
				MarkDestroyed(go);
			} else if (c != null) {
				Behaviour b = c as Behaviour;
				if (b != null && b.awoken && b.enabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			} else {
				obj.destroyed = true;
			}
		}

		static void MarkDestroyed(GameObject go) {
			go.destroyed = true;
			live.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		// ---- Instantiate ----

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity serializes: public or [SerializeField], not readonly.</summary>
		static FieldInfo[] Fields(Type type) {
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
			return fieldCache[type] = list.ToArray();
		}

		/// <summary>Deep copy of the object's tree, references inside it pointed at the copies.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject root = CopyTree(source, null, map, made);
			foreach (KeyValuePair<object, object> pair in map.ToArray()) {
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				foreach (FieldInfo f in Fields(pair.Key.GetType())) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			}
			root.name = source.name + "(Clone)";
			if (position.HasValue) {
				root.transform.localPosition = position.Value;
				root.transform.localRotation = rotation.Value;
			} else {
				root.transform.localPosition = source.transform.position;
				root.transform.localRotation = source.transform.rotation;
			}
			foreach (GameObject go in made) Created(go);
			if (prefabBuild == null) Activated(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<GameObject> made) {
			GameObject copy = new GameObject(source.name, false);
			copy.tag = source.tag;
			copy.active = source.active;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.SetParentRaw(parent);
			map[source] = copy;
			map[source.transform] = copy.transform;
			made.Add(copy);
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map, made);
			return copy;
		}

		static object Remap(object value, Dictionary<object, object> map) {
			object mapped;
			if (value is Object && map.TryGetValue(value, out mapped)) return mapped;
			Array array = value as Array;
			if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			// Other values, such as a List or an instance of a serializable class, stay shared
			// with the original, while Unity gives the copy its own. A List of components is not
			// pointed at the copies either. A public Dictionary, which Unity does not serialize
			// and so leaves at its initial value, is shared as well.
			return value;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float time { get { return Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		/// <summary>
		/// Read-only and always 0.02 here, while Unity lets a script set fixedDeltaTime.
		/// </summary>
		public static float fixedDeltaTime { get { return Engine.FrameTime; } }
		public static float realtimeSinceStartup { get { return Engine.realtime; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
	}

	public enum KeyCode { None, Escape, Space, Return }

	public static class Input
	{
		public static Vector3 mousePosition { get { return Engine.mousePosition; } }
		/// <summary>
		/// Only the left button (0) is tracked, so other buttons always read false, while Unity
		/// reports the right and middle buttons too.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Write(message + ""); }
		public static void LogError(object message) { Engine.Write("ERROR: " + message); }
		/// <summary>
		/// Draws nothing, while Unity shows the ray in the Scene view for the given duration.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) {}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>Text assets from the Resources folder beside the program (path without extension).</summary>
		public static Object Load(string path) {
			string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string file in new[] { baseName + ".json", baseName + ".txt", baseName })
				if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			return Engine.Prefab(path);
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>Where Save writes; none keeps the prefs in memory only.</summary>
		public static string FilePath;

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int fallback) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : fallback; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static float GetFloat(string key, float fallback) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : fallback; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }

		/// <summary>
		/// Only an explicit call writes the prefs here, while Unity also saves them when the
		/// application quits.
		/// </summary>
		public static void Save() {
			if (FilePath != null)
				File.WriteAllLines(FilePath, values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "i" : "f") + "\t"
					+ Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture)));
		}

		public static void Load() {
			if (FilePath == null || !File.Exists(FilePath)) return;
			foreach (string[] p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
				values[p[0]] = p[1] == "i" ? (object)int.Parse(p[2]) : float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}

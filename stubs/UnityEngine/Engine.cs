// Stand-in for the Unity player loop, which the host drives: scenes registered by name and build index, messages sent
// by name (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy...), coroutines, Invoke,
// Destroy at the end of the frame, Instantiate, and a simulated clock of 1/60 s a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		public const float FrameTime = 1f / 60f;

		internal class Invocation { public MonoBehaviour owner; public string method; public double at; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static bool building;
		static List<Object> toDestroy = new List<Object>();
		static List<KeyValuePair<Object, double>> destroyLater = new List<KeyValuePair<Object, double>>();
		static Dictionary<string, KeyValuePair<int, Action>> scenes = new Dictionary<string, KeyValuePair<int, Action>>();
		static List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static float fixedAccumulator;
		static readonly RenderTexture screen = new RenderTexture(Screen.width, Screen.height, 24);

		/// <summary>Forgets every object, scene and timer, as a fresh start of the program.</summary>
		public static void Reset() {
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); destroyLater.Clear();
			scenes.Clear(); pendingLoads.Clear(); Physics.Reset();
			Time.Reset(); Input.Reset(); Social.Reset();
			Random.seed = 0;
			fixedAccumulator = 0;
			Application.loadedLevel = -1;
		}

		public static void RegisterScene(string name, int buildIndex, Action build) {
			scenes[name] = new KeyValuePair<int, Action>(buildIndex, build);
		}

		internal static string SceneName(int buildIndex) {
			return scenes.Where(s => s.Value.Key == buildIndex).Select(s => s.Key).FirstOrDefault() ?? "#" + buildIndex;
		}

		internal static void RequestLoad(string name, bool additive) { pendingLoads.Add(new KeyValuePair<string, bool>(name, additive)); }

		/// <summary>Loads a scene now: destroys all but DontDestroyOnLoad objects (unless additive), builds it, wakes it.</summary>
		public static void LoadScene(string name, bool additive) {
			if (!scenes.ContainsKey(name)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive) {
				foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.persistent).ToArray()) DestroyNow(go);
				coroutines.RemoveAll(c => !c.owner); invokes.RemoveAll(i => !i.owner);
				Application.loadedLevel = scenes[name].Key;
				Time.timeSinceLevelLoad = 0;
			}
			int first = objects.Count;
			building = true;
			try { scenes[name].Value(); } finally { building = false; }
			foreach (GameObject go in objects.Skip(first).ToArray()) {
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Wake(c);
			}
		}

		/// <summary>Runs one frame of the loop.</summary>
		public static void Frame() {
			float dt = FrameTime * Time.timeScale;
			Time.deltaTime = dt;
			foreach (Behaviour b in Live()) {
				if (!b.started) { b.started = true; Send(b, "Start", null); }
			}
			fixedAccumulator += dt;
			int steps = 0;
			// At most 20 fixed steps run in a frame, and any surplus stays in the accumulator;
			// Unity instead limits the catch-up by Time.maximumDeltaTime.
			while (fixedAccumulator >= Time.fixedDeltaTime && steps++ < 20) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Time.fixedTime += Time.fixedDeltaTime;
				foreach (Behaviour b in Live()) if (b.started) Send(b, "FixedUpdate", null);
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			foreach (Behaviour b in Live()) if (b.started) Send(b, "Update", null);
			foreach (Invocation i in invokes.Where(i => i.at <= Time.now).ToArray()) {
				invokes.Remove(i);
				if (i.owner && i.owner.gameObject.activeInHierarchy) Send(i.owner, i.method, null);
			}
			RunCoroutines(false);
			foreach (Animator a in Live().OfType<Animator>().ToArray()) a.Tick(dt);
			foreach (Behaviour b in Live()) if (b.started) Send(b, "LateUpdate", null);
			foreach (Camera cam in Live().OfType<Camera>().ToArray()) {
				foreach (Behaviour b in cam.GetComponents<Behaviour>().Where(b => b.enabled)) Send(b, "OnRenderImage", new object[] { screen, null });
			}
			RunCoroutines(true);
			Input.EndFrame();
			foreach (var d in destroyLater.Where(d => d.Value <= Time.now).ToArray()) { destroyLater.Remove(d); toDestroy.Add(d.Key); }
			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
			foreach (var load in pendingLoads.ToArray()) { pendingLoads.Remove(load); LoadScene(load.Key, load.Value); }
			Time.frameCount++;
			Time.frameTime += dt;
			Time.timeSinceLevelLoad += dt;
			// The real-time clock advances by exactly one unscaled frame each frame here, whereas
			// Unity reads the actual elapsed wall-clock time.
			Time.realtimeSinceStartup += FrameTime;
		}

		/// <summary>Runs the loop for the given seconds of the clock.</summary>
		public static void Run(float seconds) {
			for (int n = Mathf.RoundToInt(seconds / FrameTime); n > 0; n--) Frame();
		}

		/// <summary>The application gets or loses the focus: OnApplicationFocus goes to every active script.</summary>
		public static void Focus(bool focus) {
			foreach (Behaviour b in Live().ToArray()) Send(b, "OnApplicationFocus", focus);
		}

		static List<Behaviour> Live() {
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					Behaviour b = c as Behaviour;
					if (b != null && b.enabled && !b.destroyed && b.awoken) list.Add(b);
				}
			}
			return list;
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
				if ((co.waitFor is WaitForEndOfFrame) != endOfFrame) continue;
				if (co.waitFor is WaitForSeconds && Time.now < co.resumeAt) continue;
				if (co.waitFor is Coroutine && !((Coroutine)co.waitFor).done) continue;
				if (co.waitFor == null && co.frame == Time.frameCount) continue;
				Step(co);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co) {
			bool more;
			co.frame = Time.frameCount;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { co.done = true; coroutines.Remove(co); return; }
			object y = co.routine.Current;
			if (y is IEnumerator) y = StartCoroutine(co.owner, (IEnumerator)y);
			co.waitFor = y;
			if (y is WaitForSeconds) co.resumeAt = Time.now + ((WaitForSeconds)y).seconds;
		}

		internal static MethodInfo Find(Type type, string name) {
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType) {
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 2).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			}
			methods[key] = m;
			return m;
		}

		/// <summary>Calls the method of that name on a script, with or without the value (an array of two for a method
		/// of two parameters, as OnRenderImage); an exception is logged.</summary>
		internal static bool Send(Component c, string name, object value) {
			if (!(c is MonoBehaviour) || c.destroyed) return false;
			MethodInfo m = Find(c.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && value == null && ps[0].ParameterType.IsValueType) value = Activator.CreateInstance(ps[0].ParameterType);
			try {
				object r = m.Invoke(c, ps.Length == 0 ? null : ps.Length == 1 ? new object[] { value } : (object[])value);
				if (r is IEnumerator && (name == "Start" || name.StartsWith("On"))) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static void Wake(Component c) {
			Behaviour b = c as Behaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Send(b, "Awake", null);
			if (b.enabled && !b.destroyed && b.go.activeInHierarchy) Send(b, "OnEnable", null);
		}

		internal static void ActiveChanged(GameObject go, bool before) {
			bool now = go.activeInHierarchy;
			if (before == now || building) return;
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) {
				if (t.go != go && !t.go.activeSelf) continue;
				foreach (Component c in t.go.components.ToArray()) {
					Behaviour b = c as Behaviour;
					if (b == null) continue;
					if (now) {
						if (!b.awoken) Wake(b);
						else if (b.enabled) Send(b, "OnEnable", null);
					} else {
						if (b.awoken && b.enabled) Send(b, "OnDisable", null);
						coroutines.RemoveAll(co => co.owner == b);
						invokes.RemoveAll(i => i.owner == b);
					}
				}
			}
		}

		internal static void Destroy(Object obj, float t) {
			if (!obj) return;
			if (t > 0) destroyLater.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
			else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj) {
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (go == null) {
				Component c = (Component)obj;
				if (c is Behaviour && ((Behaviour)c).awoken && c.go.activeInHierarchy) {
					if (((Behaviour)c).enabled) Send(c, "OnDisable", null);
					Send(c, "OnDestroy", null);
				}
				c.destroyed = true;
				c.go.components.Remove(c);
				coroutines.RemoveAll(co => co.owner == c);
				return;
			}
			Transform[] all = go.GetComponentsInChildren<Transform>(true);
			foreach (Transform t in all) {
				bool live = t.go.activeInHierarchy;
				foreach (Behaviour b in t.go.components.OfType<Behaviour>().ToArray()) {
					if (!b.awoken) continue;
					if (live && b.enabled) Send(b, "OnDisable", null);
					Send(b, "OnDestroy", null);
				}
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			foreach (Transform t in all) {
				t.go.destroyed = true;
				foreach (Component c in t.go.components) c.destroyed = true;
				objects.Remove(t.go);
			}
			coroutines.RemoveAll(co => co.owner.destroyed);
			invokes.RemoveAll(i => i.owner.destroyed);
		}

		/// <summary>Copies a hierarchy: components made new, public fields copied, references into it pointing at the copies.</summary>
		internal static Object Instantiate(Object original) {
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasBuilding = building;
			building = true;
			GameObject copy = Copy(src, null, map);
			building = wasBuilding;
			foreach (Object o in map.Values) if (o is Component) Remap((Component)o, map);
			if (copy.activeInHierarchy && !building) {
				foreach (Transform t in copy.GetComponentsInChildren<Transform>()) foreach (Component c in t.go.components.ToArray()) Wake(c);
			}
			return original is GameObject ? (Object)copy : map[original];
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
			map[src] = go;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Component c in src.components) {
				Component n = c.CloneTo(go);
				if (!(n is Transform)) go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) Copy(child.gameObject, go.transform, map);
			return go;
		}

		static void Remap(Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					Object v = f.GetValue(c) as Object;
					Object to;
					if ((object)v != null && map.TryGetValue(v, out to)) f.SetValue(c, to);
				}
			}
		}
	}

	public static partial class Time
	{
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } internal set { frameDelta = value; } }
		/// <summary>
		/// Always one sixtieth of a second in this stub, whereas Unity reports the real time the
		/// last frame took.
		/// </summary>
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float time { get { return (float)now; } }
		// The clock is kept in double, as Unity's is, so the tiny steps of a near-zero timeScale still add up.
		internal static double now { get { return inFixedStep ? fixedTime : frameTime; } }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		internal static bool inFixedStep;
		internal static double fixedTime, frameTime;
		internal static float frameDelta;

		internal static void Reset() {
			timeScale = 1f; frameTime = fixedTime = frameDelta = 0; frameCount = 0; timeSinceLevelLoad = realtimeSinceStartup = 0;
		}
	}

	/// <summary>
	/// Only two languages exist in this stub, where Unity's enum names many more.
	/// </summary>
	public enum SystemLanguage { English, Korean }

	public class AsyncOperation : YieldInstruction { }

	public static partial class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get { return Engine.SceneName(loadedLevel); } }
		// The machine's language, as the device's is in Unity: Korean when the UI culture is "ko".
		public static SystemLanguage systemLanguage = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.English;

		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
		public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneName(index), false); }
		/// <summary>
		/// Queues an ordinary load for the end of the frame and returns an empty operation, where
		/// Unity loads in the background and the operation reports progress and completion.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return new AsyncOperation(); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
	}

	public static partial class Screen
	{
		/// <summary>
		/// Fixed, settable numbers here; in Unity these are read-only properties giving the real
		/// window size.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public partial struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The host's taps and touches, given for the next frame.</summary>
	public static partial class Input
	{
		static bool click;
		static List<Touch> frameTouches = new List<Touch>();

		/// <summary>
		/// Only button 0 can be down, and only in the frame after the host called Click; Unity
		/// reports any mouse button the user presses.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && click; }
		public static int touchCount { get { return frameTouches.Count; } }
		public static Touch[] touches { get { return frameTouches.ToArray(); } }

		public static void Click() { click = true; }
		/// <summary>
		/// Each touch lasts a single frame in the Began phase; Unity keeps a touch across frames,
		/// moving it through Moved, Stationary and Ended.
		/// </summary>
		public static void AddTouch(Vector2 position) {
			frameTouches.Add(new Touch { position = position, phase = TouchPhase.Began });
		}

		internal static void EndFrame() { click = false; frameTouches.Clear(); }
		internal static void Reset() { EndFrame(); }
	}

	public static partial class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
		/// <summary>
		/// Both DrawLine overloads do nothing here, where Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		/// <summary>
		/// Does nothing, where Unity pauses the Editor.
		/// </summary>
		public static void Break() { }
	}

	public static partial class LayerMask
	{
		static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };

		// A layer that the project names gets the next free number.
		public static int NameToLayer(string layerName) {
			int n;
			// Unity returns -1 for a name that no layer has; this stub instead assigns one, never
			// below 8.
			if (!layers.TryGetValue(layerName, out n)) layers[layerName] = n = Math.Max(8, layers.Values.Max() + 1);
			return n;
		}
	}

	/// <summary>Keys kept in a file in the working folder, so they survive a restart.</summary>
	public static partial class PlayerPrefs
	{
		public static string path = "PlayerPrefs.prefs";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (System.IO.File.Exists(path)) {
						foreach (string line in System.IO.File.ReadAllLines(path)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key) { string v; return Values.TryGetValue(key, out v) ? v : string.Empty; }
		public static int GetInt(string key) { int v; int.TryParse(GetString(key), out v); return v; }
		public static float GetFloat(string key) {
			float v;
			float.TryParse(GetString(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v);
			return v;
		}
		/// <summary>
		/// Each change is written to the file at once, where Unity keeps changes in memory until
		/// Save or a normal quit.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		/// <summary>Reads the file again, as a new start of the program does.</summary>
		public static void Reload() { values = null; }

		public static void Save() {
			// One line per key, with key and value escaped and split by a tab; Unity keeps the
			// keys in a platform store such as the registry or a property list instead.
			System.IO.File.WriteAllLines(path, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
		}
	}
}

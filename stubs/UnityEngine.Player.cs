// Stand-in for UnityEngine (the Unity engine): the player's frame loop, Time, Input, Debug, PlayerPrefs, Application,
// Resources and Screen. `Player` is not Unity's: it is this stand-in's own API, for the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	// The stand-in's own API (not Unity's): runs frames, registers prefabs/assets, and keeps what the game logged/opened.
	public static class Player
	{
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string LoadedLevel;
		public static List<string> Log = new List<string>();
		public static List<string> OpenedUrls = new List<string>();

		internal class Invocation { public MonoBehaviour owner; public string method; public double time; public float repeat; public bool cancelled; }
		internal static double clock, realClock;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		const double Eps = 1e-4;

		public static void Frame(float deltaTime = 1f / 30f)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.smoothDeltaTime = Time.deltaTime;
			clock += Time.deltaTime;
			realClock += deltaTime;
			Time.time = (float)clock;
			Time.realtimeSinceStartup = (float)realClock;

			ForEachBehaviour(mb => !mb.started, mb => { mb.started = true; Call(mb, "Start"); });
			ForEachBehaviour(mb => mb.started, mb => Call(mb, "Update"));
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.cancelled || i.time > clock + Eps) continue;
				if (!i.owner) { invokes.Remove(i); continue; }
				if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
				if (!Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.frame == Time.frameCount) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if (co.until > clock + Eps || co.waitFor != null && !co.waitFor.done) continue;
				co.until = 0;
				co.waitFor = null;
				Step(co);
			}
			ForEachBehaviour(mb => mb.started, mb => Call(mb, "LateUpdate"));
			while (true)
			{
				int k = destroys.FindIndex(d => d.Value <= clock + Eps);
				if (k < 0) break;
				Object o = destroys[k].Key;
				destroys.RemoveAt(k);
				DestroyNow(o);
			}
			Input.EndFrame();
		}

		public static void Frames(int n, float deltaTime = 1f / 30f) { for (int i = 0; i < n; i++) Frame(deltaTime); }

		public static void Seconds(float s)
		{
			double end = clock + s, realEnd = realClock + s;
			while (clock + Eps < end && (Time.timeScale > 0 || realClock + Eps < realEnd)) Frame();
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.Concat(resources.Values.OfType<GameObject>()).ToArray()) Forget(g);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); resources.Clear();
			Log.Clear(); OpenedUrls.Clear();
			AndroidJavaObject.answers.Clear(); AndroidJavaObject.calls.Clear();
			LoadedLevel = null;
			clock = realClock = 0;
			Time.time = Time.deltaTime = Time.smoothDeltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.Reset();
			PlayerPrefs.Unload();
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Screen.width = 1280;
			Screen.height = 720;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			Event.current = null;
			Debug.isDebugBuild = false;
			Application.platform = RuntimePlatform.Android;
			Application.internetReachability = NetworkReachability.NotReachable;
		}
		static void Forget(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.transform.children) Forget(t.gameObject);
		}

		public static void Register(string path, Object asset)
		{
			resources[path] = asset;
			if (asset is GameObject g) MarkPrefab(g);
		}
		static void MarkPrefab(GameObject g)
		{
			g.prefab = true;
			objects.Remove(g);
			foreach (Transform t in g.transform.children) MarkPrefab(t.gameObject);
		}

		static void ForEachBehaviour(Func<MonoBehaviour, bool> when, Action<MonoBehaviour> f)
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && when(mb)) f(mb);
			}
		}

		internal static void Awaken(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.awoken) return;
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (nowActive) { if (!mb.awoken) Awaken(mb); else if (mb.enabled) Call(mb, "OnEnable"); }
				else
				{
					StopCoroutines(mb, co => true);
					if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
				}
			}
			foreach (Transform t in g.transform.children.ToArray()) if (t.gameObject.activeSelf) ActiveChanged(t.gameObject, nowActive);
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject g)
			{
				bool wasActive = g.activeInHierarchy;
				Transform p = g.transform.parent;
				if (p != null) p.children.RemoveAll(t => ReferenceEquals(t, g.transform));
				Kill(g, wasActive);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
				c.destroyed = true;
			}
			else o.destroyed = true;
		}
		static void Kill(GameObject g, bool wasActive)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (wasActive && mb.enabled) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
			foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject, wasActive && t.gameObject.activeSelf);
			objects.RemoveAll(x => ReferenceEquals(x, g));
			foreach (Component c in g.components) c.destroyed = true;
			g.destroyed = true;
		}

		internal static Object[] FindAll(Type type, bool inactiveToo)
		{
			var l = new List<Object>();
			foreach (GameObject g in objects)
			{
				if (!inactiveToo && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) l.Add(c);
			}
			// as in Unity, the array is of the type asked for, so `(GameObject[])FindObjectsOfType(typeof(GameObject))` holds
			if (!typeof(Object).IsAssignableFrom(type)) return l.ToArray();
			var a = (Object[])Array.CreateInstance(type, l.Count);
			l.CopyTo(a);
			return a;
		}

		// messages: a method by name on the component's own classes (any visibility), with 0 or 1 argument
		static Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] r;
			if (methodCache.TryGetValue((type, name), out r)) return r;
			var l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
			return methodCache[(type, name)] = l.ToArray();
		}

		internal static bool Send(Component c, string name, object arg, bool hasArg, bool startCoroutine, out object result)
		{
			result = null;
			MethodInfo[] ms = Methods(c.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo m = null;
			if (hasArg) m = Array.Find(ms, x => x.GetParameters().Length == 1 && (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
			if (m == null) m = Array.Find(ms, x => x.GetParameters().Length == 0) ?? ms[0];
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { hasArg ? arg : ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
			try { result = m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			catch (Exception e) { Debug.LogError(e); }
			if (startCoroutine && result is IEnumerator en && c is MonoBehaviour mb) StartCoroutine(mb, en, name);
			return true;
		}

		internal static bool Call(MonoBehaviour mb, string name) { object r; return Send(mb, name, null, false, true, out r); }

		internal static bool Message(GameObject g, string name, object arg, bool hasArg)
		{
			if (!g.activeInHierarchy) return false;
			bool any = false;
			object r;
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour && Send(c, name, arg, hasArg, true, out r)) any = true;
			return any;
		}

		// coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			if (routine == null) return null;
			var co = new Coroutine { owner = owner, root = routine, method = method };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.frame = Time.frameCount;
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.done = true; break; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e); co.done = true; break; }
				if (co.done) break;
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator sub) { co.stack.Push(sub); continue; }
				if (y is WaitForSeconds w) co.until = clock + w.seconds;
				else if (y is Coroutine c) co.waitFor = c;
				break;
			}
			if (!co.done) return;
			coroutines.Remove(co);
			foreach (Coroutine w in coroutines.ToArray()) if (w.waitFor == co && !w.done && w.owner && w.owner.gameObject.activeInHierarchy) { w.waitFor = null; Step(w); }
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (ReferenceEquals(co.owner, owner) && which(co)) { co.done = true; coroutines.Remove(co); }
		}

		// Instantiate: a deep copy of the object tree; component fields copied, references inside the tree remapped
		internal static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
		{
			var made = new List<GameObject>();
			GameObject copy = CloneTree(src, null, map, made);
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
			copy.name = src.name + "(Clone)";
			foreach (GameObject g in made)
				if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) Awaken(c);
			return copy;
		}
		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
			g.activeFlag = s.activeFlag;
			made.Add(g);
			map[s] = g;
			map[s.transform] = g.transform;
			Transform t = g.transform, st = s.transform;
			t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (Component c in s.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				map[c] = n;
				if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
			}
			foreach (Transform ch in st.children) CloneTree(ch.gameObject, t, map, made);
			return g;
		}
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engine && (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) || !Serialized(f.FieldType))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}
		// the field types Unity serializes (and so copies) in a script
		static bool Serialized(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(Object).Assembly) return t.IsValueType;
			return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o;
			if (v is Object uo) return map.TryGetValue(uo, out o) ? o : uo;
			if (v is Array a)
			{
				var b = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType) for (int i = 0; i < b.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) n.Add(Remap(x, map));
				return n;
			}
			return v;
		}

		internal static void Write(string line)
		{
			Log.Add(line);
		}
	}

	public static class Time
	{
		public static float time, deltaTime, smoothDeltaTime, realtimeSinceStartup, unscaledDeltaTime;
		public static float timeScale = 1f;
		public static int frameCount;
	}

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input
	{
		static Touch[] current = new Touch[0];
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
		static bool[] mDown = new bool[3], mUp = new bool[3], mHeld = new bool[3];
		public static Vector3 mousePosition;
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Touch GetTouch(int index) { return current[index]; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return mDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mUp[button]; }
		public static bool GetMouseButton(int button) { return mHeld[button] || mDown[button]; }

		// the stand-in's setters (not Unity's): touches, key and button presses for the next frame
		public static void SetTouches(params Touch[] touches) { current = touches ?? new Touch[0]; }
		public static void PressKey(KeyCode key) { down.Add(key); up.Add(key); }
		public static void SetKey(KeyCode key, bool isDown) { if (isDown) { down.Add(key); held.Add(key); } else { up.Add(key); held.Remove(key); } }
		public static void SetMouseButton(int button, bool isDown) { if (isDown) { mDown[button] = true; mHeld[button] = true; } else { mUp[button] = true; mHeld[button] = false; } }
		internal static void EndFrame()
		{
			current = new Touch[0];
			down.Clear(); up.Clear();
			mDown = new bool[3]; mUp = new bool[3];
		}
		internal static void Reset() { EndFrame(); held.Clear(); mHeld = new bool[3]; mousePosition = Vector3.zero; }
	}

	public static class Debug
	{
		public static bool isDebugBuild;
		static string Text(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { Player.Write(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Player.Write(Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Player.Write("ERROR: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static bool loaded;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, object> P { get { if (!loaded) Load(); return prefs; } }
		internal static void Unload() { prefs.Clear(); loaded = false; }
		static void Load()
		{
			loaded = true;
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i") prefs[k] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f") prefs[k] = float.Parse(v, CultureInfo.InvariantCulture);
				else prefs[k] = v;
			}
		}
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in P)
			{
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return P.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return P.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return P.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { P[key] = value; }
		public static void SetFloat(string key, float value) { P[key] = value; }
		public static void SetString(string key, string value) { P[key] = value ?? ""; }
		public static bool HasKey(string key) { return P.ContainsKey(key); }
		public static void DeleteKey(string key) { P.Remove(key); }
		public static void DeleteAll() { P.Clear(); }
	}

	public static class Application
	{
		static string persistent;
		public static string persistentDataPath
		{
			get
			{
				if (persistent == null) persistent = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				Directory.CreateDirectory(persistent);
				return persistent;
			}
			set { persistent = value; PlayerPrefs.Unload(); }
		}
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
		public static bool isEditor = false;
		public static int loadedLevel;
		public static string loadedLevelName = "";
		public static void LoadLevel(int index) { loadedLevel = index; loadedLevelName = index.ToString(); Player.LoadedLevel = loadedLevelName; }
		public static void LoadLevel(string name) { loadedLevelName = name; Player.LoadedLevel = name; }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { Player.LoadedLevel = name; return new AsyncOperation(); }
		public static void OpenURL(string url) { Player.OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public class TextAsset : Object
	{
		public string text;
		public byte[] bytes;
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; bytes = Encoding.UTF8.GetBytes(text); }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".bytes", ".xml", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			Object o;
			if (Player.resources.TryGetValue(path, out o) && type.IsInstanceOfType(o)) return o;
			if (!type.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(Player.ResourcesFolder)) return null;
			foreach (string f in Directory.EnumerateFiles(Player.ResourcesFolder, "*", SearchOption.AllDirectories))
			{
				if (Array.IndexOf(textExtensions, Path.GetExtension(f).ToLowerInvariant()) < 0) continue;
				string rel = Path.ChangeExtension(Path.GetRelativePath(Player.ResourcesFolder, f), null).Replace('\\', '/');
				if (!string.Equals(rel, path.Trim('/'), StringComparison.OrdinalIgnoreCase)) continue;
				byte[] b = File.ReadAllBytes(f);
				return new TextAsset { text = new StreamReader(new MemoryStream(b), Encoding.UTF8, true).ReadToEnd(), bytes = b, name = Path.GetFileNameWithoutExtension(f) };
			}
			return null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}
}

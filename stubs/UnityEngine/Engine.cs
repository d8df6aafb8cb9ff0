// The engine host loop (no Unity counterpart): frames, life cycle, coroutines, Invoke, messages, Instantiate/Destroy, level loading, placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<string> SceneLoader;
		public static float FrameStep = 1f / 30f;
		public static Dictionary<string, int> ArrayCounts = new Dictionary<string, int>();
		// Names that GameObject.Find answers with null when the scene lacks them, instead of a blank object.
		public static HashSet<string> AbsentNames = new HashSet<string>();
		public static List<Exception> Exceptions = new List<Exception>();

		static List<GameObject> all = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Coroutine> routines = new List<Coroutine>();
		static List<InvokeItem> invokes = new List<InvokeItem>();
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingLevel;
		static AsyncOperation pendingOp;
		static bool inFrame;
		static bool hostScene;
		static bool loading;
		static float fixedAccum;
		static Dictionary<string, int> levels = new Dictionary<string, int>();
		static string resourcesRoot;

		class InvokeItem
		{
			public MonoBehaviour owner;
			public string name;
			public float at;
			public float rate;
			public bool cancelled;
		}

		public static IEnumerable<GameObject> Objects
		{
			get { return all.FindAll(g => !g.destroyed); }
		}

		public static string ResourcesRoot
		{
			get
			{
				if (resourcesRoot == null)
				{
					resourcesRoot = Environment.GetEnvironmentVariable("GAME_RESOURCES");
					if (string.IsNullOrEmpty(resourcesRoot))
					{
						resourcesRoot = SearchResources(Directory.GetCurrentDirectory()) ?? SearchResources(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Resources");
					}
				}
				return resourcesRoot;
			}
			set { resourcesRoot = value; }
		}

		static string SearchResources(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string r = Path.Combine(d.FullName, "Resources");
				if (Directory.Exists(r) && Directory.Exists(Path.Combine(d.FullName, "src")))
				{
					return r;
				}
			}
			return null;
		}

		// ---- frames ----

		public static void Frame()
		{
			// A Frame called from inside a running frame returns at once. Every frame advances
			// game time by FrameStep (1/30 s unless changed), not by real elapsed time as in
			// Unity.
			if (inFrame)
			{
				return;
			}
			WWW.WaitPending();
			inFrame = true;
			try
			{
				// What a touch between frames destroyed goes at the end of that touch's frame, before the next one runs.
				foreach (KeyValuePair<Object, float> d in doomed.ToArray())
				{
					if (d.Value <= Time.time)
					{
						doomed.Remove(d);
						DestroyNow(d.Key);
					}
				}
				Time.Advance(FrameStep);
				fixedAccum += Time.deltaTime;
				// FixedUpdate runs once for each whole fixedDeltaTime held in the accumulator, and
				// a fixedDeltaTime of zero or less skips the loop. It reaches only behaviours
				// already started, so a new behaviour gets no FixedUpdate in the frame of its
				// Start, whereas Unity calls Start before the first FixedUpdate.
				while (fixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
				{
					fixedAccum -= Time.fixedDeltaTime;
					foreach (MonoBehaviour b in behaviours.ToArray())
					{
						if (b.started && Runs(b))
						{
							Message(b, "FixedUpdate");
						}
					}
				}
				foreach (MonoBehaviour b in behaviours.ToArray())
				{
					if (!b.started && b.awoken && Runs(b))
					{
						b.started = true;
						Message(b, "Start");
					}
				}
				foreach (MonoBehaviour b in behaviours.ToArray())
				{
					if (b.started && Runs(b))
					{
						Message(b, "Update");
					}
				}
				RunRoutines(false);
				RunInvokes();
				foreach (MonoBehaviour b in behaviours.ToArray())
				{
					if (b.started && Runs(b))
					{
						Message(b, "LateUpdate");
					}
				}
				RunRoutines(true);
				foreach (KeyValuePair<Object, float> d in doomed.ToArray())
				{
					if (d.Value <= Time.time)
					{
						doomed.Remove(d);
						DestroyNow(d.Key);
					}
				}
				behaviours.RemoveAll(b => b.destroyed);
				all.RemoveAll(g => g.destroyed);
			}
			finally
			{
				inFrame = false;
			}
			LoadPending();
		}

		/// A key pressed for one frame (the device's Back button is Escape, its menu button Menu).
		public static void PressKey(KeyCode key)
		{
			Input.keysDown.Add(key);
			try
			{
				Frame();
			}
			finally
			{
				Input.keysDown.Clear();
			}
		}

		/// A touch of the screen at that point for one frame: Input.touches and GetMouseButtonDown(0) report it.
		public static void Touch(Vector3 at)
		{
			Input.touches = new[] { new Touch { position = at, tapCount = 1 } };
			Input.touched = true;
			try
			{
				Frame();
			}
			finally
			{
				Input.touches = new Touch[0];
				Input.touched = false;
			}
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		public static bool RunUntil(Func<bool> cond, float maxSeconds)
		{
			float end = Time.realtimeSinceStartup + maxSeconds;
			while (!cond())
			{
				if (Time.realtimeSinceStartup >= end)
				{
					return false;
				}
				Frame();
			}
			return true;
		}

		public static void Reset()
		{
			foreach (GameObject g in all.ToArray())
			{
				if (!g.destroyed && g.transform.parent == null)
				{
					DestroyNow(g);
				}
			}
			all.Clear();
			behaviours.Clear();
			routines.Clear();
			invokes.Clear();
			doomed.Clear();
			pendingLevel = null;
			pendingOp = null;
			hostScene = false;
			inFrame = false;
			loading = false;
			fixedAccum = 0f;
			Exceptions.Clear();
			PlayerPrefs.ClearCache();
			Resources.ClearCache();
			Time.Reset();
			Application.levelName = "";
		}

		static bool Runs(Behaviour b)
		{
			return !b.destroyed && b.enabledFlag && b.go != null && b.go.activeInHierarchy;
		}

		internal static void Register(GameObject g)
		{
			all.Add(g);
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject g in all.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(g))
				{
					list.Add(g);
				}
				foreach (Component c in g.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
					{
						list.Add(c);
					}
				}
			}
			return list;
		}

		// ---- life cycle ----

		internal static bool CanAdd(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && type != typeof(Transform);
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (type == typeof(Transform))
			{
				return g.transform;
			}
			if (!CanAdd(type))
			{
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (t != null && CanAdd(t) && g.GetComponents(t).Length == 0)
					{
						AddComponent(g, t);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				behaviours.Add(mb);
				if (g.activeInHierarchy)
				{
					Wake(mb);
				}
			}
			return c;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy)
			{
				Message(mb, "OnEnable");
			}
		}

		internal static void ChangeActive(GameObject g, Action change)
		{
			List<KeyValuePair<GameObject, bool>> before = new List<KeyValuePair<GameObject, bool>>();
			Walk(g.transform, before);
			change();
			foreach (KeyValuePair<GameObject, bool> p in before)
			{
				GameObject o = p.Key;
				bool now = o.activeInHierarchy;
				if (now == p.Value || o.destroyed)
				{
					continue;
				}
				foreach (Component c in o.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed)
					{
						continue;
					}
					if (now)
					{
						Wake(mb);
					}
					else
					{
						if (mb.awoken && mb.enabledFlag)
						{
							Message(mb, "OnDisable");
						}
						StopCoroutines(mb, null, null);
					}
				}
			}
		}

		static void Walk(Transform t, List<KeyValuePair<GameObject, bool>> list)
		{
			list.Add(new KeyValuePair<GameObject, bool>(t.gameObject, t.gameObject.activeInHierarchy));
			foreach (Transform c in t.children)
			{
				Walk(c, list);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || b.go == null || !b.go.activeInHierarchy || !mb.awoken)
			{
				return;
			}
			Message(mb, b.enabledFlag ? "OnEnable" : "OnDisable");
		}

		// ---- destroy ----

		internal static void DestroyLater(Object obj, float t)
		{
			if (ReferenceEquals(obj, null))
			{
				return;
			}
			doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
			{
				return;
			}
			GameObject g = obj as GameObject;
			Component comp = obj as Component;
			if (g != null)
			{
				bool wasActive = g.activeInHierarchy;
				Kill(g, wasActive);
				Transform p = g.transform.parentT;
				if (p != null)
				{
					p.children.Remove(g.transform);
				}
			}
			else if (comp is Transform)
			{
				// Destroying a Transform is silently ignored here; Unity refuses it with an error.
				return;
			}
			else if (comp != null)
			{
				KillComponent(comp, comp.go != null && comp.go.activeInHierarchy);
				if (comp.go != null)
				{
					comp.go.components.Remove(comp);
				}
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void Kill(GameObject g, bool active)
		{
			foreach (Component c in g.components.ToArray())
			{
				KillComponent(c, active && g.activeFlag);
			}
			foreach (Transform c in g.transform.children.ToArray())
			{
				Kill(c.gameObject, active && g.activeFlag);
			}
			g.destroyed = true;
		}

		static void KillComponent(Component c, bool active)
		{
			if (c.destroyed)
			{
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (active && mb.enabledFlag)
				{
					Message(mb, "OnDisable");
				}
				Message(mb, "OnDestroy");
				StopCoroutines(mb, null, null);
				CancelInvoke(mb, null);
			}
			c.destroyed = true;
		}

		// ---- level loading ----

		internal static void LoadLevel(string name, AsyncOperation op)
		{
			pendingLevel = name;
			pendingOp = op;
			if (!inFrame && !loading)
			{
				LoadPending();
			}
		}

		static void LoadPending()
		{
			while (pendingLevel != null)
			{
				string level = pendingLevel;
				AsyncOperation op = pendingOp;
				pendingLevel = null;
				pendingOp = null;
				loading = true;
				try
				{
					DoLoad(level, op);
				}
				finally
				{
					loading = false;
				}
			}
		}

		internal static int LevelIndex(string name)
		{
			int i;
			if (!levels.TryGetValue(name, out i))
			{
				// Levels are numbered in the order their names are first asked for here (the first
				// 0, the next 1), not by build settings as in Unity. OnLevelWasLoaded and
				// Application.loadedLevel both get this number.
				i = levels.Count;
				levels[name] = i;
			}
			return i;
		}

		internal static bool IsLoading
		{
			get { return pendingLevel != null; }
		}

		static void DoLoad(string name, AsyncOperation op)
		{
			foreach (GameObject g in all.ToArray())
			{
				if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad)
				{
					DestroyNow(g);
				}
			}
			all.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			doomed.RemoveAll(d => d.Key.destroyed);
			hostScene = false;
			Application.levelName = name;
			if (SceneLoader != null)
			{
				try
				{
					SceneLoader(name);
				}
				catch (Exception e)
				{
					Report(e);
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.awoken && Runs(b))
				{
					MethodInfo m = FindMethod(b.GetType(), "OnLevelWasLoaded", true);
					if (m != null)
					{
						Call(b, m, LevelIndex(name));
					}
				}
			}
			if (op != null)
			{
				// The operation is marked finished only after the whole load has run in one call,
				// with none of the progress over frames that Unity's asynchronous load has.
				op.finished = true;
			}
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			string key = type.FullName + ":" + name + ":" + hasArg;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
			{
				return found;
			}
			MethodInfo zero = null;
			MethodInfo one = null;
			for (Type k = type; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
			{
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
					{
						continue;
					}
					int n = m.GetParameters().Length;
					if (n == 0 && zero == null)
					{
						zero = m;
					}
					else if (n == 1 && one == null && !m.GetParameters()[0].ParameterType.IsByRef)
					{
						one = m;
					}
				}
			}
			found = hasArg ? (one ?? zero) : (zero ?? one);
			methods[key] = found;
			return found;
		}

		static void Message(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m == null || m.GetParameters().Length != 0)
			{
				return;
			}
			IEnumerator e = Call(mb, m, null) as IEnumerator;
			if (e != null)
			{
				StartCoroutine(mb, e, null);
			}
		}

		internal static object CallByName(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, hasArg);
			if (m == null)
			{
				return null;
			}
			return Call(mb, m, arg);
		}

		static object Call(object target, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { ConvertArg(arg, ps[0].ParameterType) };
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
				return null;
			}
		}

		static object ConvertArg(object arg, Type t)
		{
			if (arg == null || !(t.IsInstanceOfType(arg)))
			{
				if (arg != null)
				{
					try
					{
						return t.IsEnum ? Enum.ToObject(t, arg) : Convert.ChangeType(arg, t);
					}
					catch (Exception)
					{
					}
				}
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
			return arg;
		}

		// The engine's report of an exception prints whatever GAME_LOG says; only the game's Debug lines go quiet.
		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		static void SendTo(GameObject g, string name, object arg, bool hasArg)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
				{
					continue;
				}
				IEnumerator e = CallByName(mb, name, arg, hasArg) as IEnumerator;
				if (e != null)
				{
					StartCoroutine(mb, e, null);
				}
			}
		}

		internal static void Send(GameObject g, string name, object arg, bool hasArg)
		{
			if (g.activeInHierarchy)
			{
				SendTo(g, name, arg, hasArg);
			}
		}

		internal static void Broadcast(Transform t, string name, object arg, bool hasArg)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			SendTo(t.gameObject, name, arg, hasArg);
			foreach (Transform c in t.children.ToArray())
			{
				Broadcast(c, name, arg, hasArg);
			}
		}

		internal static void Upwards(Transform t, string name, object arg, bool hasArg)
		{
			for (; t != null; t = t.parent)
			{
				Send(t.gameObject, name, arg, hasArg);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string name)
		{
			Coroutine c = new Coroutine();
			c.owner = mb;
			c.methodName = name;
			c.root = e;
			// Unity refuses to start a coroutine on an inactive object and logs an error; here a
			// finished Coroutine comes back with no log.
			if (e == null || mb.go == null || !mb.go.activeInHierarchy)
			{
				c.done = true;
				return c;
			}
			c.stack.Push(e);
			routines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					c.done = true;
					return;
				}
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						c.done = true;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.waitFor = y;
				if (y is WaitForSeconds)
				{
					c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				}
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object y = c.waitFor;
			if (y is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame || c.lastFrame == Time.frameCount)
			{
				return false;
			}
			if (y is WaitForSeconds)
			{
				return Time.time >= c.resumeAt;
			}
			if (y is WWW)
			{
				return ((WWW)y).isDone;
			}
			if (y is AsyncOperation)
			{
				return ((AsyncOperation)y).isDone;
			}
			if (y is Coroutine)
			{
				return ((Coroutine)y).done;
			}
			return true;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done)
				{
					continue;
				}
				if (!c.owner.IsAlive())
				{
					c.done = true;
					continue;
				}
				if (c.owner.go.activeInHierarchy && Ready(c, endOfFrame))
				{
					Step(c);
				}
			}
			routines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour mb, string name, IEnumerator routine)
		{
			foreach (Coroutine c in routines)
			{
				if (c.owner != (object)mb)
				{
					continue;
				}
				if ((name == null && routine == null) || (name != null && c.methodName == name) || (routine != null && c.root == routine))
				{
					c.done = true;
				}
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			InvokeItem i = new InvokeItem();
			i.owner = mb;
			i.name = name;
			i.at = Time.time + time;
			i.rate = rate;
			invokes.Add(i);
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			foreach (InvokeItem i in invokes)
			{
				if (i.owner == (object)mb && (name == null || i.name == name))
				{
					i.cancelled = true;
				}
			}
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			foreach (InvokeItem i in invokes)
			{
				if (!i.cancelled && i.owner == (object)mb && (name == null || i.name == name))
				{
					return true;
				}
			}
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeItem i in invokes.ToArray())
			{
				if (i.cancelled || i.at > Time.time)
				{
					continue;
				}
				if (!i.owner.IsAlive())
				{
					i.cancelled = true;
					continue;
				}
				if (i.rate < 0f)
				{
					i.cancelled = true;
				}
				else
				{
					i.at += Math.Max(i.rate, 1e-4f);
				}
				// When the owner lacks a method of that name, CallByName returns null and the
				// Invoke does nothing, without the error Unity logs.
				IEnumerator e = CallByName(i.owner, i.name, null, false) as IEnumerator;
				if (e != null)
				{
					StartCoroutine(i.owner, e, null);
				}
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---- finding and placeholders ----

		internal static void Collect(Transform t, Type type, bool includeInactive, List<Component> list, bool firstOnly)
		{
			if (includeInactive || t.gameObject.activeInHierarchy)
			{
				foreach (Component c in t.gameObject.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
					{
						list.Add(c);
						if (firstOnly)
						{
							return;
						}
					}
				}
			}
			foreach (Transform c in t.children)
			{
				Collect(c, type, includeInactive, list, firstOnly);
				if (firstOnly && list.Count > 0)
				{
					return;
				}
			}
		}

		internal static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject g in all.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy || g.name != parts[parts.Length - 1])
				{
					continue;
				}
				Transform t = g.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parent;
					ok = t != null && t.name == parts[i];
				}
				if (ok && (!rooted || t.parent == null))
				{
					return g;
				}
			}
			// An inactive object of that name is in the scene, or the scene has none of that name: Unity's Find does not see it.
			if (!hostScene || AbsentNames.Contains(parts[parts.Length - 1]) || all.Exists(g => !g.destroyed && g.name == parts[parts.Length - 1]))
			{
				return null;
			}
			// In a scene built by AddSceneObject, a name found nowhere gets a new placeholder
			// object, and the path's later parts are looked up under it. Unity's Find would return
			// null here.
			Transform p = null;
			foreach (string part in parts)
			{
				p = p == null ? MakePlaceholder(part, null).transform : p.Find(part);
			}
			return p.gameObject;
		}

		internal static GameObject MakePlaceholder(string name, Transform parent)
		{
			GameObject g = new GameObject(name);
			g.isPlaceholder = true;
			if (parent != null)
			{
				g.transform.SetParent(parent, false);
			}
			return g;
		}

		public static GameObject AddSceneObject(string name, params Type[] components)
		{
			return AddSceneObject(name, true, components);
		}

		// active false: the object starts inactive, as one unticked in the editor.
		public static GameObject AddSceneObject(string name, bool active, params Type[] components)
		{
			hostScene = true;
			GameObject g = new GameObject(name);
			g.activeFlag = false;
			foreach (Type t in components)
			{
				g.AddComponent(t);
			}
			foreach (Component c in g.components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					FillFields(c, g.transform);
				}
			}
			g.SetActive(active);
			return g;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static bool IsRefType(Type t)
		{
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		}

		static void FillFields(Component c, Transform parent, int depth = 0)
		{
			for (Type k = c.GetType(); k != null && k.Namespace != "UnityEngine"; k = k.BaseType)
			{
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f))
					{
						continue;
					}
					Type t = f.FieldType;
					object value = f.GetValue(c);
					if (IsRefType(t))
					{
						// Unity leaves an unassigned reference null; here each unset serialized
						// GameObject or component field gets a blank placeholder object named
						// after the field.
						if (value == null || !(Object)value)
						{
							f.SetValue(c, Blank(t, f.Name, parent, depth));
						}
					}
					else if (t.IsArray && IsRefType(t.GetElementType()))
					{
						Array a = value as Array;
						if (a == null)
						{
							int n;
							// An unset array of references gets the length ArrayCounts holds for
							// the field name, else 0. With ArrayCounts["slots"] = 3, a field slots
							// gets the blanks slots_0, slots_1 and slots_2.
							ArrayCounts.TryGetValue(f.Name, out n);
							a = Array.CreateInstance(t.GetElementType(), n);
							f.SetValue(c, a);
						}
						for (int i = 0; i < a.Length; i++)
						{
							if (a.GetValue(i) == null)
							{
								a.SetValue(Blank(t.GetElementType(), f.Name + "_" + i, parent, depth), i);
							}
						}
					}
					else if (value == null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsRefType(t.GetGenericArguments()[0]))
					{
						IList list = (IList)Activator.CreateInstance(t);
						int n;
						ArrayCounts.TryGetValue(f.Name, out n);
						for (int i = 0; i < n; i++)
						{
							list.Add(Blank(t.GetGenericArguments()[0], f.Name + "_" + i, parent, depth));
						}
						f.SetValue(c, list);
					}
				}
			}
		}

		// A game component on a blank object has its own references filled too, as the scene would hold them, a few levels deep.
		const int FillDepth = 3;

		static object Blank(Type t, string name, Transform parent, int depth)
		{
			if (t != typeof(GameObject) && t != typeof(Transform) && !CanAdd(t))
			{
				return null;
			}
			GameObject g = MakePlaceholder(name, parent);
			if (t == typeof(GameObject))
			{
				return g;
			}
			if (t == typeof(Transform))
			{
				return g.transform;
			}
			return AddBlank(g, t, depth + 1);
		}

		/// Adds a component to a blank object; a game component gets its references filled before its Awake,
		/// while the object holds no other behaviour that a switch off and on would disturb.
		internal static Component AddBlank(GameObject g, Type t, int depth)
		{
			bool fill = depth <= FillDepth && typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(Engine).Assembly;
			bool hide = fill && g.activeFlag && !g.components.Exists(x => x is Behaviour);
			if (hide)
			{
				g.activeFlag = false;
			}
			Component c = g.AddComponent(t);
			if (fill)
			{
				FillFields(c, g.transform, depth);
			}
			if (hide)
			{
				g.SetActive(true);
			}
			return c;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
		{
			if (ReferenceEquals(original, null) || !original.IsAlive())
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject src = original as GameObject;
			if (src == null && original is Component)
			{
				src = ((Component)original).gameObject;
			}
			if (src == null)
			{
				Object o = original.CloneShallow();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, map);
			// The copy stays inactive until its fields are copied. As with Unity's Instantiate,
			// Awake and OnEnable then see filled fields when ChangeActive restores the source's
			// active flag.
			copy.activeFlag = false;
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> p in map)
			{
				if (p.Key is Component && !(p.Key is Transform))
				{
					CopyFields((Component)p.Key, (Component)p.Value, map);
				}
			}
			if (parent != null)
			{
				copy.transform.SetParent(parent, false);
			}
			if (pos.HasValue)
			{
				copy.transform.position = pos.Value;
				copy.transform.rotation = rot.Value;
			}
			bool act = src.activeFlag;
			ChangeActive(copy, () => copy.activeFlag = act);
			object result;
			map.TryGetValue(original, out result);
			return (Object)result;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name);
			g.activeFlag = src.activeFlag;
			g.tag = src.tag;
			g.layer = src.layer;
			g.isPlaceholder = src.isPlaceholder;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				if (n is Behaviour)
				{
					((Behaviour)n).enabledFlag = ((Behaviour)c).enabledFlag;
				}
				if (n is MonoBehaviour)
				{
					behaviours.Add((MonoBehaviour)n);
				}
				map[c] = n;
			}
			foreach (Transform t in src.transform.children)
			{
				if (!t.gameObject.destroyed)
				{
					GameObject child = CopyTree(t.gameObject, map);
					child.transform.parentT = g.transform;
					g.transform.children.Add(child.transform);
				}
			}
			return g;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type k = from.GetType(); k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
			{
				bool standIn = k.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Components from this engine's own assembly copy every field except
					// delegates. Game components copy only fields that pass Serialized, which,
					// unlike Unity, does not check that the field's type is serializable.
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly && !standIn)
					{
						continue;
					}
					if (!standIn && !Serialized(f))
					{
						continue;
					}
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null)
			{
				return null;
			}
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				if (a.Rank == 1)
				{
					for (int i = 0; i < a.Length; i++)
					{
						a.SetValue(Remap(a.GetValue(i), map), i);
					}
				}
				return a;
			}
			Type t = value.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value)
				{
					list.Add(Remap(o, map));
				}
				return list;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				// A Dictionary is copied into a new one with the same entries. Unity does not
				// serialize dictionaries, so its clone keeps the field's initial value.
				return Activator.CreateInstance(t, value);
			}
			// Any other class instance is shared by the original and the clone, whereas Unity
			// gives a clone its own copy of a serializable class.
			return value;
		}
	}
}

// Stand-in for the Unity player's runtime: the scene's objects, the frame loop, messages, Invoke, coroutines,
// Instantiate and Destroy. Outside Unity's API, the start and the tests call Step (advances frames), Reset and
// SceneObjects, and set SceneBuilder, LevelLoaded and DataFolder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static string pendingLevel;

		// builds the objects of a scene the player knows (the start registers its own); returns false for any other
		public static Func<string, bool> SceneBuilder;
		// told of every level load, e.g. to print it
		public static Action<string> LevelLoaded;

		static readonly List<Action> posted = new List<Action>();
		static string root;

		// the checkout: the folder that holds src/Assets
		public static string ProjectRoot
		{
			get
			{
				if (root != null) return root;
				foreach (string start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory })
					for (string d = start; d != null; d = System.IO.Path.GetDirectoryName(d))
						if (System.IO.Directory.Exists(System.IO.Path.Combine(d, "src", "Assets"))) return root = d;
				return root = Environment.CurrentDirectory;
			}
		}
		// where PlayerPrefs and the save server keep their files
		public static string DataFolder = Environment.GetEnvironmentVariable("LUNA_DATA") ?? System.IO.Path.Combine(ProjectRoot, ".player");

		// runs on the next frame, as a message from the device does
		internal static void Post(Action a) { posted.Add(a); }

		class Invocation { public MonoBehaviour target; public string method; public float time; }

		internal static void Register(GameObject go) { go.inScene = true; objects.Add(go); }
		internal static IEnumerable<GameObject> Objects() { return objects.Where(g => !g.destroyed).ToList(); }
		public static IEnumerable<GameObject> SceneObjects() { return Objects(); }

		// forgets everything: the scene, timers and the loaded assets (used between tests)
		public static void Reset()
		{
			foreach (GameObject g in objects) g.destroyed = true;
			objects.Clear(); invokes.Clear(); posted.Clear(); PlayerPrefs.Reload(); coroutines.Clear(); toDestroy.Clear(); touching.Clear();
			pendingLevel = null;
			Time.time = 0; Time.timeScale = 1;
			Application.loadedLevelName = string.Empty;
			Input.Reset();
		}

		internal static GameObject Find(string path)
		{
			if (path == null) return null;
			bool fromRoot = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject g in objects)
			{
				if (g.destroyed || g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
				Transform t = g.transform; bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parentT;
					ok = t != null && t.name == parts[i];
				}
				if (ok && (!fromRoot || t.parentT == null)) return g;
			}
			return null;
		}

		// ---- Awake / Start / inspector defaults ----
		internal static void FillInspectorDefaults(Component c)
		{
			if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(Engine).Assembly) return;
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		internal static void CallAwake(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null || m.awoken) return;
			m.awoken = true;
			Call(m, "Awake");
		}

		internal static void AwakeTree(GameObject g)
		{
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.components.ToList()) if (!c.destroyed) CallAwake(c);
			foreach (Transform t in g.transform.children.ToList()) AwakeTree(t.gameObject);
		}

		static void Call(MonoBehaviour m, string name)
		{
			MethodInfo mi = FindMethod(m.GetType(), name, 0);
			if (mi == null) return;
			object r = Run(m, mi, null);
			if (r is IEnumerator e) StartCoroutine(m, e);
		}

		static object Run(MonoBehaviour m, MethodInfo mi, object[] args)
		{
			try { return mi.Invoke(m, args); }
			catch (TargetInvocationException e)
			{
				// Unity logs a script's exception and carries on with the next script
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static MethodInfo FindMethod(Type t, string name, int argCount)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount) return m;
			return null;
		}

		// ---- SendMessage ----
		internal static void Send(GameObject g, string name, object arg, bool hasArg)
		{
			if (!g || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToList())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null || m.destroyed) continue;
				MethodInfo chosen = null; object[] args = null;
				for (Type t = m.GetType(); t != null && t != typeof(MonoBehaviour) && chosen == null; t = t.BaseType)
				{
					MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name).ToArray();
					if (hasArg) chosen = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && Fits(x.GetParameters()[0].ParameterType, arg));
					if (chosen != null) args = new object[] { Convert(chosen.GetParameters()[0].ParameterType, arg) };
					else { chosen = ms.FirstOrDefault(x => x.GetParameters().Length == 0); args = null; }
				}
				// A component without a matching method is skipped silently; Unity's SendMessage
				// by default logs an error when none of the object's scripts has the method.
				if (chosen == null) continue;
				object r = Run(m, chosen, args);
				if (r is IEnumerator e) StartCoroutine(m, e);
			}
		}

		static bool Fits(Type p, object arg)
		{
			if (arg == null) return !p.IsValueType;
			if (p.IsInstanceOfType(arg)) return true;
			return (p == typeof(float) || p == typeof(double)) && (arg is int || arg is float || arg is double);
		}
		static object Convert(Type p, object arg)
		{
			if (arg == null || p.IsInstanceOfType(arg)) return arg;
			return System.Convert.ChangeType(arg, p);
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour m, string name, float t)
		{
			invokes.Add(new Invocation { target = m, method = name, time = Time.time + Math.Max(0, t) });
		}
		internal static void CancelInvoke(MonoBehaviour m) { invokes.RemoveAll(i => i.target == (object)m); }

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator e)
		{
			Coroutine c = new Coroutine { owner = m };
			c.stack.Push(e);
			coroutines.Add(c);
			Advance(c); // runs up to its first yield at once, as in Unity
			return c;
		}

		static bool Ready(Coroutine c)
		{
			object w = c.waiting;
			if (w == null) return true;
			if (w is Coroutine other) return other.done;
			if (w is WWW www) return www.isDone;
			return true;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waiting = y;
				return;
			}
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = src.transform.localPosition;
			if (pos.HasValue) copy.transform.position = pos.Value;
			if (rot.HasValue) copy.transform.rotation = rot.Value;
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component) CopyFields((Component)kv.Key, (Component)kv.Value, map);
			foreach (KeyValuePair<Object, Object> kv in map) if (kv.Value is GameObject g) Register(g);
			AwakeTree(copy);
			return original is GameObject ? (Object)copy : map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name, false);
			g.tag = src.tag; g.layer = src.layer; g.activeSelf_ = src.activeSelf_;
			map[src] = g;
			g.components.Clear();
			foreach (Component c in src.components)
			{
				if (c.destroyed) continue;
				Component n = g.AddInternal(c.GetType());
				map[c] = n;
			}
			Transform st = src.transform, nt = g.transform;
			nt.localPosition = st.localPosition; nt.localRotation = st.localRotation; nt.localScale = st.localScale;
			foreach (Transform child in st.children)
			{
				if (child.destroyed) continue;
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.parentT = nt; nt.children.Add(cg.transform);
			}
			return g;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			List<FieldInfo> list = new List<FieldInfo>();
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engineOwn = t.Assembly == typeof(Engine).Assembly;
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (engineOwn || f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) list.Add(f);
				}
			return list;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			Type t = from.GetType();
			if (from is RectTransform) foreach (FieldInfo f in typeof(RectTransform).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) f.SetValue(to, f.GetValue(from));
			if (from is Transform) return;
			foreach (FieldInfo f in SerializedFields(t))
				f.SetValue(to, CopyValue(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) { return map.TryGetValue(o, out Object n) ? n : o; }
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) n.Add(CopyValue(x, map));
				return n;
			}
			return v;
		}

		// ---- Destroy ----
		internal static void ScheduleDestroy(Object o, float t) { toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				foreach (Transform c in g.transform.children.ToList()) DestroyNow(c.gameObject);
				foreach (Component c in g.components) if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		// ---- levels ----
		internal static void LoadLevel(string name) { pendingLevel = name; }

		static void DoLoadLevel(string name)
		{
			foreach (GameObject g in objects.ToList())
				if (!g.destroyed && g.transform.parentT == null && !g.keepOnLoad) DestroyNow(g);
			touching.Clear();
			Application.loadedLevelName = name;
			if (LevelLoaded != null) LevelLoaded(name);
			if (SceneBuilder != null) SceneBuilder(name);
		}

		// ---- the frame loop ----
		public static void Step(float seconds)
		{
			float dt = Math.Max(0, seconds) * Time.timeScale;
			Time.deltaTime = dt;
			Time.time += dt;

			foreach (Action a in posted.ToList()) { posted.Remove(a); a(); }

			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour m in live)
				if (!m.started && Alive(m)) { m.started = true; Call(m, "Start"); }
			// This loop calls only Start, Update and LateUpdate; FixedUpdate, which Unity calls on
			// its physics steps, is never called here.
			foreach (MonoBehaviour m in live) if (m.started && Alive(m)) Call(m, "Update");

			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && Ready(c)) Advance(c);
			coroutines.RemoveAll(c => c.done);

			foreach (Invocation i in invokes.OrderBy(x => x.time).ToList())
			{
				if (i.time > Time.time || !invokes.Contains(i)) continue;
				if (!i.target) { invokes.Remove(i); continue; }
				invokes.Remove(i);
				if (!i.target.gameObject.activeInHierarchy) continue;
				MethodInfo mi = FindMethod(i.target.GetType(), i.method, 0);
				if (mi != null) Run(i.target, mi, null);
			}

			foreach (GameObject g in Objects())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToList())
						if (!c.destroyed && (!(c is Behaviour b) || b.enabled)) c.EngineUpdate(dt);

			foreach (MonoBehaviour m in Behaviours()) if (m.started && Alive(m)) Call(m, "LateUpdate");

			// Overlaps are checked once per frame after LateUpdate, not on Unity's physics steps.
			Triggers();

			foreach (KeyValuePair<Object, float> kv in toDestroy.ToList())
				if (kv.Value <= Time.time) { toDestroy.Remove(kv); DestroyNow(kv.Key); }

			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; DoLoadLevel(l); }
		}

		static bool Alive(MonoBehaviour m) { return m && m.enabled && m.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in Objects())
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is MonoBehaviour m && !m.destroyed && m.enabled) { if (!m.awoken) CallAwake(m); list.Add(m); }
			return list;
		}

		static void Triggers()
		{
			List<Collider> cols = new List<Collider>();
			foreach (GameObject g in Objects())
				if (g.activeInHierarchy) foreach (Component c in g.components) if (c is Collider col && !col.destroyed && col.enabled) cols.Add(col);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					// No Rigidbody is needed on either collider here; in Unity a trigger pair
					// where neither object has a Rigidbody or CharacterController gets no
					// messages.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !a.Bounds().Intersects(b.Bounds())) continue;
					now.Add((a, b));
				}
			foreach ((Collider a, Collider b) in now)
			{
				string msg = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
				TriggerMessage(a.gameObject, msg, b); TriggerMessage(b.gameObject, msg, a);
			}
			foreach ((Collider a, Collider b) in touching)
				if (!now.Contains((a, b)))
				{
					if (a) TriggerMessage(a.gameObject, "OnTriggerExit", b);
					if (b) TriggerMessage(b.gameObject, "OnTriggerExit", a);
				}
			touching.Clear();
			foreach (var p in now) touching.Add(p);
		}

		static void TriggerMessage(GameObject g, string msg, Collider other)
		{
			if (!g || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToList())
				if (c is MonoBehaviour m && !m.destroyed && m.enabled)
				{
					MethodInfo mi = FindMethod(m.GetType(), msg, 1);
					if (mi != null) Run(m, mi, new object[] { other });
				}
		}
	}
}

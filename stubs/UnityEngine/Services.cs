// Stand-in for Unity's services: Application and scenes, PlayerPrefs (kept in a file), Screen, Input (set by the start
// or a test), Debug, Physics ray casts against colliders, WWW (the game's save server: a local file), and the Android
// activity behind AndroidJavaClass (its market check always refuses; its permission check answers nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName = string.Empty;
		// the game's Assets folder: src/Assets of the checkout
		public static string dataPath { get { return Path.Combine(Engine.ProjectRoot, "src", "Assets"); } }
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static bool quitRequested;
		public static void Quit() { quitRequested = true; }
	}

	namespace SceneManagement
	{
		public static class SceneManager
		{
			public static void LoadScene(string name) { Engine.LoadLevel(name); }
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File_ { get { return Path.Combine(Engine.DataFolder, "playerprefs.txt"); } }

		static Dictionary<string, string> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (File.Exists(File_))
				foreach (string line in File.ReadAllLines(File_))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
				}
			return values;
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
				else b.Append(s[i]);
			}
			return b.ToString();
		}
		static void Set(string key, string v) { Values()[key] = v; Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Engine.DataFolder);
			File.WriteAllLines(File_, Values().Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
		}

		public static void SetInt(string key, int v) { Set(key, "i" + v); }
		public static void SetString(string key, string v) { Set(key, "s" + v); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int d) { string v; return Values().TryGetValue(key, out v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : d; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string d) { string v; return Values().TryGetValue(key, out v) && v[0] == 's' ? v.Substring(1) : d; }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteKey(string key) { Values().Remove(key); Save(); }
		public static void DeleteAll() { Values().Clear(); Save(); }
		// forgets what was read, so the file is read again (after another process wrote it)
		internal static void Reload() { values = null; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 800;
		public static bool fullScreen = true;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum KeyCode { None, Escape }

	// the state of the touch, the mouse and the keyboard for this frame, as the start or a test sets it
	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool mouse, mouseDown, mouseUp;
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		public static void SetMouse(Vector3 position, bool held, bool down, bool up) { mousePosition = position; mouse = held; mouseDown = down; mouseUp = up; }
		public static void SetKeyUp(KeyCode k) { keysUp.Add(k); }
		internal static void Reset() { mouse = mouseDown = mouseUp = false; keysUp.Clear(); }
		public static bool GetMouseButton(int b) { return b == 0 && mouse; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && mouseUp; }
		public static bool GetKeyUp(KeyCode k) { return keysUp.Contains(k); }
	}

	public static class Debug
	{
		public static Action<string> Output = s => Console.Error.WriteLine(s);
		public static void Log(object m) { Output(m == null ? "Null" : m.ToString()); }
		public static void LogException(Exception e) { Output(e.ToString()); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}
	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers); }
		// the nearest collider box on the ray, among the layers in the mask (triggers are not hit)
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = float.MaxValue;
			foreach (GameObject g in Engine.SceneObjects())
			{
				if (!g.activeInHierarchy || ((1 << g.layer) & layerMask) == 0) continue;
				foreach (Collider c in g.GetComponents<Collider>())
				{
					if (!c.enabled || c.isTrigger) continue;
					float t;
					if (Slab(origin, d, c.Bounds(), out t) && t <= maxDistance && t < best)
					{
						best = t;
						hit = new RaycastHit { point = origin + d * t, collider = c };
					}
				}
			}
			return best < float.MaxValue;
		}
		static bool Slab(Vector3 o, Vector3 d, Bounds b, out float t)
		{
			float tmin = 0, tmax = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float oi = o[i], di = d[i], lo = b.min[i], hi = b.max[i];
				if (Math.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) { t = 0; return false; } continue; }
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) { t = 0; return false; }
			}
			t = tmin; return true;
		}
	}

	public class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string name, string value) { fields[name] = value; }
		public void AddField(string name, int value) { fields[name] = value.ToString(); }
	}

	// The game's save server stand-in: action=save keeps "datas" in a file under the player's data folder, action=load
	// answers with what was kept. The request's address is not contacted; error (a failed request's message) stays null.
	public class WWW
	{
		public string text = string.Empty;
		public string error;
		public bool isDone = true;
		public WWW(string url, WWWForm form)
		{
			string file = Path.Combine(Engine.DataFolder, "saveserver.txt");
			string action;
			form.fields.TryGetValue("action", out action);
			if (action == "save")
			{
				Directory.CreateDirectory(Engine.DataFolder);
				string datas; form.fields.TryGetValue("datas", out datas);
				File.WriteAllText(file, datas ?? string.Empty);
			}
			else if (action == "load") text = File.Exists(file) ? File.ReadAllText(file) : string.Empty;
		}
	}

	// The Android activity stand-in. GetMarcket/GetOtherMarcket: the market check always refuses (MarcketResult "no"
	// reaches SystemManager on the next frame, as UnitySendMessage would). Any other call answers nothing.
	public class AndroidJavaObject
	{
		internal string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Call(string method, params object[] args)
		{
			if (method == "GetMarcket" || method == "GetOtherMarcket")
				Engine.Post(() => { GameObject g = GameObject.Find("SystemManager"); if (g) g.SendMessage("MarcketResult", "no"); });
		}
		public T Call<T>(string method, params object[] args) { Call(method, args); return default(T); }
		public T GetStatic<T>(string field) { return (T)(object)new AndroidJavaObject(field); }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public TextAsset(string text) { this.text = text; }
		// as in Unity, a text asset reads as its text
		public override string ToString() { return text; }
	}
	// art: blank placeholders named after their path
	public class Texture : Object { public int width = 1, height = 1; }
	public class Sprite : Texture { }
	public class Font : Object { }
}

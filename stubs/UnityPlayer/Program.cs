// The start: a console program standing in for the Unity player. It opens StartScene, runs the frame loop, and reads
// commands, one a line, from standard input: wait <seconds>, click <object>, key <KeyCode>, type <object> <text>,
// screen, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const float Frame = 0.05f;

	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.SceneBuilder = Scenes.Build;
		Engine.LevelLoaded = name => Console.WriteLine("[level] " + name);
		Application.LoadLevel("StartScene");
		Engine.Step(Frame);
		string line;
		while ((line = Console.ReadLine()) != null && !Application.quitRequested)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string[] parts = line.Split(new[] { ' ' }, 3);
			try
			{
				if (!Run(parts)) break;
			}
			catch (Exception e) { Console.WriteLine("[error] " + e.Message); }
		}
		return 0;
	}

	static bool Run(string[] p)
	{
		switch (p[0])
		{
			case "wait":
				Wait(float.Parse(p[1], CultureInfo.InvariantCulture));
				break;
			case "click":
				Click(string.Join(" ", p.Skip(1)));
				break;
			case "key":
				Input.SetKeyUp((KeyCode)Enum.Parse(typeof(KeyCode), p[1]));
				Engine.Step(Frame);
				Input.SetMouse(Input.mousePosition, false, false, false);
				break;
			case "type":
				Type(p[1], p.Length > 2 ? p[2] : string.Empty);
				break;
			case "screen":
				Screen();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("[error] commands: wait <seconds>, click <object>, key <KeyCode>, type <object> <text>, screen, quit");
				break;
		}
		return true;
	}

	public static void Wait(float seconds)
	{
		// Time moves only in fixed 0.05 s frames, never by the real clock as in a Unity player. A
		// wait of 0.1 is two frames, and the 1e-4 margin keeps float drift from adding a third.
		for (float t = 0; t < seconds - 1e-4f; t += Frame) Engine.Step(Frame);
	}

	// a click is a touch on the button: down and up in one frame, then its onClick
	public static void Click(string path)
	{
		GameObject g = GameObject.Find(path);
		Button b = g ? g.GetComponent<Button>() : null;
		if (b == null || !b.Click())
		{
			GameObject cover = b != null ? b.CoveredBy() : null;
			Console.WriteLine("[error] " + (cover ? path + " is covered by " + PathOf(cover.transform) : "nothing to click at " + path));
			return;
		}
		Engine.Step(Frame);
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	// the text of an input field, as typing would leave it
	public static void Type(string path, string text)
	{
		GameObject g = GameObject.Find(path);
		if (!g) { Console.WriteLine("[error] no input field " + path); return; }
		InputField f = g.GetComponent<InputField>();
		Transform child = g.transform.Find("Text");
		Text t = f != null && f.textComponent != null ? f.textComponent : child != null ? child.GetComponent<Text>() : g.GetComponent<Text>();
		if (t == null) { Console.WriteLine("[error] no input field " + path); return; }
		t.text = text;
		Engine.Step(Frame);
	}

	// every visible text, every picture a script put up, every figure (a 3D object with an Animator, and the state it
	// plays) and every clickable button, parents first
	public static void Screen()
	{
		Console.WriteLine("[screen] " + Application.loadedLevelName);
		foreach (GameObject g in Engine.SceneObjects().Where(o => o.transform.parent == null))
			Print(g.transform, string.Empty);
		Console.WriteLine("[end]");
	}

	static void Print(Transform t, string path)
	{
		GameObject g = t.gameObject;
		if (!g.activeSelf) return;
		path = path.Length == 0 ? g.name : path + "/" + g.name;
		CanvasGroup cg = g.GetComponent<CanvasGroup>();
		if (cg != null && cg.alpha <= 0.01f) return;
		Text text = g.GetComponent<Text>();
		if (text != null && text.enabled && text.text.Trim().Length > 0 && text.color.a > 0.01f) Console.WriteLine("  text   " + path + ": " + text.text.Replace("\n", " / "));
		Animator model = g.GetComponent<Animator>();
		if (model != null && !(g.transform is RectTransform)) Console.WriteLine("  model  " + path + (model.state.Length > 0 ? ": " + model.state : string.Empty));
		Image image = g.GetComponent<Image>();
		if (image != null && image.enabled && image.sprite != null && image.color.a > 0.01f) Console.WriteLine("  image  " + path + ": " + image.sprite.name);
		Button b = g.GetComponent<Button>();
		if (b != null && b.enabled && b.interactable && b.onClick.Length > 0 && b.CoveredBy() == null) Console.WriteLine("  button " + path);
		foreach (Transform c in t) Print(c, path);
	}
}

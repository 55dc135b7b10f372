// Test helpers: a fresh engine and player data for each test, frames, clicks.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
	// a new, empty world: no objects, no PlayerPrefs, no saves on the save server
	public static void Reset(string language = "kr")
	{
		Engine.Reset();
		// The folder is named per process, so test processes running side by side never share
		// saves.
		Engine.DataFolder = Path.Combine(Path.GetTempPath(), "luna-tests-" + Environment.ProcessId);
		if (Directory.Exists(Engine.DataFolder)) Directory.Delete(Engine.DataFolder, true);
		PlayerPrefs.DeleteAll();
		// A null language leaves languageOption unset.
		if (language != null) PlayerPrefs.SetString("languageOption", language);
	}

	public static void Wait(float seconds, float step = 0.05f)
	{
		// Steps are counted by a float sum, so 1.5 s is about 30 frames, give or take one; Wait(0)
		// runs no frame.
		for (float t = 0; t < seconds; t += step) Engine.Step(step);
	}

	public static GameObject Find(string path)
	{
		GameObject g = GameObject.Find(path);
		// GameObject.Find sees only active objects. A test that expects an absence calls
		// GameObject.Find itself.
		if (g == null) throw new Exception("no active object " + path);
		return g;
	}

	public static void Click(string path)
	{
		// A refused click fails the test here; a test that expects a refusal calls Button.Click
		// directly.
		if (!Find(path).GetComponent<Button>().Click()) throw new Exception(path + " is not clickable");
		// One frame lets the click's handlers run before the caller looks.
		Engine.Step(0.05f);
	}

	public static string Text(string path) { return Find(path).GetComponent<Text>().text; }
}

// a device whose culture writes numbers as de-DE does (a decimal comma, dotted thousands) until disposed; the tests run
// without culture data, so it is the invariant culture with those separators
public sealed class DecimalCommas : IDisposable
{
	/// <summary>
	/// Captured at construction, so Dispose puts back whatever culture was current before.
	/// </summary>
	readonly CultureInfo before = CultureInfo.CurrentCulture;
	public DecimalCommas()
	{
		// InvariantCulture is read-only, so its separators are changed on a clone.
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
	}
	public void Dispose() { CultureInfo.CurrentCulture = before; }
}

// Test helper: a field scene as its scene file would hold it (the scripts' lookups only), entered the way the game
// enters one: CanvasStarter.Start -> DataSet.SetSystemManager. Call Game.Reset() first.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public static class FieldScene
{
	// builds SystemManager (as the title left it), Canvas with CanvasStarter and BackgroundUI, EventSystem,
	// startPoint at (2,0,3) and a ground box on layer 12; `before` may change DataSet or the scene objects before the
	// entry runs; returns SystemManager after the entry has settled
	public static GameObject Enter(string level = "Village_babellia", Action<DataSet> before = null)
	{
		// An existing SystemManager is reused, so a re-entry keeps DataSet state such as
		// historyTime and regenList.
		GameObject sm = GameObject.Find("SystemManager");
		if (sm == null)
		{
			sm = Scenes.SystemManager();
			// Title mode is cleared so that the entry runs as a field.
			sm.GetComponent<DataSet>().titleMode = false;
		}
		Application.loadedLevelName = level;
		Build();
		// `before` runs after the objects exist but before the 0.5 s wait in which the entry runs.
		if (before != null) before(sm.GetComponent<DataSet>());
		Game.Wait(0.5f);
		return sm;
	}

	// the scene objects alone (for a level that was just loaded)
	public static void Build()
	{
		GameObject canvas = new GameObject("Canvas");
		canvas.AddComponent<RectTransform>();
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<CanvasStarter>().BGM = Resources.Load("Sounds/BGM_lalaque") as AudioClip;
		new GameObject("BackgroundUI").transform.SetParent(canvas.transform);
		new GameObject("EventSystem").AddComponent<EventSystem>();
		// The tests measure their walks from this point, z 3.
		new GameObject("startPoint").transform.position = new Vector3(2, 0, 3);
		GameObject ground = new GameObject("ground");
		ground.layer = 12;
		BoxCollider box = ground.AddComponent<BoxCollider>();
		// A centre at -0.5 with height 1 puts the box's top face at y 0, where Luna walks.
		box.size = new Vector3(200, 1, 200);
		box.center = new Vector3(0, -0.5f, 0);
	}
}

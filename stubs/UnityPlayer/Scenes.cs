// The start's part of the Unity player: it creates what the game's first scenes (StartScene, Title) hold and the
// scripts look up, with the inspector values the scripts need. No other scene is written.
using UnityEngine;
using System.Collections.Generic;

public static class Scenes
{
	// creates the objects of StartScene or Title; any other level is not written (false)
	public static bool Build(string level)
	{
		switch (level)
		{
			case "Title":
				SystemManager();
				return true;
		}
		return false;
	}

	// SystemManager as the Title scene holds it: DataSet, UIOperator, EventOperator, BattleSystem, GPGSManager, an
	// AudioSource, and the children subSound and tickSound
	public static GameObject SystemManager()
	{
		GameObject sm = new GameObject("SystemManager");
		sm.SetActive(false);
		sm.AddComponent<AudioSource>();
		foreach (string child in new[] { "subSound", "tickSound" })
		{
			GameObject c = new GameObject(child);
			c.AddComponent<AudioSource>();
			c.transform.SetParent(sm.transform);
		}
		DataSet d = sm.AddComponent<DataSet>();
		d.titleMode = true;
		d.language = "kr";
		d.verstionName = "1.0";
		d.switchList = new bool[400];
		d.magicPower = new List<float> { 0, 0, 0 };
		d.magicSlot = new List<string> { ",,", ",,", ",," };
		d.magicProp = new List<int> { 0, 0, 0 };
		d.needMPforMagic = new List<int> { 0, 0, 0 };
		d.maxHp = 50; d.hp = 50; d.maxMp = 20; d.mp = 20;
		d.sp = 5; d.str = 5; d.def = 3; d.agt = 5;
		d.playerObjName = "luna_0";
		sm.AddComponent<UIOperator>();
		sm.AddComponent<EventOperator>();
		sm.AddComponent<BattleSystem>();
		sm.AddComponent<GPGSManager>();
		sm.SetActive(true);
		return sm;
	}
}

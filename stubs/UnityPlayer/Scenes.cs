// The start's part of the Unity player: it creates what the game's first scenes (StartScene, Title) hold and the
// scripts look up, with the inspector values the scripts need. No other scene is written.
using UnityEngine;
using System.Collections.Generic;

public static class Scenes
{
	// the logo (RogoAnimation, then the language choice) and the texts shown when the permission is refused
	static readonly string[] StartScene = {
		"StartScene",
		"StartScene/Canvas: RectTransform, Canvas",
		"StartScene/Canvas/rogo: RectTransform, CanvasGroup, RogoAnimation(multiLanguage=true)",
		"StartScene/Canvas/rogo/Panel: RectTransform",
		"StartScene/Canvas/rogo/Panel/blackImage: RectTransform, Image(color=0 0 0 1), CanvasGroup",
		"StartScene/Canvas/rogo/Panel/kiwiImage: RectTransform, Image",
		"StartScene/Canvas/rogo/Panel/companyName: RectTransform, Image",
		"StartScene/Canvas/rogo/Panel/Image: RectTransform, Image",
		"StartScene/Canvas/PermissionText: RectTransform, Text(text=Please allow the storage permission., color=1 1 1 0)",
		"StartScene/Canvas/PermissionText_en: RectTransform, Text(text=Please allow the storage permission., color=1 1 1 0)",
		"StartScene/Canvas/PermissionText_kr: RectTransform, Text(text=저장소 권한을 허용해 주세요., color=1 1 1 0)",
	};

	// the title: its buttons (each with the TitleManager method its name says), the BGM text, the pictures the market
	// check removes, Luna and the places of the cameo characters
	static readonly string[] Title = {
		"Title",
		"Title/Canvas: RectTransform, Canvas",
		"Title/Canvas/BackgroundUI: RectTransform",
		"Title/Canvas/TitleImage: RectTransform, Image",
		"Title/Canvas/lanTitle: RectTransform, Image",
		"Title/Canvas/circleImage1: RectTransform, Image",
		"Title/Canvas/circleImage2: RectTransform, Image",
		"Title/Canvas/circleImage3: RectTransform, Image",
		"Title/Canvas/button_start: RectTransform, Image, Button(onClick=DoAction), ButtonBasic(functionName=NewStart, targetObj=Title/TitleManager)",
		"Title/Canvas/button_start/Text: RectTransform, Text",
		"Title/Canvas/button_start/Text/Text: RectTransform, Text",
		"Title/Canvas/button_load: RectTransform, Image, Button(onClick=DoAction), ButtonBasic(functionName=OpenDiary, targetObj=Title/TitleManager)",
		"Title/Canvas/button_load/Text: RectTransform, Text",
		"Title/Canvas/button_load/Text/Text: RectTransform, Text",
		"Title/Canvas/button_continue: RectTransform, Image, Button(onClick=DoAction), ButtonBasic(functionName=Continue, targetObj=Title/TitleManager)",
		"Title/Canvas/button_continue/Text: RectTransform, Text",
		"Title/Canvas/button_continue/Text/Text: RectTransform, Text",
		"Title/Canvas/LeftDown: RectTransform",
		"Title/Canvas/LeftDown/versionText: RectTransform, Text, VersionText",
		"Title/Canvas/button_info: RectTransform, Image, Button(onClick=DoAction), ButtonBasic(functionName=ShowInfoPanel)",
		"Title/Canvas/button_gpgs: RectTransform, Image, Button(onClick=DoAction), ButtonBasic(functionName=ShowGooglePanel)",
		"Title/Canvas/button_option: RectTransform, Image, Button(onClick=DoAction), ButtonBasic(functionName=ShowOptionPanel)",
		"Title/Canvas/button_illust: RectTransform, Image, Button(onClick=DoAction), ButtonBasic(functionName=ShowIllustPanel)",
		"Title/Canvas/button_nextBGM: RectTransform, Image, Button(onClick=DoAction), ButtonBasic(functionName=NextBGM, targetObj=Title/TitleManager)",
		"Title/Canvas/button_preBGM: RectTransform, Image, Button(onClick=DoAction), ButtonBasic(functionName=PreBGM, targetObj=Title/TitleManager)",
		"Title/Canvas/bgmText: RectTransform, Text",
		"Title/mainCamera: Camera, GameObject(tag=MainCamera)",
		"Title/luna_obj: Animator",
		"Title/point_out",
		"Title/point_out2",
		"Title/justiceSword",
		"Title/pos_luna_2", "Title/pos_pieberry", "Title/pos_robin", "Title/pos_nuke", "Title/pos_blackJoe", "Title/pos_dwarf",
		"Title/pos_alflady", "Title/pos_alfredo", "Title/pos_noor", "Title/pos_justice", "Title/pos_mishel",
		"Title/TitleManager: TitleManager(playerObj=Title/luna_obj, pos_luna_2=Title/pos_luna_2, pos_pieberry=Title/pos_pieberry, " +
			"pos_robin=Title/pos_robin, pos_nuke=Title/pos_nuke, pos_blackJoe=Title/pos_blackJoe, pos_dwarf=Title/pos_dwarf, " +
			"pos_alflady=Title/pos_alflady, pos_alfredo=Title/pos_alfredo, pos_noor=Title/pos_noor, pos_justice=Title/pos_justice, " +
			"pos_mishel=Title/pos_mishel)",
	};

	// creates the objects of StartScene or Title; any other level is not written (false)
	public static bool Build(string level)
	{
		switch (level)
		{
			case "StartScene":
				Place(StartScene);
				return true;
			case "Title":
				SystemManager();
				Place(Title);
				return true;
		}
		return false;
	}

	// the scene's objects, written in the plain prefab format under one holder whose children become the scene's roots
	static void Place(string[] lines)
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RogoAnimation).TypeHandle); // the game's scripts, which the lines name, are loaded
		// A scene here is one prefab, instantiated and unpacked into roots, not a scene file
		// loaded as Unity loads one. Only the objects in these lines exist in it.
		GameObject holder = (GameObject)Object.Instantiate(Prefab.Parse(lines, lines[0]));
		foreach (Transform t in holder.transform) t.SetParent(null);
		Object.Destroy(holder);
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

// Luna's home: coming home, tapping room objects, the pot, the magic book, the bed, the door and the warp list.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
	const string Pot = "potPanel/potPanel_sub/";
	const string Book = "magicPanel/magicPanel_sub/";
	const string MagicInfo = "magicInfoPanel/magicInfoPanel_sub/";

	// Luna's house entered as the game enters a level (CanvasStarter -> DataSet.SetSystemManager, then HomeEvent);
	// `before` sets the player data the way the previous scene left it
	static DataSet Home(Action<DataSet> before = null)
	{
		Game.Reset();
		Debug.Output = s => File.AppendAllText("/tmp/homelog.txt", s + "\n");
		DataSet d = FieldScene.Enter("LunaHouse_cave", x => { House(); if (before != null) before(x); }).GetComponent<DataSet>();
		Game.Wait(1.5f);
		return d;
	}

	// the scene's objects that HomeEvent and the panels look up (startPoint, Canvas and the ground come from
	// FieldScene): points on the floor, room objects tagged RoomObject with boxes, and the event points of the pot,
	// the bed and the door with scripts of the test's own
	static void House()
	{
		Point("warpPoint", 2, 3);
		Point("warpCircleEvent", 2, 3);
		Room("centerPoint", 2, 3).GetComponent<BoxCollider>().size = new Vector3(3, 0.1f, 3);
		Room("potPanel", -2, 7);
		Point("potEyePoint", -2, 4).transform.position += Vector3.up * 3;
		Point("potLookingPoint", -2, 7);
		Room("itemBoxPanel", 0, 9);
		Point("itemPoint", 0, 8);
		Room("bedPanel", 7, 7);
		foreach (string p in new[] { "bedPoint2", "bedPoint3", "bedPoint4", "bedPoint5", "bedEyePoint", "bedEyePoint2" }) Point(p, 7, 7);
		Room("magicPanel", -4, 3);
		Point("magicPoint", -3, 3);
		Room("doorPanel", 7, 0);
		Point("doorPoint_2", 5, 1);
		Point("doorOutPoint", 7, -1);
		Point("doorObj", 7, 0).AddComponent<Animation>();
		EventPoint("potPoint", -2, 6, (int)DataSet.Switch.witch_move, "MakePanel:makingResultPanel|SendMessageToTarget:homeEvent:SetCamera:iniPos|EndEvent:Reset");
		EventPoint("bedPoint", 7, 6, (int)DataSet.SwitchList.home_sleep, "SendMessageToTarget:homeEvent:MakeSleepObj: |EndEvent:End");
		EventPoint("doorPoint", 6, 0, 8, "ChangeScene:Village_babellia");
		new GameObject("homeEvent").AddComponent<HomeEvent>();
	}

	static GameObject Point(string name, float x, float z)
	{
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, 0, z);
		return g;
	}

	static GameObject Room(string name, float x, float z)
	{
		GameObject g = Point(name, x, z);
		g.tag = "RoomObject";
		g.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
		return g;
	}

	// an event point that starts once its switch is on; its script (step 0 unused) is a file of the test's own
	static void EventPoint(string name, float x, float z, int startSwitch, string script)
	{
		script = "0|" + script;
		string file = Path.Combine(Engine.DataFolder, name + "_" + (uint)script.GetHashCode());
		Directory.CreateDirectory(Engine.DataFolder);
		File.WriteAllText(file + ".txt", script);
		EventLoader e = Point(name, x, z).AddComponent<EventLoader>();
		e.eventName = file;
		e.meetingRange = 1;
		e.startSwitch = startSwitch;
	}

	// a tap on the screen where a room object is (HomeEvent casts a ray from the camera on the touch's release)
	static void Tap(string name)
	{
		Camera cam = Game.Find("mainCamera").GetComponent<Camera>();
		GameObject g = Game.Find(name);
		Input.SetMouse(cam.WorldToScreenPoint(g.GetComponent<BoxCollider>().bounds.center), false, false, true);
		Engine.Step(0.05f);
		Input.SetMouse(Vector3.zero, false, false, false);
	}

	// taps a room object and waits while Luna runs to it and its panel opens
	static void Open(string roomObject)
	{
		Tap(roomObject);
		Game.Wait(3f);
	}

	static void Close(string panelPath)
	{
		Game.Click(panelPath);
		Game.Wait(1.2f);
	}

	// a button of a list that a panel made, found by the id it sends
	static void ClickListed(string content, string id)
	{
		foreach (Transform b in Game.Find(content).transform)
			if (b.GetComponent<ButtonBasic>() && b.GetComponent<ButtonBasic>().stringMessage == id && b.gameObject.activeSelf)
			{
				Assert.True(b.GetComponent<Button>().Click());
				Game.Wait(0.2f);
				return;
			}
		throw new Exception("no button for " + id + " in " + content);
	}

	static string InfoWindow() { return Game.Text("infoWindow/infoWindow_sub/infoText"); }
	static string Luna() { return Game.Find("playerObj").transform.position.ToString(); }
	static string At(float x, float z) { return new Vector3(x, 0, z).ToString(); }

	[Fact]
	public void ComingInByTheDoorShowsTheHomeHudAndItsDiaryButton()
	{
		DataSet d = Home(x => { x.worldTime = 100; x.hp = 30; });

		Assert.Equal(At(5, 1), Luna());
		Assert.Equal("open", Game.Find("doorObj").GetComponent<Animation>().clipName);
		Assert.True(d.nowHome);
		Assert.Equal("30 / 50", Game.Text("homeUI/BottomCenter/panel/hpText"));
		Assert.Equal(0.6f, Game.Find("homeUI/BottomCenter/panel/playerHpBar").GetComponent<Slider>().value, 3);
		Assert.Equal("20 / 20", Game.Text("homeUI/BottomCenter/panel/mpText"));
		float arm = Game.Find("homeUI/BottomCenter/panel/clockImage/clockArm").transform.rotation.eulerAngles.z;
		Assert.InRange(360 - arm, 95f, 107f);

		Game.Click("homeUI/BottomCenter/panel/button_diary");
		Assert.Equal("일기를 어떻게 할까요?", Game.Text("questionPanel_long2/questionPanel_long2_sub/infoText"));
		Assert.Equal("일기 쓰기", Game.Text("questionPanel_long2/questionPanel_long2_sub/button_yes/Text"));
		Game.Click("questionPanel_long2/questionPanel_long2_sub/button_yes");
		Game.Wait(0.5f);
		Assert.Equal("일기 쓰기", Game.Text("diaryPanel/diaryPanel_sub/TitleText"));
	}

	[Fact]
	public void TappingARoomObjectPopsItsNameRunsThereAndOpensItsPanel()
	{
		Home();
		Tap("bedPanel");
		Assert.Equal("침대", Game.Text("roomObjectNamePanel/Panel/Text"));
		Game.Wait(3f);
		Assert.Equal(At(7, 6), Luna());
		Assert.True(Game.Find("bedPanel/bedPanel_sub/button_yes").activeInHierarchy);
		Assert.Null(GameObject.Find("roomObjectNamePanel"));
	}

	[Fact]
	public void RoomObjectsWaitForOpenPanelsAndTheMagicBookForItsSwitch()
	{
		DataSet d = Home();
		Open("doorPanel");
		Open("potPanel");
		Assert.Equal(At(6, 0), Luna());
		Assert.Null(GameObject.Find("potPanel/potPanel_sub"));
		Close("doorPanel/doorPanel_sub/button_no");

		Open("magicPanel");
		Assert.Equal(At(6, 0), Luna());
		Assert.Null(GameObject.Find("magicPanel/magicPanel_sub"));
		for (int i = 120; i <= 124; i++) d.switchList[i] = true;
		Tap("magicPanel");
		Assert.Equal("마법책", Game.Text("roomObjectNamePanel/Panel/Text"));
		Game.Wait(3f);
		Assert.Equal(At(-3, 3), Luna());
		Assert.Equal("첫째 슬롯 (위력 130%)", Game.Text(Book + "slotText"));
	}
}

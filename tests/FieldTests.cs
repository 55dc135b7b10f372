// Field scene: entry, moving, the center menu, the map, the home magic, options and the tent.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests each field feature from a fresh Game.Reset and a FieldScene.Enter that puts Luna at
/// startPoint (2,0,3). Input is driven with Input.SetMouse through Touch, with Game.Click, and with
/// simulated waits; the results are read from HUD texts, DataSet fields, PlayerPrefs and
/// Application.loadedLevelName. PlayerPrefs set before Enter, such as joystickMode, are in place
/// when the entry reads them. Several tests reload the level, and Build must then make the scene
/// objects again before the new entry can settle.
/// </summary>
public class FieldTests
{
	[Fact]
	public void EnteringAFieldPutsLunaAtTheStartWithTheHud()
	{
		// Reset first, because Enter reuses an existing SystemManager and would carry over the
		// last test's DataSet.
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();

		GameObject luna = Game.Find("playerObj");
		Assert.Equal(new Vector3(2, 0, 3), luna.transform.position);
		Assert.Equal("original", d.weapon);
		Assert.Same(d.stickObj, luna.transform.Find("stick").gameObject);
		Assert.Equal("달빛 아래의 소녀", Game.Text("playUI/Center/titleText"));
		Assert.Equal("1장", Game.Text("playUI/Center/numText"));
		Assert.Equal("지역: 바벨리아 마을", Game.Text("playUI/Center/mapNameText"));
		Assert.Equal("50 / 50", Game.Text("playUI/BottomCenter/panel/hpText"));
		Assert.Equal(1f, Game.Find("playUI/BottomCenter/panel/playerMpBar").GetComponent<Slider>().value);
		Assert.Equal("바벨리아 마을", Game.Text("areaNamePanel/areaNamePanel_sub/Text"));
		Assert.Equal(1, d.historyTime);
		// The entry autosaves to diary_1000, starting with storyLine and level and holding
		// "|1|2,0,3|", the history time and Luna's place.
		Assert.StartsWith("0|Village_babellia|", PlayerPrefs.GetString("diary_1000"));
		Assert.Contains("|1|2,0,3|", PlayerPrefs.GetString("diary_1000"));
	}

	// the HUD's chapter is info text 164 + storyLine, "number#title"
	[Fact]
	public void EnteringAtStoryLineThreeShowsChapterFourAndSaves()
	{
		Game.Reset();
		// With storyLine 3, the chapter comes from info text 164 + 3 = 167, which gives "4장".
		FieldScene.Enter("Castle_arua_new", ds => ds.storyLine = 3);

		Assert.Equal("4장", Game.Text("playUI/Center/numText"));
		Assert.Equal("네 개의 성", Game.Text("playUI/Center/titleText"));
		Assert.Equal("지역: 아루아 성", Game.Text("playUI/Center/mapNameText"));
		Assert.StartsWith("3|Castle_arua_new|", PlayerPrefs.GetString("diary_1000"));
	}

	[Fact]
	public void EnteringAtNightAtAPointNamedByIniStartPos()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter("Village_babellia", ds =>
		{
			ds.worldTime = 280;
			ds.iniStartPos = "gate";
			// Made inside `before`, so the named point exists when the entry places Luna;
			// iniStartPos is emptied once it has been used.
			new GameObject("gate").transform.position = new Vector3(5, 0, 5);
		}).GetComponent<DataSet>();

		Assert.Equal(new Vector3(5, 0, 5), Game.Find("playerObj").transform.position);
		Assert.Equal(string.Empty, d.iniStartPos);
		Assert.True(d.nightMode);
		// Entering at worldTime 280 ends at 270 with night mode and the blue night projector on.
		Assert.Equal(270, d.worldTime);
		Assert.True(Game.Find("blueNight").GetComponent<Projector>().enabled);
		Assert.Equal("밤이 되었다.", Game.Text("panel_infoTextWindow/panel_infoTextWindow_sub/Text").Trim());
	}

	// a touch at a screen point: down and up in one frame, as a tap; `hold` keeps the finger down
	static void Touch(Vector3 at, bool hold = false)
	{
		Input.SetMouse(at, hold, !hold, !hold);
		Engine.Step(0.05f);
		if (!hold) Input.SetMouse(at, false, false, false);
	}

	static PlayControl Play() { return Game.Find("playUI").GetComponent<PlayControl>(); }

	[Fact]
	public void TappingTheGroundSendsLunaThereAndHoldingStepsHer()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		GameObject luna = Game.Find("playerObj");
		NavMeshAgent agent = luna.GetComponent<NavMeshAgent>();

		// the sea while riding, without coral: refused
		Game.Find("ground").tag = "Sea";
		d.ridingMode = true;
		Touch(new Vector3(960, 400, 0));
		Assert.Equal("산호가 없으면 바다에 들어갈 수 없다.", Game.Text("panel_infoTextWindow/panel_infoTextWindow_sub/Text"));
		Assert.Equal(new Vector3(2, 0, 3), luna.transform.position);

		// the ground: a quarter screen right of Luna is 4 units from her (the camera looks along -z)
		Game.Find("ground").tag = "Untagged";
		d.ridingMode = false;
		Game.Wait(2.5f);
		Touch(new Vector3(960, 400, 0));
		// A touch at x 960 lies a quarter screen right of Luna and maps to 4 units, so from x 2
		// she is sent to x −2.
		Assert.Equal(new Vector3(-2, 0, 3), agent.destination);
		Assert.Equal("run_1", d.nowAnimationName);
		Assert.NotNull(GameObject.Find("fieldTouchSign(Clone)"));
		Game.Wait(1.5f);
		Assert.Equal(new Vector3(-2, 0, 3), luna.transform.position);
		Assert.Equal("idle_standing", d.nowAnimationName);

		// held a quarter screen left: 1.3 a step, step after step
		Touch(new Vector3(320, 400, 0), true);
		Game.Wait(0.1f);
		// Held on the left, each step sets the destination 1.3 ahead, −2 + 1.3 = −0.7, and new
		// steps keep coming, so within 1 s she passes x 0.
		Assert.Equal(new Vector3(-0.7f, 0, 3), agent.destination);
		Game.Wait(1f);
		Assert.True(luna.transform.position.x > 0);
		Input.SetMouse(Vector3.zero, false, false, false);
	}

	[Fact]
	public void TheJoystickSteersLuna()
	{
		Game.Reset();
		// Set before Enter so the entry shows the joystick, with alpha 1.
		PlayerPrefs.SetInt("joystickMode", 1);
		FieldScene.Enter();
		GameObject luna = Game.Find("playerObj");
		GameObject stick = Game.Find("playUI/BottomLeft/button_joystick");
		Assert.Equal(1f, stick.GetComponent<CanvasGroup>().alpha);

		// pressed on the joystick, the finger straight above its centre: she faces -23 degrees and walks on
		Game.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().currentSelectedGameObject = stick;
		Touch(new Vector3(0, 100, 0), true);
		// A yaw of 337 is −23 degrees, and the destination is one unit from the start, up and to
		// the left.
		Assert.Equal(337f, luna.transform.rotation.eulerAngles.y, 2);
		Vector3 dest = luna.GetComponent<NavMeshAgent>().destination;
		Assert.Equal(1f, Vector3.Distance(new Vector3(2, 0, 3), dest), 3);
		Assert.True(dest.x < 2 && dest.z > 3);
		Input.SetMouse(Vector3.zero, false, false, false);
	}

	[Fact]
	public void TheCenterMenuOpensWithGoldAndClockAndCloses()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		EventOperator eo = d.GetComponent<EventOperator>();
		d.gold = 120; d.worldTime = 90; d.hp = 30;
		// blockToHome and noPat make both buttons refuse their click, so Click returns false.
		d.blockToHome = true;
		Play().noPat = true;

		Game.Click("playUI/BottomCenter/panel/button_centerUI");
		Assert.Equal("120", Game.Text("playUI/Center/goldText"));
		Assert.Equal("30 / 50", Game.Text("playUI/BottomCenter/panel/hpText"));
		Assert.Equal(270f, Game.Find("playUI/Center/clockImage/clockArm").transform.rotation.eulerAngles.z, 2);
		// The open menu counts as an event operating until it is closed.
		Assert.True(eo.eventOperating);
		Assert.False(Game.Find("playUI/Center/button_home").GetComponent<Button>().Click());
		Assert.False(Game.Find("playUI/Center/button_pat").GetComponent<Button>().Click());

		Game.Click("playUI/Center/button_close");
		Game.Wait(0.3f);
		Assert.False(eo.eventOperating);
		Assert.False(Game.Find("playUI/Center").GetComponent<CanvasGroup>().interactable);
		Assert.True(Game.Find("playUI/BottomCenter/panel/button_centerUI").GetComponent<Button>().interactable);
	}

	// a weapon taken after the fourth moon wand keeps neither its moon blast nor its fast moon charge
	[Fact]
	public void AWeaponAfterTheFourthMoonWandDropsItsMoonPowers()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter("Village_babellia", x => { x.weapon = "moonWand4"; x.myItemList.Add("moonWand2"); }).GetComponent<DataSet>();
		Player luna = Game.Find("playerObj").GetComponent<Player>();
		Assert.True(luna.moonAttackBlast);
		Assert.True(d.fastMoonCharge);

		Game.Click("playUI/BottomCenter/panel/button_centerUI");
		Game.Click("playUI/Center/button_item");
		Game.Wait(0.1f);
		// The row is found by its stringMessage, so the test does not depend on row order; Click
		// must succeed.
		foreach (Transform t in Game.Find("itemBoxPanel/itemBoxPanel_sub/itemListPanel/Viewport/Content").transform)
			if (t.GetComponent<ButtonBasic>() && t.GetComponent<ButtonBasic>().stringMessage == "moonWand2") Assert.True(t.GetComponent<Button>().Click());
		Game.Wait(0.1f);
		Game.Click("itemInfoPanel/itemInfoPanel_sub/button_use");
		Assert.Equal("moonWand2", d.weapon);
		Assert.False(luna.moonAttackBlast);
		Assert.False(d.fastMoonCharge);
	}

	[Fact]
	public void TheMapLooksDownOnLunaAndCloses()
	{
		Game.Reset();
		PlayerPrefs.SetInt("joystickMode", 1);
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		CanvasGroup stick = Game.Find("playUI/BottomLeft/button_joystick").GetComponent<CanvasGroup>();

		Game.Click("playUI/BottomCenter/panel/button_map");
		GameObject map = Game.Find("mapCamera(Clone)");
		// The map camera is made 100 units above Luna's (2,0,3).
		Assert.Equal(new Vector3(2, 100, 3), map.transform.position);
		Assert.True(map.transform.Find("signObjCamera").GetComponent<Camera>().enabled);
		Assert.Equal(180f, Game.Find("dirObj").transform.rotation.eulerAngles.y, 2);
		// The joystick is hidden while the map is open and shown again when it closes.
		Assert.Equal(0f, stick.alpha);

		Game.Click("playUI/BottomCenter/button_closeMap");
		Assert.False(map.GetComponent<Camera>().enabled);
		Assert.False(Game.Find("dirObj/obj").GetComponent<MeshRenderer>().enabled);
		Assert.False(d.GetComponent<EventOperator>().eventOperating);
		Assert.Equal(1f, stick.alpha);

		// opened again: the same camera, on again
		Game.Click("playUI/BottomCenter/panel/button_map");
		// The camera made by the first open is enabled again rather than cloned a second time.
		Assert.True(map.GetComponent<Camera>().enabled);
		Assert.True(Game.Find("dirObj/obj").GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void TheHomeMagicTakesLunaHome()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();

		Game.Click("playUI/BottomCenter/panel/button_centerUI");
		Game.Click("playUI/Center/button_home");
		Assert.Equal("homeMagic", Game.Find("playerObj").GetComponent<Animator>().state);
		Assert.NotNull(GameObject.Find("homeMagic(Clone)"));
		// About 3 s in, the mini talk shows, and 3.5 s later the house level is loaded with
		// startPoint as the entry point.
		Game.Wait(3.1f);
		Assert.Equal("집으로 돌아가자.", Game.Text("miniTalkBox/Image/Text"));
		Game.Wait(3.5f);
		Assert.Equal("LunaHouse_cave", Application.loadedLevelName);
		Assert.Equal("startPoint", d.iniStartPos);
		Assert.True(d.afterHomeMagic);
	}

	[Fact]
	public void OptionsInTheFieldTurnTheJoystickOnAndGoBackToTheTitle()
	{
		Game.Reset();
		FieldScene.Enter();
		const string Sub = "optionPanel/optionPanel_sub/";
		Game.Click("playUI/BottomCenter/panel/button_centerUI");
		Game.Click("playUI/Center/button_option");
		Game.Wait(0.1f);

		Game.Click(Sub + "button_movingOption");
		// The moving option sets joystickMode to 1 both in PlayerPrefs and on PlayControl.
		Assert.Equal(1, PlayerPrefs.GetInt("joystickMode"));
		Assert.True(Play().joystickMode);

		Game.Click(Sub + "button_toTitle");
		Assert.Equal("타이틀로 돌아갈까요?", Game.Text("questionPanel_YN/questionPanel_YN_sub/infoText"));
		Game.Click("questionPanel_YN/questionPanel_YN_sub/button_yes");
		Game.Wait(2.1f);
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void TheTentRestsLunaSavesAndReloadsTheScene()
	{
		using DecimalCommas comma = new DecimalCommas(); // Luna's place is kept as a diary keeps it
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		Game.Find("playerObj").transform.position = new Vector3(2.5f, 0, 3);
		d.worldTime = 100; d.hp = 10; d.mp = 2;

		// as the item box does when the tent is used
		d.tenting = true;
		// The tent swaps Luna for luna_tenting, moves worldTime from 100 to 150 and raises both
		// maxima by 3, refilling HP and MP.
		Game.Find("playUI").SendMessage("SetTent");
		Engine.Step(0.05f);
		Assert.NotNull(GameObject.Find("luna_tenting"));
		Assert.Null(GameObject.Find("playerObj"));
		Assert.Equal(150, d.worldTime);
		Assert.Equal(53, d.maxHp); Assert.Equal(53, d.hp);
		Assert.Equal(23, d.maxMp); Assert.Equal(23, d.mp);

		Game.Wait(1.6f);
		Assert.Equal("쿨쿨...", Game.Text("miniTalkBox/Image/Text"));
		Game.Wait(3.5f);
		Assert.True(Game.Find("diaryPanel").GetComponent<DiaryPanel>().tenting);
		Assert.Equal("일기 쓰기", Game.Text("diaryPanel/diaryPanel_sub/TitleText"));
		Game.Click("diaryPanel/diaryPanel_sub/Scroll View/Viewport/Content/diaryButton_0");
		Game.Click("questionPanel_YN_diary/questionPanel_YN_diary_sub/button_yes");
		// Field 44 of the saved diary_0, split on '|', is Luna's place.
		Assert.Equal("2.5,0,3", PlayerPrefs.GetString("diary_0").Split('|')[44]);
		Assert.False(d.tenting);

		// the diary's close after saving: the scene loads again, Luna back where the tent stood
		Game.Wait(1.1f);
		// Closing the diary reloads the level, so playUI is gone until Build makes the scene
		// again.
		Assert.Null(GameObject.Find("playUI"));
		Assert.Equal("Village_babellia", Application.loadedLevelName);

		FieldScene.Build();
		Game.Wait(0.5f);
		// She enters where the tent stood, and the rest message shows again.
		Assert.Equal(new Vector3(2.5f, 0, 3), Game.Find("playerObj").transform.position);
		Assert.Equal("HP와 MP가 모두 회복되었다.", Game.Text("panel_infoTextWindow/panel_infoTextWindow_sub/Text").Trim());
	}
}

// Luna's home: coming home, tapping room objects, the pot, the magic book, the bed, the door and the warp list.
using System;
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
	static DataSet Home(Action<DataSet> before = null, float settle = 1.5f)
	{
		// Reset comes first, so the scene is entered from an empty world with the Korean language
		// option, which the texts asserted below are written in.
		Game.Reset();
		// House runs inside the before callback, so the room objects exist before HomeEvent
		// starts; the caller's own before runs after it and can change the player data on top.
		DataSet d = FieldScene.Enter("LunaHouse_cave", x => { House(); if (before != null) before(x); }).GetComponent<DataSet>();
		// The default 1.5 s lets the entry finish before the test looks; tests that check the very
		// first moment after entering pass 0.
		Game.Wait(settle);
		return d;
	}

	// the scene's objects that HomeEvent and the panels look up (startPoint, Canvas and the ground come from
	// FieldScene): points on the floor, room objects tagged RoomObject with boxes, and the event points of the pot,
	// the bed and the door naming the home's event scripts
	static void House()
	{
		// Every point sits on the floor at y 0, so At(x, z) matches Luna standing on one of them.
		Point("warpPoint", 0, 5);
		Point("warpCircleEvent", 2, 3);
		// The centre's box is flattened to 3 by 0.1 by 3, which the warp tests tap.
		Room("centerPoint", 2, 3).GetComponent<BoxCollider>().size = new Vector3(3, 0.1f, 3);
		Room("potPanel", -2, 7);
		// Raised by 3, the pot's eye point ends at (-2, 3, 4), where the camera test expects the
		// camera.
		Point("potEyePoint", -2, 4).transform.position += Vector3.up * 3;
		Point("potLookingPoint", -2, 7);
		Room("itemBoxPanel", 0, 9);
		Point("itemPoint", 0, 8);
		Room("bedPanel", 7, 7);
		// All six bed points share one place, the spot of the bed itself.
		foreach (string p in new[] { "bedPoint2", "bedPoint3", "bedPoint4", "bedPoint5", "bedEyePoint", "bedEyePoint2" }) Point(p, 7, 7);
		Room("magicPanel", -4, 3);
		Point("magicPoint", -3, 3);
		Room("doorPanel", 7, 0);
		Point("doorPoint_2", 5, 1);
		Point("doorOutPoint", 7, -1);
		// The door gets an Animation so the entry test can read that the clip played is "open".
		Point("doorObj", 7, 0).AddComponent<Animation>();
		// Each event point starts its script when its switch turns on: the pot on witch_move, the
		// bed on home_sleep and the door on switch 8, which the door tests read directly.
		EventPoint("potPoint", -2, 6, (int)DataSet.Switch.witch_move, "EventFiles/event_15");
		EventPoint("bedPoint", 7, 6, (int)DataSet.SwitchList.home_sleep, "EventFiles/event_16");
		EventPoint("doorPoint", 6, 0, 8, "EventFiles/event_17");
		// HomeEvent is added last, once every object it looks up exists; Loaded treats the
		// disappearance of this named object as the sign that a new level has loaded.
		new GameObject("homeEvent").AddComponent<HomeEvent>();
	}

	/// <summary>
	/// An empty object at (x, 0, z); Room and EventPoint both start from it.
	/// </summary>
	static GameObject Point(string name, float x, float z)
	{
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, 0, z);
		return g;
	}

	static GameObject Room(string name, float x, float z)
	{
		GameObject g = Point(name, x, z);
		// The tag and collider make the object a tap target; the box centre is 0.5 above the floor
		// point, and Tap aims at that centre.
		g.tag = "RoomObject";
		g.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
		return g;
	}

	// an event point that starts its script once its switch is on
	static void EventPoint(string name, float x, float z, int startSwitch, string script)
	{
		EventLoader e = Point(name, x, z).AddComponent<EventLoader>();
		e.eventName = script;
		e.meetingRange = 1;
		e.startSwitch = startSwitch;
	}

	// a tap on the screen where a room object is (HomeEvent casts a ray from the camera on the touch's release)
	static void Tap(string name)
	{
		Camera cam = Game.Find("mainCamera").GetComponent<Camera>();
		GameObject g = Game.Find(name);
		// The box's centre, projected to the screen, is where the camera's ray is sure to hit this
		// object's collider.
		Input.SetMouse(cam.WorldToScreenPoint(g.GetComponent<BoxCollider>().bounds.center), false, false, true);
		Engine.Step(0.05f);
		// Setting the mouse back to the origin with every flag off keeps later frames from
		// carrying the tap.
		Input.SetMouse(Vector3.zero, false, false, false);
	}

	// taps a room object and waits while Luna runs to it and its panel opens
	static void Open(string roomObject)
	{
		Tap(roomObject);
		// Three seconds are what the tests allow for the walk to the object and for its panel to
		// open.
		Game.Wait(3f);
	}

	static void Close(string panelPath)
	{
		// Clicks a panel's button, then waits 1.2 s for the panel to go away.
		Game.Click(panelPath);
		Game.Wait(1.2f);
	}

	// a button of a list that a panel made, found by the id it sends
	static void ClickListed(string content, string id)
	{
		// Only direct, active children are searched; if none sends the id, the exception names
		// both the id and the list.
		foreach (Transform b in Game.Find(content).transform)
			if (b.GetComponent<ButtonBasic>() && b.GetComponent<ButtonBasic>().stringMessage == id && b.gameObject.activeSelf)
			{
				// Click returns false for a button that cannot be clicked, so the assert makes
				// such a button fail the test right here.
				Assert.True(b.GetComponent<Button>().Click());
				Game.Wait(0.2f);
				return;
			}
		throw new Exception("no button for " + id + " in " + content);
	}

	static string InfoWindow() { return Game.Text("infoWindow/infoWindow_sub/infoText"); }
	/// <summary>
	/// Positions are compared as Vector3 text, so they match up to the rounding that ToString
	/// applies.
	/// </summary>
	static string Luna() { return Game.Find("playerObj").transform.position.ToString(); }
	static string At(float x, float z) { return new Vector3(x, 0, z).ToString(); }

	[Fact]
	public void ComingInByTheDoorShowsTheHomeHudAndItsDiaryButton()
	{
		// With hp 30 and a maximum of 50, the HUD shows "30 / 50" and the bar is 30 / 50 = 0.6.
		DataSet d = Home(x => { x.worldTime = 100; x.hp = 30; });

		// Coming in by the door leaves Luna on doorPoint_2 at (5, 1).
		Assert.Equal(At(5, 1), Luna());
		Assert.Equal("open", Game.Find("doorObj").GetComponent<Animation>().clipName);
		Assert.True(d.nowHome);
		Assert.Equal("30 / 50", Game.Text("homeUI/BottomCenter/panel/hpText"));
		Assert.Equal(0.6f, Game.Find("homeUI/BottomCenter/panel/playerHpBar").GetComponent<Slider>().value, 3);
		Assert.Equal("20 / 20", Game.Text("homeUI/BottomCenter/panel/mpText"));
		float arm = Game.Find("homeUI/BottomCenter/panel/clockImage/clockArm").transform.rotation.eulerAngles.z;
		// The test reads 360 minus the arm's z angle and accepts anything from 95 to 107 degrees
		// for worldTime 100.
		Assert.InRange(360 - arm, 95f, 107f);

		// The diary button asks a question first; its yes button opens the diary panel, which
		// appears after 0.5 s.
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
		// The name pops up on the very frame of the tap, before Luna moves.
		Assert.Equal("침대", Game.Text("roomObjectNamePanel/Panel/Text"));
		Game.Wait(3f);
		// After the run she stands on bedPoint at (7, 6), not on the bed panel's own place at (7,
		// 7).
		Assert.Equal(At(7, 6), Luna());
		Assert.True(Game.Find("bedPanel/bedPanel_sub/button_yes").activeInHierarchy);
		Assert.Null(GameObject.Find("roomObjectNamePanel"));
	}

	[Fact]
	public void RoomObjectsWaitForOpenPanelsAndTheMagicBookForItsSwitch()
	{
		DataSet d = Home();
		Open("doorPanel");
		// While the door panel is open, a tap on the pot neither moves Luna off the door's event
		// point (6, 0) nor opens the pot panel.
		Open("potPanel");
		Assert.Equal(At(6, 0), Luna());
		Assert.Null(GameObject.Find("potPanel/potPanel_sub"));
		Close("doorPanel/doorPanel_sub/button_no");

		// With no panel open the magic book still ignores taps until switches 120 to 124 are on.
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

	// the pot with three recipes: an item, a magic circle and a pet
	static DataSet AtThePot(params string[] items)
	{
		// Each item is an id, with an optional count after a plus; as the asserts below show, an
		// id without one counts as one.
		DataSet d = Home(x => { x.makingList.AddRange(new[] { "boarMeat2", "m#innc4f", "badRabit-pat" }); x.myItemList.AddRange(items); });
		Open("potPanel");
		return d;
	}

	/// <summary>
	/// Ingredient i's text, shown as held/needed for the chosen count.
	/// </summary>
	static string Need(int i) { return Game.Text(Pot + "itemCount_" + i); }

	static void MakeAndTakeTheResult()
	{
		Game.Click(Pot + "button_make");
		Game.Wait(2f);
		Close("makingResultPanel/makingResultPanel_sub/button_close");
	}

	[Fact]
	public void ThePotMakesTwoOfARecipeFromItsIngredients()
	{
		DataSet d = AtThePot("rabitMeat2+5", "portion_hp+3");
		Assert.Equal("멧돼지 고기", Game.Text(Pot + "text_itemName"));
		// 5 meat are held and one making needs 2; one potion is needed and 3 are held.
		Assert.Equal("5/2", Need(0));
		Assert.Equal("3/1", Need(1));
		Game.Click(Pot + "button_countUp");
		Assert.Equal("개수 : 2", Game.Text(Pot + "itemCount_main"));
		// At a count of 2 the need doubles to 4, so the text becomes 5/4.
		Assert.Equal("5/4", Need(0));

		Game.Click(Pot + "button_make");
		// Pressing make takes the ingredients at once: 5 - 4 and 3 - 2 leave one of each, written
		// without a count.
		Assert.Equal("rabitMeat2|portion_hp", string.Join("|", d.myItemList));
		Game.Wait(2f);
		Assert.Equal("멧돼지 고기", Game.Text("makingResultPanel/makingResultPanel_sub/nameText"));
		Close("makingResultPanel/makingResultPanel_sub/button_close");
		// The two boar meats are added at the front of the list only once the result panel is
		// closed.
		Assert.Equal("boarMeat2+2|rabitMeat2|portion_hp", string.Join("|", d.myItemList));
		// The count has gone back to 1, so one meat held against 2 needed reads 1/2.
		Assert.Equal("1/2", Need(0));
	}

	[Fact]
	public void ThePotRefusesShortIngredientsAndCountsOnlyOneToNine()
	{
		DataSet d = AtThePot("rabitMeat2+3", "portion_hp");
		Game.Click(Pot + "button_countUp");
		// At a count of 2, 3 meat held against 4 needed is short, and the text turns red.
		Assert.Equal("3/4", Need(0));
		Assert.Equal(new Color(1, 0, 0, 1), Game.Find(Pot + "itemCount_0").GetComponent<Text>().color);
		Game.Click(Pot + "button_make");
		Assert.Equal("재료가 모자란다.", InfoWindow());
		// The refused make leaves the item list exactly as it was.
		Assert.Equal("rabitMeat2+3|portion_hp", string.Join("|", d.myItemList));
		Close("infoWindow/infoWindow_sub/button_close");

		// From 2, eight more presses would reach 10; the count stops at 9 and the window says so.
		for (int i = 0; i < 8; i++) Game.Click(Pot + "button_countUp");
		Assert.Equal("한 번에 9개까지 만들 수 있다.", InfoWindow());
		Assert.Equal("개수 : 9", Game.Text(Pot + "itemCount_main"));
		Close("infoWindow/infoWindow_sub/button_close");
		// Ten presses down from 9 stop at 1.
		for (int i = 0; i < 10; i++) Game.Click(Pot + "button_countDown");
		Assert.Equal("개수 : 1", Game.Text(Pot + "itemCount_main"));
	}

	[Fact]
	public void ThePotMakesAMagicCircleAndAPetOnlyOnce()
	{
		DataSet d = AtThePot("rabitMeat2+9", "herb+3");
		Game.Click(Pot + "button_magic1");
		Game.Wait(0.2f);
		ClickListed(Pot + "itemListPanel/Viewport/Content", "m#innc4f");
		Assert.Equal("불꽃 마법진 4", Game.Text(Pot + "text_itemName"));
		MakeAndTakeTheResult();
		// A made circle goes into magicList with "+0" after its id.
		Assert.Equal("m#innc4f+0", string.Join("|", d.magicList));

		ClickListed(Pot + "itemListPanel/Viewport/Content", "badRabit-pat");
		// The pet needs 3 of the 9 meat.
		Assert.Equal("9/3", Need(0));
		MakeAndTakeTheResult();
		Assert.Equal("badRabit-pat", string.Join("|", d.animalList));
		ClickListed(Pot + "itemListPanel/Viewport/Content", "badRabit-pat");
		Game.Click(Pot + "button_make");
		Assert.Equal("이미 함께하는 동료다.", InfoWindow());
		// The refused second pet costs nothing: 9 - 3 = 6 meat are left, and the herbs are gone
		// from the list.
		Assert.Equal("rabitMeat2+6", string.Join("|", d.myItemList));
	}

	// the magic book open on its first slot, with an inner, a middle and an outer circle of each kind
	static DataSet AtTheBook()
	{
		DataSet d = Home(x =>
		{
			for (int i = 120; i <= 124; i++) x.switchList[i] = true; // its tutorial is over
			// Two inner circles, one middle and one outer, each written with "+0".
			x.magicList.AddRange(new[] { "m#innc3f+0", "m#innc3i+0", "m#midc4k+0", "m#outc4k+0" });
		});
		Open("magicPanel");
		return d;
	}

	// picks a circle from the book's list and presses set (or set off)
	static void Choose(string circle, string button = "button_set")
	{
		// Picks the circle from the book's list, then presses the info panel's button and waits
		// 1.2 s for it to close.
		ClickListed(Book + "itemListPanel/Viewport/Content", circle);
		Game.Click(MagicInfo + button);
		Game.Wait(1.2f);
	}

	[Fact]
	public void TheMagicBookPutsCirclesInASlotAndComputesItsMagic()
	{
		DataSet d = AtTheBook();
		Assert.Equal("빈 슬롯이다.", Game.Text(Book + "explainText"));
		Choose("m#innc3f+0");
		// A slot holds three comma-separated places, inner, middle and outer; here only the inner
		// one is filled.
		Assert.Equal("m#innc3f+0,,", d.magicSlot[0]);
		Assert.Equal(1, d.magicProp[0]);
		Assert.Equal(33f, d.magicPower[0]);
		Assert.Equal(5, d.needMPforMagic[0]);
		Assert.Equal(0, d.magicTargetRange[0]);

		// smallImage_i selects which place of the slot the next circle goes to.
		Game.Click(Book + "smallImage_1");
		Choose("m#midc4k+0");
		Game.Click(Book + "smallImage_2");
		Choose("m#outc4k+0");
		Assert.Equal("m#innc3f+0,m#midc4k+0,m#outc4k+0", d.magicSlot[0]);
		// With the middle and outer circles added, power rises from 33 to 43 and the MP cost drops
		// from 5 to 4.
		Assert.Equal(43f, d.magicPower[0]);
		Assert.Equal(4, d.needMPforMagic[0]);
		Assert.StartsWith("[ 불꽃 마법진 3 ]", Game.Text(Book + "explainText"));

		// the outer circle set off while the book shows the second slot: the first slot's magic is computed again
		Game.Click(Book + "button_countUp");
		// The first slot drops its outer circle and its MP cost goes back to 6.
		Choose("m#outc4k+0", "button_setOff");
		Assert.Equal("m#innc3f+0,m#midc4k+0,", d.magicSlot[0]);
		Assert.Equal(6, d.needMPforMagic[0]);
	}

	[Fact]
	public void TheMagicBookExplainsAndComputesACircleOnADeviceWritingDecimalCommas()
	{
		using DecimalCommas comma = new DecimalCommas();
		DataSet d = AtTheBook();
		Choose("m#innc3f+0");
		Game.Click(Book + "smallImage_1");
		ClickListed(Book + "itemListPanel/Viewport/Content", "m#midc4k+0");
		// The explanation prints the middle circle's bonus with the device's comma as 29,999996.
		Assert.EndsWith("속성:위력 강화 (위력 +29,999996%)\n효과: 29,999996%", Game.Text(MagicInfo + "infoText"));
		Game.Click(MagicInfo + "button_set");
		// Setting the circle still gives power 43 and MP 6, the same as inner plus middle in the
		// culture without commas.
		Assert.Equal(43f, d.magicPower[0]);
		Assert.Equal(6, d.needMPforMagic[0]);
	}

	[Fact]
	public void TheMagicBookRefusesACircleInUseAnOuterOneAloneAndTheInnerOneUnderOthers()
	{
		DataSet d = AtTheBook();
		Choose("m#innc3f+0");
		Game.Click(Book + "button_countUp");
		// The second slot carries 110% power, against the first slot's 130%.
		Assert.Equal("둘째 슬롯 (위력 110%)", Game.Text(Book + "slotText"));
		Choose("m#innc3f+0");
		// A circle already set in the first slot is refused for the second.
		Assert.Equal("이미 첫째 슬롯에 넣은 마법진이다.", InfoWindow());
		Close("infoWindow/infoWindow_sub/button_close");
		Close(MagicInfo + "button_close");
		Game.Click(Book + "smallImage_2");
		Choose("m#outc4k+0");
		// An outer circle is refused while the slot has no inner circle.
		Assert.Equal("안쪽 마법진을 먼저 넣어야 한다.", InfoWindow());
		Close("infoWindow/infoWindow_sub/button_close");
		Close(MagicInfo + "button_close");
		// After both refusals the second slot stays empty.
		Assert.Equal(",,", d.magicSlot[1]);

		Game.Click(Book + "button_countDown");
		Game.Click(Book + "smallImage_1");
		Choose("m#midc4k+0");
		Game.Click(Book + "smallImage_0");
		// The inner circle cannot come out while the middle one is still in the slot.
		Choose("m#innc3f+0", "button_setOff");
		Assert.Equal("다른 마법진을 먼저 빼야 안쪽 마법진을 뺄 수 있다.", InfoWindow());
		Close("infoWindow/infoWindow_sub/button_close");
		Game.Click(Book + "smallImage_1");
		Choose("m#midc4k+0", "button_setOff");
		Assert.Equal("m#innc3f+0,,", d.magicSlot[0]);
		Assert.Equal(33f, d.magicPower[0]);
		// Reset empties the slot and sets power 0, MP 0 and property 5.
		Game.Click(Book + "button_reset");
		Assert.Equal(",,", d.magicSlot[0]);
		Assert.Equal(0f, d.magicPower[0]);
		Assert.Equal(0, d.needMPforMagic[0]);
		Assert.Equal(5, d.magicProp[0]);
	}

	// the camera looks into the pot and is sent back: it comes back and the room objects answer again
	[Fact]
	public void TheCameraComesBackFromThePotAndTheRoomAnswersAgain()
	{
		Home();
		GameObject home = Game.Find("homeEvent"), cam = Game.Find("mainCamera");
		Vector3 start = cam.transform.position;
		// Sending SetCamera with the pot's eye point moves the camera to within 0.1 of (-2, 3, 4)
		// in 2 s.
		home.SendMessage("SetCamera", "potEyePoint");
		Game.Wait(2f);
		Assert.True(Vector3.Distance(cam.transform.position, new Vector3(-2, 3, 4)) <= 0.1f);
		// "iniPos" brings the camera back to exactly its starting place, and taps work again.
		home.SendMessage("SetCamera", "iniPos");
		Game.Wait(2f);
		Assert.Equal(start, cam.transform.position);
		Tap("bedPanel");
		Assert.Equal("침대", Game.Text("roomObjectNamePanel/Panel/Text"));
	}

	[Fact]
	public void TheBedRestoresHpAndMpOnYesAndLunaFallsAsleep()
	{
		DataSet d = Home(x => { x.hp = 10; x.mp = 5; });
		Open("bedPanel");
		// No closes the panel and changes nothing.
		Close("bedPanel/bedPanel_sub/button_no");
		Assert.Null(GameObject.Find("bedPanel/bedPanel_sub"));
		Assert.Equal(10f, d.hp);

		Open("bedPanel");
		Game.Click("bedPanel/bedPanel_sub/button_yes");
		// Yes restores hp and mp to their maxima of 50 and 20 on the same frame.
		Assert.Equal(50f, d.hp);
		Assert.Equal(20f, d.mp);
		Assert.Equal("50/50", Game.Text("homeUI/BottomCenter/panel/hpText"));
		// It also sets home_sleep, which starts the bed's event point, and afterSleepAtHome, which
		// the next entry reads.
		Assert.True(d.switchList[(int)DataSet.SwitchList.home_sleep]);
		Assert.True(d.afterSleepAtHome);
		Game.Wait(1f);
		// A second player object, playerObj2, lies at the bed in sleepMotion_2, and playerObj is
		// gone.
		GameObject sleeping = Game.Find("playerObj2");
		Assert.Equal(At(7, 6), sleeping.transform.position.ToString());
		Assert.Equal("sleepMotion_2", sleeping.GetComponent<Animator>().state);
		Assert.Null(GameObject.Find("playerObj"));
	}

	[Fact]
	public void TheDoorOpensTheWayOutOnYes()
	{
		DataSet d = Home();
		Open("doorPanel");
		// No leaves switch 8 off.
		Close("doorPanel/doorPanel_sub/button_no");
		Assert.Null(GameObject.Find("doorPanel/doorPanel_sub"));
		Assert.False(d.switchList[8]);

		Open("doorPanel");
		// Yes turns switch 8 on and enables doorPoint's sphere collider; 0.2 s later the village
		// has loaded.
		Assert.True(Game.Find("doorPanel/doorPanel_sub/button_yes").GetComponent<Button>().Click());
		Assert.True(d.switchList[8]);
		Assert.True(Game.Find("doorPoint").GetComponent<SphereCollider>().enabled);
		Game.Wait(0.2f);
		Assert.Equal("Village_babellia", Application.loadedLevelName);
	}

	// frames pass until `level` is loaded (the house's objects are gone), then its objects are placed again
	static void Loaded(string level)
	{
		Engine.Step(0.05f);
		// The wait is bounded at 10 s, that is 200 frames of 0.05 s.
		for (float t = 0; GameObject.Find("homeEvent") && t < 10; t += 0.05f) Engine.Step(0.05f);
		Assert.Null(GameObject.Find("homeEvent"));
		Assert.Equal(level, Application.loadedLevelName);
		// The loaded level has none of the hand-built objects, so the field is built again, and
		// the house too when the level is the house.
		FieldScene.Build();
		if (level == "LunaHouse_cave") House();
		Game.Wait(1.5f);
	}

	[Fact]
	public void ARoundOfTheHouseLeavesItAsItWas()
	{
		DataSet d = AtThePot("rabitMeat2+5", "portion_hp+3");
		MakeAndTakeTheResult();
		Close(Pot + "button_close");
		Open("bedPanel");
		Game.Click("bedPanel/bedPanel_sub/button_yes");
		Game.Wait(1f);
		Assert.NotNull(GameObject.Find("playerObj2"));

		Loaded("LunaHouse_cave");
		// Having slept, Luna wakes at the bed, and both sleep flags are cleared.
		Assert.Equal(At(7, 6), Luna());
		Assert.False(d.switchList[(int)DataSet.SwitchList.home_sleep]);
		Assert.False(d.afterSleepAtHome);
		Open("doorPanel");
		Game.Click("doorPanel/doorPanel_sub/button_yes");
		Loaded("Village_babellia");
		// Leaving by the door clears switch 8 once the village has loaded.
		Assert.False(d.switchList[8]);

		Application.LoadLevel("LunaHouse_cave");
		Loaded("LunaHouse_cave");
		// Coming back by loading the level puts her at the door again.
		Assert.Equal(At(5, 1), Luna());
		Open("potPanel");
		// The pot still shows its first recipe, and the bed still answers.
		Assert.Equal("멧돼지 고기", Game.Text(Pot + "text_itemName"));
		Close(Pot + "button_close");
		Open("bedPanel");
		Assert.True(Game.Find("bedPanel/bedPanel_sub/button_yes").activeInHierarchy);
	}

	[Fact]
	public void TheWarpListSendsLunaToTheChosenPlace()
	{
		const string List = "panel_warpPanel/panel_warpPanel_sub/Scroll View/Viewport/Content/";
		// Two warp places: the house itself and the castle.
		Home(x => x.warpList.AddRange(new[] { "LunaHouse_cave", "Castle_aramute_new" }));
		Tap("centerPoint");
		Assert.Equal("워프 마법진", Game.Text("roomObjectNamePanel/Panel/Text"));
		Game.Wait(3f);
		// The centre's event point is at (2, 3), where Luna stops and the list opens.
		Assert.Equal(At(2, 3), Luna());
		Assert.Equal("동굴 속 집", Game.Text(List + "button_warp_0/Text"));
		Assert.Equal("아라무테 성", Game.Text(List + "button_warp_1/Text"));

		// The chosen button loads its level; Luna is then placed on that level's warpPoint at (-5,
		// 8).
		Game.Click(List + "button_warp_1");
		Assert.Equal("Castle_aramute_new", Application.loadedLevelName);
		FieldScene.Build();
		Point("warpPoint", -5, 8);
		Game.Wait(0.5f);
		Assert.Equal(At(-5, 8), Luna());
	}

	[Fact]
	public void WithOnePlaceTheCentreOpensNoWarpList()
	{
		DataSet d = Home(x => x.warpList.Add("LunaHouse_cave"));
		// With only the house in the list, Luna still goes to the centre, but no panel opens and
		// UIOperator lists no panels.
		Open("centerPoint");
		Assert.Equal(At(2, 3), Luna());
		Assert.Null(GameObject.Find("panel_warpPanel"));
		Assert.Empty(d.GetComponent<UIOperator>().panelList);
	}

	[Fact]
	public void AfterSleepingLunaWakesAtTheBedLater()
	{
		// Settle 0 checks the entry's first moment: Luna at the bed, the recovery line shown, and
		// worldTime 100 + 50 = 150.
		DataSet d = Home(x => { x.afterSleepAtHome = true; x.worldTime = 100; }, 0);
		Assert.Equal(At(7, 6), Luna());
		Assert.Equal("HP와 MP가 모두 회복되었다.", Game.Text("panel_infoTextWindow/panel_infoTextWindow_sub/Text").Trim());
		Assert.Equal(150f, d.worldTime);
		Assert.False(d.afterSleepAtHome);
		Assert.True(d.nowHome);
	}

	[Fact]
	public void AfterTheHomeMagicLunaIsAtTheCentreAndAfterALostBattleSaysTheLoseLine()
	{
		// Even with iniStartPos on warpPoint, the home magic puts Luna at the centre (2, 3) and
		// clears afterHomeMagic.
		DataSet d = Home(x => { x.afterHomeMagic = true; x.iniStartPos = "warpPoint"; x.GetComponent<BattleSystem>().lose = true; }, 0);
		Assert.Equal(At(2, 3), Luna());
		Assert.Equal("afterHomeMagic", Game.Find("playerObj").GetComponent<Animator>().state);
		Assert.True(d.nowHome);
		Assert.False(d.afterHomeMagic);
		// The lost battle is copied into DataSet.lose, which stays on until the lose line has been
		// said.
		Assert.True(d.lose);
		Game.Wait(0.6f);
		// At 0.6 s Luna's short line appears; at 2.1 s the talk window shows the lose line.
		Assert.Equal("집에 왔다.", Game.Text("miniTalkBox/Image/Text"));
		Game.Wait(1.5f);
		Assert.Equal("루나", Game.Text("talkWindow/textArea/nameText"));
		Assert.Equal("으... 졌어.", Game.Text("talkWindow/textArea/talkText"));
		Game.Wait(2f);
		// Once the talk ends, lose is cleared and Luna stands idle.
		Assert.False(d.lose);
		Assert.Equal("idle_standing", Game.Find("playerObj").GetComponent<Animator>().state);
	}
}

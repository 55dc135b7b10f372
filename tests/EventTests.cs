// Event points: Luna walks into an EventLoader and its script runs, command by command, through EventOperator.DoEvent
// (dialogue, choices and switches, objects, item points, the merchant, the level check).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs event scripts end to end in a simulated field: Field resets the game and enters the scene,
/// Point places an EventLoader whose script Script has just written, and Walk sends Luna toward it
/// so that reaching the point starts the script. WaitFor, Until and Tap then step the engine while
/// the tests read UI texts, DataSet fields and EventOperator.eventOperating. The static errors list
/// is shared by every test: Field empties it and routes Debug.Output into it, and each test ends by
/// asserting it is empty. Field has to run first, because it resets Game before any point or script
/// is made.
/// </summary>
public class EventTests
{
	/// <summary>
	/// Pre-incremented in Script, so the first file is event_test1; it is static and never reset
	/// here, so a later script in the same run gets a new file name instead of overwriting an
	/// earlier one.
	/// </summary>
	static int scripts;
	/// <summary>
	/// Filled by the Debug.Output hook in Field with every logged line that contains "Exception",
	/// so the final Assert.Empty fails a test whose script threw, even if its other checks passed.
	/// </summary>
	static readonly List<string> errors = new List<string>();

	// a field scene (FieldScene.Enter) whose scripts' exceptions are collected
	static DataSet Field(Action<DataSet> before = null, string language = "kr")
	{
		// The reset comes before the scene is entered, so no SystemManager, DataSet or point from
		// an earlier test survives into this one.
		Game.Reset(language);
		errors.Clear();
		// Output still goes to stderr for reading, and only lines containing "Exception" are kept.
		Debug.Output = s => { Console.Error.WriteLine(s); if (s.Contains("Exception")) errors.Add(s); };
		// language is set before the caller's `before` runs, so a test can still change it; the
		// DataSet returned is SystemManager's, after the entry has settled.
		return FieldScene.Enter("Village_babellia", x => { x.language = language; if (before != null) before(x); }).GetComponent<DataSet>();
	}

	/// <summary>
	/// Looked up on each call rather than cached, because Game.Reset and scene reloads replace
	/// SystemManager between and within tests.
	/// </summary>
	static EventOperator Operator() { return Game.Find("SystemManager").GetComponent<EventOperator>(); }

	// an event script of the test's own, written as text the way EventLoader reads it (steps on '|', fields on ':',
	// step 0 unused) into the test's data folder; Resources.Load finds it by its full path, the point's eventName
	static string Script(string text)
	{
		Directory.CreateDirectory(Engine.DataFolder);
		// The returned path leaves off ".txt" while the file on disk has it, matching how the
		// point's eventName is used as a load name.
		string path = Path.Combine(Engine.DataFolder, "event_test" + (++scripts));
		File.WriteAllText(path + ".txt", text);
		return path;
	}

	// an event point as a scene holds it: an object with EventLoader, its inspector fields set by `set`
	static EventLoader Point(string eventName, Vector3 at, Action<EventLoader> set = null, string name = "eventPoint")
	{
		// The default name "eventPoint" is what paths such as "eventPoint/itemObj" in the item
		// tests rely on.
		GameObject p = new GameObject(name);
		p.transform.position = at;
		EventLoader e = p.AddComponent<EventLoader>();
		e.eventName = eventName;
		// Set before `set` runs, so a test can change the range; `set` may even replace eventName,
		// as the point p7 does.
		e.meetingRange = 1;
		if (set != null) set(e);
		return e;
	}

	// Luna walks (her NavMeshAgent) toward a place for some seconds
	static GameObject Walk(Vector3 to, float seconds)
	{
		GameObject luna = Game.Find("playerObj");
		// Luna starts at startPoint (2,0,3), so a destination at z 14 takes her through any point
		// placed between them on x 2.
		luna.GetComponent<NavMeshAgent>().SetDestination(to);
		// Most callers pass 0 and leave the stepping to a later WaitFor or Until, which gives her
		// the frames she needs to reach the point.
		Game.Wait(seconds);
		return luna;
	}

	// a tap on the screen (the mouse button released for one frame)
	static void Tap()
	{
		// Only the last flag is set, so this frame sees a release and no press; it is cleared
		// after one 0.05 s step so the same release is not read twice.
		Input.SetMouse(Vector3.zero, false, false, true);
		Engine.Step(0.05f);
		Input.SetMouse(Vector3.zero, false, false, false);
		Game.Wait(0.5f);
	}

	// frames until the object shows (at most 3 s), and one more for its scripts to start
	static GameObject WaitFor(string path)
	{
		// 60 steps of 0.05 s give the 3 s cap; the loop does not fail when the object never shows,
		// and the outcome is left to Game.Find.
		for (int i = 0; i < 60 && GameObject.Find(path) == null; i++) Engine.Step(0.05f);
		Engine.Step(0.05f);
		return Game.Find(path);
	}

	// frames until the condition holds (at most `seconds`)
	static void Until(Func<bool> condition, float seconds = 5)
	{
		// t counts simulated time, and the assert runs before each step, so with the default 5 the
		// condition gets about 100 frames before "timed out".
		for (float t = 0; !condition(); t += 0.05f)
		{
			Assert.True(t < seconds, "timed out");
			Engine.Step(0.05f);
		}
	}

	static string Where(GameObject g) { Vector3 p = g.transform.position; return p.x + "," + p.y + "," + p.z; }

	const string Talk = "talkWindow/textArea/";

	[Fact]
	public void WalkingIntoAPointRunsItsDialogueAndEndsWithAnAutosave()
	{
		Field();
		// Step 0 is unused, so the script runs two CharacterTalk lines and then EndEvent:Reset;
		// the point at z 8 lies on Luna's way from z 3 to z 14.
		Point(Script("0|CharacterTalk:luna:normal:8001:0|CharacterTalk:merchant:none:8002:1|EndEvent:Reset"), new Vector3(2, 0, 8));
		GameObject luna = Walk(new Vector3(2, 0, 14), 0);
		WaitFor(Talk + "talkText");
		// Right after the window shows, only the start of the line is there; the full line is
		// asserted half a second later, so the text appears over time.
		Assert.Equal("이 꽃", Game.Text(Talk + "talkText"));
		Game.Wait(0.5f);
		Assert.True(Operator().eventOperating);
		// The event stopped her walk short of the point at z 8 and cleared her path, which is why
		// remainingDistance is 0 although her goal was z 14.
		Assert.InRange(luna.transform.position.z, 6.4f, 7f);
		Assert.Equal(0, luna.GetComponent<NavMeshAgent>().remainingDistance);
		Assert.Equal("루나", Game.Text(Talk + "nameText"));
		Assert.Equal("이 꽃, 예쁘다.", Game.Text(Talk + "talkText"));
		Tap();
		Assert.Equal("상인", Game.Text(Talk + "nameText"));
		Assert.Equal("어서 오세요, 손님.", Game.Text(Talk + "talkText"));
		Tap();
		// After the last tap, 1.2 s lets the talk window close and EndEvent:Reset finish.
		Game.Wait(1.2f);
		Assert.Null(GameObject.Find("talkWindow"));
		Assert.False(Operator().eventOperating);
		// The autosave writes Luna's place into diary_1000, and Where builds the same "x,y,z" text
		// to look for.
		Assert.Contains("|" + Where(luna) + "|", PlayerPrefs.GetString("diary_1000"));
		Assert.Empty(errors);
	}

	// an event that fades the field's music out and starts its own before the fade has ended: the new music plays on
	[Fact]
	public void EventMusicStartedDuringAFadeOutKeepsPlaying()
	{
		DataSet d = Field();
		// The StopBGM fade still has about a second to run when BGM_battleBoss starts; four
		// seconds later the new music must be playing at volume 1, not faded or stopped by the old
		// fade.
		Point(Script("0|BGM:StopBGM:2|Wait:1|BGM:BGM_battleBoss:0|EndEvent:Reset"), new Vector3(2, 0, 8));
		Walk(new Vector3(2, 0, 14), 0);
		Game.Wait(4);
		Assert.Equal("BGM_battleBoss", d.nowBGMname);
		Assert.True(d.audioSource.isPlaying);
		Assert.Equal(1, d.audioSource.volume);
		Assert.Empty(errors);
	}

	[Fact]
	public void MiniTalkEmotionInfoIllustrationAndNarrationShowTheirWindows()
	{
		Field();
		// Six commands in one script; MiniTalk leaves its third field empty and still shows its
		// text.
		Point(Script("0|MiniTalk:playerObj::8004|EmotionBox:playerObj:Surprise|InfoMessage:232|Illustration:flowerField|Narration:::8003:1|EndEvent:Reset"), new Vector3(2, 0, 8));
		Walk(new Vector3(2, 0, 14), 0);
		Assert.Equal("안녕!", WaitFor("miniTalkBox/Image/Text").GetComponent<Text>().text);
		Assert.Equal("Surprise", Game.Find("emotionSign/Image").GetComponent<EmotionSprite>().basicName);
		Assert.Equal("HP와 MP가 모두 회복되었다.", Game.Text("panel_infoTextWindow/panel_infoTextWindow_sub/Text"));
		Assert.Equal("flowerField", Game.Find("illustrationPanel/Panel/Image").GetComponent<Image>().sprite.name);
		// The narration shows after the other windows, and the event keeps operating until the
		// narration panel is gone about 3 s later.
		Game.Wait(1.5f);
		Assert.Equal("그날 밤, 달이 밝았다.", Game.Text("narrationPanel/Panel/Text"));
		Assert.True(Operator().eventOperating);
		Game.Wait(3f);
		Assert.Null(GameObject.Find("narrationPanel"));
		Assert.False(Operator().eventOperating);
		Assert.Empty(errors);
	}

	[Fact]
	public void AWaitAndAScreenFadeTakeTheirDottedTimesOnADeviceWritingDecimalCommas()
	{
		using DecimalCommas comma = new DecimalCommas();
		Field();
		// Waits for the entry's own black fade to end, so that the WaitFor below finds the panel
		// made by the event's ScreenColorEffect.
		Until(() => GameObject.Find("blackFadePanel") == null);
		Point(Script("0|Wait:0.5|ScreenColorEffect:0,0,0.5,1:0.5|EndEvent:Reset"), new Vector3(2, 0, 8));
		Walk(new Vector3(2, 0, 14), 0);
		GameObject fade = WaitFor("blackFadePanel/blackFadePanel_sub");
		Assert.Equal("blackScreenFadeIn", fade.GetComponent<Animator>().state);
		// The 0.5 s fade is asserted as animator speed 2, i.e. one over the time; a comma-reading
		// parse of "0.5" would give a different speed.
		Assert.Equal(2f, fade.GetComponent<Animator>().speed);
		// The color field "0,0,0.5,1" is read as RGBA components, split on its commas.
		Assert.Equal(new Color(0, 0, 0.5f, 1), fade.GetComponent<Image>().color);
		Assert.Empty(errors);
	}

	const string Result = "makingResultPanel/makingResultPanel_sub/";

	// the scene is loaded again (Luna's field, the point where it was)
	static void Reenter(Action build)
	{
		// Loading the level removes the hand-built objects, so Build makes them again and `build`
		// puts the point back at its old place.
		Application.LoadLevel("Village_babellia");
		Engine.Step(0.05f);
		FieldScene.Build();
		build();
		Game.Wait(0.5f);
	}

	[Fact]
	public void AnItemPointGivesItsItemAndComesBackAfterItsRegenTime()
	{
		DataSet d = Field();
		// Kept as an Action so the same point, with the game's own event_8 script and a "+2"
		// count, can be rebuilt after each Reenter.
		Action point = () => Point("EventFiles/event_8", new Vector3(2, 0, 8), e => { e.itemID = "portion_hp+2"; e.regenTime = 10; });
		point();
		Game.Wait(0.1f);
		Assert.NotNull(GameObject.Find("eventPoint/itemObj"));
		Walk(new Vector3(2, 0, 14), 0);
		Assert.Equal("체력 물약", WaitFor(Result + "nameText").GetComponent<Text>().text);
		Assert.Equal("HP를 20 회복한다.", Game.Text(Result + "Scroll View/Viewport/Content/infoText"));
		Assert.Null(GameObject.Find("eventPoint/itemObj"));
		// The item goes into the list with its count, as "portion_hp+2".
		Assert.Equal(new[] { "portion_hp+2" }, d.myItemList);
		int taken = d.historyTime;
		Game.Click(Result + "button_close");
		Assert.Equal("portion_hp", Game.Find("emotionSign/Image").GetComponent<Image>().sprite.name);
		// The regen entry ends with '+' and the history time at which the point returns, taken +
		// 10 for a regenTime of 10.
		Assert.Equal(new[] { "EventFiles/event_8200+" + (taken + 10) }, d.regenList);
		Assert.False(Operator().eventOperating);

		Reenter(point);
		// Entering again before that time shows a progress sign and leaves the item off the point.
		Assert.Equal("60%", Game.Text("regenSign(Clone)/Image/Text"));
		Assert.Null(GameObject.Find("eventPoint/itemObj"));

		// One below taken + 10; the asserts below show the point back and the regen entry gone
		// after this entry.
		d.historyTime = taken + 9;
		Reenter(point);
		Assert.NotNull(GameObject.Find("eventPoint/itemObj"));
		Assert.Empty(d.regenList);
		Walk(new Vector3(2, 0, 14), 0);
		WaitFor(Result + "button_close");
		// Two more potions join the two already held in one entry, "portion_hp+4", instead of a
		// second entry.
		Assert.Equal(new[] { "portion_hp+4" }, d.myItemList);
		Assert.Empty(errors);
	}

	[Fact]
	public void ItemPointsGiveGoldAMagicCircleOrAPet()
	{
		// Gold starts at 5, so the "gold+50" point leads to 55.
		DataSet d = Field(x => x.gold = 5);
		string[] items = { "gold+50", "m#innc2i", "badRabit-pat" };
		string[] names = { "골드", "얼음 마법진", "심술 토끼" };
		for (int i = 0; i < items.Length; i++)
		{
			// Point calls `set` at once, so the lambda reads items[i] for this turn of the loop;
			// the points stand 4 units apart on z from 7.
			Point("EventFiles/event_8", new Vector3(2, 0, 7 + 4 * i), e => e.itemID = items[i], "itemPoint" + i);
			// One walk to z 30 reaches the next point in order, since each popup is closed before
			// the following turn.
			Walk(new Vector3(2, 0, 30), 0);
			Assert.Equal(names[i], WaitFor(Result + "nameText").GetComponent<Text>().text);
			Game.Click(Result + "button_close");
			Game.Wait(1.2f);
		}
		Assert.Equal(55, d.gold);
		// The magic circle is stored with "+0"; the pet goes to animalList as it was written, and
		// neither joins myItemList.
		Assert.Equal(new[] { "m#innc2i+0" }, d.magicList);
		Assert.Equal(new[] { "badRabit-pat" }, d.animalList);
		Assert.Empty(d.myItemList);
		Assert.Empty(errors);
	}

	const string Question = "questionPanel_long2/questionPanel_long2_sub/";
	const string Buy = "buyQuestionPanel/buyQuestionPanel_sub/";
	static string Info() { return Game.Text("panel_infoTextWindow/panel_infoTextWindow_sub/Text"); }

	// the merchant's event: a question, then the buy panel (yes) or the sell panel (no)
	static void VisitMerchant(string answer)
	{
		// She first goes back toward the start, outside the point's range, so the second walk
		// enters the point again and starts a new visit.
		Walk(new Vector3(2, 0, 3), 2);
		Walk(new Vector3(2, 0, 14), 0);
		Assert.Equal("어서 오세요. 무엇을 하시겠어요?", WaitFor(Question + "infoText").GetComponent<Text>().text);
		Assert.Equal("사기", Game.Text(Question + "button_yes/Text"));
		Assert.Equal("팔기", Game.Text(Question + "button_no/Text"));
		Game.Click(Question + answer);
		Game.Wait(0.2f);
	}

	[Fact]
	public void BuyingFromTheMerchantCostsGoldAndSellingGivesHalf()
	{
		DataSet d = Field(x => { x.gold = 50; x.myItemList.Add("letter"); });
		// The question's "1" and "3" make yes run step 2 (merchantPanel) and no run step 4
		// (merchantSalePanel), each followed by its own EndEvent; the Merchant component supplies
		// the goods.
		Point(Script("0|QuestionWindow_long:185:181:1:184:3|MakePanel:merchantPanel|EndEvent:Reset|MakePanel:merchantSalePanel|EndEvent:Reset"),
			new Vector3(2, 0, 8), null, "merchantPoint").gameObject.AddComponent<Merchant>().itemList.AddRange(new[] { "rabitMeat2", "portion_hp" });

		VisitMerchant("button_yes");
		// The event has already ended after MakePanel, so the panel stays open with no event
		// operating.
		Assert.False(Operator().eventOperating);
		const string Rows = "merchantPanel/merchantPanel_sub/Scroll View/Viewport/Content/";
		Assert.Equal("물건 사기", Game.Text("merchantPanel/merchantPanel_sub/TitleText"));
		Assert.Equal("토끼 고기", Game.Text(Rows + "mButton_0/nameText"));
		Assert.Equal("10", Game.Text(Rows + "mButton_1/costText"));
		Game.Click(Rows + "mButton_1/button_buy");
		Assert.Equal("체력 물약을(를) 살까요?", Game.Text(Buy + "infoText"));
		Game.Click(Buy + "button_countUp");
		Game.Click(Buy + "button_countUp");
		// Two count-ups from one give three potions at 10 gold each, 30.
		Assert.Equal("3개 : 30 골드", Game.Text(Buy + "text_goldCount"));
		Game.Click(Buy + "button_yes");
		Assert.Equal("샀습니다.", Info());
		// 50 − 30 leaves 20, and the bought potions come first in the list, before the letter.
		Assert.Equal(20, d.gold);
		Assert.Equal(new[] { "portion_hp+3", "letter" }, d.myItemList);
		Assert.Equal("20", Game.Text("merchantPanel/merchantPanel_sub/goldText"));
		Game.Wait(1.2f);

		Game.Click(Rows + "mButton_1/button_buy");
		Game.Click(Buy + "button_countUp");
		Game.Click(Buy + "button_countUp");
		Game.Click(Buy + "button_yes");
		// Three more would cost 30 with only 20 held, so the purchase is refused and gold stays at
		// 20.
		Assert.Equal("골드가 모자랍니다.", Info());
		Assert.Equal(20, d.gold);
		Game.Click(Buy + "button_no");
		Game.Wait(1.2f);
		Game.Click("merchantPanel/merchantPanel_sub/button_close");
		Game.Wait(1.2f);

		VisitMerchant("button_no");
		const string Sale = "merchantSalePanel/merchantSalePanel_sub/Scroll View/Viewport/Content/";
		Assert.Equal("물건 팔기", Game.Text("merchantSalePanel/merchantSalePanel_sub/TitleText"));
		// A potion bought for 10 sells for 5, half its price.
		Assert.Equal("5", Game.Text(Sale + "mButton_0/costText"));
		Game.Click(Sale + "mButton_1/button_buy");
		Assert.Equal("팔 수 없는 물건입니다.", Info());
		Game.Click(Sale + "mButton_0/button_buy");
		Assert.Equal("체력 물약을(를) 팔까요?", Game.Text(Buy + "infoText"));
		// Three count-ups from one would reach four, but only three are held; the text shows 3 for
		// 15, so the count stops at the held amount.
		for (int i = 0; i < 3; i++) Game.Click(Buy + "button_countUp");
		Assert.Equal("3개 : 15 골드", Game.Text(Buy + "text_goldCount"));
		Game.Click(Buy + "button_yes");
		Assert.Equal("팔았습니다.", Info());
		// 20 + 15 gives 35, and the sold-out row is removed, leaving only the unsellable letter.
		Assert.Equal(35, d.gold);
		Assert.Equal(new[] { "letter" }, d.myItemList);
		Game.Wait(0.1f);
		Assert.Equal("편지", Game.Text(Sale + "mButton_0/nameText"));
		Assert.Null(GameObject.Find(Sale + "mButton_1"));
		Game.Click("merchantSalePanel/merchantSalePanel_sub/button_close");
		Game.Wait(1.2f);

		// the question's close button ends the visit
		VisitMerchant("button_close");
		// Closing the question ends the event at once, and neither panel is made.
		Assert.False(Operator().eventOperating);
		Game.Wait(1.2f);
		Assert.Null(GameObject.Find("questionPanel_long2"));
		Assert.Null(GameObject.Find("merchantPanel"));
		Assert.Empty(errors);
	}

	[Fact]
	public void TheLevelCheckClimbsToTheRankTheSwitchesAndFameGiveThenMovesTheEventOn()
	{
		// Switches 136 and 151 and bless 13 set the rank the gage climbs to, which is 8 twelfths
		// here.
		DataSet d = Field(x => { x.switchList[136] = true; x.switchList[151] = true; x.bless = 13; });
		// the empty step holds the event until the level check moves it on
		Point(Script("0|MakePanel:levelCheckPanel||SwitchOn:250|EndEvent:Reset"), new Vector3(2, 0, 8));
		Walk(new Vector3(2, 0, 14), 0);
		Image gage = WaitFor("levelCheckPanel/levelCheckPanel_sub/gage").GetComponent<Image>();
		Image level = Game.Find("levelCheckPanel/levelCheckPanel_sub/levelPoint/level").GetComponent<Image>();
		Game.Wait(0.6f);
		// The fill rises in twelfths: 1 at 0.6 s, 4 at 2.7 s and 8 at 5.5 s; it then holds at 8
		// while the level image appears.
		Assert.Equal(1 / 12f, gage.fillAmount);
		Game.Wait(2.1f);
		Assert.Equal(4 / 12f, gage.fillAmount);
		Game.Wait(2.8f);
		Assert.Equal(8 / 12f, gage.fillAmount);
		Assert.False(level.enabled);
		Game.Wait(1.8f);
		Assert.Equal(8 / 12f, gage.fillAmount);
		Assert.True(level.enabled);
		Assert.Equal("levelClock_a", level.sprite.name);
		Assert.True(Operator().eventOperating);
		// Switch 250 sits after the empty step, so it turns on only once the level check moves the
		// event on, about 4.6 s later.
		Assert.False(d.switchList[250]);
		Game.Wait(4.6f);
		Assert.True(d.switchList[250]);
		Assert.False(Operator().eventOperating);
		Assert.Null(GameObject.Find("levelCheckPanel"));
		Assert.Empty(errors);
	}

	// yes runs step 2 (then jumps over 4), no runs step 4; each check's "ok" step turns a switch on
	const string Choices = "0|QuestionWindow:187:QuestionYes:eventOperator:1:QuestionNo:eventOperator:3|SwitchOn:251|SwitchJump:251:+2:next|SwitchOn:252"
		+ "|ItemCheck:portion_hp:2:next:6|SwitchOn:253|CheckItem:portion_hp+1,letter+1:7:8|SwitchOn:254"
		+ "|CheckHPMP:HP,percent,0.5,9,10|SwitchOn:255|CheckStat:str:10:11:12|SwitchOn:256"
		+ "|SwitchOff:260|SwitchOn:261~263|SetTime:270|AddTip:info:414:1|SetIniStartPos:5,0,5:90|ChangeScene:Village_forest";

	[Fact]
	public void AnswersAndChecksChooseTheStepsAndTheEventSetsTimeTipStartAndScene()
	{
		// Traced with these values: 3 potions pass the check for 2 (253 on); the letter is not
		// held (254 off); HP 20 of 50 is 0.4, under 0.5 (255 off); str 12 reaches 10 (256 on).
		DataSet d = Field(x => { x.myItemList.Add("portion_hp+3"); x.hp = 20; x.str = 12; x.switchList[260] = true; });
		Point(Script(Choices), new Vector3(2, 0, 8));
		Walk(new Vector3(2, 0, 14), 0);
		Assert.Equal("함께 갈까?", WaitFor("questionPanel_YN/questionPanel_YN_sub/infoText").GetComponent<Text>().text);
		Game.Click("questionPanel_YN/questionPanel_YN_sub/button_yes");
		// ChangeScene loads Village_forest, so Build must make that scene's objects before the
		// entry can finish.
		Assert.Equal("Village_forest", Application.loadedLevelName);
		FieldScene.Build();
		Game.Wait(0.5f);
		bool[] s = d.switchList;
		Assert.Equal(new[] { true, false, true, false, false, true }, new[] { s[251], s[252], s[253], s[254], s[255], s[256] });
		// 261~263 turns on the whole range and nothing past it, while SwitchOff clears the 260 set
		// before entry.
		Assert.Equal(new[] { false, true, true, true, false }, new[] { s[260], s[261], s[262], s[263], s[264] });
		GameObject luna = Game.Find("playerObj");
		// SetIniStartPos "5,0,5:90" places her at that point with a y rotation of 90 in the new
		// scene.
		Assert.Equal(new Vector3(5, 0, 5), luna.transform.position);
		Assert.Equal(90, luna.transform.rotation.eulerAngles.y, 3);
		// SetTime 270 holds after the scene change and turns night mode on.
		Assert.Equal(270, d.worldTime);
		Assert.True(d.nightMode);
		// The tip is added a little after the entry, not by the step itself being run.
		Assert.Empty(d.tipList);
		Game.Wait(0.6f);
		Assert.Equal(new[] { "info,414" }, d.tipList);
		Assert.Equal("[ 안내 ]\n메뉴 버튼을 눌러 보자.", Game.Text("blackInfoWindow_rightDown/blackInfoWindow_rightDown_sub/Text"));
		Assert.Equal("tipButton_new", Game.Find("button_tip").GetComponent<Animator>().state);

		// A second point in the new scene is answered no, so step 4 runs and turns 252 on.
		Point(Script(Choices), new Vector3(5, 0, 9));
		Walk(new Vector3(5, 0, 14), 0);
		WaitFor("questionPanel_YN/questionPanel_YN_sub/button_no");
		Game.Click("questionPanel_YN/questionPanel_YN_sub/button_no");
		Assert.True(d.switchList[252]);
		Assert.Empty(errors);
	}

	[Fact]
	public void APointRunsOnlyAsItsSwitchesItemsTimeAndTreasureAllowAndEndsOrGoes()
	{
		// A treasure box is recorded as the level name joined to the object's name.
		DataSet d = Field(x => { x.switchList[271] = true; x.switchList[272] = true; x.tresureBoxList.Add("Village_babellia" + "treasureBox_1"); });
		Action<EventLoader>[] kinds = {
			e => e.startSwitch = 270,                 // off: never runs
			e => e.startSwitch = 271,                 // on: runs
			e => e.destroySingleSwitchIfOn = 272,     // on: gone
			e => e.startItem = "letter",              // not held
			e => e.nightEvent = true,                 // it is day
			e => e.gameObject.AddComponent<Animation>(), // a treasure box opened before
			e => { },                                 // a new treasure box
			e => e.eventName = Script("0|SwitchOn:287|EndEvent:DestroyEnd"),
		};
		// The names of the sixth and seventh points make them treasure boxes: treasureBox_1 is in
		// the list from the start, treasureBox_2 is not.
		string[] names = { "p0", "p1", "p2", "p3", "p4", "treasureBox_1", "treasureBox_2", "p7" };
		for (int i = 0; i < kinds.Length; i++)
			Point(Script("0|SwitchOn:" + (280 + i) + "|EndEvent:End"), new Vector3(2, 0, 6 + 3 * i), kinds[i], names[i]);
		Game.Wait(0.1f);
		// p2 and p4 are removed as soon as the scene has run: p2's destroy switch is on, and p4's
		// night event meets daytime.
		Assert.Null(GameObject.Find("p2"));
		Assert.Null(GameObject.Find("p4"));
		Assert.Equal("close", Game.Find("treasureBox_1").GetComponent<Animation>().clipName);

		// 40 walks of 0.25 s each way give 10 s to z 32 and 10 s back to z 3, passing every point
		// twice.
		for (int i = 0; i < 2; i++)
			for (int k = 0; k < 40; k++) Walk(new Vector3(2, 0, i == 0 ? 32 : 3), 0.25f);
		Assert.Equal(3, Game.Find("playerObj").transform.position.z, 1);
		bool[] s = d.switchList;
		// Only 281 (switch on), 286 (new treasure box) and 287 (p7's own script) are on; 285's box
		// was opened before.
		Assert.Equal(new[] { false, true, false, false, false, false, true, true }, new[] { s[280], s[281], s[282], s[283], s[284], s[285], s[286], s[287] });
		// After EndEvent:End the loader is left disabled, while DestroyEnd removed p7 altogether.
		Assert.False(Game.Find("p1").GetComponent<EventLoader>().enabled);
		Assert.Null(GameObject.Find("p7"));
		Assert.Contains("Village_babellia" + "treasureBox_2", d.tresureBoxList);
		Assert.Empty(errors);
	}

	[Fact]
	public void EventCommandsMakeMoveTurnAnimateAndRemoveObjectsAndMoveTheCamera()
	{
		Field();
		GameObject npc = new GameObject("npc");
		npc.transform.position = new Vector3(6, 0, 8);
		npc.AddComponent<Animator>();
		new GameObject("goal").transform.position = new Vector3(2, 0, 10);
		new GameObject("goal2").transform.position = new Vector3(6, 0, 12);
		new GameObject("camPoint").transform.position = new Vector3(0, 8, 0);
		// The steps run in order: spark at the point, Luna to goal, the npc to goal2, turns, a
		// sign, an animation, the stick hidden, camera moves, a shake, a wait, a view from
		// camPoint, a GoAhead component, then spark removed.
		Point(Script("0|MakeObject:Effect/homeMagicAfter:self:90:spark:::|TargetMovement:playerObj:0:goal:0:4::idle_standing|TargetMovement:npc:0:goal2:1:5"
			+ "|Rotation:npc:180|LookAt:playerObj:npc|SignObj:npc|Animation:npc:0:wave:0:1|SendMessageToTarget:playerObj:HideStick:|CameraMovement:npc:5:0"
			+ "|ShakeEffect:0.5:0.3|Wait:1|CameraView:npc:camPoint|AddComponentAndSendMessageToTarget:npc:SetSpeed:3,0.5:GoAhead|Destroy:spark|EndEvent:Reset"),
			new Vector3(2, 0, 8));
		EventOperator eo = Operator();
		BattleSystem bs = eo.GetComponent<BattleSystem>();
		GameObject luna = Walk(new Vector3(2, 0, 14), 0);
		Until(() => GameObject.Find("spark") != null);
		// "self" places spark at the point's own position, (2,0,8), turned 90 degrees.
		Assert.Equal(new Vector3(2, 0, 8), Game.Find("spark").transform.position);
		Assert.Equal(90, Game.Find("spark").transform.rotation.eulerAngles.y, 3);

		Until(() => Vector3.Distance(luna.transform.position, new Vector3(2, 0, 10)) < 0.01f);
		// The npc has not moved when Luna reaches goal, so its TargetMovement waits for hers to
		// finish.
		Assert.Equal(new Vector3(6, 0, 8), npc.transform.position);
		Until(() => npc.GetComponent<Animator>().state == "wave");
		Assert.True(Vector3.Distance(npc.transform.position, new Vector3(6, 0, 12)) < 0.1f);
		Assert.Equal(180, npc.transform.rotation.eulerAngles.y, 3);
		// From (2,0,10) to the npc at (6,0,12), the offset is x 4, z 2, and atan2(4, 2) is 63.43
		// degrees.
		Assert.Equal(63.43f, luna.transform.rotation.eulerAngles.y, 1);
		Assert.Same(npc, Game.Find("signObj/Panel").GetComponent<itemMiniPopSprite>().targetObj);
		Assert.False(luna.transform.Find("stick").GetComponent<MeshRenderer>().enabled);

		Until(() => bs.eventShaking);
		Camera cam = Game.Find("mainCamera").GetComponent<Camera>();
		Assert.Equal(22, cam.fieldOfView);
		// the camera came to the npc and shakes about it (by up to 0.5 each way)
		Assert.True(Vector3.Distance(cam.transform.position, npc.transform.position + eo.rCameraPositionWithPlayerObj) <= 0.75f);
		Until(() => !bs.eventShaking, 0.4f);
		Assert.True(eo.eventOperating);

		Until(() => npc.GetComponent<GoAhead>() != null);
		Assert.True(Vector3.Distance(cam.transform.position, new Vector3(0, 8, 0)) <= 0.5f);
		// The event has already ended when GoAhead appears, because EndEvent follows that step and
		// spark has gone with it.
		Assert.False(eo.eventOperating);
		Assert.Null(GameObject.Find("spark"));
		Game.Wait(0.3f);
		// Turned 180 degrees, the npc's forward is −z, so GoAhead takes it below its z of 12.
		Assert.True(npc.transform.position.z < 11.3f);
		// !npc relies on Unity's equality for destroyed objects, so this waits until the npc is
		// destroyed.
		Until(() => !npc, 0.5f);
		Assert.Empty(errors);
	}

	// the partner of no battle is no pet: nothing is summoned and the script goes on
	[Fact]
	public void SetAnimalWithNoPartnerSummonsNothingAndGoesOn()
	{
		DataSet d = Field();
		Point(Script("0|SetAnimal:self|SwitchOn:250|EndEvent:Reset"), new Vector3(2, 0, 8));
		// 1.5 s is enough for the whole short script, so no WaitFor is needed.
		Walk(new Vector3(2, 0, 14), 1.5f);
		Assert.True(d.switchList[250]);
		Assert.False(Operator().eventOperating);
		Assert.Empty(errors);
	}

	[Fact]
	public void SkipJumpsOverTheFollowingLinesInEnglishToo()
	{
		DataSet d = Field(null, "en");
		Point(Script("0|CharacterTalk:luna:normal:8001:0|CharacterTalk:merchant:none:8002:1|CharacterTalk:luna:normal:8004:0|SwitchOn:250|EndEvent:Reset"), new Vector3(2, 0, 8));
		Walk(new Vector3(2, 0, 14), 0);
		WaitFor(Talk + "talkText");
		Game.Wait(0.5f);
		Assert.Equal("Luna", Game.Text(Talk + "nameText"));
		Assert.Equal("What a pretty flower.", Game.Text(Talk + "talkText"));
		// Skip jumps over the remaining talk lines and runs the steps after them, so switch 250 is
		// on and the event is over within 0.3 s.
		Game.Click("talkWindow/button_skip");
		Game.Wait(0.3f);
		Assert.True(d.switchList[250]);
		Assert.False(Operator().eventOperating);
		// The last shown line stays in the window until it closes, about a second later.
		Assert.Equal("What a pretty flower.", Game.Text(Talk + "talkText"));
		Game.Wait(1f);
		Assert.Null(GameObject.Find("talkWindow"));

		// She stopped near z 7 at the first point, so this point at z 4 lies on her way back to z
		// 3; with only one line to show, Skip cannot be pressed.
		Point(Script("0|CharacterTalk:luna:normal:8004:0|EndEvent:Reset"), new Vector3(2, 0, 4), null, "lastLine");
		Walk(new Vector3(2, 0, 3), 0);
		WaitFor(Talk + "talkText");
		Assert.False(Game.Find("talkWindow/button_skip").GetComponent<Button>().interactable);
		Assert.Empty(errors);
	}
}

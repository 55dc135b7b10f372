// Battles: the wild-battle event (EventFiles/event_14) walked into by Luna, and BattleSystem's turns to the end.
using System;
using UnityEngine;
using Xunit;

public class BattleTests
{
	const string Cmd = "battleButtonWindow/battleButtonWindow_sub/";
	const string Magic = "panel_battleMagicWindow/panel_battleMagicWindow_sub/";

	// a field scene with Luna at (2,0,3) and a wild-battle point 3 m away (with its enemy standing on it when
	// `onField`); `before` may change DataSet first
	static DataSet Field(string enemyID, Action<DataSet> before = null, bool onField = false)
	{
		Game.Reset();
		// The fixed seed makes the random draws of a battle come out the same on every run.
		UnityEngine.Random.InitState(7);
		DataSet d = FieldScene.Enter("Village_babellia", data =>
		{
			data.switchList[1] = true;
			data.nowHomeLocation = "LunaHouse_cave";
			// This runs after the defaults above, so a test's own values win.
			if (before != null) before(data);
		}).GetComponent<DataSet>();
		GameObject point = new GameObject("battlePoint");
		point.transform.position = new Vector3(2, 0, 6);
		EventLoader el = point.AddComponent<EventLoader>();
		el.eventName = "EventFiles/event_14";
		el.enemyID = enemyID;
		el.itemID = "portion_hp";
		el.meetingRange = 1;
		// With enemyObjID set, the enemy already stands on the point before any battle.
		if (onField) el.enemyObjID = enemyID;
		Game.Wait(0.2f);
		return d;
	}

	// the enemy is gone, no reward was given, the event is over and the point can run again
	static void NothingGivenAndThePointWaits(DataSet d, string enemy)
	{
		Assert.Null(GameObject.Find(enemy));
		Assert.Empty(d.myItemList);
		Assert.False(d.GetComponent<EventOperator>().eventOperating);
		Assert.True(GameObject.Find("battlePoint").GetComponent<SphereCollider>().enabled);
	}

	// Luna walks into the point and answers the question
	static BattleSystem Meet(DataSet d, bool yes = true)
	{
		d.playerObj.GetComponent<NavMeshAgent>().SetDestination(new Vector3(2, 0, 6));
		// This allows time for the walk and for the question to come up, because the click below
		// needs the panel.
		Game.Wait(2f);
		Game.Click("questionPanel_battle/questionPanel_battle_sub/" + (yes ? "button_yes" : "button_no"));
		Game.Wait(2f);
		return d.GetComponent<BattleSystem>();
	}

	// waits for Luna's command window (or the battle's end) for at most `seconds`
	static bool WaitCommand(BattleSystem bs, float seconds = 20f)
	{
		for (float t = 0; t < seconds; t += 0.1f)
		{
			if (!bs.battleStart) return false;
			Game.Wait(0.1f);
			if (bs.ui.nowPanel != null && bs.ui.nowPanel.name == "battleButtonWindow")
			{
				Game.Wait(0.05f);
				return true;
			}
		}
		// Throwing, rather than returning false, keeps a stuck battle from passing as an ended one
		// in the `while (WaitCommand(bs))` loops.
		throw new Exception("no command window");
	}

	[Fact]
	public void AWildBattleWonByAttacksGivesTheRewardAndSaves()
	{
		DataSet d = Field("slime", data => data.str = 12);
		BattleSystem bs = Meet(d);
		Assert.True(bs.battleStart);
		Assert.Equal("slime", bs.nowEnemyObjID);
		Assert.Equal(30, bs.hpList[0]);

		int attacks = 0;
		while (WaitCommand(bs))
		{
			Game.Click(Cmd + "button_attack");
			attacks++;
		}
		Assert.Equal(0, bs.hpList[0]);
		// The slime, with 30 HP, must survive at least one blow at STR 12.
		Assert.True(attacks > 1);
		Assert.True(d.hp < d.maxHp);

		Game.Wait(1f);
		Game.Click("makingResultPanel/makingResultPanel_sub/button_close");
		Game.Wait(1f);
		Assert.Contains("portion_hp", d.myItemList);
		Assert.False(d.GetComponent<EventOperator>().eventOperating);
		// The win saves to diary_1000, with the scene name in the second field and the reward
		// among the later ones.
		Assert.StartsWith("0|Village_babellia|", PlayerPrefs.GetString("diary_1000"));
		Assert.Contains("|portion_hp|", PlayerPrefs.GetString("diary_1000"));
	}

	[Fact]
	public void AnEnemyStandingOnThePointIsTheOneFoughtWhenLunaComesInRange()
	{
		DataSet d = Field("slime", data => data.str = 12, true);
		GameObject slime = Game.Find("slime");
		// The positions are compared as text, so only the printed precision has to match.
		Assert.Equal(new Vector3(2, 0, 6).ToString(), slime.transform.position.ToString());
		Assert.True(Game.Find("eventRange(Clone)").GetComponent<MeshRenderer>().enabled);
		BattleSystem bs = Meet(d);
		Assert.True(bs.battleStart);
		// The field slime itself is fought, and no second one is spawned.
		Assert.Same(slime, bs.enemyObj[0]);
		Assert.Single(bs.enemyObj);
		Assert.False(Game.Find("eventRange(Clone)").GetComponent<MeshRenderer>().enabled);

		while (WaitCommand(bs)) Game.Click(Cmd + "button_attack");
		Assert.Equal(0, bs.hpList[0]);
		Game.Wait(1f);
		Game.Click("makingResultPanel/makingResultPanel_sub/button_close");
		Game.Wait(1f);
		// Unity's bool test gives false once the object is destroyed, although the reference is
		// still set.
		Assert.False(slime);
		Assert.Contains("portion_hp", d.myItemList);
		Assert.False(d.GetComponent<EventOperator>().eventOperating);
	}

	[Fact]
	public void AFireSpellBurnsTheEnemyAndTooLittleMpIsRefused()
	{
		DataSet d = Field("badRabit-pat", data =>
		{
			data.magicSlot[0] = "m#innc3f,,";
			data.SetMagicSlotStats(0);
			data.mp = 7;
		});
		// SetMagicSlotStats works these out from the slot: power 33 and a cost of 5 MP, so MP 7
		// pays for one cast and leaves 2.
		Assert.Equal(33, d.magicPower[0]);
		Assert.Equal(5, d.needMPforMagic[0]);
		BattleSystem bs = Meet(d);

		WaitCommand(bs);
		Game.Click(Cmd + "button_spell");
		Game.Wait(0.3f);
		Game.Click(Magic + "button_magicSlot_0");
		Transform plan = Game.Find("magicPlan").transform;
		Assert.Equal("magicCircle_m#innc3f", plan.Find("plan_0").GetComponent<MeshRenderer>().material.mainTexture.name);
		Assert.Equal("magicCircle_basic_1", plan.Find("plan_1").GetComponent<MeshRenderer>().material.mainTexture.name);
		Game.Wait(2.8f);
		Assert.Equal(2, d.mp);
		// 40 HP less (33 power less defence 1) leaves 8.
		Assert.Equal(40 - (33 - 1), bs.hpList[0]);
		Assert.Equal(1, bs.bufFireDamageList[0]);
		Assert.Equal("fire", bs.nowMagicType);

		WaitCommand(bs);
		// Two more HP are gone by her next command.
		Assert.Equal(8 - 2, bs.hpList[0]);
		Game.Click(Cmd + "button_spell");
		Game.Wait(0.3f);
		Game.Click(Magic + "button_magicSlot_0");
		Game.Wait(0.5f);
		// 2 MP is under the cost of 5, so nothing is spent, the magic window stays open and HP
		// stays 6.
		Assert.Equal(2, d.mp);
		Assert.Equal("MP가 부족합니다.", Game.Text("panel_infoTextWindow/panel_infoTextWindow_sub/Text").Trim());
		Assert.Equal("panel_battleMagicWindow", bs.ui.nowPanel.name);
		Assert.Equal(6, bs.hpList[0]);
	}

	// each added hit is one more blow (x0.8, x2, x1.5, x1.8, x3 of STR, less the enemy's defence 5); the 2nd and 5th shout
	[Fact]
	public void LunasAttackWithFourAddedHitsLandsFiveHits()
	{
		DataSet d = Field("tiaris", data => { data.str = 10; data.agt = 50; data.addedAttackTime = 4; });
		BattleSystem bs = Meet(d);

		WaitCommand(bs);
		Game.Click(Cmd + "button_attack");
		Game.Wait(5f);
		// With STR 10 against defence 5 the hits are 8-5=3, 20-5=15, 15-5=10, 18-5=13 and 30-5=25,
		// which is 66 in all from 120.
		Assert.Equal(120 - (3 + 15 + 10 + 13 + 25), bs.hpList[0]);
	}

	[Fact]
	public void APotionInBattleHealsAndTheTurnPassesToTheEnemy()
	{
		DataSet d = Field("slime", data => { data.hp = 20; data.myItemList.Add("portion_hp+2"); });
		BattleSystem bs = Meet(d);

		WaitCommand(bs);
		Game.Click(Cmd + "button_item");
		Game.Wait(0.3f);
		Game.Click("itemBoxPanel/itemBoxPanel_sub/itemListPanel/Viewport/Content/button_listItem_count(Clone)");
		Game.Wait(0.3f);
		Game.Click("itemInfoPanel/itemInfoPanel_sub/button_use");
		// 20 HP is healed, and the +2 entry goes down to a plain one.
		Assert.Equal(40, d.hp);
		Assert.Equal(new[] { "portion_hp" }, d.myItemList);
		Assert.Equal("40 / 50", Game.Text("playUI/BottomCenter/panel/hpText"));

		Game.Wait(2f);
		// Turn 0 is the enemy's, because the item used up Luna's turn.
		Assert.Equal(0, bs.nowTurnNum);
		WaitCommand(bs);
		// The slime's blow of 5 less DEF 3 costs 2.
		Assert.Equal(40 - (5 - 3), d.hp);
		Assert.Null(GameObject.Find("itemBoxPanel"));
	}

	[Fact]
	public void EscapingEndsTheBattleWithoutCaptureOrReward()
	{
		DataSet d = Field("badRabit-pat", data => data.agt = 1000);
		BattleSystem bs = Meet(d);

		WaitCommand(bs);
		Game.Click(Cmd + "button_escape");
		Game.Wait(2f);
		Assert.False(bs.battleStart);
		Assert.True(bs.escaped);
		Assert.Empty(d.animalList);
		Assert.Null(GameObject.Find("makingResultPanel"));
		NothingGivenAndThePointWaits(d, "badRabit-pat");
	}

	[Fact]
	public void AtZeroHpTheBattleIsLostAndLunaIsSentHome()
	{
		DataSet d = Field("tiaris", data => data.hp = 1);
		BattleSystem bs = Meet(d);
		Assert.Equal(0, bs.nowTurnNum);

		Game.Wait(3f);
		Assert.Equal(0, d.hp);
		Assert.True(bs.lose);
		Assert.False(bs.battleStart);
		Assert.Null(GameObject.Find(Cmd + "button_attack"));
		Game.Wait(8f);
		// The loss sends Luna to nowHomeLocation as Field set it.
		Assert.Equal("LunaHouse_cave", Application.loadedLevelName);
		Assert.True(d.afterHomeMagic);
		Assert.True(bs.lose);
	}

	[Fact]
	public void APetTakesItsTurnByAgtAndACapturedPatJoins()
	{
		DataSet d = Field("badRabit-pat", data => { data.nowAnimalName = "ballbat-pat"; data.str = 20; });
		BattleSystem bs = Meet(d);
		Assert.Equal("ballbat-pat", bs.subPlayer.name);
		// The enemy has 4, Luna has 5 (the SystemManager default) and the pat has 6.
		Assert.Equal(new float[] { 4, 5, 6 }, bs.agtList);

		WaitCommand(bs);
		// The pat acts before her first command: floor(20*0.5 + 5*0.5) = 12, less defence 1, is
		// 11, leaving 29 of 40.
		Assert.Equal(40 - (Mathf.Floor(20 * 0.5f + 5 * 0.5f) - 1), bs.hpList[0]);
		while (WaitCommand(bs)) Game.Click(Cmd + "button_attack");
		Game.Wait(1f);
		// The captured pat is added after the one already owned.
		Assert.Equal(new[] { "ballbat-pat", "badRabit-pat" }, d.animalList);
	}

	// grayWolf-pat runs Luna at the enemy (STR x1.75, less its defence 1) and she is back at her own speed
	[Fact]
	public void APatThatDashesWithLunaGivesHerBackHerSpeed()
	{
		DataSet d = Field("badRabit-pat", data => { data.nowAnimalName = "grayWolf-pat"; data.str = 20; });
		float speed = d.playerObj.GetComponent<NavMeshAgent>().speed;
		BattleSystem bs = Meet(d);

		WaitCommand(bs);
		// 20 x 1.75 = 35, less defence 1, leaves 6 of 40.
		Assert.Equal(40 - (35 - 1), bs.hpList[0]);
		Assert.Equal(speed, d.playerObj.GetComponent<NavMeshAgent>().speed);
	}

	[Fact]
	public void KateDrainsLunaByMagicHealsHerselfByAsMuchAndIsBeaten()
	{
		DataSet d = Field("kate", data => { data.maxHp = 2000; data.hp = 2000; data.def = 50; data.str = 500; });
		BattleSystem bs = Meet(d);
		Assert.Equal(0, bs.nowTurnNum);

		WaitCommand(bs);
		float drained = 2000 - d.hp;
		// The drain is random, so only a range is checked.
		Assert.InRange(drained, 120, 169);
		// kate starts at 400 and gains exactly what Luna lost.
		Assert.Equal(400 + drained, bs.hpList[0]);
		while (WaitCommand(bs)) Game.Click(Cmd + "button_attack");
		Assert.Equal(0, bs.hpList[0]);
		Assert.False(bs.lose);
		Game.Wait(1f);
		Game.Click("makingResultPanel/makingResultPanel_sub/button_close");
		Game.Wait(1f);
		Assert.Contains("portion_hp", d.myItemList);
	}

	[Fact]
	public void TheBlackLionStrikesOnItsOwnTurnEachTime25Harder()
	{
		DataSet d = Field("crown", data => { data.nowAnimalName = "blackLion-pat"; data.maxHp = 2000; data.hp = 2000; data.str = 10; });
		BattleSystem bs = Meet(d);
		Assert.Equal("blackLion-pat", bs.subPlayer.name);
		Assert.Equal(new float[] { 6, 5, 7 }, bs.agtList);
		Assert.Equal("검은 사자 - 사자의 일격", Game.Text("patActPanel/patActPanel_sub/Text"));

		WaitCommand(bs);
		// The lion's first strike is 200 less crown's defence 20, which is 180 from 1200.
		Assert.Equal(1200 - (200 - 20), bs.hpList[0]);
		Game.Click(Cmd + "button_attack");
		WaitCommand(bs);
		// Luna's own blow takes 1, and the next strike is 25 harder: 225 - 20 = 205.
		Assert.Equal(1200 - 180 - 1 - (225 - 20), bs.hpList[0]);
	}

	// crown walks up to Luna, strikes and walks back: it stands idle only once back at its place, still in its turn
	[Fact]
	public void CrownWalksBackToItsPlaceBeforeItsTurnEnds()
	{
		DataSet d = Field("crown", data => { data.maxHp = 2000; data.hp = 2000; });
		BattleSystem bs = Meet(d);
		WaitCommand(bs);
		GameObject crown = bs.enemyObj[0];
		Vector3 start = crown.transform.position;
		Animator anim = crown.GetComponent<Animator>();

		Game.Click(Cmd + "button_attack");
		// Each loop stops after 200 steps (10 s), so a crown that never attacks or idles fails the
		// asserts instead of hanging.
		for (int i = 0; i < 200 && anim.state != "attack"; i++) Engine.Step(0.05f);
		for (int i = 0; i < 200 && anim.state != "idle"; i++) Engine.Step(0.05f);
		Assert.Equal(start.ToString(), crown.transform.position.ToString());
		// It is still turn 0, the enemy's, so idle comes before the turn ends.
		Assert.Equal(0, bs.nowTurnNum);
		Assert.True(bs.cameraTraceForNowEnemy);
		Assert.True(WaitCommand(bs));
	}

	// Luna's double (EventOperator.MakeLuna2) has no magic of Luna's to turn on her: she runs at her, strikes
	// (STR x weapon, less Luna's DEF) and walks back to her place
	[Fact]
	public void LunasDoubleWithNoMagicToCastStrikesAndWalksBack()
	{
		DataSet d = Field("luna2", data => { data.maxHp = 2000; data.hp = 2000; data.str = 40; });
		// This is the double's place, where she must stand again after her strike.
		new GameObject("mPoint0").transform.position = new Vector3(2, 0, 10);
		// This list makes the double and fights her at once, with no question asked.
		GameObject.Find("battlePoint").GetComponent<EventLoader>().eventList =
			"0|SendMessageToTarget:SystemManager:MakeLuna2:|AddComponentAndSendMessageToTarget:luna2:::Warrior|Battle:luna2|EndEvent:End".Split('|');
		d.playerObj.GetComponent<NavMeshAgent>().SetDestination(new Vector3(2, 0, 6));
		Game.Wait(2f);
		BattleSystem bs = d.GetComponent<BattleSystem>();
		Assert.Equal("luna2", bs.enemyObj[0].name);
		Assert.Equal(0, bs.nowTurnNum);

		Assert.True(WaitCommand(bs));
		// Her blow uses Luna's own STR, weapon and SP values, less Luna's DEF.
		Assert.Equal(2000 - (Mathf.Floor(40 * d.weaponStrEffect + d.sp * d.weaponStrBySPEffect) - d.def), d.hp);
		Assert.Equal(new Vector3(2, 0, 10), bs.enemyObj[0].transform.position);
	}

	// ---- rules and branches ----

	[Fact]
	public void AnsweringNoStartsNoBattleAndThePointWaitsAgain()
	{
		DataSet d = Field("slime");
		BattleSystem bs = Meet(d, false);
		Assert.False(bs.battleStart);
		NothingGivenAndThePointWaits(d, "slime");
	}

	// all at the same AGT: every icon of the order bar stands at its act point
	[Fact]
	public void WithEqualAgtsTheOrderBarIconsStandAtTheActPoint()
	{
		DataSet d = Field("slime,slime", data => data.agt = 3);
		BattleSystem bs = Meet(d);
		Assert.Equal(new float[] { 3, 3, 3 }, bs.agtList);
		for (int i = 0; i < 3; i++)
			Assert.Equal(300, Game.Find("agtPanel/image_" + i).GetComponent<RectTransform>().anchoredPosition.x);
	}

	[Fact]
	public void ADeadEnemyHasZeroHpAndTheBattleGoesOnUntilAllAreDown()
	{
		DataSet d = Field("slime,slime", data => data.str = 100);
		BattleSystem bs = Meet(d);
		Assert.Equal(2, bs.enemyObj.Count);
		// The count is Luna and the two slimes.
		Assert.Equal(3, bs.BattleCount());

		WaitCommand(bs);
		Game.Click(Cmd + "button_attack");
		Assert.True(WaitCommand(bs));
		Assert.Equal(new float[] { 0, 30 }, bs.hpList);
		// A dead enemy's AGT becomes -1 and it is hidden, not destroyed, until the battle ends.
		Assert.Equal(-1, bs.agtList[0]);
		Assert.Equal(2, bs.BattleCount());
		Assert.False(bs.enemyObj[0].activeSelf);

		Game.Click(Cmd + "button_attack");
		// The second kill ends the battle, so no command window follows.
		Assert.False(WaitCommand(bs));
		Assert.Equal(new float[] { 0, 0 }, bs.hpList);
		Assert.Null(GameObject.Find("slime"));
	}

	[Fact]
	public void IceSlowsTheEnemyForMaxIceTimeOfItsTurns()
	{
		DataSet d = Field("tiaris", data =>
		{
			data.maxHp = 2000; data.hp = 2000;
			data.magicSlot[0] = "m#innc3i,,";
			data.SetMagicSlotStats(0);
		});
		BattleSystem bs = Meet(d);

		WaitCommand(bs);
		Game.Click(Cmd + "button_spell");
		Game.Wait(0.3f);
		Game.Click(Magic + "button_magicSlot_0");
		Game.Wait(2.8f);
		// Ice sets a -20% AGT buff, so 8 x 0.8 = 6.4.
		Assert.Equal(-0.2f, bs.bufAgtList[0], 3);
		Assert.Equal(8 * 0.8f, bs.agtList[0], 3);

		WaitCommand(bs);
		// The enemy is still slowed at her next command, and after one more of its turns it is
		// back to 8.
		Assert.Equal(8 * 0.8f, bs.agtList[0], 3);
		Game.Click(Cmd + "button_attack");
		WaitCommand(bs);
		Assert.Equal(0, bs.bufAgtList[0]);
		Assert.Equal(8, bs.agtList[0]);
	}

	[Fact]
	public void AGuestActingBeforeLunaHealsHerBeforeHerCommand()
	{
		DataSet d = Field("slime", data => data.hp = 10);
		GameObject mishel = new GameObject("mishel");
		mishel.transform.position = new Vector3(3, 0, 4);
		mishel.AddComponent<Animator>();
		mishel.AddComponent<NavMeshAgent>();
		mishel.AddComponent<SubPlayer>().SetStart("mishel");
		BattleSystem bs = Meet(d);
		Assert.Same(mishel, bs.friendPlayer);

		WaitCommand(bs);
		// mishel healed her from 10 to maxHp 50 before she chose anything.
		Assert.Equal(50, d.hp);
		// Turn 1 is Luna's.
		Assert.Equal(1, bs.nowTurnNum);
		Assert.False(bs.friendPlayerBeforeActed);
	}

	// a guest (pieberry) and a pat set to act after Luna both act after each of her turns; the pat heals 20% MP
	[Fact]
	public void AGuestAndAPatActingAfterLunaBothActAfterEachOfHerTurns()
	{
		DataSet d = Field("crown", data => { data.nowAnimalName = "blueBird-pat"; data.maxHp = 5000; data.hp = 5000; data.maxMp = 100; data.mp = 0; });
		BattleSystem bs = d.GetComponent<BattleSystem>();
		// This is set before Meet, so the pat holds no place in the order bar and acts after Luna
		// instead.
		bs.subPlayer.GetComponent<SubPlayer>().actAfterPlayerTurn = true;
		GameObject pieberry = new GameObject("pieberry");
		pieberry.transform.position = new Vector3(3, 0, 4);
		pieberry.AddComponent<Animator>();
		pieberry.AddComponent<NavMeshAgent>();
		pieberry.AddComponent<SubPlayer>().SetStart("pieberry");
		Meet(d);
		// Only crown (6) and Luna (5) take turns by AGT.
		Assert.Equal(new float[] { 6, 5 }, bs.agtList);

		WaitCommand(bs);
		Game.Click(Cmd + "button_attack");
		WaitCommand(bs);
		Assert.Equal("fire", bs.nowMagicType);
		// Each round blueBird restores 20% of max MP 100, so MP goes 0, 20, 40.
		Assert.Equal(20, d.mp);
		Game.Click(Cmd + "button_attack");
		WaitCommand(bs);
		Assert.Equal(40, d.mp);
	}

	// blackJoe (allowed by the scene's Canvas) takes the enemy's blows; after three it summons its nuke on the living
	// enemy, and Luna stays where she is
	[Fact]
	public void BlackJoesNukeHitsTheLivingEnemyAndLeavesLunaInPlace()
	{
		DataSet d = Field("slime,crown", data =>
		{
			// This runs after the scene is entered, so the Canvas already exists.
			Game.Find("Canvas").GetComponent<CanvasStarter>().blackJoeOk = true;
			data.nowAnimalName = "blackJoe";
			data.maxHp = 5000; data.hp = 5000; data.str = 100;
			// This gives Luna an item for her last turn, so she does not attack crown herself.
			data.myItemList.Add("portion_hp+9");
		});
		BattleSystem bs = Meet(d);
		SubPlayer joe = bs.subPlayer.GetComponent<SubPlayer>();
		WaitCommand(bs);
		while (joe.blackJoeHit < 3)
		{
			Game.Click(Cmd + "button_attack");
			WaitCommand(bs);
		}
		Assert.Equal(0, bs.hpList[0]);
		Vector3 luna = d.playerObj.transform.position;
		// Because Luna spends her turn on an item, any HP crown loses below comes from the nuke.
		float crown = bs.hpList[1];
		Game.Click(Cmd + "button_item");
		Game.Wait(0.3f);
		Game.Click("itemBoxPanel/itemBoxPanel_sub/itemListPanel/Viewport/Content/button_listItem_count(Clone)");
		Game.Wait(0.3f);
		Game.Click("itemInfoPanel/itemInfoPanel_sub/button_use");
		Assert.True(WaitCommand(bs));
		Assert.True(bs.hpList[1] < crown);
		Assert.Equal(luna, d.playerObj.transform.position);
	}
}

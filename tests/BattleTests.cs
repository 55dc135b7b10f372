// Battles: the wild-battle event (EventFiles/event_14) walked into by Luna, and BattleSystem's turns to the end.
using System;
using UnityEngine;
using Xunit;

public class BattleTests
{
	const string Cmd = "battleButtonWindow/battleButtonWindow_sub/";

	// a field scene with Luna at (2,0,3) and a wild-battle point 3 m away; `before` may change DataSet first
	static DataSet Field(string enemyID, Action<DataSet> before = null)
	{
		Game.Reset();
		UnityEngine.Random.InitState(7);
		DataSet d = FieldScene.Enter("Village_babellia", data =>
		{
			data.switchList[1] = true;
			data.nowHomeLocation = "LunaHouse_cave";
			if (before != null) before(data);
		}).GetComponent<DataSet>();
		GameObject point = new GameObject("battlePoint");
		point.transform.position = new Vector3(2, 0, 6);
		EventLoader el = point.AddComponent<EventLoader>();
		el.eventName = "EventFiles/event_14";
		el.enemyID = enemyID;
		el.itemID = "portion_hp";
		el.meetingRange = 1;
		Game.Wait(0.2f);
		return d;
	}

	// Luna walks into the point and answers the question
	static BattleSystem Meet(DataSet d, bool yes = true)
	{
		d.playerObj.GetComponent<NavMeshAgent>().SetDestination(new Vector3(2, 0, 6));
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
			if (bs.ui.nowPanel != null && bs.ui.nowPanel.name == "battleButtonWindow") return true;
		}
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
		Assert.True(attacks > 1);
		Assert.True(d.hp < d.maxHp);

		Game.Wait(1f);
		Game.Click("makingResultPanel/makingResultPanel_sub/button_close");
		Game.Wait(1f);
		Assert.Contains("portion_hp", d.myItemList);
		Assert.False(d.GetComponent<EventOperator>().eventOperating);
		Assert.StartsWith("0|Village_babellia|", PlayerPrefs.GetString("diary_1000"));
		Assert.Contains("|portion_hp|", PlayerPrefs.GetString("diary_1000"));
	}
}

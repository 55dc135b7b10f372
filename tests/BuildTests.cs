using UnityEngine;
using Xunit;

public class BuildTests
{
	[Fact]
	public void SaveAndLoadASlotThroughDataSet()
	{
		Game.Reset();
		GameObject sm = Scenes.SystemManager();
		DataSet d = sm.GetComponent<DataSet>();
		d.titleMode = false;
		d.playerObj = new GameObject("playerObj");
		d.playerObj.transform.position = new Vector3(1, 0, 2);
		Application.loadedLevelName = "LunaHouse_cave";
		new GameObject("Canvas").AddComponent<RectTransform>();
		new GameObject("BackgroundUI");
		sm.GetComponent<UIOperator>().SetUI();
		Game.Wait(0.5f);
		d.maxHp = 70; d.hp = 33; d.str = 9; d.gold = 120;
		d.myItemList.Add("portion_hp");
		d.switchList[39] = true;

		d.Save(3);
		Assert.StartsWith("0|LunaHouse_cave|", PlayerPrefs.GetString("diary_3"));

		d.maxHp = 1; d.hp = 1; d.str = 1; d.gold = 0; d.myItemList.Clear(); d.switchList[39] = false;
		string scene = d.SetLoadedFile(3);
		Assert.Equal("LunaHouse_cave", scene);
		Assert.Equal(70, d.maxHp);
		Assert.Equal(33, d.hp);
		Assert.Equal(9, d.str);
		Assert.Equal(120, d.gold);
		Assert.Equal(new[] { "portion_hp" }, d.myItemList);
		Assert.True(d.switchList[39]);
		Assert.Equal("1,0,2", d.savedPosition);
	}
}

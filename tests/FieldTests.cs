// Field scene: entry, moving, the center menu, the map, the home magic, options and the tent.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FieldTests
{
	[Fact]
	public void EnteringAFieldPutsLunaAtTheStartWithTheHud()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();

		GameObject luna = Game.Find("playerObj");
		Assert.Equal(new Vector3(2, 0, 3), luna.transform.position);
		Assert.Equal("original", d.weapon);
		Assert.Same(d.stickObj, luna.transform.Find("stick").gameObject);
		Assert.Equal("달의 숲", Game.Text("playUI/Center/titleText"));
		Assert.Equal("1장", Game.Text("playUI/Center/numText"));
		Assert.Equal("지역: 바벨리아 마을", Game.Text("playUI/Center/mapNameText"));
		Assert.Equal("50 / 50", Game.Text("playUI/BottomCenter/panel/hpText"));
		Assert.Equal(1f, Game.Find("playUI/BottomCenter/panel/playerMpBar").GetComponent<Slider>().value);
		Assert.Equal("바벨리아 마을", Game.Text("areaNamePanel/areaNamePanel_sub/Text"));
		Assert.Equal(1, d.historyTime);
		Assert.StartsWith("0|Village_babellia|", PlayerPrefs.GetString("diary_1000"));
		Assert.Contains("|1|2,0,3|", PlayerPrefs.GetString("diary_1000"));
	}
}

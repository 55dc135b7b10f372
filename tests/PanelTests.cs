// The center menu's panels, each opened from its playUI button in a field: the item box, stats, tips, enemies,
// pets, field magic and the recipes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests
{
	const string Info = "itemInfoPanel/itemInfoPanel_sub/";
	const string PetInfo = "patInfoPanel/patInfoPanel_sub/";

	// enters the field (`before` gives the player's data), opens the center menu and clicks one of its buttons
	static DataSet Open(string button, Action<DataSet> before = null)
	{
		// Every test starts from an empty world, so player data only comes from before.
		Game.Reset();
		DataSet d = FieldScene.Enter(before: before).GetComponent<DataSet>();
		Menu(button);
		return d;
	}

	static void Menu(string button)
	{
		// The center menu has to be opened first, because its buttons are only found while it is
		// active.
		Game.Click("playUI/BottomCenter/panel/button_centerUI");
		Game.Click("playUI/Center/" + button);
		Game.Wait(0.1f);
	}

	// a panel's list buttons by the string each sends
	static Dictionary<string, GameObject> List(string panel, string list = "itemListPanel")
	{
		Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();
		// Only children with a ButtonBasic are kept; the keys follow the list's order, and a
		// repeated message keeps the last button.
		foreach (Transform t in Game.Find(panel + "/" + panel + "_sub/" + list + "/Viewport/Content").transform)
			if (t && t.GetComponent<ButtonBasic>()) buttons[t.GetComponent<ButtonBasic>().stringMessage] = t.gameObject;
		return buttons;
	}

	static void Press(GameObject button)
	{
		// An unclickable button fails the test at this point.
		Assert.True(button.GetComponent<Button>().Click());
		Game.Wait(0.1f);
	}

	static void Close(string panel)
	{
		Game.Click(panel + "/" + panel + "_sub/button_close");
		Game.Wait(1.1f);
		// 1.1 s after the close click, the panel must be gone entirely.
		Assert.Null(GameObject.Find(panel));
	}

	// the last short info line (the game writes it again with a space at its end)
	static string Line(DataSet d)
	{
		// Reads the window that UIOperator keeps, looking up its sub panel by the window's own
		// name.
		GameObject w = d.GetComponent<UIOperator>().infoTextWindow;
		return w.transform.Find(w.name + "_sub/Text").GetComponent<Text>().text.Trim();
	}

	// the open info window's text; the window is closed
	static string Window()
	{
		string s = Game.Text("infoWindow/infoWindow_sub/infoText");
		// Closing it right away lets the next click open a fresh window.
		Close("infoWindow");
		return s;
	}

	[Fact]
	public void ItemBoxListsItemsAndUsesAPotionAStatUpAWeaponAndAMagicBook()
	{
		DataSet d = Open("button_item", x =>
		{
			x.myItemList.AddRange(new[] { "portion_hp+2", "powerFruit", "moonWand2", "magicBook1" });
			x.hp = 40;
		});
		Dictionary<string, GameObject> items = List("itemBoxPanel");
		// The list shows the items in the order of myItemList, with a count suffix kept in the
		// key.
		Assert.Equal(new[] { "portion_hp+2", "powerFruit", "moonWand2", "magicBook1" }, items.Keys);
		// The "+2" count shows as the number on the button.
		Assert.Equal("2", items["portion_hp+2"].transform.Find("Text").GetComponent<Text>().text);

		Press(items["portion_hp+2"]);
		Assert.Equal("< 체력 물약 >\n2개 가지고 있다.", Game.Text(Info + "itemNameText"));
		Assert.Equal("HP를 20 회복한다.", Game.Text(Info + "Scroll View/Viewport/Content/infoText"));
		Game.Click(Info + "button_use");
		// 40 + 20 is capped at the maximum 50, yet the line still says 20.
		Assert.Equal(50f, d.hp);
		Assert.Equal("HP가 20 회복되었다.", Line(d));
		Assert.Equal("< 체력 물약 >\n1개 가지고 있다.", Game.Text(Info + "itemNameText"));
		Assert.Equal("50 / 50", Game.Text("playUI/BottomCenter/panel/hpText"));
		Game.Click(Info + "button_use");
		// At full hp the potion is refused and not used up: the one that is left stays, written
		// without a count.
		Assert.Equal("HP가 이미 가득하다.", Line(d));
		Assert.Equal("portion_hp", d.myItemList[0]);
		Close("itemInfoPanel");

		Press(List("itemBoxPanel")["powerFruit"]);
		Game.Click(Info + "button_use");
		// The fruit raises str by 2, to 7, and is removed from the list.
		Assert.Equal(7f, d.str);
		Assert.Equal("힘이 2 올랐다.", Line(d));
		Assert.DoesNotContain("powerFruit", d.myItemList);
		Close("itemInfoPanel");

		Press(List("itemBoxPanel")["moonWand2"]);
		Game.Click(Info + "button_use");
		Assert.Equal("moonWand2", d.weapon);
		// Equipping the wand sets weapon and its strength factor of 1.1.
		Assert.Equal(1.1f, d.weaponStrEffect);
		Assert.Equal("무기를 바꾸었다.", Line(d));
		Close("itemInfoPanel");

		Press(List("itemBoxPanel")["magicBook1"]);
		Game.Click(Info + "button_use");
		Game.Wait(1.1f);
		// The book adds its four lightning circle recipes to makingList.
		Assert.Equal(new[] { "m#innc3t", "m#innc4t", "m#innc5t", "m#innc6t" }, d.makingList);
		Assert.Equal("번개 마법을 배웠다.", Line(d));
		Press(List("itemBoxPanel")["magicBook1"]);
		Game.Click(Info + "button_use");
		Assert.Equal("이미 읽은 책이다.", Line(d));
		// Reading it again is refused, and makingList keeps its four entries.
		Assert.Equal(4, d.makingList.Count);
		Close("itemInfoPanel");
		Close("itemBoxPanel");
	}

	[Fact]
	public void FastListTakesAnItemGivesItBackAndHoldsFive()
	{
		DataSet d = Open("button_item", x =>
		{
			x.myItemList.Add("herb+3");
			x.fastItemList.AddRange(new[] { "portion_hp", "powerFruit", "tent" });
		});
		Press(List("itemBoxPanel")["herb+3"]);
		Game.Click(Info + "button_fast");
		Assert.Equal("빠른 목록에 넣었다.", Window());
		// With three items in the fast list, the herb becomes the fourth, without its count.
		Assert.Equal("herb", d.fastItemList[3]);
		Assert.True(Game.Find(Info + "button_fast/Image").GetComponent<Image>().enabled);
		// The second list shows the herb's count of 3 on its button.
		Assert.Equal("3", List("itemBoxPanel", "itemListPanel2")["herb"].transform.Find("Text").GetComponent<Text>().text);

		Game.Click(Info + "button_fast");
		Assert.Equal("빠른 목록에서 뺐다.", Window());
		Assert.DoesNotContain("herb", d.fastItemList);

		// 3 + 2 fills the fast list to five, so a sixth item is refused.
		d.fastItemList.AddRange(new[] { "moonWand2", "magicBook1" });
		Game.Click(Info + "button_fast");
		Assert.Equal("빠른 목록은 다섯 개까지다.", Window());
		Assert.Equal(5, d.fastItemList.Count);
		Assert.DoesNotContain("herb", d.fastItemList);
	}

	[Fact]
	public void StatPanelShowsStatsTheAttackCountAndThePet()
	{
		DataSet d = Open("button_stat", x =>
		{
			x.str = 50;
			x.bless = 4;
			// One attack plus 2 added attacks shows as 3.
			x.addedAttackTime = 2;
			x.nowAnimalName = "ruka-pat";
		});
		string p = "statPanel/statPanel_sub/";
		Assert.Equal("최대 HP : 50", Game.Text(p + "infoText_0"));
		Assert.Equal("힘 : 50", Game.Text(p + "infoText_3"));
		// str 50 gives the bar a value of 0.1.
		Assert.Equal(0.1f, Game.Find(p + "statBar_3").GetComponent<Slider>().value);
		Assert.Equal("민첩 : 5+5", Game.Text(p + "infoText_4"));
		Assert.Equal("명성 : 4", Game.Text(p + "infoText_6"));
		Assert.Equal("3", Game.Text(p + "attackCountText"));

		Game.Click(p + "button_str");
		Assert.Equal("힘: 공격의 위력을 높인다.", Window());
		Game.Click(p + "button_attackTime");
		Assert.Equal("한 번에 3번 공격한다.", Window());
		Game.Click(p + "button_pat");
		Assert.Equal("< 루카 >\n빠른 사슴. 루나를 태운다.", Window());
		Close("statPanel");
	}

	[Fact]
	public void TipPanelListsTipsByItsTogglesAndClearsTheBadge()
	{
		Game.Reset();
		// Each tip is a kind, then ids separated by commas.
		FieldScene.Enter(before: x => x.tipList.AddRange(new[] { "info,414", "talk,415", "quest,62", "quest,244", "QuestSuccess,245,244" }));
		Game.Click("playUI/BottomRight/Panel/button_tip");
		Game.Wait(0.1f);
		// Opening the tips clears the badge image on the tip button.
		Assert.False(Game.Find("playUI/BottomRight/Panel/button_tip/Image").GetComponent<Image>().enabled);
		// the quest that has its success tip is not listed
		Assert.Equal(new[] { "[안내]\n메뉴 버튼을 눌러 보자.", "[대화]\n집으로 버튼을 눌러 보자.",
			"[퀘스트]\n산호가 없으면 바다에 들어갈 수 없다.", "[퀘스트 완료]\n아침이 되었다." }, Tips());

		string p = "tipPanel/tipPanel_sub/";
		Game.Click(p + "button_info");
		Game.Wait(0.2f);
		// The info toggle's off state is stored in PlayerPrefs as 0.
		Assert.Equal(0, PlayerPrefs.GetInt("tip_info"));
		Assert.Equal(3, Tips().Count);
		Game.Click(p + "button_QuestSuccess");
		Game.Wait(0.2f);
		// The success toggle shares the quest kind's key, tip_quest, so it removes both quest
		// lines and leaves only the talk tip.
		Assert.Equal(0, PlayerPrefs.GetInt("tip_quest"));
		Assert.Equal(new[] { "[대화]\n집으로 버튼을 눌러 보자." }, Tips());
		// two toggles pressed one right after the other: the list is made once
		Game.Click(p + "button_info");
		Game.Click(p + "button_talk");
		Game.Wait(0.2f);
		Assert.Equal(new[] { "[안내]\n메뉴 버튼을 눌러 보자." }, Tips());
		Close("tipPanel");
	}

	static List<string> Tips()
	{
		List<string> tips = new List<string>();
		foreach (Transform t in Game.Find("tipPanel/tipPanel_sub/itemListPanel/Viewport/Content").transform)
			if (t && t.Find("Text")) tips.Add(t.Find("Text").GetComponent<Text>().text);
		return tips;
	}

	[Fact]
	public void EnemyListShowsAnEnemysNameExplanationAndStats()
	{
		Open("button_enemy", x => x.enemyListForInfo.AddRange(new[] { "slime", "boar" }));
		Dictionary<string, GameObject> enemies = List("enemyListPanel");
		Assert.Equal(new[] { "slime", "boar" }, enemies.Keys);

		Press(enemies["boar"]);
		string p = "enemyInfoPanel/enemyInfoPanel_sub/";
		Assert.Equal("멧돼지", Game.Text(p + "text_enemyName"));
		Assert.Equal("앞만 보고 달린다.", Game.Text(p + "Scroll View/Viewport/Content/infoText").Trim());
		// The enemy's stats come as two lines of fixed text.
		Assert.Equal("최대 HP:60   힘:8   마력:2\n민첩:4    물리 방어:3    마법 방어:1", Game.Text(p + "statInfoText"));
		Close("enemyInfoPanel");
		Close("enemyListPanel");
	}

	[Fact]
	public void PetListSummonsAPetThatFollowsOrCarriesLunaAndSetsItOff()
	{
		DataSet d = Open("button_pat", x => x.animalList.AddRange(new[] { "gremy-pat", "ruka-pat" }));
		Assert.Equal(new[] { "gremy-pat", "ruka-pat" }, List("patListPanel").Keys);
		// With no pet along, the set-off button is disabled.
		Assert.False(Game.Find("patListPanel/patListPanel_sub/button_setOff").GetComponent<Button>().interactable);

		Press(List("patListPanel")["gremy-pat"]);
		Assert.Equal("그레미", Game.Text(PetInfo + "text_enemyName"));
		Assert.Equal("작은 요정. 루나를 따라다닌다.", Game.Text(PetInfo + "Scroll View/Viewport/Content/enemyInfoText"));
		Game.Click(PetInfo + "button_select");
		Game.Wait(1.2f);
		Assert.Null(GameObject.Find("patListPanel"));
		GameObject luna = Game.Find("playerObj");
		GameObject gremy = Game.Find("gremy-pat");
		// A following pet stays unparented at Luna's patPoint and moves with its own NavMeshAgent.
		Assert.Null(gremy.transform.parent);
		Assert.Equal(luna.transform.Find("patPoint").position, gremy.transform.position);
		Assert.NotNull(gremy.GetComponent<NavMeshAgent>());
		Assert.True(d.ruminaid);
		Assert.Equal("동물이 함께하게 되었다.", Line(d));
		// two taps send Luna 8 away; at the second she is far enough for the pet to come after her
		Vector3 summoned = gremy.transform.position;
		Tap();
		Game.Wait(2f);
		Tap();
		Game.Wait(3f);
		// The pet has moved more than 4 and is now within 3.5 of Luna.
		Assert.True(Vector3.Distance(summoned, gremy.transform.position) > 4);
		Assert.True(Vector3.Distance(luna.transform.position, gremy.transform.position) < 3.5f);

		Menu("button_pat");
		Press(List("patListPanel")["ruka-pat"]);
		Game.Click(PetInfo + "button_select");
		Game.Wait(1.2f);
		GameObject ruka = Game.Find("ruka-pat");
		// A riding pet is parented to Luna and lines its ridingPoint up with her Bip001.
		Assert.Same(luna.transform, ruka.transform.parent);
		Assert.Equal(ruka.transform.Find("ridingPoint").position, luna.transform.Find("Bip001").position);
		Assert.Null(GameObject.Find("gremy-pat"));
		Assert.True(d.ridingMode);
		// Riding doubles agility through agtEffectByAnimal and replaces the follower, which clears
		// ruminaid.
		Assert.Equal(2f, d.agtEffectByAnimal);
		Assert.False(d.ruminaid);
		Assert.Equal("함께할 동물을 바꾸었다.", Line(d));

		Menu("button_pat");
		Game.Click("patListPanel/patListPanel_sub/button_setOff");
		Game.Wait(0.1f);
		// Setting off clears the name and riding mode, returns the factor to 1, and the window
		// tells how to call the pet back.
		Assert.Equal("", d.nowAnimalName);
		Assert.False(d.ridingMode);
		Assert.Equal(1f, d.agtEffectByAnimal);
		Assert.Null(GameObject.Find("ruka-pat"));
		Assert.Equal("표시를 누르면 다시 부를 수 있다.", Game.Text("blackInfoWindow_bottom/blackInfoWindow_bottom_sub/Text"));
	}

	// a tap on the ground a quarter screen beside Luna
	static void Tap()
	{
		// The tap presses at (960, 400) for one frame, then lets go at the same point.
		Input.SetMouse(new Vector3(960, 400, 0), false, true, true);
		Engine.Step(0.05f);
		Input.SetMouse(new Vector3(960, 400, 0), false, false, false);
	}

	[Fact]
	public void PetsStayWhereTheSceneForbidsChangingThem()
	{
		DataSet d = Open("button_pat", x =>
		{
			x.animalList.AddRange(new[] { "gremy-pat", "ruka-pat" });
			x.nowAnimalName = "ruka-pat";
			// The canvas flag is set inside before, while the scene is still being entered.
			GameObject.Find("Canvas").GetComponent<CanvasStarter>().NoChangePat = true;
		});
		Game.Click("patListPanel/patListPanel_sub/button_setOff");
		// Both setting off and choosing another pet are refused with the same line; the riding pet
		// stays where it is.
		Assert.Equal("여기서는 동물을 바꿀 수 없다.", Line(d));
		Press(List("patListPanel")["gremy-pat"]);
		Game.Click(PetInfo + "button_select");
		Assert.Equal("여기서는 동물을 바꿀 수 없다.", Line(d));
		Assert.Equal("ruka-pat", d.nowAnimalName);
		Assert.Same(Game.Find("playerObj").transform, Game.Find("ruka-pat").transform.parent);
	}

	// slot 1 holds the heal circle, set up as the magic panel sets a slot
	static void HealSlot(DataSet x)
	{
		// The first slot holds only a fire circle, so it has no heal circle.
		x.magicSlot[0] = "m#innc4f+0,,";
		x.magicSlot[1] = "m#innc3r+0,,";
		// Property 4 marks the second slot for healing, and SetMagicSlotStats computes its power
		// and MP cost.
		x.magicProp[1] = 4;
		x.SetMagicSlotStats(0);
		x.SetMagicSlotStats(1);
	}

	[Fact]
	public void FieldMagicHealsFromASlotWithAHealCircle()
	{
		DataSet d = Open("button_magic", x => { HealSlot(x); x.hp = 20; });
		string p = "panel_battleMagicWindow/panel_battleMagicWindow_sub/";
		// power (10 + sp 5) x slot 1's 1.1; MP 4 x slot 1's 0.9
		Assert.Equal("회복 마법진 3\n속성:회복\n회복량:17\n소비 MP:3", Game.Text(p + "text_slot_1"));
		// No text is active for a third slot.
		Assert.Null(GameObject.Find(p + "text_slot_2"));
		Game.Click(p + "button_magicSlot_1");
		// hp 20 + 17 = 37, and mp 20 - 3 = 17.
		Assert.Equal(37f, d.hp);
		Assert.Equal(17f, d.mp);
		Assert.Equal("HP가 17 회복되었다.", Line(d));
		Assert.Equal("37 / 50", Game.Text("playUI/BottomCenter/panel/hpText"));
		Close("panel_battleMagicWindow");
	}

	[Fact]
	public void FieldMagicRefusesWithoutAHealCircleEnoughMpOrLostHp()
	{
		DataSet d = Open("button_magic", x => { HealSlot(x); x.hp = 20; x.mp = 2; });
		string p = "panel_battleMagicWindow/panel_battleMagicWindow_sub/";
		Game.Click(p + "button_magicSlot_0");
		// The slot without a heal circle is refused first, then 2 mp against a cost of 3.
		Assert.Equal("회복 마법진이 없다.", Line(d));
		Game.Click(p + "button_magicSlot_1");
		Assert.Equal("MP가 부족합니다.", Line(d));
		d.mp = 20;
		d.hp = 50;
		Game.Click(p + "button_magicSlot_1");
		Assert.Equal("HP가 이미 가득하다.", Line(d));
		// At full hp the heal is refused and no mp is spent.
		Assert.Equal(20f, d.mp);
	}

	[Fact]
	public void PotPanelListsRecipesByTabWithIngredientsAndCountsOwned()
	{
		Open("button_magicBook", x =>
		{
			x.makingList.AddRange(new[] { "bigPortion_hp", "powerFruit", "m#innc4f", "m#innc4t", "m#innc4i", "m#innc3r" });
			x.myItemList.AddRange(new[] { "herb+2", "portion_hp+3" });
		});
		string p = "potPanel/potPanel_sub/";
		Assert.Equal("마법서", Game.Text(p + "TitleText"));
		foreach (string gone in new[] { "button_make", "button_countUp", "button_countDown", "itemCount_main" })
			Assert.Null(GameObject.Find(p + gone));
		// The first tab holds the recipes that are not circles, in makingList order.
		Assert.Equal(new[] { "bigPortion_hp", "powerFruit" }, List("potPanel").Keys);
		Assert.Equal("큰 체력 물약", Game.Text(p + "text_itemName"));
		Assert.Equal("3/2", Game.Text(p + "itemCount_0"));
		Assert.Equal("2/1", Game.Text(p + "itemCount_1"));
		// bigPortion_hp has two ingredients, so the third count text is disabled.
		Assert.False(Game.Find(p + "itemCount_2").GetComponent<Text>().enabled);

		Press(List("potPanel")["powerFruit"]);
		Assert.Equal("2/3", Game.Text(p + "itemCount_0"));
		// powerFruit needs 3 of an ingredient with only 2 held, so its count shows red.
		Assert.Equal(new Color(1, 0, 0, 1), Game.Find(p + "itemCount_0").GetComponent<Text>().color);

		string[][] tabs = { new[] { "button_magic1", "m#innc4f" }, new[] { "button_magic2", "m#innc4t" },
			new[] { "button_magic3", "m#innc4i" }, new[] { "button_magic4", "m#innc3r" } };
		// Each magic tab lists just its one circle.
		foreach (string[] tab in tabs)
		{
			Game.Click(p + tab[0]);
			Game.Wait(0.2f);
			Assert.Equal(new[] { tab[1] }, List("potPanel").Keys);
		}
		Press(List("potPanel")["m#innc3r"]);
		Assert.Equal("회복 마법진 3", Game.Text(p + "text_itemName"));
		// The heal circle needs the 2 held herbs, shown as 2/2.
		Assert.Equal("2/2", Game.Text(p + "itemCount_0"));

		// Tapping an ingredient image opens a small window with its name and where it can be
		// found.
		Game.Click(p + "needItemImage_0");
		string s = "itemInfoPanel_small/itemInfoPanel_small_sub/";
		Assert.Equal("약초", Game.Text(s + "nameText"));
		Assert.Equal("이 재료를 얻을 수 있는 곳\n바벨리아 마을", Game.Text(s + "areaText"));
		Close("itemInfoPanel_small");
		Close("potPanel");
	}
}

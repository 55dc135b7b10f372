// The diary: save in a slot, load a slot, clear a slot (DiaryPanel with DataSet.Save / SetLoadedFile).
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the diary panel through the same clicks, typing and frame waits a player would make, then
/// checks both the PlayerPrefs entries under diary_&lt;index&gt; and the texts shown in the slots.
/// World builds a bare level around Scenes.SystemManager, and HouseDiary adds a player position for
/// DataSet.Save to record. Load tests save in the house first, keep that string, rebuild the title
/// with World and write the string back before opening the panel. Slot buttons count from 0 while
/// the panel counts from 1: diaryButton_1 is shown as diary 2 and is stored as diary_1.
/// </summary>
public class DiaryTests
{
	const string Slots = "diaryPanel/diaryPanel_sub/Scroll View/Viewport/Content/diaryButton_";
	const string Question = "questionPanel_YN_diary/questionPanel_YN_diary_sub/";

	// SystemManager, Canvas and BackgroundUI in a level that holds no playUI (Luna's house, or the title)
	static DataSet World(string level)
	{
		Game.Reset();
		Application.loadedLevelName = level;
		new GameObject("Canvas").AddComponent<RectTransform>();
		new GameObject("BackgroundUI");
		DataSet d = Scenes.SystemManager().GetComponent<DataSet>();
		// Scenes.SystemManager always sets titleMode to true, so it is set again here from the
		// level name.
		d.titleMode = level == "Title";
		d.GetComponent<UIOperator>().SetUI();
		Game.Wait(0.2f);
		return d;
	}

	// in the house, with the player standing somewhere (what DataSet.Save reads)
	internal static DataSet HouseDiary()
	{
		DataSet d = World("LunaHouse_cave");
		d.playerObj = new GameObject("luna_0");
		d.playerObj.transform.position = new Vector3(3, 0, -2);
		return d;
	}

	// as the title's OpenDiary does (load); for saving HomeControl.OpenSave then sets opening = false
	static void OpenDiary(DataSet d, bool forSaving)
	{
		UIOperator ui = d.GetComponent<UIOperator>();
		ui.CreateWindow("diaryPanel");
		// Must come after CreateWindow, because nowPanel is the window it has just made; without
		// it the panel stays in its reading mode.
		if (forSaving) ui.nowPanel.GetComponent<DiaryPanel>().opening = false;
		Game.Wait(0.2f);
	}

	/// <summary>
	/// The slot is the 0-based button index, so SaveWithTitle(1, …) writes diary_1.
	/// </summary>
	static void SaveWithTitle(int slot, string title)
	{
		Game.Click(Slots + slot);
		Program.Type(Question + "InputField", title);
		Game.Click(Question + "button_yes");
		Game.Wait(1.2f);
	}

	static string InfoText() { return Game.Text("panel_infoTextWindow/panel_infoTextWindow_sub/Text").Trim(); }

	[Fact]
	public void SaveInSlotTwoWithATitle()
	{
		DataSet d = HouseDiary();
		OpenDiary(d, true);
		// Slot 29 shows "30", which confirms the one-off numbering across the whole list.
		Assert.Equal("일기 쓰기", Game.Text("diaryPanel/diaryPanel_sub/TitleText"));
		Assert.Equal("30", Game.Text(Slots + "29/numText"));
		Assert.Equal("빈 일기", Game.Text(Slots + "1/Text"));

		Game.Click(Slots + "1");
		Assert.StartsWith("2번 일기에 쓸까요?", Game.Text(Question + "infoText"));
		Program.Type(Question + "InputField", "Snowy day");
		Game.Click(Question + "button_yes");
		Game.Wait(1.2f);

		// A save is '|'-separated: field 1 holds "level,title", field 44 holds the position as
		// x,y,z joined by commas, so (3,0,-2) becomes "3,0,-2".
		string[] saved = PlayerPrefs.GetString("diary_1").Split('|');
		Assert.Equal("LunaHouse_cave,Snowy day", saved[1]);
		Assert.Equal("3,0,-2", saved[44]);
		// Only the clicked slot's key is written.
		Assert.False(PlayerPrefs.HasKey("diary_0"));
		Assert.Equal("<color=#93fff6>[ Snowy day ]</color>\n장소 : 동굴 속 집\n플레이 시간 : 00:00:00", Game.Text(Slots + "1/Text"));
		// The input field is gone, so the question panel has closed.
		Assert.Null(GameObject.Find(Question + "InputField"));
	}

	[Fact]
	public void LoadSlotThreeFromTheTitle()
	{
		DataSet d = HouseDiary();
		d.maxHp = 80; d.hp = 41; d.str = 12; d.gold = 250;
		d.myItemList.Add("portion_hp");
		d.magicList.Add("m#innc3i");
		d.animalList.Add("pieberry");
		d.switchList[39] = true;
		d.Save(2);
		string saved = PlayerPrefs.GetString("diary_2");

		d = World("Title");
		PlayerPrefs.SetString("diary_2", saved);
		OpenDiary(d, false);
		Assert.Equal("일기 읽기", Game.Text("diaryPanel/diaryPanel_sub/TitleText"));
		// The list for reading offers no clear button.
		Assert.Null(GameObject.Find(Slots + "2/clearDiary"));
		Assert.StartsWith("1장 달빛 아래의 소녀\n장소 : 동굴 속 집", Game.Text(Slots + "2/Text"));

		Game.Click(Slots + "2");
		Assert.Equal("3번 일기를 읽을까요?", Game.Text("questionPanel_YN/questionPanel_YN_sub/infoText"));
		Game.Click("questionPanel_YN/questionPanel_YN_sub/button_yes");
		Game.Wait(1.5f);
		// 1.5 seconds after yes the title is still loaded, under the black fade; the level changes
		// only after the following second.
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("blackFadePanel"));
		Game.Wait(1f);

		Assert.Equal("LunaHouse_cave", Application.loadedLevelName);
		Assert.False(d.titleMode);
		Assert.Equal(80, d.maxHp);
		Assert.Equal(41, d.hp);
		Assert.Equal(12, d.str);
		Assert.Equal(250, d.gold);
		Assert.Equal(new[] { "portion_hp" }, d.myItemList);
		Assert.Equal(new[] { "m#innc3i" }, d.magicList);
		Assert.Equal(new[] { "pieberry" }, d.animalList);
		Assert.True(d.switchList[39]);
		Assert.Equal("3,0,-2", d.savedPosition);
		Assert.Null(GameObject.Find("diaryPanel"));
	}

	// on a device whose numbers use a decimal comma, the diary keeps Luna's place and a load puts her back there
	[Fact]
	public void ALoadedFieldDiaryPutsLunaWhereSheWasUnderADecimalCommaCulture()
	{
		using DecimalCommas comma = new DecimalCommas();
		DataSet d = HouseDiary();
		Application.loadedLevelName = "Village_babellia";
		// Fractional coordinates matter here: with a decimal comma, 3.5 would print as "3,5" and
		// mix with the comma-joined x,y,z field.
		d.playerObj.transform.position = new Vector3(3.5f, 0, -2.25f);
		d.Save(2);
		string saved = PlayerPrefs.GetString("diary_2");

		d = World("Title");
		PlayerPrefs.SetString("diary_2", saved);
		OpenDiary(d, false);
		Game.Click(Slots + "2");
		Game.Click("questionPanel_YN/questionPanel_YN_sub/button_yes");
		Game.Wait(2.5f);
		Assert.Equal("Village_babellia", Application.loadedLevelName);
		// Scenes.Build writes no level but StartScene and Title, so the village's objects are
		// built here before the player's position is read.
		FieldScene.Build();
		Game.Wait(0.5f);
		Assert.Equal(new Vector3(3.5f, 0, -2.25f), Game.Find("playerObj").transform.position);
	}

	[Fact]
	public void ClearSlotFour()
	{
		DataSet d = HouseDiary();
		d.Save(3);
		OpenDiary(d, true);
		Assert.NotEqual("빈 일기", Game.Text(Slots + "3/Text"));

		Game.Click(Slots + "3/clearDiary");
		Assert.Equal("4번 일기를 지울까요?", Game.Text("questionPanel_YN/questionPanel_YN_sub/infoText"));
		Game.Click("questionPanel_YN/questionPanel_YN_sub/button_yes");
		Game.Wait(0.5f);

		// Clearing leaves the key holding "none" instead of removing it.
		Assert.Equal("none", PlayerPrefs.GetString("diary_3"));
		Assert.Equal("빈 일기", Game.Text(Slots + "3/Text"));
	}

	// a title with a mark the save format uses, or longer than 24 characters, is refused and nothing is stored
	[Fact]
	public void TitlesWithSaveMarksOrTooLongAreRefused()
	{
		DataSet d = HouseDiary();
		OpenDiary(d, true);
		SaveWithTitle(1, "day|night");
		// '|' is the save's field separator.
		Assert.Equal("제목에 , | { } & 는 쓸 수 없습니다.", InfoText());
		Assert.NotNull(GameObject.Find(Question + "InputField"));
		Game.Click(Question + "button_no");
		Game.Wait(1.2f);
		// 25 characters, one over the limit.
		SaveWithTitle(1, new string('a', 25));
		Assert.Equal("제목은 24자까지 쓸 수 있습니다.", InfoText());
		// Neither refused title stored anything.
		Assert.False(PlayerPrefs.HasKey("diary_1"));
	}

	// saving again in a slot without a title keeps the title the slot had
	[Fact]
	public void SavingAgainWithoutATitleKeepsTheSlotsTitle()
	{
		DataSet d = HouseDiary();
		OpenDiary(d, true);
		SaveWithTitle(5, "Snowy day");
		d.gold = 99;
		SaveWithTitle(5, "");
		string[] saved = PlayerPrefs.GetString("diary_5").Split('|');
		Assert.Equal("LunaHouse_cave,Snowy day", saved[1]);
		// Field 41 carries the new gold of 99 while the title stays the earlier "Snowy day".
		Assert.Equal("99", saved[41]);
	}

	// in the load list an empty or cleared slot only says so
	[Fact]
	public void AnEmptySlotLoadsNothing()
	{
		DataSet d = World("Title");
		// "none" is what a cleared slot holds; slot 1 has no key at all.
		PlayerPrefs.SetString("diary_0", "none");
		OpenDiary(d, false);
		Assert.Equal("빈 일기", Game.Text(Slots + "0/Text"));
		Game.Click(Slots + "0");
		Assert.Equal("쓰여진 일기가 없습니다.", InfoText());
		Game.Click(Slots + "1");
		Assert.Null(GameObject.Find("questionPanel_YN"));
		// Three seconds pass and the level is still Title, so no load has begun.
		Game.Wait(3f);
		Assert.Equal("Title", Application.loadedLevelName);
	}
}

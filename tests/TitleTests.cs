// The title screen's jobs, driven as the start drives them: Scenes.Build creates StartScene and Title, frames pass,
// buttons are clicked.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
	// a fresh player with these PlayerPrefs ("key=value", ints as numbers) who opens the level
	static void Open(string level, string language, params string[] prefs)
	{
		Game.Reset(language);
		// The builder must be set before LoadLevel so the level's objects come from Scenes.Build.
		Engine.SceneBuilder = Scenes.Build;
		foreach (string p in prefs)
		{
			// kv[0] is the key and kv[1] the value. A value that parses as an int goes through
			// SetInt, so StartPanel=1 is stored as int 1, while diary text goes through SetString.
			string[] kv = p.Split('=');
			int n;
			if (int.TryParse(kv[1], out n)) PlayerPrefs.SetInt(kv[0], n); else PlayerPrefs.SetString(kv[0], kv[1]);
		}
		Application.LoadLevel(level);
		Engine.Step(0.05f);
		Game.Wait(1.2f); // past the Korean title's black fade, which stops a touch while it is up
	}

	// a diary slot as DataSet.Save writes it in that scene: 44 HP, 77 gold, fame (bless) and the switches that are on
	static string Diary(string scene, int fame, params int[] on)
	{
		// loadedLevelName is set before Save so the slot records that scene as its place.
		DataSet d = DiaryTests.HouseDiary();
		Application.loadedLevelName = scene;
		d.hp = 44; d.gold = 77; d.bless = fame;
		foreach (int i in on) d.switchList[i] = true;
		// The text is saved through slot 0 and read back from it, and callers store it under any
		// slot key, such as diary_7.
		d.Save(0);
		return PlayerPrefs.GetString("diary_0");
	}

	// frames pass until the button can be clicked, then it is
	static void ClickWhenReady(string path, float seconds = 10)
	{
		// At 0.05 s steps, the 10 s default is 200 tries. The path is looked up again each step
		// because the button may not exist yet.
		for (float t = 0; t < seconds; t += 0.05f)
		{
			GameObject g = GameObject.Find(path);
			// A missing object converts to false, so the interactable check is reached only for a
			// live button.
			if (g && g.GetComponent<Button>().interactable) { Game.Click(path); return; }
			Engine.Step(0.05f);
		}
		throw new Exception(path + " never became clickable");
	}

	static DataSet Data() { return Game.Find("SystemManager").GetComponent<DataSet>(); }

	[Fact]
	public void FirstLaunchFadesTheLogoAndChoosingEnglishOpensTheTitleInEnglish()
	{
		// With no language passed, the start scene shows the logo first. The language panel is
		// absent at 2 s and present by 6 s.
		Open("StartScene", null);
		Game.Wait(2);
		Assert.Null(GameObject.Find("languagePanel"));
		Game.Wait(4);
		Game.Click("languagePanel/button_en");
		Game.Wait(1.5f);

		// Choosing English stores languageOption, loads Title and, a moment later, its DataSet
		// carries the same language.
		Assert.Equal("en", PlayerPrefs.GetString("languageOption"));
		Assert.Equal("Title", Application.loadedLevelName);
		Game.Wait(0.2f);
		Assert.Equal("en", Data().language);
		Assert.Equal("Start", Game.Text("button_start/Text"));
		Assert.Null(GameObject.Find("lanTitle"));
		Assert.Null(GameObject.Find("startPanel"));
	}

	[Fact]
	public void TitleLabelsBgmTextAndTheCameosOfTheSaves()
	{
		// Slot 0 is saved in the cave with switch 39, and slot 7 in the forest with 106 and 140.
		// Together they decide which characters sit on the title.
		Open("Title", "kr", "StartPanel=1", "diary_0=" + Diary("LunaHouse_cave", 0, 39), "diary_7=" + Diary("Forest", 0, 106, 140));

		Assert.Equal("시작", Game.Text("button_start/Text"));
		Assert.Equal("새로운", Game.Text("button_start/Text/Text"));
		Assert.Equal("읽기", Game.Text("button_load/Text"));
		Assert.Equal("이어하기", Game.Text("button_continue/Text"));
		Assert.Null(GameObject.Find("button_continue/Text/Text"));
		Assert.Equal("타이틀 - 재생 중", Game.Text("bgmText"));
		Assert.NotNull(GameObject.Find("lanTitle"));
		Assert.Equal("sitting_1", Game.Find("pieberry(Clone)").GetComponent<Animator>().state);
		Assert.Equal("sit2", Game.Find("robin(Clone)").GetComponent<Animator>().state);
		Game.Find("nur(Clone)");
		Game.Find("blackJoe(Clone)");
		Assert.Null(GameObject.Find("mishel(Clone)"));
		Assert.Null(GameObject.Find("justice(Clone)"));
	}

	[Fact]
	public void JukeboxStepsThroughTheBgmLinesAndWraps()
	{
		Open("Title", "en", "StartPanel=1");
		// Next cycles Title, Battle, Lalaque and back to Title. Previous from Title wraps to
		// Lalaque, and nowBGMname follows each label.
		Game.Click("button_nextBGM");
		Assert.Equal("Battle - now playing", Game.Text("bgmText"));
		Game.Click("button_nextBGM");
		Assert.Equal("Lalaque - now playing", Game.Text("bgmText"));
		Game.Click("button_nextBGM");
		Assert.Equal("Title - now playing", Game.Text("bgmText"));
		Assert.Equal("BGM_title", Data().nowBGMname);
		Game.Click("button_preBGM");
		Assert.Equal("Lalaque - now playing", Game.Text("bgmText"));
		Assert.Equal("BGM_lalaque", Data().nowBGMname);
	}

	[Fact]
	public void FirstLaunchInKoreanPlaysTheIntroAndTheMarketCheckRefuses()
	{
		Open("Title", "kr");
		Assert.False(Game.Find("button_start").GetComponent<Button>().Click()); // the intro covers the title
		// Each of the three clicks waits until button_c1 is interactable again. The panel is then
		// awaited for up to 15 s.
		ClickWhenReady("startPanel_sub/button_c1");
		ClickWhenReady("startPanel_sub/button_c1");
		ClickWhenReady("startPanel_sub/button_c1");
		for (float t = 0; t < 15 && GameObject.Find("startPanel"); t += 0.05f) Engine.Step(0.05f);

		// Finishing the intro stores StartPanel as 1 and sets who, and it leaves the title's
		// buttons and images removed with Luna sitting.
		Assert.Equal(1, PlayerPrefs.GetInt("StartPanel"));
		Assert.True(Data().who);
		foreach (string gone in new[] { "button_start", "button_load", "button_continue", "LeftDown", "TitleImage", "circleImage1" })
			Assert.Null(GameObject.Find(gone));
		Assert.Equal("sit3", Game.Find("luna_obj").GetComponent<Animator>().state);

		// a later launch goes straight to the title, as the code does
		Application.LoadLevel("Title");
		Game.Wait(0.5f);
		Assert.Null(GameObject.Find("startPanel"));
		Game.Find("button_start");
	}

	[Fact]
	public void NewStartGoesToThePrologueOrSkipsTheTutorialWhenASaveExists()
	{
		// With no save, Start reaches the forest prologue within 4 s and leaves titleMode.
		Open("Title", "kr", "StartPanel=1");
		Game.Click("button_start");
		Game.Wait(4);
		Assert.Equal("PrologueScene_forest", Application.loadedLevelName);
		Assert.False(Data().titleMode);

		// A save in any slot, here slot 4, makes Start ask about skipping. Yes loads the cave
		// house with 61 HP, switches 1 to 4 on and homeEvent set.
		Open("Title", "kr", "StartPanel=1", "diary_4=" + Diary("Forest", 0));
		Game.Click("button_start");
		Assert.Equal("일기가 있습니다. 튜토리얼을 건너뛸까요?", Game.Text("questionPanel_YN_sub/infoText"));
		Game.Click("button_yes");
		Game.Wait(4);
		DataSet d = Data();
		Assert.Equal("LunaHouse_cave", Application.loadedLevelName);
		Assert.Equal(61, d.maxHp);
		Assert.Equal(61, d.hp);
		Assert.True(d.switchList[1] && d.switchList[2] && d.switchList[3] && d.switchList[4]);
		Assert.True(d.homeEvent);
	}

	[Fact]
	public void ContinueNeedsTheEndingSaveAndThenLoadsIt()
	{
		Open("Title", "kr", "StartPanel=1");
		Game.Click("button_continue");
		Assert.Equal("엔딩을 본 일기가 없습니다.", Game.Text("panel_infoTextWindow_sub/Text"));

		// With a diary_1000 saved in Castle_arua_new with switch 224 on, Continue loads that scene
		// with the saved 44 HP and 77 gold.
		Open("Title", "kr", "StartPanel=1", "diary_1000=" + Diary("Castle_arua_new", 0, 224));
		Game.Click("button_continue");
		Game.Wait(2.5f);
		DataSet d = Data();
		Assert.Equal("Castle_arua_new", Application.loadedLevelName);
		Assert.False(d.titleMode);
		Assert.Equal(44, d.hp);
		Assert.Equal(77, d.gold);
		Assert.True(d.switchList[224]);
	}

	[Fact]
	public void CreditsShowTheTextOfTheLanguageAndClose()
	{
		Open("Title", "en", "StartPanel=1");
		Game.Click("button_info");
		Game.Wait(0.1f);
		// In English, only the English credit text is enabled.
		Assert.True(Game.Find("infoText_en").GetComponent<Text>().enabled);
		Assert.False(Game.Find("infoText_kr").GetComponent<Text>().enabled);
		Game.Click("creditPanel_sub/button_close");
		Game.Wait(1.5f);
		Assert.Null(GameObject.Find("creditPanel"));
	}

	[Fact]
	public void OptionsFlipTheirKeysAndChangingTheLanguageGoesBackToTheStart()
	{
		Open("Title", "kr", "StartPanel=1");
		Game.Click("button_option");
		Game.Wait(0.1f);
		Assert.Equal("배경음 켜짐", Game.Text("button_bgm/Text"));
		Assert.Equal("Change Language", Game.Text("button_toTitle/Text"));
		// The buttons and keys line up in order: each click sets its key to 1 and changes its
		// label. A second click on button_bgm sets noBGM back to 0.
		foreach (string b in new[] { "button_bgm", "button_sound", "button_training", "button_pat", "button_movingOption" }) Game.Click(b);
		foreach (string key in new[] { "noBGM", "noSoundEffect", "trainingSpeed", "patAttack", "joystickMode" }) Assert.Equal(1, PlayerPrefs.GetInt(key));
		Assert.Equal("배경음 꺼짐", Game.Text("button_bgm/Text"));
		Assert.Equal("효과음 꺼짐", Game.Text("button_sound/Text"));
		Assert.Equal("훈련 속도: 빠름", Game.Text("button_training/Text"));
		Assert.Equal("펫 공격: 자동", Game.Text("button_pat/Text"));
		Assert.Equal("이동: 조이스틱", Game.Text("button_movingOption/Text"));
		Game.Click("button_bgm");
		Assert.Equal(0, PlayerPrefs.GetInt("noBGM"));

		Game.Click("button_toTitle");
		Assert.Equal("언어를 바꿀까요? 시작 화면으로 돌아갑니다.", Game.Text("questionPanel_YN_sub/infoText"));
		// Confirming deletes languageOption and returns to StartScene without a SystemManager. The
		// language panel is back after the logo's 6 s.
		Game.Click("button_yes");
		Game.Wait(0.1f);
		Assert.False(PlayerPrefs.HasKey("languageOption"));
		Assert.Equal("StartScene", Application.loadedLevelName);
		Assert.Null(GameObject.Find("SystemManager"));
		Game.Wait(6);
		Game.Find("languagePanel/button_kr");
	}

	[Fact]
	public void TheAlbumShowsAPageForEachUnlockedPicture()
	{
		Open("Title", "kr", "StartPanel=1");
		Game.Click("button_illust");
		Game.Wait(0.1f);
		Assert.Equal("아직 앨범에 그림이 없습니다.", Game.Text("noAlbumText"));

		// The two saves together unlock pictures: slot 0 with switches 76 and 136, and slot 3 with
		// fame 25 and switches 43 and 224. The seven pages come out in this order.
		Open("Title", "kr", "StartPanel=1", "diary_0=" + Diary("Forest", 0, 76, 136), "diary_3=" + Diary("Forest", 25, 43, 224));
		Game.Click("button_illust");
		Game.Wait(0.1f);
		Assert.Null(GameObject.Find("noAlbumText"));
		// Each illustrationPanel in the scene is one page, named by its image's sprite.
		string[] pages = Engine.SceneObjects().Where(g => g.name == "illustrationPanel")
			.Select(g => g.transform.Find("Panel/Image").GetComponent<Image>().sprite.name).ToArray();
		Assert.Equal(new[] { "afterRobinBetray1", "afterRobinBetray2", "afterRobinBetray3", "lunaJoyWithPieberry", "rudina_luna_0", "end_2", "end_4-1" }, pages);
	}

	[Fact]
	public void GooglePlaySignsInReportsAchievementsSavesSlotsToTheCloudLoadsEachBackIntoItsSlotAndSignsOut()
	{
		// Signing out and clearing achievements first makes the run start unauthenticated with
		// nothing reported.
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		Social.achievements.Clear();
		// Slots 0, 1 and 3 are filled and slot 2 left empty, so the cloud round trip can show the
		// gap is kept.
		string d0 = Diary("LunaHouse_cave", 0, 39), d1 = Diary("Forest", 3, 106), d3 = Diary("Forest", 5);
		Open("Title", "en", "StartPanel=1", "diary_0=" + d0, "diary_1=" + d1, "diary_3=" + d3);
		Game.Click("button_gpgs");
		Assert.True(Social.localUser.authenticated);
		Assert.Equal("Sign out", Game.Text("button_login/Text"));
		Assert.Equal("Signed in.", Game.Text("panel_infoTextWindow_sub/Text"));
		Game.Click("button_checkAchievement");
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_01" }, Social.achievements.Keys.ToArray());
		// The check reports one achievement id at once, but its info text is read only after 8.5
		// s.
		Game.Wait(8.5f);
		Assert.Equal("Achievements checked.", Game.Text("infoWindow_sub/infoText"));

		Game.Click("button_cloud");
		Game.Click("cloudPanel_sub/button_save");
		Game.Wait(1.5f);
		Assert.Null(GameObject.Find("loadingPanel(Clone)"));
		// The local keys are deleted after the cloud save so the later load proves each slot comes
		// back from the cloud.
		PlayerPrefs.DeleteKey("diary_0");
		PlayerPrefs.DeleteKey("diary_1");
		PlayerPrefs.DeleteKey("diary_3");

		Game.Click("button_cloud");
		Game.Click("cloudPanel_sub/button_load");
		Game.Click("button_yes");
		Game.Wait(0.5f);
		Assert.Equal(d0, PlayerPrefs.GetString("diary_0"));
		Assert.Equal(d1, PlayerPrefs.GetString("diary_1"));
		Assert.False(PlayerPrefs.HasKey("diary_2")); // the empty slot between stays empty
		Assert.Equal(d3, PlayerPrefs.GetString("diary_3"));

		// The same login button now signs out, and the status text reflects it after a second.
		Game.Click("button_login");
		Game.Wait(1);
		Assert.False(Social.localUser.authenticated);
		Assert.Equal("Not signed in.", Game.Text("loginStatText"));
	}
}

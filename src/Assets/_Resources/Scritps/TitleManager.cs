/*
 * Builds the title screen once, in the first LateUpdate, and then serves the title buttons through
 * handler methods on this object. Setup reads DataSet, EventOperator and UIOperator from
 * SystemManager, labels the three main buttons from info text, and scans the saved diary slots in
 * PlayerPrefs for switch flags that decide which characters are spawned. It then starts the title
 * BGM, which NextBGM and PreBGM step through using ui.nameList. Starting a new game fades out and,
 * 3.5 s later, loads either the prologue or, when omitTuto is set, a house scene with preset
 * stats. Continue loads the scene for save slot 1000.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour {

	/// <summary>
	/// Fetched from SystemManager in the first LateUpdate, so none of these can be used before that
	/// frame.
	/// </summary>
	DataSet dataSet;
	EventOperator eo;
	UIOperator ui;
	/// <summary>
	/// Key of the BGM now playing; NextBGM and PreBGM find it in ui.nameList by the part of each
	/// entry before ':'.
	/// </summary>
	string nowBGMname = string.Empty;

	/// <summary>
	/// Scene character that CheckCharacters destroys and replaces with luna_2 when that character
	/// is chosen.
	/// </summary>
	public GameObject playerObj;
	/// <summary>
	/// Spawn points for the characters CheckCharacters may create; only their positions are read.
	/// </summary>
	public GameObject pos_luna_2;
	public GameObject pos_pieberry;
	public GameObject pos_robin;
	public GameObject pos_nuke;
	public GameObject pos_blackJoe;
	public GameObject pos_dwarf;
	public GameObject pos_alflady;
	public GameObject pos_alfredo;
	public GameObject pos_noor;
	public GameObject pos_justice;
	public GameObject pos_mishel;


	//최초 한번 돌아갈 것들
	bool setting = false;
	/// <summary>
	/// Kept after setup so CheckLogin and LoginGPGS can reach GPGSManager on the same object.
	/// </summary>
	GameObject sm;

	//튜토리얼 체크
	bool omitTuto = false;

	//다음 bgm 설명
	Text bgmText;

	//소환여부 변수
	bool luna_2 = false,
	robin = false,
	dwarf = false,
	noor = false,
	alflady = false,
	alfredo = false,
	pieberry = false,
	mishel = false,
	justice = false,
	original = false,
	nuke = false;
	
	// Update is called once per frame
	void LateUpdate () {


		// The flag is set only at the end of this block, so the setup runs once per scene load.
		if(!setting){

			sm = GameObject.Find("SystemManager").gameObject;
			dataSet = sm.GetComponent<DataSet>();
			eo = sm.GetComponent<EventOperator>();
			ui = sm.GetComponent<UIOperator>();


			// Cleared on entry; Continue sets the same flag and OpenFinal clears it again.
			eo.eventOperating = false;

			//로맨스 버튼 영어일경우 지워주기
			if(dataSet.language == "en"){Destroy(GameObject.Find("lanTitle").gameObject);}

			//값 가져오기 (1새로하기/2 불러오기 /3 이어하기/ 요기서 스플릿 하기)
			string[] btnText1 = ui.GetInfoText(160).Split(' ');
			// Each label is split on spaces: with one word it fills the button text alone, with
			// two the first goes to the child text and the second to the main text, which moves
			// down 6 units. Example: "A B" gives child "A" and main "B"; any third word is
			// dropped.
			string[] btnText2 = ui.GetInfoText(161).Split(' ');
			string[] btnText3 = ui.GetInfoText(162).Split(' ');

			//값 대입하기
			GameObject.Find("button_continue/Text").GetComponent<Text>().text = btnText3[0];
			//새로하기
			if(btnText1.Length > 1){
				GameObject.Find("button_start/Text").GetComponent<Text>().text = btnText1[1];
				GameObject.Find("button_start/Text").GetComponent<RectTransform>().anchoredPosition += new Vector2(0,-6);
				GameObject.Find("button_start/Text/Text").GetComponent<Text>().text = btnText1[0];
			}
			else{
				GameObject.Find("button_start/Text").GetComponent<Text>().text = btnText1[0];
				// The child text is unused for a one-word label, so it is removed.
				Destroy(GameObject.Find("button_start/Text/Text").gameObject);
			}
			//불러오기
			if(btnText2.Length > 1){
				GameObject.Find("button_load/Text").GetComponent<Text>().text = btnText2[1];
				GameObject.Find("button_load/Text").GetComponent<RectTransform>().anchoredPosition += new Vector2(0,-6);
				GameObject.Find("button_load/Text/Text").GetComponent<Text>().text = btnText2[0];
			}
			else{
				GameObject.Find("button_load/Text").GetComponent<Text>().text = btnText2[0];
				Destroy(GameObject.Find("button_load/Text/Text").gameObject);
			}
			//이어하기
			if(btnText3.Length > 1){
				GameObject.Find("button_continue/Text").GetComponent<Text>().text = btnText3[1];
				GameObject.Find("button_continue/Text").GetComponent<RectTransform>().anchoredPosition += new Vector2(0,-6);
				GameObject.Find("button_continue/Text/Text").GetComponent<Text>().text = btnText3[0];
			}
			else{
				GameObject.Find("button_continue/Text").GetComponent<Text>().text = btnText3[0];
				Destroy(GameObject.Find("button_continue/Text/Text").gameObject);
			}

			// Button wiring, character spawns and the start panel happen only when dataSet.who is
			// false; BGM setup below runs either way.
			if(!dataSet.who){

				// Points these buttons' ButtonBasic at this object so their calls land on this
				// script's handlers.
				GameObject.Find("button_info").GetComponent<ButtonBasic>().targetObj = this.gameObject;
				GameObject.Find("button_gpgs").GetComponent<ButtonBasic>().targetObj = this.gameObject;
				GameObject.Find("button_option").GetComponent<ButtonBasic>().targetObj = this.gameObject;
				GameObject.Find("button_illust").GetComponent<ButtonBasic>().targetObj = this.gameObject;

				//캐릭터 소환조절하기
				CheckCharacters();

				// Only for language "kr": a StartPanel value of 0, which is also what GetInt
				// returns when the key is unset, shows the start panel; otherwise a black fade
				// panel is shown and the login check runs 2 s later.
				if(dataSet.language == "kr"){
					//게임플레이 방식 설명, 첫수행하지않을경우.
					if(PlayerPrefs.GetInt("StartPanel") == 0){
						// Created at the canvas position, scaled by ui.multiRatio and parented to
						// the canvas, the same steps used for the fade panel below.
						GameObject infoPanel = Instantiate(Resources.Load("UI/startPanel") as GameObject, ui.canvasPosition, Quaternion.identity) as GameObject;
						infoPanel.transform.localScale *= ui.multiRatio;
						infoPanel.transform.SetParent(ui.canvasTransform);
						infoPanel.name = "startPanel";
					}
					//한번 수행했을 경우 바로
					else{
						GameObject infoPanel = Instantiate(Resources.Load("UI/blackFadePanel") as GameObject, ui.canvasPosition, Quaternion.identity) as GameObject;
						infoPanel.transform.localScale *= ui.multiRatio;
						infoPanel.transform.SetParent(ui.canvasTransform);
						Invoke ("CheckLogin", 2.0f);
					}
				}
			}
			dataSet.PlayBGM("BGM_title", 0.0f);
			bgmText = GameObject.Find("bgmText").GetComponent<Text>();
			nowBGMname = "BGM_title";
			// The label is the BGM's display name followed by info text 483; NextBGM and PreBGM
			// rebuild it the same way.
			bgmText.text = ui.GetName(nowBGMname)+ui.GetInfoText(483);
			setting = true;

		}
	
	}


	/// <summary>
	/// Finds the entry whose key before ':' equals nowBGMname and moves to the next entry if that
	/// entry contains "BGM"; otherwise it wraps to BGM_title. Example: from the last BGM entry
	/// followed by a non-BGM entry, playback returns to BGM_title. The BGM entries therefore need
	/// to sit next to each other in nameList.
	/// </summary>
	void NextBGM(){
		for(int i=0; i<ui.nameList.Length; i++){
			if(ui.nameList[i].Split(':')[0] == nowBGMname){
				if(ui.nameList[i+1].Contains("BGM")){
					nowBGMname = ui.nameList[i+1].Split(':')[0];
					dataSet.PlayBGM(nowBGMname, 0.2f);
					bgmText.text = ui.GetName(nowBGMname)+ui.GetInfoText(483);
				}
				else{
					nowBGMname = "BGM_title";
					dataSet.PlayBGM("BGM_title", 0.2f);
					bgmText.text = ui.GetName(nowBGMname)+ui.GetInfoText(483);
				}
				// Stops the scan; otherwise the loop would reach the new nowBGMname at i+1 and
				// advance again.
				break;
			}
		}
	}
	/// <summary>
	/// Mirror of NextBGM: it steps to the previous BGM entry and, when the entry before is not a
	/// BGM, wraps to BGM_lalaque.
	/// </summary>
	void PreBGM(){
		for(int i=0; i<ui.nameList.Length; i++){
			if(ui.nameList[i].Split(':')[0] == nowBGMname){
				if(ui.nameList[i-1].Contains("BGM")){
					nowBGMname = ui.nameList[i-1].Split(':')[0];
					dataSet.PlayBGM(nowBGMname, 0.2f);
					bgmText.text = ui.GetName(nowBGMname)+ui.GetInfoText(483);
				}
				else{
					nowBGMname = "BGM_lalaque";
					dataSet.PlayBGM(nowBGMname, 0.2f);
					bgmText.text = ui.GetName(nowBGMname)+ui.GetInfoText(483);
				}
				// Same reason as in NextBGM: without it the loop would keep matching on the
				// updated name.
				break;
			}
		}
	}


	//사용하지 않는 타이틀
	void NoPlayer(){
		// Moves luna_obj to point_out, turns it to 13 degrees, plays sit3 and starts the speech
		// loop 3 s later.
		GameObject lunaObj = GameObject.Find("luna_obj").gameObject;
		lunaObj.transform.position = GameObject.Find("point_out").transform.position;
		lunaObj.transform.rotation = Quaternion.Euler(0, 13, 0);
		lunaObj.GetComponent<Animator>().Play("sit3");
		Invoke("LunaTalk", 3.0f);
	}
	/// <summary>
	/// LunaTalk and LunaTalk2 schedule each other, so the two lines alternate every 5 s above
	/// point_out2.
	/// </summary>
	void LunaTalk(){ui.MiniTalkWindow(GameObject.Find("point_out2").gameObject, "5024"); Invoke("LunaTalk2", 5.0f); }
	void LunaTalk2(){ui.MiniTalkWindow(GameObject.Find("point_out2").gameObject, "5025"); Invoke("LunaTalk", 5.0f); }


	//로그인확인
	void CheckLogin(){ if(sm.GetComponent<GPGSManager>() && !sm.GetComponent<GPGSManager>().Checking()){ sm.GetComponent<UIOperator>().BlackInfoWindow_leftDown(ui.GetInfoText(462), GameObject.Find("button_gpgs").gameObject); } }
	//게임삽화 보기
	void ShowIllustPanel(){ ui.CreateWindow("illustPanel"); }
	//옵션 보여주기
	void ShowOptionPanel(){ ui.CreateWindow("optionPanel"); }
	/// <summary>
	/// Opens the window named googlePlayPanel through UIOperator, like the illust and option
	/// handlers.
	/// </summary>
	void ShowGooglePanel(){ ui.CreateWindow("googlePlayPanel"); }
	//캐릭터 소환/해제 체크
	void CheckCharacters(){

		//해당 스위치 체크
		CheckSwitch();

		//루나2
		if(luna_2 && !original && !robin){
			// luna_2 replaces the scene's default playerObj only when neither original nor robin
			// is set.
			Destroy(playerObj);
			playerObj = Instantiate(Resources.Load("Character/luna_2") as GameObject, pos_luna_2.transform.position, Quaternion.Euler(0,177,0)) as GameObject;
			playerObj.GetComponent<Animator>().Play("sit2");
		}
		//로빈
		if(robin){
			// Robin is spawned alongside whichever player object is present rather than replacing
			// it.
			GameObject robinObj = Instantiate(Resources.Load("Character/robin") as GameObject, pos_robin.transform.position, Quaternion.Euler(0,170,0)) as GameObject;
			robinObj.GetComponent<Animator>().Play("sit2");
			robinObj.transform.localScale *= 1.3f;
		}
		//보물의선장 드왈프
		if(dwarf){
			// Spawned at the prefab's own scale, unlike the characters given the 1.3 multiplier.
			Instantiate(Resources.Load("Character/dwarfs") as GameObject, pos_dwarf.transform.position, Quaternion.Euler(0,30,0));
		}
		if(nuke){
			GameObject nukeObj = Instantiate(Resources.Load("Enemy/goldNuke") as GameObject, pos_nuke.transform.position, Quaternion.Euler(0,125,0)) as GameObject;
			nukeObj.transform.localScale *= 1.3f;
		}
		//붙잡힌 알라들
		if(alflady){
			GameObject alfladyObj = Instantiate(Resources.Load("Enemy/alflady") as GameObject, pos_alflady.transform.position, Quaternion.Euler(0,290,0)) as GameObject;
			alfladyObj.transform.localScale *= 1.3f;
		}
		//집에서온 엘프 알프레도
		if(alfredo){
			GameObject alfredoObj = Instantiate(Resources.Load("Enemy/alfredo") as GameObject, pos_alfredo.transform.position, Quaternion.Euler(0,120,0)) as GameObject;
			alfredoObj.transform.localScale *= 1.3f;
		}
		//JUSTICE JUSTICE
		GameObject justiceObj = null;
		// justiceObj is kept outside this block so the pieberry branch can turn blackJoe toward
		// it.
		if(justice){
			justiceObj = Instantiate(Resources.Load("Enemy/justice") as GameObject, pos_justice.transform.position, Quaternion.Euler(0,90,0)) as GameObject;
			justiceObj.transform.localScale *= 1.3f;
			justiceObj.GetComponent<Animator>().Play("justice_sitDown");
			// Removes the scene's justiceSword object whenever justice is spawned.
			Destroy(GameObject.Find("justiceSword").gameObject);
		}
		//피베리 피베리
		if(pieberry){
			// Pieberry always comes with blackJoe, spawned at its own point.
			GameObject pieberryObj = Instantiate(Resources.Load("Character/pieberry") as GameObject, pos_pieberry.transform.position, Quaternion.Euler(314,184,0)) as GameObject;
			pieberryObj.GetComponent<Animator>().Play("sitting_1");
			pieberryObj.transform.localScale *= 1.3f;
			//가끔 습격하는 흑쟈
			GameObject blackJoeObj = Instantiate(Resources.Load("Character/blackJoe") as GameObject, pos_blackJoe.transform.position, Quaternion.Euler(0,180,0)) as GameObject;
			blackJoeObj.transform.localScale *= 1.3f;
			// Random.Range with ints excludes the upper bound, so values run 0 to 9; values 0 to
			// 6, 7 in 10, make blackJoe attack justice, and only when justice was spawned.
			int randomPush = Random.Range(0,10);
			if(justiceObj != null && randomPush < 7){
				blackJoeObj.transform.LookAt(justiceObj.transform.position);
				// Keeps only the yaw from LookAt so blackJoe stays upright.
				blackJoeObj.transform.rotation = Quaternion.Euler(0,blackJoeObj.transform.rotation.eulerAngles.y,0);
				blackJoeObj.GetComponent<Animator>().Play("downAttack2");
			}
		}
		//청재와 누우리
		if(noor){
			GameObject noorObj = Instantiate(Resources.Load("Character/nur") as GameObject, pos_noor.transform.position, Quaternion.Euler(0,180,0)) as GameObject;
			noorObj.transform.localScale *= 1.3f;
		}
		//뱅글뱅글 인어배달부
		if(mishel){
			GameObject mishelObj = Instantiate(Resources.Load("Character/mishel") as GameObject, pos_mishel.transform.position, Quaternion.Euler(349,72,0)) as GameObject;
			mishelObj.transform.localScale *= 1.3f;
			mishelObj.GetComponent<Animator>().Play("sit");
		}
	}
	/// <summary>
	/// Scans diary_0 to diary_29; each saved string is split on '|', and field 4, if longer than 10
	/// characters, is parsed into a bool list. A flag set in any slot turns its character on; this
	/// method only ever sets flags to true. Robin, alfredo and mishel also turn on when their own
	/// PlayerPrefs int is 1. The list must hold at least 201 entries, because index 200 is read.
	/// </summary>
	void CheckSwitch(){

		for(int i=0; i<30; i++){
			if(PlayerPrefs.HasKey("diary_"+i)){
				string[] infoLine = PlayerPrefs.GetString("diary_"+i).Split('|');
				// A slot needs at least five '|' fields before field 4 is read.
				if(infoLine.Length > 4){
					if(infoLine[4].Length > 10){
						bool[] switchList = dataSet.ParseArrayToBool(infoLine[4]);
						for(int i2=0; i2<switchList.Length; i2++){
							//누우르 소환 체크
							if(switchList[140] == true){ noor = true; }
							//붙잡힌 알라 체크
							if(switchList[200] == true){ alflady = true; }
							//로빈 체크
							if(switchList[106] == true || PlayerPrefs.GetInt("robin") == 1){ robin = true; }
							//알프레도 체크
							if(switchList[156] == true || PlayerPrefs.GetInt("alfredo") == 1){ alfredo = true; }
							//피베리 체크
							if(switchList[39] == true){ pieberry = true; }
							//미셸 체크
							if(switchList[107] == true || PlayerPrefs.GetInt("mishel") == 1){ mishel = true; }
							//저스티스 체크
							if(switchList[193] == true){ justice = true; }
							//루나2 체크
							if(switchList[115] == true){ luna_2 = true; }
							//골드뉴크 체크
							if(switchList[138] == true){ nuke = true; }
							//보물왈프 체크
							if(switchList[90] == true){ dwarf = true; }
							//오리지널 루나 체크
							if(switchList[116] == true){ original = true; }
						}
					}
				}
			}
		}


	}


	//게임정보 보여주기
	void ShowInfoPanel(){

		ui.CreateWindow("creditPanel");

	}


	//게임을 새로시작하기
	void NewStart(){

		//저장된 파일이 한개도 없을 경우 바로 실행
		int saveDatas = 0;
		// The loop stops at the first existing slot, so saveDatas ends as 0 or 1; it only tells
		// whether any save exists.
		for(int i=0; i<30; i++){
			if(PlayerPrefs.HasKey("diary_"+i)){ saveDatas++; break; }
		}
		if(saveDatas == 0){
			NewStartGo();
		}
		//한개라도 존재할경우 물어보기.
		else{
			// When any save exists, question 479 is shown, with NewStartGo2 and NewStartGo on this
			// object passed as its two callbacks.
			ui.ShowQuestionWindowYN(479, this.gameObject, "NewStartGo2", this.gameObject, "NewStartGo");
		}
	}
	/// <summary>
	/// Fades to black, stops the BGM and loads through ToPrologue 3.5 s later; omitTuto stays
	/// false, so the prologue plays.
	/// </summary>
	void NewStartGo(){
		ui.CloseNowWindow();
		eo.ScreenColorEffect("0,0,0,1", "2");
		Invoke("ToPrologue", 3.5f);
		dataSet.PlayBGM("StopBGM", 2);

		dataSet.titleMode = false;
		
	}
	/// <summary>
	/// Same as NewStartGo, plus info text 482 and the tutorial skip.
	/// </summary>
	void NewStartGo2(){
		ui.ShowInfoText(482, true);
		ui.CloseNowWindow();
		eo.ScreenColorEffect("0,0,0,1", "2");
		Invoke("ToPrologue", 3.5f);
		dataSet.PlayBGM("StopBGM", 2);
		
		dataSet.titleMode = false;
		// Must be set before ToPrologue runs 3.5 s later, because that is where it is read.
		omitTuto = true;
	}

	//게임로그
	void LoginGPGS(){
		// The current window is closed first, then GPGSManager on SystemManager starts the login.
		ui.CloseNowWindow();
		sm.GetComponent<GPGSManager>().LoginGPGS();
	}

	//창 닫기
	void CloseWindow(){
		ui.CloseNowWindow();
	}

	//게임일기 열기
	void OpenDiary(){
		ui.CreateWindow("diaryPanel");
	}

	//엔딩을보고 이어서하면 엔딩p2로
	void Continue(){

		//엔딩을 보지 않았을것이면
		if(PlayerPrefs.HasKey("diary_1000") == false){
			// Slot diary_1000 decides it: without it only info text 465 is shown and nothing
			// loads.
			ui.ShowInfoText(465, false);
		}
		//볼 수 있으면
		else{
			ui.ShowInfoText(211, false);
			ui.PutBlackFadeScreen("0,0,0,1", "2");
			// The 2 s delay matches the fade's duration argument, so the scene changes once the
			// screen is dark.
			Invoke("OpenFinal", 2.0f);
			dataSet.PlayBGM("StopBGM", 1);
			
			// Held true during the fade; OpenFinal clears it before loading.
			eo.eventOperating = true;
		}
		
	}
	void OpenFinal(){
		
		dataSet.titleMode = false;
		eo.eventOperating = false;
		
		// Open panels are forgotten before the scene changes.
		ui.panelList.Clear();
		// The scene to load is the name SetLoadedFile returns for slot 1000.
		Application.LoadLevel(dataSet.SetLoadedFile(1000));
	}



	//프롤로그로 보내주기.
	void ToPrologue(){

		//타이틀 모드 종료
		dataSet.titleMode = false;
		// omitTuto is set only by NewStartGo2; with it false, the prologue forest scene is loaded.
		if(omitTuto == false){
			Application.LoadLevel("PrologueScene_forest");
		}
		//튜토리얼 쓰킵. 바로 루나의 집으로 보내기
		else{
			// A skipped tutorial starts with HP 61 of 61, switches 1 to 4 on, the home event
			// pending and player object luna_0.
			dataSet.maxHp = 61;
			dataSet.hp = 61;
			dataSet.switchList[1] = true;
			dataSet.switchList[2] = true;
			dataSet.switchList[3] = true;
			dataSet.switchList[4] = true;
			dataSet.homeEvent = true;
			ui.CloseNowWindow();
			dataSet.playerObjName = "luna_0";
			Application.LoadLevel("LunaHouse_cave");
		}

	}
}

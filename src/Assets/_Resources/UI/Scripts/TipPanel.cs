/*
 * Tip list panel: on Start it finds its widgets under the child "<own name>_sub", points its
 * buttons at itself, and builds one entry per visible tip from dataSet.tipList. Four PlayerPrefs
 * ints, tip_info, tip_quest, tip_talk and tip_QuestSuccess, choose which tip types appear, and a
 * value of 0 dims the matching button to 30% alpha. Each toggle method flips its pref and button
 * color, destroys the entries, and rebuilds them 0.1 s later through SetAllList.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class TipPanel : MonoBehaviour {

	private UIOperator ui;
	private DataSet dataSet;
	private GameObject contentsPanel;
	private GameObject listButtonStartPos1;
	private GameObject panelSample;
	private Text infoText;
	/// <summary>
	/// Entries spawned by SetAllList, kept so each rebuild can destroy them.
	/// </summary>
	private List<GameObject> makingListButton = new List<GameObject>();

	private float animationPanelRatio = 0;
	Image button_quest;
	Image button_talk;
	Image button_info;
	Image button_QuestSuccess;

	// Use this for initialization
	void Start () {

		//오브젝트, 스크립트 찾기
		GameObject sm = GameObject.Find("SystemManager");
		dataSet = sm.GetComponent<DataSet>();
		ui = sm.GetComponent<UIOperator>();


		//오브젝트들 가져오기
		infoText = transform.Find(gameObject.name + "_sub/infoText").GetComponent<Text>();
		// The _sub panel's x scale at Start is used for the first build only; it is reset to 1
		// after that build.
		animationPanelRatio = transform.Find(gameObject.name + "_sub").transform.localScale.x;
		contentsPanel = transform.Find(gameObject.name + "_sub/itemListPanel/Viewport/Content").gameObject;
		listButtonStartPos1 = contentsPanel.transform.Find("startPosition_1").gameObject;
		panelSample = Resources.Load("UI/tipPanel_sub") as GameObject;

		//버튼설정 해주기
		transform.Find(gameObject.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = this.gameObject;
		transform.Find(gameObject.name + "_sub/button_talk").GetComponent<ButtonBasic>().targetObj = this.gameObject;
		transform.Find(gameObject.name + "_sub/button_info").GetComponent<ButtonBasic>().targetObj = this.gameObject;
		transform.Find(gameObject.name + "_sub/button_QuestSuccess").GetComponent<ButtonBasic>().targetObj = this.gameObject;
		button_quest = transform.Find(gameObject.name + "_sub/button_quest").GetComponent<Image>();
		button_info = transform.Find(gameObject.name + "_sub/button_info").GetComponent<Image>();
		button_talk = transform.Find(gameObject.name + "_sub/button_talk").GetComponent<Image>();
		button_QuestSuccess = transform.Find(gameObject.name + "_sub/button_QuestSuccess").GetComponent<Image>();

		//첫실행네
		if(PlayerPrefs.HasKey("tip_info") == false){ PlayerPrefs.SetInt("tip_info", 1); }
		if(PlayerPrefs.HasKey("tip_quest") == false){ PlayerPrefs.SetInt("tip_quest", 1); }
		if(PlayerPrefs.HasKey("tip_talk") == false){ PlayerPrefs.SetInt("tip_talk", 1); }
		if(PlayerPrefs.HasKey("tip_QuestSuccess") == false){ PlayerPrefs.SetInt("tip_QuestSuccess", 1); }

		//꺼놓은 조언 알려주기.
		if(PlayerPrefs.GetInt("tip_info") == 0){  button_info.color = new Color(1,1,1, 0.3f); }
		if(PlayerPrefs.GetInt("tip_quest") == 0){ button_quest.color = new Color(1,1,1, 0.3f); }
		if(PlayerPrefs.GetInt("tip_talk") == 0){ button_talk.color = new Color(1,1,1, 0.3f); }
		if(PlayerPrefs.GetInt("tip_QuestSuccess") == 0){ button_QuestSuccess.color = new Color(1,1,1, 0.3f); }
		// Hides the image under button_tip once this panel opens.
		GameObject.Find("button_tip/Image").GetComponent<Image>().enabled = false;
		//모든 조언을 목록으로 표시
		SetAllList();


		


		// Later rebuilds scale entries by ui.multiRatio alone.
		animationPanelRatio = 1;
	}


	void SetQuest(){

		if(PlayerPrefs.GetInt("tip_quest") == 0){
			button_quest.color = new Color(1,1,1, 1.0f);
			PlayerPrefs.SetInt("tip_quest", 1);
		}
		else{
			button_quest.color = new Color(1,1,1, 0.3f);
			PlayerPrefs.SetInt("tip_quest", 0);
		}
		// The entries are removed now and rebuilt 0.1 s later; SetAllList destroys and clears the
		// list again before it builds.
		for(int i=0; i<makingListButton.Count; i++){ Destroy(makingListButton[i]); }
		Invoke("SetAllList", 0.1f);
	}
	/// <summary>
	/// Both prefs follow tip_QuestSuccess's current value, so quest and QuestSuccess always end up
	/// on or off together here, whatever tip_quest was.
	/// </summary>
	void SetQuestSuccess(){
		
		if(PlayerPrefs.GetInt("tip_QuestSuccess") == 0){
			button_QuestSuccess.color = new Color(1,1,1, 1.0f);
			PlayerPrefs.SetInt("tip_QuestSuccess", 1);
			button_quest.color = new Color(1,1,1, 1.0f);
			PlayerPrefs.SetInt("tip_quest", 1);
		}
		else{
			button_QuestSuccess.color = new Color(1,1,1, 0.3f);
			PlayerPrefs.SetInt("tip_QuestSuccess", 0);
			button_quest.color = new Color(1,1,1, 0.3f);
			PlayerPrefs.SetInt("tip_quest", 0);
		}
		for(int i=0; i<makingListButton.Count; i++){ Destroy(makingListButton[i]); }
		Invoke("SetAllList", 0.1f);
	}
	void SetInfo(){
		
		if(PlayerPrefs.GetInt("tip_info") == 0){
			button_info.color = new Color(1,1,1, 1.0f);
			PlayerPrefs.SetInt("tip_info", 1);
		}
		else{
			button_info.color = new Color(1,1,1, 0.3f);
			PlayerPrefs.SetInt("tip_info", 0);
		}
		for(int i=0; i<makingListButton.Count; i++){ Destroy(makingListButton[i]); }
		Invoke("SetAllList", 0.1f);
	}
	void SetTalk(){
		
		if(PlayerPrefs.GetInt("tip_talk") == 0){
			button_talk.color = new Color(1,1,1, 1.0f);
			PlayerPrefs.SetInt("tip_talk", 1);
		}
		else{
			button_talk.color = new Color(1,1,1, 0.3f);
			PlayerPrefs.SetInt("tip_talk", 0);
		}
		for(int i=0; i<makingListButton.Count; i++){ Destroy(makingListButton[i]); }
		Invoke("SetAllList", 0.1f);
	}

	void CloseWindow(){
		ui.CloseNowWindow();
	}


	//설정에따라 모든 목록 셋팅
	void SetAllList(){
		// Each tip line is comma-separated: field 0 is the type and field 1 the info-text id,
		// parsed with int.Parse below, with an optional field 2.
		List<string> viewTipList = new List<string> ();
		List<string> typeList = new List<string> ();
		//비교해서 만들어낼 목록 만들기
		if(PlayerPrefs.GetInt("tip_info") == 1){ typeList.Add("info"); }
		if(PlayerPrefs.GetInt("tip_quest") == 1){ typeList.Add("quest"); }
		if(PlayerPrefs.GetInt("tip_talk") == 1){ typeList.Add("talk"); }
		if(PlayerPrefs.GetInt("tip_QuestSuccess") == 1){ typeList.Add("QuestSuccess"); }
		//조언리스트를 만들 줄을 체크하고 맞으면 보여줄 리스트에 더하기.
		for(int i=0; i<dataSet.tipList.Count; i++){
			for(int i2=0; i2<typeList.Count; i2++){
				// The type is matched with Contains on the whole line, not by comparing field 0.
				if(dataSet.tipList[i].Contains(typeList[i2])){
					bool viewTip = true;
					//퀘스트의 조언일경우 중복처리
					if(dataSet.tipList[i].Contains("quest,")){
						for(int i3=0; i3<dataSet.tipList.Count; i3++){
							string[] questSplit = dataSet.tipList[i3].Split(',');
							if(questSplit.Length >= 3){
								if(dataSet.tipList[i].Split (',')[1] == questSplit[2]){ viewTip = false; break; }
							}
						}
					}
					if(viewTip){ viewTipList.Add(dataSet.tipList[i]); }
				}
			}
		}

		//숫자셋팅
		int lineLength = viewTipList.Count;
		// The info text shows only when no tip passes the filters.
		if(lineLength == 0){
			infoText.enabled = true;
		}
		else{
			infoText.enabled = false;
		}
		//컨텐츠크기 셋팅
		if(lineLength > 2){ contentsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(750, 250*lineLength+50);  }
		//위치 간격정보
		float lineDis = 250;

		for(int i=0; i<makingListButton.Count; i++){ Destroy(makingListButton[i]); }
		makingListButton.Clear();
		for(int i=0; i<lineLength; i++){

			GameObject nowListButton = null;

			string[] nowLine = viewTipList[i].Split(',');
			nowListButton = Instantiate(panelSample, listButtonStartPos1.transform.position, Quaternion.identity) as GameObject;
			nowListButton.transform.SetParent(contentsPanel.transform);
			// Entries are centred on the start position, 250 apart, with the first at the top:
			// offset = 125*(n-1) - 250*i. Example for n = 3: +250, 0, -250.
			nowListButton.GetComponent<RectTransform>().anchoredPosition +=  new Vector2(0, (float)(lineDis * 0.5 * (lineLength-1)) - lineDis * i);
			nowListButton.transform.localScale *= ui.multiRatio * animationPanelRatio;
			makingListButton.Add(nowListButton);

			// Tutorial tips get the info label and icon.
			if(nowLine[0] == "tutorial"){ nowLine[0] = "info"; }

			Text nowText = nowListButton.transform.Find("Text").GetComponent<Text>();
			// The entry text is "[type name]" on its own line, followed by the info text whose id
			// is in field 1.
			nowText.text = "["+GetTypeName(nowLine[0])+"]\n"+ui.GetInfoText(int.Parse(nowLine[1]));
			nowText.FontTextureChanged();
			//현재 버튼의 유형이미지 체크하고 입력


			if(nowLine[0] != "talk"){
				// Talk entries keep the prefab's image; the others load the sprite UI/tip_<type>.
				nowListButton.transform.Find("typeImage").GetComponent<Image>().sprite = Resources.Load("UI/tip_"+nowLine[0], typeof(Sprite)) as Sprite;
			}


			makingListButton.Add(nowListButton);
		}

		//컨텐츠크기 셋팅
		if(lineLength > 2){ contentsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -250*lineLength+50);  }
	}

	/// <summary>
	/// Maps a tip type to its info-text label; any other id returns an empty string, leaving the
	/// brackets empty.
	/// </summary>
	string GetTypeName(string id){

		string ret = string.Empty;
		switch(id){
		
		case "talk":ret = ui.GetInfoText(495);break;
		case "info":ret = ui.GetInfoText(493);break;
		case "quest":ret = ui.GetInfoText(494);break;
		case "QuestSuccess":ret = ui.GetInfoText(496);break;
		
		}
		return ret;
	}
}

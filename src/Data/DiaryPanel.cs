/*
 * Builds a scrollable list of 30 save slots, read from PlayerPrefs under "diary_" plus the slot
 * index, and routes slot clicks to save, clear or load. Start finds the DataSet, EventOperator and
 * UIOperator on SystemManager, sets the title from the opening flag, then SetList creates one
 * button per slot; each ButtonBasic calls back into this object by method name with the slot
 * index. Save, ClearDiary and Open store the index in a field, then show a yes/no window whose yes
 * callback (SaveFinal, ClearThisNum, OpenStart) reads that field. After a save or clear,
 * ResetButton rebuilds the whole list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DiaryPanel : MonoBehaviour
{
	DataSet dataSet;
	UIOperator ui;
	EventOperator eo;
	GameObject buttonSample;
	GameObject contentPanel;

	/// <summary>
	/// Sets both how many slot buttons are made and the scroll content height.
	/// </summary>
	int diaryCount = 30;
	float space = 150f;
	List<GameObject> buttonList = new List<GameObject> ();
	public bool opening;
	public bool tenting;
	/// <summary>
	/// Scale of the _sub panel when Start runs, applied to the first set of buttons; SetList
	/// replaces it with 1 on every later rebuild.
	/// </summary>
	float startRatio;

	void Start(){
		buttonSample = Resources.Load ("UI/button_diary") as GameObject;
		GameObject sceneDirector = GameObject.Find ("SystemManager").gameObject;
		dataSet = sceneDirector.GetComponent<DataSet > ();
		eo = sceneDirector.GetComponent<EventOperator > ();
		ui = sceneDirector.GetComponent<UIOperator > ();
		contentPanel = transform.Find (this.gameObject.name + "_sub/Scroll View/Viewport/Content").gameObject;
		transform.Find (this.gameObject.name + "_sub/button_close").GetComponent<ButtonBasic > ().targetObj = gameObject;

		if (!opening) {
			transform.Find (this.gameObject.name + "_sub/TitleText").GetComponent<Text> ().text = ui.GetInfoText (163);
		} else {
			transform.Find (this.gameObject.name + "_sub/TitleText").GetComponent<Text> ().text = ui.GetInfoText (161);
		}

		startRatio = transform.Find (this.gameObject.name + "_sub").transform.localScale.x;
		SetList ();
	}

	void CloseWindow(){
		// A save made from the tent also ends that mode: playUI receives EndSave and the DataSet
		// flag is reset.
		if (tenting) {
			GameObject.Find ("playUI").SendMessage ("EndSave");
			dataSet.tenting = false;
		}
		ui.CloseNowWindow ();
	}

	int clearTargetNum;
	/// <summary>
	/// Slot indices are 0-based but shown 1-based: index 0 replaces "#num" with "1". Yes calls
	/// ClearThisNum, no calls CloseWindow.
	/// </summary>
	void ClearDiary(int num){
		clearTargetNum = num;
		ui.ShowQuestionWindowYN (171, gameObject, "ClearThisNum", gameObject, "CloseWindow");
		Text infoText = GameObject.Find ("questionPanel_YN/questionPanel_YN_sub/infoText").GetComponent<Text > ();
		infoText.text = infoText.text.Replace ("#num", (clearTargetNum + 1).ToString());
	}

	void ClearThisNum(){
		// Clearing writes "none" instead of deleting the key; SetList shows "none" the same way as
		// a missing key.
		PlayerPrefs.SetString ("diary_" + clearTargetNum.ToString(), "none");
		ui.CloseNowWindow ();
		ResetButton ();
	}

	int openTargetNum;
	void Open(int num){
		openTargetNum = num;
		ui.ShowQuestionWindowYN (179, gameObject, "OpenStart", gameObject, "CloseWindow");
		Text infoText = GameObject.Find ("questionPanel_YN/questionPanel_YN_sub/infoText").GetComponent<Text > ();
		infoText.text = infoText.text.Replace ("#num", (openTargetNum + 1).ToString());
	}

	void OpenStart(){
		ui.CloseNowWindow ();
		// The two-second fade matches the two-second Invoke below, so the scene changes once the
		// screen is black.
		ui.PutBlackFadeScreen ("0,0,0,1", "2");
		Invoke ("OpenFinal", 2f);
		transform.Find (this.gameObject.name + "_sub").GetComponent<Animator > ().Play ("panel_normalClose_sub");
		// Stays true until OpenFinal resets it just before the scene load.
		eo.eventOperating = true;
		dataSet.PlayBGM ("StopBGM",1f);
	}

	void OpenFinal(){
		dataSet.titleMode = false;
		eo.eventOperating = false;
		ui.panelList.Clear ();
		// Only the first comma-separated field of the string from SetLoadedFile is used, as the
		// scene name.
		Application.LoadLevel (dataSet.SetLoadedFile (openTargetNum).Split (',')[0]);
	}

	int saveTargetNum;
	void Save(int num){
		saveTargetNum = num;
		ui.ShowQuestionWindowYN_diary (172, gameObject, "SaveFinal", gameObject, "CloseWindow");
		Text infoText = GameObject.Find ("questionPanel_YN_diary/questionPanel_YN_diary_sub/infoText").GetComponent<Text > ();
		infoText.text = infoText.text.Replace ("#num", (saveTargetNum + 1).ToString());
	}

	void SaveFinal(){
		// The title comes from the diary question window's input field, so SaveFinal only works
		// while that window is open.
		string instTitle = GameObject.Find ("questionPanel_YN_diary/questionPanel_YN_diary_sub/InputField/Text").GetComponent<Text > ().text;
		if (instTitle != null) {
			if (instTitle.Length > 0) {
				// Commas and pipes are the separators SetList splits saved slot strings on; a
				// title with any listed character is refused and nothing is saved.
				if (instTitle.Contains (",") || instTitle.Contains ("|") || instTitle.Contains ("}") || instTitle.Contains ("{") || instTitle.Contains ("&")) {
					ui.ShowInfoText (305, true);
				} else {
					// Up to 24 characters are accepted; 25 shows a warning instead.
					if (instTitle.Length > 24) {
						ui.ShowInfoText (306, true);
					} else {
						// The title lives in DataSet only for this Save call and is cleared right
						// after.
						dataSet.instDiaryTitle = instTitle;
						dataSet.Save (saveTargetNum);
						dataSet.instDiaryTitle = string.Empty;
						CloseWindow ();
						ResetButton ();
					}
				}
			} else {
				// An empty or null title still saves, with an empty title.
				dataSet.instDiaryTitle = string.Empty;
				dataSet.Save (saveTargetNum);
				CloseWindow ();
				ResetButton ();
			}
		} else {
			dataSet.instDiaryTitle = string.Empty;
			dataSet.Save (saveTargetNum);
			CloseWindow ();
			ResetButton ();
		}
	}

	/// <summary>
	/// Destroys the old buttons; SetList then empties the list and rebuilds every slot.
	/// </summary>
	void ResetButton(){
		for (int i = 0; i < buttonList.Count; i++) {
			Destroy (buttonList [i]);
		}
		SetList ();
	}

	bool setting;
	void SetList(){
		// Only the first build uses the panel scale from Start.
		if (setting) {
			startRatio = 1f;
		}

		buttonList.Clear ();
		Vector3 centerPositionPos = transform.Find (this.gameObject.name + "_sub/centerPosition").transform.position;

		// Height is 700 plus 150 per slot beyond four: 700 + 150 × 26 = 4600 for 30 slots.
		contentPanel.GetComponent<RectTransform > ().sizeDelta = new Vector2 (680f, 700f + space * (diaryCount - 4));
		contentPanel.GetComponent<RectTransform > ().anchoredPosition = new Vector2 (-343f, 291f);

		for(int i = 0; i < diaryCount; i++){
			GameObject go = (GameObject)Instantiate (buttonSample, centerPositionPos, Quaternion.identity);
			go.name = "diaryButton_"+i;
			go.transform.localScale = go.transform.localScale * ui.multiRatio * startRatio;
			go.transform.SetParent (contentPanel.transform);

			if (!opening) {
				go.transform.Find ("clearDiary").GetComponent<ButtonBasic > ().intMessage = i;
				go.transform.Find ("clearDiary").GetComponent<ButtonBasic > ().targetObj = gameObject;
			} else {
				// In opening mode, slots cannot be cleared, so the clear button is removed.
				Destroy (go.transform.Find ("clearDiary").gameObject);
			}
			go.GetComponent<ButtonBasic > ().intMessage = i;
			go.GetComponent<ButtonBasic > ().targetObj = gameObject;
			// Positions are centered: y = 75 × 29 − 150 × i, so slot 0 sits at 2175 and slot 29 at
			// −2175.
			go.GetComponent<RectTransform > ().anchoredPosition = new Vector2 (0f, (space * 0.5f * (diaryCount - 1)) - (space * i));

			buttonList.Add (go);

			go.transform.Find ("numText").GetComponent<Text > ().text = (i + 1).ToString();
			if (PlayerPrefs.HasKey ("diary_" + i)) {
				if (PlayerPrefs.GetString ("diary_" + i) != "none") {
					// Pipe-separated fields: field 0 picks an info text, field 1 holds
					// comma-separated names, field 2 holds play time in seconds.
					string[] saveData = PlayerPrefs.GetString ("diary_" + i).Split ('|');
					float time = float.Parse (saveData [2]);
					// 3725 seconds gives hour 1, minute 2, second 5, shown as "01:02:05".
					int hourInt = Mathf.FloorToInt (time / (3600f));
					int minuteInt = Mathf.FloorToInt ((time - (3600f * hourInt)) / 60);
					int secondInt = Mathf.FloorToInt (time - (3600f * hourInt) - (60 * minuteInt));
					string hour = string.Empty;
					string minute = string.Empty;
					string second = string.Empty;

					if (hourInt < 10) {
						hour = "0" + hourInt;
					} else {
						hour = hourInt.ToString ();
					}

					if (minuteInt < 10) {
						minute = "0" + minuteInt;
					} else {
						minute = minuteInt.ToString ();
					}

					if (secondInt < 10) {
						second = "0" + secondInt;
					} else {
						second = secondInt.ToString ();
					}

					string[] playerNames = saveData [1].Split (',');
					string myName = ui.GetName (playerNames [0]);

					string selectInfoText = string.Empty;

					// When a second name is present, it is shown in brackets inside info text 34,
					// with the color placeholder replaced; otherwise field 0 is added to 164 to
					// choose the text.
					if (playerNames.Length > 1) {
						selectInfoText = ui.GetInfoText (34).Replace ("cccc", "93fff6") + "[ " + playerNames [1] + " ]</color>";
					} else {
						selectInfoText = ui.GetInfoText (164 + int.Parse (saveData [0])).Replace("#", " ");
					}
					go.transform.Find ("Text").GetComponent<Text > ().text = selectInfoText + "\n" + ui.GetInfoText (178) + myName + "\n" + ui.GetInfoText (177) + hour + ":" + minute + ":" + second;
				} else {
					go.transform.Find ("Text").GetComponent<Text > ().text = ui.GetInfoText (169);
					if (opening) {
						// In opening mode an empty slot shows a message instead of loading; filled
						// slots keep the callback the prefab already has.
						go.GetComponent<ButtonBasic > ().functionName = "NoSaveFile";
						go.GetComponent<ButtonBasic > ().multiValues = false;
					}
				}
			} else {
				go.transform.Find ("Text").GetComponent<Text > ().text = ui.GetInfoText (169);
				if (opening) {
					go.GetComponent<ButtonBasic > ().functionName = "NoSaveFile";
					go.GetComponent<ButtonBasic > ().multiValues = false;
				}
			}

			// In save mode every slot, empty or filled, calls Save with its index, overriding
			// anything set above.
			if (!opening) {
				go.GetComponent<ButtonBasic > ().functionName = "Save";
				go.GetComponent<ButtonBasic > ().multiValues = true;
				go.GetComponent<ButtonBasic > ().intMessage = i;
			}
		}

		setting = true;
	}

	void NoSaveFile(){
		ui.ShowInfoText (170, true);
	}
}

/*
 * Shows a horizontal, scrollable row with one sprite button per ID in enemyListForInfo. Clicking a
 * button calls ShowInfo with that ID, which opens enemyInfoPanel and fills it through
 * EnemyInfoPanel.SetInfo. Start captures the scale of the _sub panel for the buttons, builds the
 * row once, then sets the ratio to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EnemyListPanel : MonoBehaviour {

	UIOperator ui;
	DataSet dataSet;
	float animationPanelRatio;

	GameObject contentsPanel;

	GameObject buttonSample;
	GameObject listButtonStartPos;
	GameObject listButtonStartPos2;
	Text infoText_1;
	List<GameObject> makingListButton = new List<GameObject> ();

	void Start () {
		GameObject sceneDirector = GameObject.Find ("SystemManager");
		dataSet = sceneDirector.GetComponent<DataSet > ();
		ui = sceneDirector.GetComponent<UIOperator > ();

		contentsPanel = transform.Find (this.gameObject.name + "_sub/itemListPanel/Viewport/Content").gameObject;
		listButtonStartPos = contentsPanel.transform.Find ("startPosition").gameObject;
		listButtonStartPos2 = contentsPanel.transform.Find ("startPosition_2").gameObject;
		buttonSample = Resources.Load ("UI/button_listItem") as GameObject; 
		infoText_1 = transform.Find (this.gameObject.name + "_sub/infoText_1").GetComponent<Text > ();

		animationPanelRatio = transform.Find (this.gameObject.name + "_sub").transform.localScale.x;
		transform.Find (this.gameObject.name + "_sub/button_close").GetComponent<ButtonBasic > ().targetObj = gameObject;


		SetButton ();

		animationPanelRatio = 1f;
	}

	void ShowInfo(string s){
		ui.CreateWindow ("enemyInfoPanel");
		ui.nowPanel.GetComponent<EnemyInfoPanel > ().SetInfo (s);
	}

	void SetButton(){

		int num = dataSet.enemyListForInfo.Count;

		// Half of 125 times the count, to center the row: 4 entries give −250, and the buttons are
		// offset by −205, −80, 45 and 170.
		float startPositionX = -(62.5f * num);

		if (num > 0) {
			// The hint text shows only when the list is empty.
			infoText_1.enabled = false;
		} else {
			infoText_1.enabled = true;
		}

		// Content is widened only beyond five entries: 8 entries give 125 × 8 + 110 = 1110.
		if (num > 5) {
			contentsPanel.GetComponent<RectTransform > ().sizeDelta = new Vector2 (125*num + 110f, 147f);
		}

		makingListButton.Clear ();

		for (int i = 0; i < num; i++){
			GameObject go = null;
			go = (GameObject)Instantiate (buttonSample, listButtonStartPos.transform.position, Quaternion.identity);
			go.transform.SetParent (contentsPanel.transform);
			go.GetComponent<RectTransform > ().anchoredPosition = go.GetComponent<RectTransform > ().anchoredPosition + new Vector2 (125*i + startPositionX + 45f, 0f);
			go.transform.localScale = go.transform.localScale * ui.multiRatio * animationPanelRatio;

			go.GetComponent<Image > ().sprite = (Sprite)Resources.Load ("Enemy/sprite_"+ dataSet.enemyListForInfo[i].Split('_')[0], typeof(Sprite));
			go.GetComponent<ButtonBasic > ().targetObj = gameObject;
			go.GetComponent<ButtonBasic > ().functionName = "ShowInfo";
			// The full ID, not just the sprite prefix, is passed to ShowInfo.
			go.GetComponent<ButtonBasic > ().stringMessage = dataSet.enemyListForInfo [i];

			makingListButton.Add (go);
		}

		// Resets the scroll position after the buttons are placed.
		contentsPanel.GetComponent<RectTransform > ().anchoredPosition = new Vector2 (0f, 147f);
	}

	void CloseWindow(){
		ui.CloseNowWindow ();
	}
}

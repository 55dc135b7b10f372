/*
 * Lists the player's pets as a row of buttons and lets the current pet be dismissed. Start reads
 * the Canvas lock flag and builds one button per entry in DataSet.animalList. Each button sends
 * its pet id to ShowInfo, which opens a PatInfoPanel for it. SetOff removes the current pet and,
 * when an animalPointCenter object exists, hands it on to that object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PatListPanel : MonoBehaviour {
	UIOperator ui;
	DataSet dataSet;
	float animationPanelRatio;
	List<GameObject> makingListButton = new List<GameObject>();
	GameObject contentsPanel;
	GameObject buttonSample;
	GameObject listButtonStartPos;
	GameObject listButtonStartPos2;
	Text infoText_1;
	bool noChange;

	void Start () {
		GameObject SM = GameObject.Find ("SystemManager");
		dataSet = SM.GetComponent<DataSet> ();
		ui = SM.GetComponent<UIOperator> ();
		noChange = GameObject.Find("Canvas").GetComponent<CanvasStarter>().NoChangePat;

		contentsPanel = transform.Find (gameObject.name + "_sub/itemListPanel/Viewport/Content").gameObject;
		listButtonStartPos = contentsPanel.transform.Find ("startPosition").gameObject;
		listButtonStartPos2 = contentsPanel.transform.Find ("startPosition_2").gameObject;
		buttonSample = Resources.Load ("UI/button_listItem")as GameObject;
		infoText_1 = transform.Find (gameObject.name + "_sub/infoText_1").GetComponent<Text> ();

		// Buttons are scaled by the sub-panel's x scale as read here; the factor is reset to 1
		// once they are built.
		animationPanelRatio = transform.Find (gameObject.name + "_sub").transform.localScale.x;
		transform.Find (gameObject.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
		SetButton ();
		animationPanelRatio = 1;
		// An empty current animal name means no pet is set, so the dismiss button is greyed out
		// and disabled.
		if (dataSet.nowAnimalName.Length == 0) {
			transform.Find (gameObject.name + "_sub/button_setOff").GetComponent<Button> ().interactable = false;
			transform.Find (gameObject.name + "_sub/button_setOff/Text").GetComponent<Text> ().color = new Color (1, 1, 1, 0.4f);
		}
	}

	void SetOff () {
		if (!noChange) {
			transform.Find (gameObject.name + "_sub/button_setOff").GetComponent<Button> ().interactable = false;
			transform.Find (gameObject.name + "_sub/button_setOff/Text").GetComponent<Text> ().color = new Color (1, 1, 1, 0.4f);
			bool noSendMessage = true;
			string n = dataSet.nowAnimalName;
			// Without animalPointCenter the effect spawns at the pet before it goes. With it, the
			// pet is passed on by name and the effect spawns afterwards at whatever object then
			// carries that name.
			if (GameObject.Find ("animalPointCenter")) {
				noSendMessage = false;
			} else {
				Instantiate (Resources.Load ("Effect/homeMagicAfter") as GameObject, GameObject.Find (n).transform.position, Quaternion.identity);
			}
			dataSet.playerObj.GetComponent<Player> ().SetOffAnimal ();
			// Renaming first matters because Destroy only takes effect at the end of the frame;
			// without it, the later Find(n) would still hit the old pet.
			GameObject.Find (n).name = "trashed";
			Destroy (GameObject.Find ("trashed").gameObject);
			dataSet.PlaySound ("magic_1");
			if (!noSendMessage) {
				GameObject.Find ("animalPointCenter").SendMessage ("AddPat", n);
				Instantiate (Resources.Load ("Effect/homeMagicAfter") as GameObject, GameObject.Find (n).transform.position, Quaternion.identity);
			}
		} else {
			ui.ShowInfoText (466, true);
		}
	}

	void ShowInfo(string s) {
		ui.CreateWindow ("patInfoPanel");
		ui.nowPanel.GetComponent<PatInfoPanel> ().SetInfo (s);
	}

	void SetButton(){
		int maxCount = dataSet.animalList.Count;
		// Buttons are 125 units apart around the content centre: with 3 pets, start is -187.5 and
		// the offsets are -142.5, -17.5 and 107.5. Above 5 pets the content widens, for example to
		// 860 for 6 pets, so the list scrolls.
		float start = -62.5f * maxCount;
		if (maxCount > 0) {
			infoText_1.enabled = false;
		} else {
			infoText_1.enabled = true;
		}
		if (maxCount > 5) {
			contentsPanel.GetComponent<RectTransform> ().sizeDelta = new Vector2 (125 * maxCount + 110, 147);
		}
		makingListButton.Clear ();
		for(int i = 0; i < maxCount; ++i){
			GameObject parObj = null;
			parObj = Instantiate (buttonSample, listButtonStartPos.transform.position, Quaternion.identity) as GameObject;
			parObj.transform.SetParent (contentsPanel.transform);
			parObj.GetComponent<RectTransform> ().anchoredPosition = parObj.GetComponent<RectTransform> ().anchoredPosition + new Vector2 (125 * i + start + 45, 0);
			parObj.transform.localScale *= ui.multiRatio * animationPanelRatio;
			parObj.GetComponent<Image> ().sprite = Resources.Load ("Enemy/sprite_" + dataSet.animalList[i], typeof(Sprite)) as Sprite;
			parObj.GetComponent<ButtonBasic> ().targetObj = gameObject;
			parObj.GetComponent<ButtonBasic> ().functionName = "ShowInfo";
			parObj.GetComponent<ButtonBasic> ().stringMessage = dataSet.animalList [i];
			makingListButton.Add (parObj);
		}
		contentsPanel.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 147);
	}

	void CloseWindow () {
		ui.CloseNowWindow ();
	}
}

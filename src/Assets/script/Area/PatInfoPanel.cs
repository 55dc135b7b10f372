/*
 * Shows one pet's picture, name and description and lets the player make it the current animal.
 * SetInfo must be called before any button press, as PatListPanel.ShowInfo does right after
 * creating the window, because ui and dataSet are also looked up there.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatInfoPanel : MonoBehaviour {
	UIOperator ui;
	DataSet dataSet;
	string patID;

	public void SetInfo (string enemyID) {
		GameObject SM = GameObject.Find("SystemManager").gameObject;
		ui = SM.GetComponent<UIOperator> ();
		dataSet = SM.GetComponent<DataSet> ();

		dataSet.AddEnemyInfo (enemyID);
		patID = enemyID;
		transform.Find (gameObject.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find (gameObject.name + "_sub/button_select").GetComponent<ButtonBasic>().targetObj = gameObject;

		string n = gameObject.name + "_sub/";
		transform.Find (n+"enemyImage").GetComponent<Image>().sprite = Resources.Load ("Enemy/sprite_" + enemyID, typeof(Sprite)) as Sprite;
		string e = string.Empty;
		// Linear search by id. If no entry matches, the name text keeps its prefab value and the
		// description stays empty.
		for (int i = 0; i < dataSet.enemyNameStat.Count; i++) {
			if (dataSet.enemyNameStat [i].id == enemyID) {
				transform.Find (n+"text_enemyName").GetComponent<Text> ().text = dataSet.enemyNameStat [i].name;
				e = dataSet.enemyNameStat [i].explain;
				break;
			}
		}
		transform.Find (n+"Scroll View/Viewport/Content/enemyInfoText").GetComponent<Text> ().text = e;
	}
	
	void SelectAnimal () {
		// Checks run in order: pets locked by the Canvas, the same animal again, blackJoe before
		// it is unlocked, then any non-swim pet while swimming. Each failure only shows a notice.
		if (!GameObject.Find ("Canvas").GetComponent<CanvasStarter> ().NoChangePat) {
			if (dataSet.nowAnimalName != patID) {
				if (patID == "blackJoe" && !dataSet.blackJoeOk) {
					ui.ShowInfoText (266, true);
				} else if (!patID.Contains ("swim") && dataSet.swimmingMode) {
					ui.ShowInfoText (250, true);
				} else {
					if (dataSet.nowAnimalName.Length == 0 || dataSet.nowAnimalName == "noene") {
						dataSet.playerObj.GetComponent<Player> ().changeEffect = true;
					}
					dataSet.nowAnimalName = patID;
					dataSet.playerObj.GetComponent<Player> ().SetAnimal ();
					ui.CloseNowWindow ();
					ui.CloseNowWindow ();
					ui.CloseNowWindow ();
					ui.playUI.CloseCenter ();
				}
			} else {
				ui.ShowInfoText (124, true);
			}
		} else {
			ui.ShowInfoText (466, true);
		}
	}
	
	void CloseWindow () {
		ui.CloseNowWindow ();
	}
}

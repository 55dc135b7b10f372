/*
 * Fills an enemy detail window for one enemy ID. EnemyListPanel.ShowInfo calls SetInfo right after
 * it creates the window, so SetInfo looks up its own components. It records the ID with
 * AddEnemyInfo, loads the sprite named by the ID's part before the first underscore, and copies
 * the name and explanation from enemyNameStat and the stats from enemyStats.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyInfoPanel : MonoBehaviour {

	UIOperator ui;
	DataSet dataSet;

	public void SetInfo(string enemyID){
		GameObject sceneDirector = GameObject.Find ("SystemManager").gameObject;
		ui = sceneDirector.GetComponent<UIOperator > ();
		dataSet = sceneDirector.GetComponent<DataSet > ();

		dataSet.AddEnemyInfo (enemyID);

		// The close button is optional in this window's layout.
		if (transform.Find (gameObject.name + "_sub/button_close")) {
			transform.Find (this.gameObject.name + "_sub/button_close").GetComponent<ButtonBasic > ().targetObj = gameObject;
		}

		string origin = this.gameObject.name + "_sub/";
		transform.Find (origin + "enemyImage").GetComponent<Image > ().sprite = (Sprite)Resources.Load ("Enemy/sprite_"+enemyID.Split('_')[0], typeof(Sprite));

		// Stays empty if no entry matches the ID; the same holds for infoText below.
		string explainText = string.Empty;

		for (int i = 0; i < dataSet.enemyNameStat.Count; i++) {
			if (dataSet.enemyNameStat [i].id == enemyID) {
				transform.Find (origin + "text_enemyName").GetComponent<Text > ().text = dataSet.enemyNameStat [i].name;
				explainText = dataSet.enemyNameStat [i].explain;
				break;
			}
		}
		string infoText = string.Empty;
		for (int i = 0; i < dataSet.enemyStats.Count; i++) {
			if (dataSet.enemyStats [i].enemyID == enemyID) {
				enemyStat eStat = dataSet.enemyStats [i];
				string hp = eStat.hp;
				// A "2222" marker scales HP with play time: if removing it leaves "2" and playTime
				// is 100, HP is 2 × 100 + 30000 = 30200.
				if (hp.Contains ("2222")) {
					hp = hp.Replace ("2222", string.Empty);
					hp = Mathf.Floor (float.Parse(hp) * dataSet.playTime + 30000f).ToString();
				} else if (hp.Contains ("3333")) {
					hp = hp.Replace ("3333", string.Empty);
					hp = Mathf.Floor (20000f + float.Parse(hp) * dataSet.playTime + dataSet.maxHp + dataSet.str * 24f + dataSet.sp * 24f).ToString();
					// Results longer than 12 digits are shown as "?".
					if (hp.Length > 12) {
						hp = "?";
					}
				}
				string att = eStat.att;

				// A "4444" marker replaces the attack value with 400 + floor(maxHp × 0.25 + def ×
				// 0.5); maxHp 1000 and def 200 give 750.
				if (att.Contains ("4444")) {
					att = (400f + Mathf.Floor (dataSet.maxHp * 0.25f + dataSet.def * 0.5f )).ToString ();
				}

				infoText = ui.GetInfoText (94) + ":" + hp + "   "
					+ ui.GetInfoText (97) + ":" + (att) + "   "
					+ ui.GetInfoText (96) + ":" + eStat.sp + "\n"
					+ ui.GetInfoText (98) + ":" + eStat.agt + "    "
					+ ui.GetInfoText (103) + ":" + eStat.aDef + "    "
					+ ui.GetInfoText (102) + ":" + eStat.mDef;
				break;
			}
		}

		GameObject explain = transform.Find (origin + "Scroll View/Viewport/Content/infoText").gameObject;
		explain.GetComponent<Text > ().text = explainText;
		// The same text also goes to SimpleUIText through settingString.
		explain.GetComponent<SimpleUIText > ().settingString = explainText;

		transform.Find (origin + "statInfoText").GetComponent<Text >().text = infoText;
	}

	void CloseWindow(){
		ui.CloseNowWindow ();
	}
}

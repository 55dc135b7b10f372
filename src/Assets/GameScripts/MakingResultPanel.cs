/*
 * Applies the result of a finished making step to the shared game data when the panel starts, and
 * fills the panel's name, description and image to match. Which branch runs depends on
 * dataSet.nowMakingTarget: "gold" adds gold, with a 1.3x bonus for one animal; ids with "m#" add
 * magic; ids with "pat" add an animal; anything else adds an item. The quantity comes from
 * dataSet.nowMakingCount. CloseWindow finishes the step. At home it disables the pot collider,
 * runs the one-time tutorial checks, clears the target and may reopen the pot panel. Elsewhere it
 * advances the event flow instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MakingResultPanel : MonoBehaviour {

	DataSet dataSet;
	UIOperator ui;//UI操作担当
	EventOperator eventOperator;//ゲーム進行管理
	static Dictionary<string, int> wh;//作ることが出来るかどうかの判定用

	/// <summary>
	/// Stays true unless SubEventCheck starts a tutorial event, in which case CloseWindow skips
	/// reopening potPanel so the tutorial can take over.
	/// </summary>
	bool openMakingPanel = true;

	void Start () {

		GameObject systemManager = GameObject.Find ("SystemManager").gameObject;

		dataSet = systemManager.GetComponent<DataSet> ();
		ui = systemManager.GetComponent<UIOperator> ();
		eventOperator = systemManager.GetComponent<EventOperator> ();

		transform.Find (gameObject.name + "_sub/button_close").GetComponent<ButtonBasic> ().targetObj = gameObject;

		int mNum = 0;

		// nowMakingCount and nowMakingTarget must already be set when this panel is created,
		// because Start reads them once and applies them right away.
		if (dataSet.nowMakingTarget == "gold") {
			int addNum = dataSet.nowMakingCount;
			if (dataSet.nowAnimalName == "badRabit-pat") {
				//materiallistに入っている材料がbadRabit-patの場合、金のボーナス
				addNum = Mathf.FloorToInt (addNum * 1.3f);
			}
			dataSet.gold += addNum;
			transform.Find (gameObject.name + "_sub/nameText").GetComponent<Text> ().text = ui.GetInfoText (108);
			transform.Find (gameObject.name + "_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text> ().text = ui.GetInfoText (109) + ":" + addNum;
			transform.Find (gameObject.name + "_sub/Image").GetComponent<Image> ().sprite = Resources.Load ("ItemImages/itemSprite_gold", typeof(Sprite)) as Sprite;
			dataSet.PlaySound ("gold");
		} else if(dataSet.nowMakingTarget.Contains("m#")){ //魔法の場合
			dataSet.AddMagic (dataSet.nowMakingTarget, dataSet.nowMakingCount);

			mNum = dataSet.GetMagicNumByID (dataSet.nowMakingTarget);

			transform.Find (gameObject.name + "_sub/nameText").GetComponent<Text> ().text = dataSet.magicNameStats [mNum].name;
			transform.Find (gameObject.name + "_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text> ().text = dataSet.GetMagicExplain (mNum);
			transform.Find (gameObject.name + "_sub/Image").GetComponent<Image> ().sprite = Resources.Load ("MagicPlan/magicCircle_" + dataSet.nowMakingTarget, typeof(Sprite)) as Sprite;
			dataSet.PlaySound ("getSound_3");
		}else if(dataSet.nowMakingTarget.Contains("pat")){
			//動物の場合
			mNum = dataSet.GetItemNumByID (dataSet.nowMakingTarget);
			transform.Find (gameObject.name + "_sub/nameText").GetComponent<Text> ().text = dataSet.itemNameInfo [mNum].name;
			transform.Find (gameObject.name + "_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text> ().text = dataSet.GetItemExplain (mNum);
			transform.Find (gameObject.name + "_sub/Image").GetComponent<Image> ().sprite = Resources.Load ("ItemImages/" + dataSet.GetItemImageNameByID (dataSet.nowMakingTarget), typeof(Sprite)) as Sprite;
			dataSet.animalList.Add (dataSet.nowMakingTarget);
			dataSet.PlaySound ("getSound_3");
		} else {
			dataSet.PlaySound ("getSound_3");
			dataSet.AddItem (dataSet.nowMakingTarget, dataSet.nowMakingCount);

			mNum = dataSet.GetItemNumByID (dataSet.nowMakingTarget);

			transform.Find (gameObject.name + "_sub/nameText").GetComponent<Text> ().text = dataSet.itemNameInfo [mNum].name;
			transform.Find (gameObject.name + "_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text> ().text = dataSet.GetItemExplain (mNum);
			transform.Find (gameObject.name + "_sub/Image").GetComponent<Image> ().sprite = Resources.Load ("ItemImages/" + dataSet.GetItemImageNameByID (dataSet.nowMakingTarget), typeof(Sprite)) as Sprite;
		}
	}

	void CloseWindow(){
		//ウィンドウを閉じる動作
		ui.CloseNowWindow();
		if (dataSet.nowHome) {
			GameObject.Find ("potPoint").GetComponent<SphereCollider> ().enabled = false;
			// SubEventCheck must run before the target is cleared on the next line, because it
			// reads the target. It also has to run before openMakingPanel is tested, since it may
			// clear that flag.
			SubEventCheck (dataSet.nowMakingTarget);
			dataSet.nowMakingTarget = string.Empty;
			if (openMakingPanel) {
				ui.CreateWindow ("potPanel");
			}
		} else {
			eventOperator.DoNextEvent ();
		}
	}

	//アイテム個別のチュートリアルイベントチェック
	void SubEventCheck(string itemID){
		// Each case is guarded by its own switchList flag, so its tutorial trigger is enabled only
		// the first time that id is made. Later makes fall through and leave openMakingPanel true.
		switch (itemID) {
		case "rabitMeat2":
			if (!dataSet.switchList [12]) {
				GameObject.Find ("tutorialEvent_letEat").GetComponent<SphereCollider> ().enabled = true;
				dataSet.switchList [12] = true;
				openMakingPanel = false;
			}
			break;

		case "m#innc3f":
			//初めて魔法を作った場合の動作
			if (!dataSet.switchList [31]) {
				GameObject.Find ("tutorialEvent_magicMakingOK").GetComponent<SphereCollider> ().enabled = true;
				dataSet.switchList [31] = true;
				openMakingPanel = false;
			}
			break;
		}
	}



}

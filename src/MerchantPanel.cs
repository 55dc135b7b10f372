/*
 * Shows a scrolling list of either the merchant's stock or the player's own items, depending on
 * saling, with one instantiated button per entry. Each button passes an item index to BuyCheck or
 * SaleCheck. That method opens the shared buyQuestionPanel and stores the item id, unit price and
 * count in fields. CountUp then adjusts the count, and BuyThis or SaleThis applies the gold and
 * item changes. After a sale the list is rebuilt, because the player's inventory has changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MerchantPanel : MonoBehaviour {

	DataSet dataSet;
	UIOperator ui;//UI操作担当
	EventOperator eo;//ゲーム進行管理
	GameObject buttonSample;
	GameObject contentPanel;

	/// <summary>
	/// Must be set before Start runs, since Start reads it to pick the title and SetList reads it
	/// to pick the list.
	/// </summary>
	public bool saling;//売却画面かどうか
	/// <summary>
	/// Scale of the _sub child, read once in Start and multiplied into every button's scale.
	/// </summary>
	float startRatio;//最初のサイズ
	int buyTargetNum;//購入商品の番号
	int saleTargetNum;//売却商品の番号
	/// <summary>
	/// Vertical distance between buttons, used both for the content height and for each button's
	/// position.
	/// </summary>
	float space = 290;
	List<GameObject> buttonList = new List<GameObject>();
	Merchant merchant;//商人情報
	Text myGoldText;
	/// <summary>
	/// buyCount, nowGoldCost and nowItemID carry state from BuyCheck or SaleCheck into CountUp,
	/// BuyThis and SaleThis, so they only hold meaningful values after one of the check methods has
	/// run.
	/// </summary>
	int buyCount;
	int nowGoldCost;//一回分の値段
	string nowItemID;

	void Start () {

		buttonSample = Resources.Load ("UI/button_merchant") as GameObject;
		GameObject systemManager = GameObject.Find ("SystemManager").gameObject;

		dataSet = systemManager.GetComponent<DataSet> ();
		eo = systemManager.GetComponent<EventOperator> ();
		ui = systemManager.GetComponent<UIOperator> ();
		contentPanel = transform.Find (gameObject.name + "_sub/Scroll View/Viewport/Content").gameObject;
		transform.Find (gameObject.name + "_sub/button_close").GetComponent<ButtonBasic> ().targetObj = gameObject;
		myGoldText = transform.Find (gameObject.name + "_sub/goldText").GetComponent<Text> ();

		merchant = GameObject.Find ("merchantPoint").GetComponent<Merchant> ();

		if (!saling) {
			transform.Find (gameObject.name + "_sub/TitleText").GetComponent<Text> ().text = ui.GetInfoText (180);
		} else {
			transform.Find (gameObject.name + "_sub/TitleText").GetComponent<Text> ().text = ui.GetInfoText (182);
		}

		startRatio = transform.Find (gameObject.name + "_sub").transform.localScale.x;

		myGoldText.text = dataSet.gold.ToString ();
		SetList ();
	}

	void CloseWindow(){
		//ウィンドウを閉じる動作
		ui.CloseNowWindow();
	}

	void CloseNowWindow(){
		ui.CloseNowWindow ();
	}

	//購入確認
	void BuyThis(){
		// Compares the total price, for example 3 units at 120 needs at least 360 gold. If gold is
		// short it shows message 189 and leaves the question panel open.
		if (dataSet.gold >= buyCount * nowGoldCost) {
			//金を減らして、購入したアイテムを追加
			dataSet.AddItem (nowItemID, buyCount);
			dataSet.gold -= buyCount * nowGoldCost;
			myGoldText.text = dataSet.gold.ToString ();
			//メッセージを表示して、ウィンドウを閉じる
			ui.ShowInfoText (188, true);
			ui.CloseNowWindow ();
		} else {
			ui.ShowInfoText (189, true);
		}
	}

	//購入確認
	void BuyCheck (int num){
		buyCount = 1;
		// The cost is stored as a string and parsed here. int.Parse throws if it is not a whole
		// number.
		nowGoldCost = int.Parse (dataSet.itemInfo [num].cost);
		nowItemID = dataSet.itemNameInfo [num].id;
		//アイテム番号を記録
		buyTargetNum = num;

		//購入確認用のパネルを出す
		ui.CreateWindow ("buyQuestionPanel");
		//固有部分を書き換え
		ui.nowPanel.transform.Find ("buyQuestionPanel_sub/infoText").GetComponent<Text> ().text = ui.GetInfoText (183).Replace ("#itemName", dataSet.itemNameInfo [num].name);
		// The panel starts at a count of 1 at the unit price, and CountUp rewrites this text as
		// the count changes.
		ui.nowPanel.transform.Find ("buyQuestionPanel_sub/text_goldCount").GetComponent<Text> ().text = ui.GetInfoText (186).Replace ("#num", "1").Replace ("#gold", nowGoldCost.ToString ());
		//購入ボタンに関数追加
		ui.nowPanel.transform.Find ("buyQuestionPanel_sub/button_yes").GetComponent<ButtonBasic> ().targetObj = gameObject;
		ui.nowPanel.transform.Find ("buyQuestionPanel_sub/button_yes/text_start").GetComponent<Text> ().text = ui.GetInfoText (181);
		ui.nowPanel.transform.Find ("buyQuestionPanel_sub/button_no").GetComponent<ButtonBasic> ().targetObj = gameObject;
		ui.nowPanel.transform.Find ("buyQuestionPanel_sub/button_countUp").GetComponent<ButtonBasic> ().targetObj = gameObject;
		ui.nowPanel.transform.Find ("buyQuestionPanel_sub/button_countDown").GetComponent<ButtonBasic> ().targetObj = gameObject;
	}

	//売却確認
	void SaleCheck (int num){
		// The sell price is half the cost, floored: a cost of "75" gives 37. A cost of "1" gives
		// 0, which shows message 226 instead of opening the panel.
		nowGoldCost = Mathf.FloorToInt (float.Parse (dataSet.itemInfo [num].cost) * 0.5f);
		//売却確認用のパネルを出す
		if (nowGoldCost != 0) {
			buyCount = 1;
			nowItemID = dataSet.itemNameInfo [num].id;
			//アイテム番号を記録
			buyTargetNum = num;

			ui.CreateWindow ("buyQuestionPanel");
			//固有部分を書き換え
			ui.nowPanel.transform.Find ("buyQuestionPanel_sub/infoText").GetComponent<Text> ().text = ui.GetInfoText (193).Replace ("#itemName", dataSet.itemNameInfo [num].name);
			ui.nowPanel.transform.Find ("buyQuestionPanel_sub/text_goldCount").GetComponent<Text> ().text = ui.GetInfoText (194).Replace ("#num", "1").Replace ("#gold", nowGoldCost.ToString ());
			//売却ボタンに関数追加
			ui.nowPanel.transform.Find ("buyQuestionPanel_sub/button_yes").GetComponent<ButtonBasic> ().targetObj = gameObject;
			ui.nowPanel.transform.Find ("buyQuestionPanel_sub/button_yes").GetComponent<ButtonBasic> ().functionName = "SaleThis";
			ui.nowPanel.transform.Find ("buyQuestionPanel_sub/button_yes/text_start").GetComponent<Text> ().text = ui.GetInfoText (195);
			ui.nowPanel.transform.Find ("buyQuestionPanel_sub/button_no").GetComponent<ButtonBasic> ().targetObj = gameObject;
			ui.nowPanel.transform.Find ("buyQuestionPanel_sub/button_countUp").GetComponent<ButtonBasic> ().targetObj = gameObject;
			ui.nowPanel.transform.Find ("buyQuestionPanel_sub/button_countDown").GetComponent<ButtonBasic> ().targetObj = gameObject;
		} else {
			ui.ShowInfoText (226, true);
		}
	}

	//個数を調整（マイナスも）
	void CountUp(int num){
		// num may be negative. Buy mode clamps to 1..50, so 48 + 5 gives 50. Sell mode clamps to 1
		// up to the number owned, and that number is recounted on every press.
		buyCount += num;
		if (!saling) {
			if (buyCount < 1) {
				buyCount = 1;
			} else if (buyCount > 50) {
				buyCount = 50;
			}
			ui.nowPanel.transform.Find ("buyQuestionPanel_sub/text_goldCount").GetComponent<Text> ().text = ui.GetInfoText (186).Replace ("#num", buyCount.ToString ()).Replace ("#gold", (nowGoldCost * buyCount).ToString ());
		} else {
			int countTarget = dataSet.CountItem (nowItemID);//存在するアイテムの数を数える

			if (buyCount < 1) {
				buyCount = 1;
			} else if (buyCount > countTarget) {
				buyCount = countTarget;
			}
			ui.nowPanel.transform.Find ("buyQuestionPanel_sub/text_goldCount").GetComponent<Text> ().text = ui.GetInfoText (194).Replace ("#num", buyCount.ToString ()).Replace ("#gold", (nowGoldCost * buyCount).ToString ());
		}
	}


	//売却実行
	void SaleThis(){
		//金を足して、アイテムを減らす
		dataSet.RemoveItem (nowItemID, buyCount);
		dataSet.gold += buyCount * nowGoldCost;

		myGoldText.text = dataSet.gold.ToString ();
		//メッセージを表示して、ウィンドウを閉じる
		ui.ShowInfoText (196, true);
		ui.CloseNowWindow ();
		// The list is rebuilt because the sale changed myItemList and the owned counts shown in
		// each entry.
		ResetButton ();
	}

	/// <summary>
	/// Destroys each current button, then SetList clears buttonList and builds fresh buttons from
	/// the current list.
	/// </summary>
	void ResetButton(){
		//ボタンを一回消して作り直す
		for (int i = 0; i < buttonList.Count; i++) {
			Destroy (buttonList [i]);
		}
		SetList ();
	}

	//名前を数字に変更するコード
	int GetItemNum(string s){
		//加工した物だった場合紐付け
		s = s.Split('+')[0];
		//元ネタの番号を追加
		int mNum = 0;
		for(int i = 0;i < dataSet.itemInfo.Count;i++){
			if(dataSet.itemInfo[i].id == s){
				mNum = i;
				break;
			}
		}
		return mNum;
	}


	//ウィンドウ出現時に実行
	void SetList(){
		// In sell mode targetList refers directly to dataSet.myItemList rather than to a copy.
		int listNum = 0;
		List<string> targetList = new List<string> ();
		if (saling) {
			listNum = dataSet.myItemList.Count;
			targetList = dataSet.myItemList;
		} else {
			listNum = merchant.itemList.Count;
			targetList = merchant.itemList;
		}

		buttonList.Clear ();
		Vector3 startPos = transform.Find (gameObject.name + "_sub/centerPosition").transform.position;
		// Height grows by space for each entry beyond two: 5 entries give 700 + 290 * 3 = 1570.
		contentPanel.GetComponent<RectTransform> ().sizeDelta = new Vector2 (680, 700 + space * (listNum - 2));
		contentPanel.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-343, 291);
		//すべてのアイテムを表示
		for(int i = 0;i < listNum;i++){
			GameObject w = Instantiate (buttonSample, startPos, Quaternion.identity) as GameObject;
			w.name = "mButton_" + i;
			w.transform.localScale *= ui.multiRatio * startRatio;
			w.transform.SetParent (contentPanel.transform);
			// This index is used for both itemInfo and itemNameInfo, which relies on the two lists
			// sharing the same order.
			int itemNum = GetItemNum (targetList[i]);
			w.transform.Find ("nameText").GetComponent<Text> ().text = dataSet.itemNameInfo [itemNum].name;
			w.transform.Find ("itemImage").GetComponent<Image> ().sprite = Resources.Load ("ItemImages/" + dataSet.itemInfo [itemNum].spriteName, typeof(Sprite)) as Sprite;
			if (!saling) {
				//購入用
				w.transform.Find ("explainText").GetComponent<Text> ().text = dataSet.GetItemExplain (itemNum);
				w.transform.Find ("costText").GetComponent<Text> ().text = dataSet.itemInfo [itemNum].cost;
				// The button stores the item index as intMessage, and its function name points at
				// BuyCheck, which takes that index.
				w.transform.Find ("button_buy").GetComponent<ButtonBasic> ().intMessage = itemNum;
				w.transform.Find ("button_buy").GetComponent<ButtonBasic> ().targetObj = this.gameObject;
				w.transform.Find ("button_buy").GetComponent<ButtonBasic> ().functionName = "BuyCheck";
				//ボタンテキストの変更
				w.transform.Find ("button_buy/Text").GetComponent<Text> ().text = ui.GetInfoText (181);
			} else {
				w.transform.Find ("explainText").GetComponent<Text> ().text = dataSet.GetItemExplain (itemNum)+"\n["+ui.GetInfoText(197).Replace("#num",dataSet.CountItem(dataSet.itemInfo[itemNum].id).ToString())+"]";
				// Shows the same floored half-cost that SaleCheck charges.
				w.transform.Find ("costText").GetComponent<Text> ().text = Mathf.FloorToInt(float.Parse( dataSet.itemInfo [itemNum].cost)*0.5f).ToString();
				w.transform.Find ("button_buy").GetComponent<ButtonBasic> ().intMessage = itemNum;
				w.transform.Find ("button_buy").GetComponent<ButtonBasic> ().targetObj = this.gameObject;
				w.transform.Find ("button_buy").GetComponent<ButtonBasic> ().functionName = "SaleCheck";
				//ボタンテキストの変更
				w.transform.Find ("button_buy/Text").GetComponent<Text> ().text = ui.GetInfoText (184);
			}
			//ずらす
			w.GetComponent<RectTransform> ().anchoredPosition = new Vector2(0,(space * 0.5f) * (listNum-1) - space * i);
			//リストに入れておく
			buttonList.Add (w);
		}
	}
}

/*
 * Fills a status panel once in Start. Each stat gets a label from GetInfoText with its value, and
 * a slider set to the value over a fixed display maximum. The full panel also shows bless, the
 * weapon and animal sprites, the attack count, flag-based button tints and an illustration swap.
 * In miniMode it skips these and hides after 2 seconds, fading out in Update before destroying
 * itself. The other methods open info windows through UIOperator.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatPanel : MonoBehaviour {

	DataSet dataSet;
	UIOperator ui;
	bool hiding;//【hiding】隠れるモード
	//メッセージ、ログ表示専用
	public bool miniMode;

	void Start () {
		GameObject sm = GameObject.Find ("SystemManager").gameObject;
		dataSet = sm.GetComponent <DataSet>();
		ui = sm.GetComponent <UIOperator> ();

		//定数
		float maxHpBar = 900f;
		float maxMpBar = 900f;
		float maxSpBar = 500f;
		float maxStrBar = 500f;
		float maxAgtBar = 100f;
		float maxDefBar = 300f;
		float maxBlessBar = 40f;
		string t = this.gameObject.name + "_sub/";

		//ステータス、華麗に適用
		this.transform.Find (t + "infoText_0").GetComponent < Text >().text = ui.GetInfoText(94) + " : " 
			+ dataSet.maxHp;
		this.transform.Find (t + "statBar_0").GetComponent < Slider >().value = dataSet.maxHp / maxHpBar;
		this.transform.Find (t + "infoText_1").GetComponent < Text >().text = ui.GetInfoText(95) + " : " 
			+ dataSet.maxMp;
		this.transform.Find (t + "statBar_1").GetComponent < Slider >().value = dataSet.maxMp / maxMpBar;
		this.transform.Find (t + "infoText_2").GetComponent < Text >().text = ui.GetInfoText(96) + " : " 
			+ dataSet.GetSP();
		this.transform.Find (t + "statBar_2").GetComponent < Slider >().value = dataSet.sp / maxSpBar;
		this.transform.Find (t + "infoText_3").GetComponent < Text >().text = ui.GetInfoText(97) + " : " 
			+ dataSet.str;
		this.transform.Find (t + "statBar_3").GetComponent < Slider >().value = dataSet.str / maxStrBar;
		//瞬発力は乗算計算
		string animalAgtString = string.Empty;
		// agtEffectByAnimal multiplies agt. With agt 40 and 0.5 the text shows "40-20" and the bar
		// is 40 × 0.5 / 100 = 0.2; with 1.5 it shows "40+20". At exactly 1, or at 0 and below, no
		// suffix is shown.
		if(dataSet.agtEffectByAnimal > 0){
			if(dataSet.agtEffectByAnimal < 1){
				animalAgtString = "-" + Mathf.Floor(dataSet.agt - dataSet.agt * dataSet.agtEffectByAnimal);
			}else if(dataSet.agtEffectByAnimal > 1){
				animalAgtString = "+" + Mathf.Floor(dataSet.agt * (dataSet.agtEffectByAnimal - 1));
			}
		}
		this.transform.Find (t + "infoText_4").GetComponent < Text >().text = ui.GetInfoText(98) + " : " 
			+ dataSet.agt + animalAgtString;
		this.transform.Find (t + "statBar_4").GetComponent < Slider >().value = 
			dataSet.agt * dataSet.agtEffectByAnimal / maxAgtBar;
		//防御力は加算計算
		string animalDefString = string.Empty;
		if(dataSet.animalDef > 0){
			// animalDef adds to def: def 100 with animalDef 50 shows "100+50" and sets the bar to
			// 150 / 300 = 0.5.
			animalDefString = "+" + dataSet.animalDef;
		}
		this.transform.Find (t + "infoText_5").GetComponent < Text >().text = ui.GetInfoText(99) + " : " + dataSet.def + animalDefString;
		this.transform.Find (t + "statBar_5").GetComponent < Slider >().value = (dataSet.def + dataSet.animalDef) / maxDefBar;
		if(!miniMode){
			this.transform.Find (t + "infoText_6").GetComponent < Text >().text = ui.GetInfoText(297) + " : " 
				+ dataSet.bless;
			this.transform.Find (t + "statBar_6").GetComponent < Slider >().value = dataSet.bless / maxBlessBar;
			//アタッチメント用ボタン表示
			this.transform.Find (t + "button_close").GetComponent <ButtonBasic>().targetObj = this.gameObject;
			//武器画像
			this.transform.Find (t + "weaponImage").GetComponent <Image>().sprite = 
				Resources.Load ("ItemImages/itemSprite_" + dataSet.weapon, typeof(Sprite)) as Sprite;
			// The shown count is addedAttackTime + 1, tagged (Max) above 4: 4 gives "5" and 5
			// gives "6(Max)".
			string s = (dataSet.addedAttackTime + 1).ToString();
			if(dataSet.addedAttackTime > 4){
				s += "(Max)";
			}
			this.transform.Find (t + "attackCountText").GetComponent <Text>().text = s;
			//アニマル画像
			if(dataSet.nowAnimalName.Length > 0){
				this.transform.Find (t + "patImage").GetComponent <Image>().sprite = 
					Resources.Load ("Enemy/sprite_" + dataSet.nowAnimalName, typeof(Sprite)) as Sprite;
			}
			//パンダこーん
			if(dataSet.switchList[163]){
				// Unlocked buttons are tinted opaque white; locked ones keep their existing
				// colour.
				this.transform.Find (t + "button_pandaKum/Image").GetComponent <Image>().color = new Color(1, 1, 1, 1);
			}
			//砲丸投げ
			if(dataSet.switchList[90]){
				this.transform.Find (t + "button_cannon/Image").GetComponent <Image>().color = new Color(1, 1, 1, 1);
			}
			//ムンパワー
			if(dataSet.nightMode){
				this.transform.Find (t + "button_moonPower/Image").GetComponent <Image>().color = new Color(1, 1, 1, 1);
			}
			//ルナ２差し替え
			if(dataSet.playerObjName == "luna_2"){
				this.transform.Find (this.gameObject.name + "_sub/Illust").GetComponent <Image>().sprite = 
					Resources.Load ("IllustImages/freeIllust_2", typeof(Sprite)) as Sprite;
			}
		}else{
			// Mini panels show only briefly: Hide starts the fade two seconds later.
			Invoke ("Hide", 2f);
		}
	}

	//ステータスボタンを押したときの動作
	void ShowStatInfo (int num) {
		ui.ShowInfoWindow (ui.GetInfoText(num));
	}

	//消える
	void Hide () {
		hiding = true;
	}

	void Update () {
		//徐々に消失
		if(hiding){
			// Alpha drops 2 per second, so the fade lasts about half a second before the object is
			// destroyed.
			if(GetComponent <CanvasGroup>().alpha > 0f){
				GetComponent <CanvasGroup>().alpha -= 2f * Time.deltaTime;
			}else{
				Destroy (gameObject);
			}
		}
	}

	void ShowWeapon (){
		// Linear search by weapon id: the first match opens a window, and with no match nothing is
		// shown.
		for(int i=0; i<dataSet.itemNameInfo.Count; i++){
			if(dataSet.itemNameInfo[i].id == dataSet.weapon){
				ui.ShowInfoWindow ("< " + dataSet.itemNameInfo[i].name + " >\n" + dataSet.itemNameInfo[i].explain);
				break;
			}
		}
	}

	void ShowAttackTime (){
		ui.ShowInfoWindow (ui.GetInfoText (407).Replace ("#num", (dataSet.addedAttackTime + 1).ToString()));
	}

	void ShowPat (){
		bool noPat = true;
		for(int i=0; i<dataSet.enemyNameStat.Count; i++){
			if(dataSet.enemyNameStat[i].id == dataSet.nowAnimalName){
				ui.ShowInfoWindow("< " + dataSet.enemyNameStat[i].name + " >\n" + dataSet.enemyNameStat[i].explain);
				noPat = false;
				break;
			}
		}
		// Info 408 is the fallback when no enemy entry's id equals the current animal name.
		if(noPat){
			ui.ShowInfoWindow (408);
		}
	}

	void ShowPandaKum (){
		if(dataSet.switchList[163]){
			ui.ShowInfoWindow (409);
		}else{
			// When locked, info 410 is appended to the description; ShowCannon does the same.
			ui.ShowInfoWindow (ui.GetInfoText (409) + "\n" + ui.GetInfoText (410));
		}
	}

	void ShowCannon (){
		if(dataSet.switchList[90]){
			ui.ShowInfoWindow (411);
		}else{
			ui.ShowInfoWindow (ui.GetInfoText (411) + "\n" + ui.GetInfoText (410));
		}
	}

	void ShowMoonPower (){
		if(dataSet.nightMode){
			ui.ShowInfoWindow (ui.GetInfoText (412) + "\n" + ui.GetInfoText (413));
		}else{
			ui.ShowInfoWindow (412);
		}
	}


	//ウィンドウを閉じる
	void CloseWindow () {
		ui.CloseNowWindow ();
	}
}

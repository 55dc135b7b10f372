/*
 * Builds an item box window that lists every owned item in a grid and up to five quick-access
 * ("fast") items in a row, then opens an info window for an item and applies its effects when it
 * is used. Start finds every child element under "<object name>_sub", builds both lists and may
 * lock the window into a tutorial state. Opening an item stores its bare id in nowTargetID and its
 * window in nowInfoPanel, and UseItem, SetAsFast and SetStatPanel all act on that shared state.
 * Owned items live in dataSet.myItemList as either "id" (count 1) or "id+count". After a use or a
 * fast-list change, the lists are torn down and rebuilt so the counts shown match the data.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Every child lookup is built from this object's own name plus "_sub", so the scene hierarchy must
/// keep that naming.
/// </summary>
public class ItemBoxPanel : MonoBehaviour
{
	/// <summary>
	/// Only fetched when not at home, so it stays null at home and each use must sit behind a
	/// nowHome or null check.
	/// </summary>
	private BattleSystem bs;
	private UIOperator ui;            //UIOperator用変数
	private DataSet dataSet;			//シーン情報等の格納用クラス変数

	/// <summary>
	/// Flipped by SetUseMode, which also swaps the button sprite.
	/// </summary>
	private bool directUsingMode;

	private Image usingButtonImage;
	/// <summary>
	/// Set by SetTutorial; SignCheckAndDestory only removes the tutorial sign while this is true.
	/// </summary>
	private bool tuto;
	private GameObject contentsPanel;
	private GameObject contentsPanel2;
	private GameObject listButtonStartPos1;				//表示されるボタンの親となるオブジェクト
	private GameObject listButtonStartPos2;				//表示されるボタンの親となるオブジェクト
	private GameObject listButtonStartPos3;				//表示されるボタンの親となるオブジェクト
	private GameObject buttonSample;
	private Text infoText_1;
	private Text infoText_2;
	private float animationPanelRatio;

	/// <summary>
	/// Buttons of the fast row; SetFastList destroys and refills it.
	/// </summary>
	private List<GameObject> makingListButton2=new List<GameObject>();
	/// <summary>
	/// Buttons of the all-items grid; SetTutorial scans it for the button it leaves enabled.
	/// </summary>
	private List<GameObject> makingListButton=new List<GameObject>();
	/// <summary>
	/// Scratch list that SetAllList and SetFastList each clear and refill before laying out
	/// buttons.
	/// </summary>
	private List<string>makingList=new List<string>();

	/// <summary>
	/// Bare item id without any "+count" suffix; later handlers act on whichever item was opened
	/// last.
	/// </summary>
	private string nowTargetID;
	private GameObject nowInfoPanel;

	/// <summary>
	/// Name line template that still holds "#num", kept so UseItem can show the new count after a
	/// unit is removed.
	/// </summary>
	private string nameInfoText;
	private Text nameText;

	/// <summary>
	/// When the count is zero, these two strings wrap the count line in a color tag; otherwise both
	/// are empty.
	/// </summary>
	private string colorString1;
	private string colorString2;
	private Player player;

	/// <summary>
	/// True when any type of the open item contains "portion" or "statUp"; UseItem refreshes the
	/// stat panel only then.
	/// </summary>
	private bool statItem;
	void Start ()
	{
		GameObject systemManager = GameObject.Find ("SystemManager");			//シーン内データ管理オブジェクト確保
		dataSet = systemManager.GetComponent <DataSet> ();							//システム内オブジェクト取得
		ui = systemManager.GetComponent <UIOperator> ();
		if(!dataSet.nowHome){
			bs=systemManager.GetComponent<BattleSystem> ();
		}
		// The first SetAllList and SetFastList calls below scale their buttons by this; it is
		// reset to 1 afterwards, so later rebuilds scale by ui.multiRatio alone.
		animationPanelRatio=transform.Find(this.gameObject.name+"_sub").transform.localScale.x;

		contentsPanel = this.transform.Find (this.gameObject.name+"_sub/itemListPanel/Viewport/Content").gameObject;
		contentsPanel2 = this.transform.Find (this.gameObject.name+"_sub/itemListPanel2/Viewport/Content").gameObject;

		listButtonStartPos1=contentsPanel.transform.Find("startPosition_1").gameObject;
		// startPosition_2 anchors the fast row when it has more than six items; startPosition_1
		// anchors it otherwise.
		listButtonStartPos3=contentsPanel2.transform.Find("startPosition_2").gameObject;
		listButtonStartPos2=contentsPanel2.transform.Find("startPosition_1").gameObject;
		// Template for every button in both lists.
		buttonSample = Resources.Load ("UI/button_listItem_count") as GameObject;

		this.transform.Find (this.gameObject.name+"_sub/button_close").GetComponent<ButtonBasic> ().targetObj = this.gameObject;
		this.transform.Find (this.gameObject.name+"_sub/button_directUse").GetComponent<ButtonBasic> ().targetObj = this.gameObject;

		usingButtonImage=this.transform.Find (this.gameObject.name+"_sub/button_directUse").GetComponent<Image> ();

		infoText_1=this.transform.Find (this.gameObject.name+"_sub/infoText_1").GetComponent<Text> ();
		infoText_2=this.transform.Find (this.gameObject.name+"_sub/infoText_2").GetComponent<Text> ();
		// The grid must exist before SetTutorial, which scans its buttons.
		SetAllList ();
		SetFastList ();
		animationPanelRatio=1;
		SetTutorial ();
	}

	void SetTutorial(){
		// Tutorial state: switch 13 on while switch 14 is still off.
		if(!dataSet.switchList[14]&&dataSet.switchList[13]){
			int useButtonID = 0;
			// Disables every grid button except those whose message contains "rabitMeat2"; if
			// several match, the last one is kept, and with none it falls back to index 0.
			for (int i = 0; i < makingListButton.Count; i++) {
				if(makingListButton [i].GetComponent<ButtonBasic> ().stringMessage.Contains("rabitMeat2")){
					useButtonID = i;
				}else{
					makingListButton [i].GetComponent<Button> ().interactable = false;
				}
			}
			// The whole fast row is disabled during the tutorial.
			for (int i = 0; i < makingListButton2.Count; i++) {
				makingListButton2 [i].GetComponent<Button> ().interactable = false;
			}
			ui.SetUISign (makingListButton [useButtonID]);
			// The close button is found by name anywhere in the scene, not under this panel.
			GameObject.Find("button_close").GetComponent<Button> ().interactable = false;
			tuto = true;
		}
	}
	/// <summary>
	/// Closes only the topmost window through UIOperator.
	/// </summary>
	void CloseWindow(){
		
		ui.CloseNowWindow ();
	}


	/// <summary>
	/// Closes the info window, then rebuilds both lists so counts changed by UseItem or SetAsFast
	/// are shown.
	/// </summary>
	void CloseItemInfoWindow(){

		ui.CloseNowWindow ();
		// SetAllList does not destroy old grid buttons itself, so they must be destroyed here
		// before it runs.
		for (int i = 0; i < makingListButton.Count; i++) {
			Destroy (makingListButton [i]);
		}
		for (int i = 0; i < makingListButton2.Count; i++) {
			Destroy (makingListButton2 [i]);
		}
		// At home the HP/MP bars are refreshed here, since the field branch of UseItem refreshes
		// playUI instead.
		if (dataSet.nowHome) {
			dataSet.homeEventComponent.SetHPMPBar ();
		}

		SetAllList ();
		SetFastList ();
	}
	/// <summary>
	/// Applies the open item: looks up its types and power, runs each type's effect, then removes
	/// one unit, refreshes bars and runs the tutorial check.
	/// </summary>
	void UseItem(){
		string[] itemType=new string[0];

		float power = 0;
		float powerRatio = 0;
		// A power below 1 is read as a fraction of the matching stat; 1 or more is an absolute
		// amount. If the id is not found, itemType stays empty and no effect runs.
		for (int j = 0; j < dataSet.itemInfo.Count; j++) {
			if (dataSet.itemInfo [j].id == nowTargetID) {
				itemStat iS = dataSet.itemInfo [j];
				itemType = iS.type.Split (',');
				power = float.Parse (iS.power);
				powerRatio = power;
				break;
			}	
		}
		// useItem means an effect was applied; noUse means a message was already shown, so the
		// generic one is skipped; takeImmediately skips removing a unit below.
		bool useItem = false;
		bool noUse = false;
		bool takeImmediately=false;
		// With none owned, no effect runs and every flag stays false, so the tail below also shows
		// message 119.
		if (dataSet.CountItem (nowTargetID) <= 0) {
			ui.ShowInfoWindow (117);
		} else {
		// Types run in listed order and share the flags; dress and weapon can set useItem back to
		// false.
		for (int num = 0; num < itemType.Length; num++) {
			switch (itemType [num]) {
			case "ruminaid":
				useItem = true;
				ui.ShowInfoText (253);
				dataSet.ruminaid = true;
				break;
			case "magicBook":
				bool enableToUse = true;
				// During a battle nothing happens and no flag is set, so the tail shows the
				// generic message.
				if (bs != null) {
					if (bs.battleStart) {
						enableToUse = false;
					}
				}
				if (enableToUse) {
					bool alreadyHave = false;
					// A book already listed in magicBookList is not learned again.
					for (int i = 0; i < dataSet.magicBookList.Count; i++) {
						if (dataSet.magicBookList [i] == nowTargetID) {
							alreadyHave = true;

						} 
					}
					// Learning records the book and appends its entries to dataSet.makingList;
					// takeImmediately keeps the book from being removed below.
					if (!alreadyHave) {
						useItem = true;
						noUse = true;
						takeImmediately = true;
						ui.CloseNowWindow ();
						dataSet.magicBookList.Add (nowTargetID);
						// Each book adds a fixed set of entries; an id not listed here is recorded
						// as owned but adds nothing.
						switch (nowTargetID) {
						case "magicBook1":
							ui.ShowInfoText2 (234);
							dataSet.makingList.Add ("m#innc3t");
							dataSet.makingList.Add ("m#innc4t");
							dataSet.makingList.Add ("m#innc5t");
							dataSet.makingList.Add ("m#innc6t");
							break;
						case "magicBook2":
							ui.ShowInfoText2 (233);
							dataSet.makingList.Add ("m#innc4f");
							dataSet.makingList.Add ("m#innc5f");
							dataSet.makingList.Add ("m#innc6f");
							break;
						case "magicBook3":
							dataSet.makingList.Add ("m#innc2r");
							dataSet.makingList.Add ("m#midc4k");
							dataSet.makingList.Add ("m#outc4k");
							dataSet.makingList.Add ("m#outc5k");
							ui.ShowInfoText2 (298);
							break;
						case "magicBook4":
							ui.ShowInfoText2 (236);
							dataSet.makingList.Add ("wing2");
							dataSet.makingList.Add ("cenlights");
							dataSet.makingList.Add ("tang3");
							break;
						case "magicBook5":
							ui.ShowInfoText2 (237);
							dataSet.makingList.Add ("purding");
							dataSet.makingList.Add ("rainbowPudding");
							dataSet.makingList.Add ("turtleTang");
							dataSet.makingList.Add ("superPudding");
							break;
						case "magicBook6":
							ui.ShowInfoText2 (378);
							dataSet.makingList.Add ("moonWand4");
							dataSet.makingList.Add ("m#innc7i");
							break;
						case "oldMagicBook":
							ui.ShowInfoText2 (314);
							dataSet.makingList.Add ("jirconiaJunior-pat");
							dataSet.makingList.Add ("bigDarkStone");
							dataSet.makingList.Add ("pureSpiritStone");
							dataSet.makingList.Add ("m#innc7f");
							dataSet.makingList.Add ("m#innc7t");
							dataSet.makingList.Add ("m#midc6k");
							break;
						case "oldMagicBook2":
							ui.ShowInfoText2 (488);
							dataSet.makingList.Add ("m#innc7n");
							break;
						case "clearBook":
							ui.ShowInfoText2 (376);
							dataSet.makingList.Add ("pureSpellStone");
							dataSet.makingList.Add ("justiceSword");
							dataSet.makingList.Add ("nightmareSword");
							break;
						}
					} else {
						noUse = true;
						takeImmediately = true;
						ui.ShowInfoText (254);
					}
				}
				break;
			// At home this case does nothing, so the tail shows message 119.
			case "tent":
				if (!dataSet.nowHome) {
					// Needs no battle, no save block and no swimming; the two CloseNowWindow calls
					// close the info window and then this one.
					if (!bs.battleStart && !dataSet.blockSave && !dataSet.swimmingMode) {				//戦闘中は不可
						dataSet.tenting = true;
						GameObject.Find ("playUI").SendMessage ("SetTent");
						useItem = true;
						ui.CloseNowWindow ();
						ui.CloseNowWindow ();
					} else {
						noUse = true;
						takeImmediately = true;
						ui.ShowInfoText (222);
					}
				}
				break;
			// Allowed at home or outside a battle.
			case "dress":
				bool useIt=false;
					if (bs == null) {
						useIt = true;
					} else if (!bs.battleStart) {
						useIt = true;
					}
					if (useIt) {
						// Wearing the outfit already equipped shows message 487 and changes
						// nothing.
						if (dataSet.playerObjName != nowTargetID) {
							ui.ShowInfoText2 (486);
						// All three switches are cleared, then at most one is set for the chosen
						// outfit; other outfit ids leave all three off.
						dataSet.switchList[248]=false;
						dataSet.switchList[249]=false;
						dataSet.switchList[250]=false;
						if(nowTargetID=="luna_0" || nowTargetID=="luna_6"){
							dataSet.switchList[250]=true;
						}else if(nowTargetID=="luna_4" || nowTargetID=="luna_5"){
							dataSet.switchList[248]=true;
						}else if(nowTargetID=="luna_7" || nowTargetID=="luna_8"){
							dataSet.switchList[249]=true;
						}
							// The player's position, saved with invariant culture, and yaw are
							// stored, and after a screen effect the scene reloads two seconds
							// later through ResetScene.
							dataSet.playerObjName = nowTargetID;
							GameObject.Find ("SystemManager").GetComponent<EventOperator> ().ScreenColorEffect ("0,0,0,1", "2");
							takeImmediately = true;
							dataSet.iniStartPos = dataSet.playerObj.transform.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + dataSet.playerObj.transform.position.y.ToString(System.Globalization.CultureInfo.InvariantCulture) + ","
							+ dataSet.playerObj.transform.position.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
							dataSet.iniStartAngle = dataSet.playerObj.transform.rotation.eulerAngles.y.ToString ();
							Invoke ("ResetScene", 2);
							useItem = true;
						} else {
							noUse = true;
							ui.ShowInfoText (487);
							takeImmediately = true;
							useItem = false;
						}

					} else {
						takeImmediately = true;
						noUse = true;
						ui.ShowInfoText (222);
					}
				break;
			case "weapon":
				// Equipping the weapon already held shows message 251 instead.
				if (dataSet.weapon != nowTargetID) {
					ui.ShowInfoText2 (203);
					// The Player component is looked up once and cached.
					if(player==null){
						player=GameObject.Find ("playerObj").GetComponent<Player>();
					}
					player.SetWeapon (nowTargetID);
					takeImmediately = true;
					useItem = true;
				} else {
					noUse = true;
					ui.ShowInfoText (251);
					takeImmediately = true;
					useItem = false;
				}
				break;
			// At full HP nothing is used. Example: power 0.5, maxHp 301 gives floor(150.5) = 150;
			// hp 200 + 150 is clamped to 301, but the window still shows 150.
			case "portion_hp":
				if (dataSet.hp >= dataSet.maxHp) {
					ui.ShowInfoText (115);
					noUse = true;
				} else {
					useItem = true;
					dataSet.PlaySound ("pop_0");
					// Only the fractional case is floored; an absolute power is added as is.
					if (power < 1) {
						powerRatio = Mathf.Floor (dataSet.maxHp * power);
					}
					dataSet.hp += powerRatio;
					if (dataSet.hp > dataSet.maxHp) {
						dataSet.hp = dataSet.maxHp;
					}
					MakeWhiteBox ("hpPanel/statBar_0");
					ui.ShowInstantInfoWindow (113, "#power", powerRatio.ToString ());
				}
				break;
			// Same rule as the HP potion, using mp and maxMp.
			case "portion_mp":
				if (dataSet.mp >= dataSet.maxMp) {
					ui.ShowInfoText (116);
					noUse=true;
				} else {
					useItem = true;
					dataSet.PlaySound ("pop_0");
					if (power < 1) {
						powerRatio = Mathf.Floor (dataSet.maxMp * power);
					}
					dataSet.mp += powerRatio;
					if (dataSet.mp > dataSet.maxMp) {
						dataSet.mp = dataSet.maxMp;
					}
					MakeWhiteBox ("hpPanel/statBar_1");
					ui.ShowInstantInfoWindow (114, "#power", powerRatio.ToString ());
				}
				break;
			// Only the fractional case is negated, so a power of 1 or more lowers the stat only if
			// it is negative. Example: power 0.1, maxHp 400 gives -40 to both maxHp and hp;
			// nothing keeps them from going below zero.
			case "statDown_hp":
				useItem = true;
				dataSet.PlaySound ("pop_0");
				if (power < 1) {
					powerRatio = -Mathf.Floor (dataSet.maxHp * power);
				}
				dataSet.maxHp+=powerRatio;
				dataSet.hp += powerRatio;
				MakeWhiteBox ("statPanel/statBar_0");
				ui.ShowInstantInfoWindow (456, "#power", powerRatio.ToString ());
				break;
			case "statDown_mp":
				useItem = true;
				dataSet.PlaySound ("pop_0");
				if (power < 1) {
					powerRatio = -Mathf.Floor (dataSet.maxMp * power);
				}
				dataSet.maxMp += powerRatio;
				dataSet.mp += powerRatio;
				MakeWhiteBox ("statPanel/statBar_1");
				ui.ShowInstantInfoWindow (457, "#power", powerRatio.ToString ());
				break;
			// Max and current HP rise by the same amount, so the current ratio is not kept.
			case "statUp_hp":
				useItem = true;
				dataSet.PlaySound ("pop_0");
				if (power < 1) {
					powerRatio = Mathf.Floor (dataSet.maxHp * power);
				}
				dataSet.maxHp+=powerRatio;
				dataSet.hp += powerRatio;
				MakeWhiteBox ("statPanel/statBar_0");
				ui.ShowInstantInfoWindow (84, "#power", powerRatio.ToString ());
				break;
			case "statUp_mp":
				useItem = true;
				dataSet.PlaySound ("pop_0");
				if (power < 1) {
					powerRatio = Mathf.Floor (dataSet.maxMp * power);
				}
				dataSet.maxMp += powerRatio;
				dataSet.mp += powerRatio;
				MakeWhiteBox ("statPanel/statBar_1");
				ui.ShowInstantInfoWindow (86, "#power", powerRatio.ToString ());
				break;
			// For sp, str, agt and def the fraction is taken of the stat itself, e.g. power 0.1
			// with str 120 gives +12.
			case "statUp_sp":
				useItem = true;
				dataSet.PlaySound ("pop_0");
				if (power < 1) {
					powerRatio = Mathf.Floor (dataSet.sp * power);
				}
				dataSet.sp += powerRatio;
				MakeWhiteBox ("statPanel/statBar_2");
				ui.ShowInstantInfoWindow (85, "#power", powerRatio.ToString ());
				break;
			case "statUp_str":
				useItem = true;
				dataSet.PlaySound ("pop_0");
				if (power < 1) {
					powerRatio = Mathf.Floor (dataSet.str * power);
				}
				dataSet.str += powerRatio;
				MakeWhiteBox ("statPanel/statBar_3");
				ui.ShowInstantInfoWindow (87, "#power", powerRatio.ToString ());
				break;
			case "statUp_agt":
				useItem = true;
				dataSet.PlaySound ("pop_0");
				if (power < 1) {
					powerRatio = Mathf.Floor (dataSet.agt * power);
				}
				dataSet.agt += powerRatio;
				MakeWhiteBox ("statPanel/statBar_4");
				ui.ShowInstantInfoWindow (89, "#power", powerRatio.ToString ());
				break;
			case "statUp_def":
				useItem = true;
				dataSet.PlaySound ("pop_0");
				if (power < 1) {
					powerRatio = Mathf.Floor (dataSet.def * power);
				}
				dataSet.def += powerRatio;
				MakeWhiteBox ("statPanel/statBar_5");
				ui.ShowInstantInfoWindow (88, "#power", powerRatio.ToString ());
				break;
			}
		}
		}
		// Away from home in battle: on use, bars refresh, one unit is removed unless
		// takeImmediately, and the battle system is told an item was used.
		if (!dataSet.nowHome) {
			if (bs.battleStart) {
				if (useItem) {
					bs.SetPlayerBar ();
					ui.playUI.SetHpBar ();
					if (!takeImmediately) {
						dataSet.RemoveItem (nowTargetID, 1);
					}
					bs.ItemUsed (); 

				} else if (!noUse) {			//アイテムが使われずnoUseがfalse(使用不適)
					ui.ShowInfoText (119);
				}		

			} else {								//戦闘開始しておらず
				// Outside battle in the field, the name line is re-rendered from nameInfoText with
				// the count returned by RemoveItem.
				if (!useItem && !noUse) {
					ui.ShowInfoText (119);
				} else if (useItem) {
					ui.playUI.SetHpBar ();
					if (!takeImmediately) {
						int takeNum=dataSet.RemoveItem (nowTargetID, 1);
						nameText.text = nameInfoText.Replace ("#num", takeNum.ToString ());
					}
				}

			}
		} else {
			// At home the use button, found by name, is also disabled once the count reaches 0.
			if(useItem){
				if (!takeImmediately) {
					int takeNum=dataSet.RemoveItem (nowTargetID, 1);
					nameText.text = nameInfoText.Replace ("#num", takeNum.ToString ());
					if (takeNum == 0) {
						GameObject.Find ("button_use").GetComponent<Button> ().interactable = false;

					}
				}
			}else if(!noUse){
				ui.ShowInfoText (119);
			}
		}
		if (useItem) {
			// Magic slots 0 to 2 are recomputed after any successful use.
			dataSet.SetMagicSlotStats (0);
			dataSet.SetMagicSlotStats (1);
			dataSet.SetMagicSlotStats (2);
			if (statItem) {
				SetStatPanel ();
			}
		}
		// Runs whether or not the item was used.
		SubEventCheck (nowTargetID);
	}
	/// <summary>
	/// Clears the UI panel list and the event flag before reloading the current scene by name,
	/// which is what the outfit change waits for.
	/// </summary>
	void ResetScene(){
		ui.panelList.Clear ();
			GameObject.Find("SystemManager").GetComponent<EventOperator> ().eventOperating = false;
			Application.LoadLevel (Application.loadedLevelName);	//自分のロード
	}
	/// <summary>
	/// Fills nowInfoPanel's bars; each slider divides by a fixed cap, e.g. maxHp 450 / 900 = 0.5.
	/// </summary>
	void SetStatPanel(){
		nowInfoPanel.transform.Find ("hpPanel/hpText").GetComponent<Text> ().text = "HP : " + dataSet.hp + "/" + dataSet.maxHp; 
		nowInfoPanel.transform.Find ("hpPanel/statBar_0").GetComponent<Slider> ().value = dataSet.hp/dataSet.maxHp;
		nowInfoPanel.transform.Find ("hpPanel/mpText").GetComponent<Text> ().text = "MP : " + dataSet.mp + "/" + dataSet.maxMp; 
		nowInfoPanel.transform.Find ("hpPanel/statBar_1").GetComponent<Slider> ().value = dataSet.mp/dataSet.maxMp;
		float maxHpBar = 900;
		float maxMpBar = 900;
		float maxSpBar = 500;
		float maxStrBar = 500;
		float maxAgtBar = 100;
		float maxDefBar = 300;

		float maxBasicStatsBar = 40;

		string panelName="statPanel/";
		nowInfoPanel.transform.Find (panelName+"infoText_0").GetComponent<Text> ().text = ui.GetInfoText (94) + " : " + dataSet.maxHp; 
		nowInfoPanel.transform.Find (panelName+"statBar_0").GetComponent<Slider> ().value = dataSet.maxHp/maxHpBar;
		nowInfoPanel.transform.Find (panelName+"infoText_1").GetComponent<Text> ().text = ui.GetInfoText (95) + " : " + dataSet.maxMp; 
		nowInfoPanel.transform.Find (panelName+"statBar_1").GetComponent<Slider> ().value = dataSet.maxMp/maxMpBar;
		nowInfoPanel.transform.Find (panelName+"infoText_2").GetComponent<Text> ().text = ui.GetInfoText (96) + " : " + dataSet.GetSP(); 
		nowInfoPanel.transform.Find (panelName+"statBar_2").GetComponent<Slider> ().value = dataSet.sp/maxSpBar;
		nowInfoPanel.transform.Find (panelName+"infoText_3").GetComponent<Text> ().text = ui.GetInfoText (97) + " : " + dataSet.str; 
		nowInfoPanel.transform.Find (panelName+"statBar_3").GetComponent<Slider> ().value = dataSet.str/maxStrBar;
		string bonusText = string.Empty;
		// agtEffectByAnimal is a multiplier: agt 40 with 1.25 shows "+10", with 0.8 shows "-8";
		// exactly 1, or 0 and below, shows no bonus.
		if (dataSet.agtEffectByAnimal > 0) {
			if(dataSet.agtEffectByAnimal<1){
				bonusText="-"+Mathf.Floor(dataSet.agt-dataSet.agt*dataSet.agtEffectByAnimal);
			}else if(dataSet.agtEffectByAnimal>1){
				bonusText="+"+Mathf.Floor(dataSet.agt*(dataSet.agtEffectByAnimal-1));
			}
		}
		nowInfoPanel.transform.Find (panelName+"infoText_4").GetComponent<Text> ().text = ui.GetInfoText (98) + " : " + dataSet.agt +bonusText; 
		// The bar uses the multiplied agility, so a multiplier of 0 empties it.
		nowInfoPanel.transform.Find (panelName+"statBar_4").GetComponent<Slider> ().value = dataSet.agt*dataSet.agtEffectByAnimal/maxAgtBar;
		string plusDef = string.Empty;
		// Animal defense is shown in the text only when positive but is always added to the bar.
		if (dataSet.animalDef > 0) {
			plusDef="+"+dataSet.animalDef;
		}
		nowInfoPanel.transform.Find (panelName+"infoText_5").GetComponent<Text> ().text = ui.GetInfoText (99) + " : " + dataSet.def+plusDef; 
		nowInfoPanel.transform.Find (panelName+"statBar_5").GetComponent<Slider> ().value = (dataSet.def+dataSet.animalDef)/maxDefBar;

	}
	/// <summary>
	/// Toggles the open item in the fast list: removes it if present, otherwise adds it only while
	/// fewer than 5 are listed, then rebuilds the fast row.
	/// </summary>
	void SetAsFast(){
		bool toRemove = true;
		for (int i = 0; i < dataSet.fastItemList.Count; i++) {
			if (dataSet.fastItemList [i] == nowTargetID) {
				dataSet.fastItemList.RemoveAt (i);
				toRemove = false;
				break;
			}
		}
		if (!toRemove) {
			nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_fast/Image").GetComponent<Image> ().enabled = false;
			ui.ShowInfoWindow (47);
		} else {
			if (dataSet.fastItemList.Count < 5) {
				nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_fast/Image").GetComponent<Image> ().enabled = true;
				dataSet.fastItemList.Add (nowTargetID);
				ui.ShowInfoWindow (49);
			} else {
				ui.ShowInfoWindow (468);
			}
		}
		SetFastList ();
	}
	/// <summary>
	/// Fast-row buttons send only the bare id, so the count is looked up here: "id+n" gives n, a
	/// bare "id" gives 1, and a missing item keeps "0" and disables the use button.
	/// </summary>
	void ShowFastItemInfo(string id){
		nowTargetID=id;
		string num="0";
		bool userHave=false;
		for (int i = 0; i < dataSet.myItemList.Count; i++) {
			if (dataSet.myItemList [i].Contains ("+")) {
				if (dataSet.myItemList [i].Split ('+') [0] == id) {
					userHave = true;
					num = dataSet.myItemList [i].Split ('+') [1];
					break;
				}
			} else if (dataSet.myItemList [i] == id) {
				userHave = true;
				num = "1";
				break;
			}
		}
		ui.CreateWindow("itemInfoPanel");
		GameObject nowPanel=ui.nowPanel;
		nowPanel.transform.Find (nowPanel.name+ "_sub/button_close").GetComponent<ButtonBasic> ().targetObj = this.gameObject;
		nowPanel.transform.Find (nowPanel.name+ "_sub/button_fast").GetComponent<ButtonBasic> ().targetObj = this.gameObject;
		if (userHave) {
			nowPanel.transform.Find (nowPanel.name+ "_sub/button_use").GetComponent<ButtonBasic> ().targetObj = this.gameObject;
			// Reset here but recomputed from num further down in any case.
			colorString1=string.Empty;
			colorString2=string.Empty;
		}else{
			nowPanel.transform.Find (nowPanel.name+ "_sub/button_use").GetComponent<Button>().interactable=false;
			nowPanel.transform.Find (nowPanel.name+ "_sub/button_use/text_start").GetComponent<Text>().color=new Color(1,1,1,0.3f);
		}

		nowPanel.transform.Find (nowPanel.name+ "_sub/Image").GetComponent<Image> ().sprite = (Sprite)Resources.Load ("ItemImages/" + GetItemImageNameByID (nowTargetID), typeof(Sprite));


		nowInfoPanel = nowPanel;
		bool isAlreadyFast = false;
		for (int i = 0; i < dataSet.fastItemList.Count; i++) {
			if (dataSet.fastItemList [i] == nowTargetID) {
				isAlreadyFast = true;
				break;
			}
		}
		if (!isAlreadyFast) {
			nowPanel.transform.Find (nowPanel.name+ "_sub/button_fast/Image").GetComponent<Image> ().enabled = false;
		}
		int objectNum=0;
		string[] itemType=new string[0];
		// Matches on itemNameInfo but reads itemInfo at the same index, so both lists must share
		// one order; with no match, objectNum stays 0 and the first item's name and text are
		// shown.
		for (int j = 0; j < dataSet.itemNameInfo.Count; j++) {
			if (dataSet.itemNameInfo [j].id == nowTargetID) {
				itemStat iS = dataSet.itemInfo [j];
				itemType = iS.type.Split (',');
				objectNum=j;
				break;
			}
		}
		if (int.Parse(num) <= 0) {
			colorString1=ui.GetInfoText (34).Replace ("cccc", "ed3263");
			colorString2="</color>";
		}else{
			colorString1=string.Empty;
			colorString2=string.Empty;
		}
		// nameText and nameInfoText are kept so UseItem can rewrite the count later.
		nameText=nowPanel.transform.Find (nowPanel.name+ "_sub/itemNameText").GetComponent<Text>();
		nameInfoText= "< "+dataSet.itemNameInfo [objectNum].name + " >\n" +colorString1+ ui.GetInfoText (48)+colorString2;
		nameText.text = nameInfoText.Replace("#num",num);
		GameObject contentsPanel = nowPanel.transform.Find (nowPanel.name+ "_sub/Scroll View/Viewport/Content").gameObject;
		contentsPanel.transform.Find ("infoText").GetComponent<Text> ().text = dataSet.GetItemExplain (objectNum);
		statItem = false;
		for (int i = 0; i < itemType.Length; i++) {
			if (itemType [i].Contains ("portion") || itemType [i].Contains ("statUp")) {
				statItem = true;
				break;
			}
		}
		// Items with no HP or stat effect lose both stat panels, so SetStatPanel must not run for
		// them.
		if (!statItem) {
			Destroy (nowPanel.transform.Find ("statPanel").gameObject);
			Destroy (nowPanel.transform.Find ("hpPanel").gameObject);
		} else {
			SetStatPanel ();
		}
		if (statItem) {
			SetStatPanel ();
		}
	}
	void MakeWhiteBox(string s){
		if (GameObject.Find (s)) {
			GameObject itemPanel = GameObject.Find (s).gameObject;
			GameObject newWhiteBox = Instantiate (Resources.Load ("UI/whiteBox") as GameObject, itemPanel.transform.position, Quaternion.identity) as GameObject;
			newWhiteBox.transform.SetParent (ui.canvasTransform);
			newWhiteBox.transform.localScale *= ui.multiRatio;
			newWhiteBox.transform.SetParent (itemPanel.transform);
		}
	}
	void SignCheckAndDestory(){
		if (tuto) {
			if (GameObject.Find ("signObj")) {
				Destroy (GameObject.Find ("signObj").gameObject);
			}
		}
	}
	/// <summary>
	/// Takes a grid string such as "herb+3": nowTargetID becomes "herb" and num 3; a string without
	/// "+" counts as 1.
	/// </summary>
	void ShowItemInfo (string id)
	{
		// In the tutorial, removes the sign on the grid button before the next one is placed.
		SignCheckAndDestory ();
		nowTargetID=id.Split('+')[0];
		int num = 1;
		if(id.Contains("+")){
			num = int.Parse (id.Split ('+') [1]);
		}
		ui.CreateWindow("itemInfoPanel");
		GameObject nowPanel=ui.nowPanel;
		nowPanel.transform.Find (nowPanel.name+ "_sub/button_close").GetComponent<ButtonBasic> ().targetObj = this.gameObject;
		nowPanel.transform.Find (nowPanel.name+ "_sub/button_fast").GetComponent<ButtonBasic> ().targetObj = this.gameObject;
		nowPanel.transform.Find (nowPanel.name+ "_sub/button_use").GetComponent<ButtonBasic> ().targetObj = this.gameObject;

		nowPanel.transform.Find (nowPanel.name+ "_sub/Image").GetComponent<Image> ().sprite = (Sprite)Resources.Load ("ItemImages/" + GetItemImageNameByID (nowTargetID), typeof(Sprite));


		nowInfoPanel = nowPanel;
		bool isAlreadyFast = false;
		for (int i = 0; i < dataSet.fastItemList.Count; i++) {
			if (dataSet.fastItemList [i] == nowTargetID) {
				isAlreadyFast = true;
				break;
			}
		}
		if (!isAlreadyFast) {
			nowPanel.transform.Find (nowPanel.name+ "_sub/button_fast/Image").GetComponent<Image> ().enabled = false;
		}
		int objectNum=0;
		// Stays true when the id has no entry, and then the raw id string replaces the explanation
		// text.
		bool noSetplate=true;
		string[] itemType=new string[0];
		for (int j = 0; j < dataSet.itemNameInfo.Count; j++) {
			if (dataSet.itemNameInfo [j].id == nowTargetID) {
				itemStat iS = dataSet.itemInfo [j];
				itemType = iS.type.Split(',');
				noSetplate=false;
				objectNum=j;
				break;
			}	
		}	
		if (num <= 0) {
			colorString1=ui.GetInfoText (34).Replace ("cccc", "ed3263");
			colorString2="</color>";
		}else{
			colorString1=string.Empty;
			colorString2=string.Empty;
		}
		nameText=nowPanel.transform.Find (nowPanel.name+ "_sub/itemNameText").GetComponent<Text>();
		nameInfoText= "< "+dataSet.itemNameInfo [objectNum].name + " >\n" +colorString1+ ui.GetInfoText (48)+colorString2;
		nameText.text = nameInfoText.Replace("#num",num.ToString());
		GameObject contentsPanel = nowPanel.transform.Find (nowPanel.name+ "_sub/Scroll View/Viewport/Content").gameObject;
		contentsPanel.transform.Find ("infoText").GetComponent<Text> ().text = dataSet.GetItemExplain (objectNum);
		if (noSetplate) {
			contentsPanel.transform.Find ("infoText").GetComponent<Text> ().text = id;
		}
		statItem = false;
		for (int i = 0; i < itemType.Length; i++) {
			if (itemType [i].Contains ("portion") || itemType [i].Contains ("statUp")) {
				statItem = true;
				break;
			}
		}
		if (!statItem) {
			Destroy (nowPanel.transform.Find ("statPanel").gameObject);
			Destroy (nowPanel.transform.Find ("hpPanel").gameObject);
		} else {
			SetStatPanel ();
		}
		// In the tutorial only the use button stays active, and the sign moves onto it.
		if(!dataSet.switchList[14]&&dataSet.switchList[13]){
				nowPanel.transform.Find (nowPanel.name+ "_sub/button_close").GetComponent<Button>().interactable=false;
				nowPanel.transform.Find (nowPanel.name+ "_sub/button_fast").GetComponent<Button>().interactable=false;
				ui.SetUISign(nowPanel.transform.Find (nowPanel.name+ "_sub/button_use").gameObject);
		}
	}

	/// <summary>
	/// Rebuilds the fast row from dataSet.fastItemList. Up to six buttons are spaced 125 apart and
	/// centered by startOffset, e.g. 3 items give -125, 0 and 125; with more than six they run from
	/// startPosition_2 and the content is widened.
	/// </summary>
	void SetFastList(){
		for (int i = 0; i < makingListButton2.Count; i++) {
			Destroy (makingListButton2 [i].gameObject);
		}
		makingList.Clear ();
		for (int i = 0; i < dataSet.fastItemList.Count; i++) {
			makingList.Add(dataSet.fastItemList[i]);
		}

		int numb = makingList.Count;
		float startOffset=62.5f*-(makingList.Count-1);

		if (numb>0) {
			infoText_2.enabled=false;
		} else {
			infoText_2.enabled=true;
		}
		if (numb > 6) {
			contentsPanel2.GetComponent<RectTransform>().sizeDelta = new Vector2 (750+100*(dataSet.makingList.Count-6), 150);
		}
		makingListButton2.Clear ();

		for (int i = 0; i < numb; i++) {
			GameObject b=null;
			if (numb < 7) {
				b = Instantiate (buttonSample, listButtonStartPos2.transform.position, Quaternion.identity) as GameObject;
				b.transform.SetParent (contentsPanel2.transform);
				b.GetComponent<RectTransform>().anchoredPosition =b.GetComponent<RectTransform>().anchoredPosition+ new Vector2 (125*i+startOffset, -3);
			} else {
				b = Instantiate (buttonSample, listButtonStartPos3.transform.position, Quaternion.identity) as GameObject;
				b.transform.SetParent (contentsPanel2.transform);
				b.GetComponent<RectTransform>().anchoredPosition =b.GetComponent<RectTransform>().anchoredPosition+ new Vector2 (125*i, 0);
			}
			b.GetComponent<ButtonBasic>().targetObj=this.gameObject;
			b.GetComponent<ButtonBasic>().functionName="ShowFastItemInfo";
			b.GetComponent<ButtonBasic>().stringMessage=makingList[i];
			b.transform.localScale *=ui.multiRatio*animationPanelRatio;
			b.GetComponent<Image> ().sprite = (Sprite)Resources.Load ("ItemImages/" + GetItemImageNameByID (makingList[i]), typeof(Sprite));
			string num = "0";
			// Count lookup follows the same "id+n" / "id" / missing rule as ShowFastItemInfo.
			for (int j = 0; j < dataSet.myItemList.Count; j++) {
				if (dataSet.myItemList [j].Contains ("+")) {
					if (dataSet.myItemList [j].Split ('+') [0] == makingList [i]) {
						num = dataSet.myItemList [j].Split ('+') [1];
						break;
					}
				} else if (dataSet.myItemList [j] == makingList [i]) {
					num = "1";
					break;
				}
			}
			b.transform.Find ("Text").GetComponent<Text> ().text = num;
			makingListButton2.Add (b);
		}
		// Scrolls the row back to its start after each rebuild.
		contentsPanel2.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0, 147);
	}

	/// <summary>
	/// Rebuilds the all-items grid. Empty entries are removed from dataSet.myItemList itself; the
	/// rest are laid out six per row, 110 apart, with rows 150 apart.
	/// </summary>
	void SetAllList(){
		makingList.Clear ();
		List<string> lostDelete = new List<string> ();
		for (int i = 0; i < dataSet.myItemList.Count; i++) {
			if (dataSet.myItemList [i].Length > 0) {
				makingList.Add(dataSet.myItemList[i]);
			}else{
				lostDelete.Add(dataSet.myItemList[i]);
			}
		}
		for (int j = 0; j < lostDelete.Count; j++) {
			dataSet.myItemList.Remove(lostDelete[j]);
		}
		int numb = makingList.Count;
		float startOffset=55*-(makingList.Count-1);

		if (numb>0) {
			infoText_1.enabled=false;
		} else {
			infoText_1.enabled=true;
		}

		// Example: 14 items give 3 rows, so the content is 450 high, and item 13 sits at column 1,
		// row 2: x 110, y -300 + 75 = -225.
		float rowRange = Mathf.Ceil(numb/6f);

		// Up to 12 items (two rows) keep the content's existing size.
		if (numb > 12) {
			contentsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2 (750, 150*rowRange);
		}
		makingListButton.Clear ();
		for (int i = 0; i < numb; i++) {
			GameObject b=null;
				b = Instantiate (buttonSample, listButtonStartPos1.transform.position, Quaternion.identity) as GameObject;
				b.transform.SetParent (contentsPanel.transform);
			b.GetComponent<RectTransform>().anchoredPosition =b.GetComponent<RectTransform>().anchoredPosition+ new Vector2 (110*(i%6), -150 * Mathf.Floor (i / 6)+75*(rowRange-2));
			b.transform.localScale *=ui.multiRatio*animationPanelRatio;
			b.GetComponent<ButtonBasic>().targetObj=this.gameObject;
			b.GetComponent<ButtonBasic>().stringMessage=makingList[i];
			b.GetComponent<Image> ().sprite = (Sprite)Resources.Load ("ItemImages/" + GetItemImageNameByID (makingList[i]), typeof(Sprite));
			// Count label is the part after "+", or 1 for a bare id.
			if(makingList[i].Contains("+")){
				b.transform.Find ("Text").GetComponent<Text> ().text = makingList[i].Split ('+') [1];
			}else{
				b.transform.Find ("Text").GetComponent<Text> ().text = "1";
			}
			makingListButton.Add (b);

		}
	}
	/// <summary>
	/// Switches directUsingMode and shows the matching sprite on the direct-use button.
	/// </summary>
	void SetUseMode(){
		if (!directUsingMode) {
			usingButtonImage.sprite = (Sprite)Resources.Load ("UI/signO", typeof(Sprite));
			directUsingMode = true;
		} else {
			usingButtonImage.sprite = (Sprite)Resources.Load ("UI/signX", typeof(Sprite));
			directUsingMode = false;
		}
	}
	/// <summary>
	/// Strips any "+count" and scans ui.itemInfo; the last match wins, and an unknown id returns an
	/// empty sprite name.
	/// </summary>
	string GetItemImageNameByID(string targetID){
		string spriteName=string.Empty;
		targetID = targetID.Split ('+') [0];
		for (int i = 0; i < ui.itemInfo.Count; i++) {
			if (targetID == ui.itemInfo [i].id) {
				spriteName = ui.itemInfo [i].spriteName;
			}
		}
		return spriteName;
	}
	/// <summary>
	/// The first use of "rabitMeat2" while switch 14 is off ends the tutorial: the sign is removed,
	/// the switch set, and the follow-up is scheduled after two seconds.
	/// </summary>
	void SubEventCheck(string id){
		switch(id){
		case "rabitMeat2":
			if (!dataSet.switchList [14]) {
				Destroy (GameObject.Find ("signObj").gameObject);
				dataSet.switchList [14] = true;
				Invoke("CloseAndTutoAfterEat",2);
			}
			break;
		}
	}
	/// <summary>
	/// Starts the follow-up event on the object found by name, then closes two windows, the info
	/// window and this one.
	/// </summary>
	void CloseAndTutoAfterEat(){
		GameObject.Find ("tutorialEvent_afterEat").SendMessage ("StartEventDirectly");
		ui.CloseNowWindow ();
		ui.CloseNowWindow ();
	}
}

/*
 * Drives a crafting window. It lists the recipes that can be made from the shared DataSet, shows
 * the selected recipe's ingredients against the player's stock, and on confirmation spends those
 * ingredients and passes the target to the scene. Start wires the child widgets and buttons to
 * this object, builds the list through SetButton and selects the first entry. Choosing a category
 * destroys the list buttons and starts a short timer, and Update rebuilds the list through
 * SetButton once the timer runs out. ShowItemInfo selects a recipe and calls SetMakingListCount,
 * which fills the four ingredient slots and sets makingEabled, the flag Make checks before
 * spending items. Tutorial switches in DataSet lock or highlight controls at several steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;



public class MakingPanel : MonoBehaviour {
	
	private GameObject contentsPanel;

	/// <summary>
	/// The four ingredient slots, filled by index 0 to 3 in Start. SetMakingListCount shows or
	/// hides them by comparing the index with the recipe's ingredient count.
	/// </summary>
	private List<Image> needItemImages = new List<Image> ();

	private List<GameObject> needItemButton = new List<GameObject>();

	/// <summary>
	/// Raw needItem entries of the current recipe, each "id" or "id+n". SetMakingListCount refills
	/// this list and Make reads it to decide how much of each item to remove.
	/// </summary>
	private List<string> itemIds = new List<string>();

	private List<Text> needItemCounts = new List<Text> ();

	private Image needItemImage_0,needItemImage_1,needItemImage_2,needItemImage_3;

	private Text needItemCount_0,needItemCount_1,needItemCount_2,needItemCount_3;

	private UIOperator ui;

	private DataSet dataSet;

	private List<GameObject> makingListButton = new List<GameObject>();

	private GameObject buttonSample,listButtonStartPos,listButtonStartPos2;


	private Image mainImage;

	private Text itemNameText,itemExplainText;
	private Image itemListOnButton,magicListOnButton;

	private GameObject cButton1,cButton2,cButton3,cButton4,cButton5;
	private Sprite normalButtonImage,selectedButtonImage;

	private Text makingCountText;

	private Text infoText_1;

	private float loadingTime;
	/// <summary>
	/// Set by SetItemList and SetMagicList. While it is true, CheckLoading counts loadingTime down
	/// and then runs SetButton once.
	/// </summary>
	private bool loading;

	/// <summary>
	/// Recomputed by every SetMakingListCount call. It is false as soon as any visible ingredient
	/// is short, and Make refuses to craft while it is false.
	/// </summary>
	private bool makingEabled;
	/// <summary>
	/// Selects the filter SetButton applies: "item" keeps entries without "m#", while the magic
	/// types keep "m#" entries by their last character.
	/// </summary>
	private string nowMakingType = "item";
	private bool magicMode;

	private string nowMakingID;

	private List<string> makingList = new List<string>();

	/// <summary>
	/// Kept between 1 and 9 by CountNum and reset to 1 by ShowItemInfo. Every ingredient
	/// requirement is multiplied by this value.
	/// </summary>
	private int makingCount = 1;

	/// <summary>
	/// Holds the _sub panel's starting x scale only while Start builds the first list. Start then
	/// sets it to 1, so later rebuilds scale list buttons by ui.multiRatio alone.
	/// </summary>
	private float animationPanelRatio;

	private GameObject makingTypeImage;


	/// <summary>
	/// Marks that a tutorial sign placed by this panel may still be on screen. Make and SetButton
	/// use it to decide whether to destroy "signObj".
	/// </summary>
	private bool tuto;

	void Start () {
		GameObject tSystemManager = GameObject.Find("SystemManager");
		this.dataSet =  tSystemManager.GetComponent<DataSet>();
		this.ui = tSystemManager.GetComponent<UIOperator>();

		// Read before SetButton runs, because SetButton multiplies each list button's scale by
		// this value.
		animationPanelRatio = transform.Find(this.gameObject.name+"_sub").transform.localScale.x;

		mainImage = GameObject.Find("mainItemImage").GetComponent<Image>();

		needItemImage_0 = transform.Find(this.gameObject.name+"_sub/needItemImage_0").GetComponent<Image>();
		needItemImage_1 = transform.Find(this.gameObject.name+"_sub/needItemImage_1").GetComponent<Image>();
		needItemImage_2 = transform.Find(this.gameObject.name+"_sub/needItemImage_2").GetComponent<Image>();
		needItemImage_3 = transform.Find(this.gameObject.name+"_sub/needItemImage_3").GetComponent<Image>();

		needItemImages.Add(needItemImage_0);
		needItemImages.Add(needItemImage_1);
		needItemImages.Add(needItemImage_2);
		needItemImages.Add(needItemImage_3);

		// Each ingredient slot also acts as a button. Its stringMessage is later set to the
		// ingredient id by SetMakingListCount.
		for(int i = 0; i < 4; i++){
			GameObject tNeedItemButton = transform.Find(this.gameObject.name+"_sub/needItemImage_"+i).gameObject;
			tNeedItemButton.GetComponent<ButtonBasic>().targetObj = gameObject;
			needItemButton.Add(tNeedItemButton);
		}

		needItemCount_0 = transform.Find(this.gameObject.name+"_sub/itemCount_0").GetComponent<Text>();
		needItemCount_1 = transform.Find(this.gameObject.name+"_sub/itemCount_1").GetComponent<Text>();
		needItemCount_2 = transform.Find(this.gameObject.name+"_sub/itemCount_2").GetComponent<Text>();
		needItemCount_3 = transform.Find(this.gameObject.name+"_sub/itemCount_3").GetComponent<Text>();

		needItemCounts.Add(needItemCount_0);
		needItemCounts.Add(needItemCount_1);
		needItemCounts.Add(needItemCount_2);
		needItemCounts.Add(needItemCount_3);



		contentsPanel = transform.Find(this.gameObject.name+"_sub/itemListPanel/Viewport/Content").gameObject;

		listButtonStartPos = contentsPanel.transform.Find("startPosition").gameObject;
		listButtonStartPos2 = contentsPanel.transform.Find("startPosition_2").gameObject;
		buttonSample = Resources.Load("UI/button_listItem") as GameObject;

		itemNameText = transform.Find(this.gameObject.name+"_sub/text_itemName").GetComponent<Text>();
		itemExplainText = transform.Find(this.gameObject.name+"_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>();

		makingTypeImage = transform.Find(this.gameObject.name+"_sub/makingTypeImage").gameObject;

		cButton1 = transform.Find(this.gameObject.name+"_sub/button_item").gameObject;
		cButton1.GetComponent<ButtonBasic>().targetObj = gameObject;
		
		cButton2 = transform.Find(this.gameObject.name+"_sub/button_magic1").gameObject;
		cButton2.GetComponent<ButtonBasic>().targetObj = gameObject;
		
		cButton3 = transform.Find(this.gameObject.name+"_sub/button_magic2").gameObject;
		cButton3.GetComponent<ButtonBasic>().targetObj = gameObject;
		
		cButton4 = transform.Find(this.gameObject.name+"_sub/button_magic3").gameObject;
		cButton4.GetComponent<ButtonBasic>().targetObj = gameObject;
		
		cButton5 = transform.Find(this.gameObject.name+"_sub/button_magic4").gameObject;
		cButton5.GetComponent<ButtonBasic>().targetObj = gameObject;

		normalButtonImage = (Sprite)Resources.Load("UI/button_normal_1",typeof(Sprite));
		selectedButtonImage = (Sprite)Resources.Load("UI/button_selected_1",typeof(Sprite));

		infoText_1 = transform.Find(this.gameObject.name+"_sub/infoText_1").GetComponent<Text>();

		//makingCount
		if(this.dataSet.nowHome){
			makingCountText = transform.Find(gameObject.name+"_sub/itemCount_main").GetComponent<Text>();
			transform.Find(gameObject.name+"_sub/button_countUp").GetComponent<ButtonBasic>().targetObj = gameObject;
			transform.Find(gameObject.name+"_sub/button_countDown").GetComponent<ButtonBasic>().targetObj = gameObject ;
			makingCountText.text = ui.GetInfoText(18)+makingCount;
		}else{
			Destroy(transform.Find(gameObject.name+"_sub/itemCount_main").gameObject);
			Destroy(transform.Find(gameObject.name+"_sub/button_countUp").gameObject);
			Destroy(transform.Find(gameObject.name+"_sub/button_countDown").gameObject);
		}

		if(dataSet.nowHome){
			transform.Find(this.gameObject.name+"_sub/button_make").GetComponent<ButtonBasic>().targetObj = gameObject;
		}else{
			// Without the make button the window can only browse recipes. The title is switched to
			// info text 101.
			Destroy(transform.Find (this.gameObject.name +"_sub/button_make").gameObject);
			transform.Find(this.gameObject.name+"_sub/TitleText").GetComponent<SimpleUIText>().infoTextNum = 101;

		}
		transform.Find(this.gameObject.name+"_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject ;

		// The order matters here. SetButton fills makingList and makingListButton, ShowItemInfo
		// reads makingList[0], and SetTutorial walks makingListButton.
		SetButton();

		ShowItemInfo(makingList[0]);
		animationPanelRatio = 1f;
		SetTutorial();

	}

	/// <summary>
	/// Runs two tutorial steps, each gated by a pair of DataSet switches. Both disable controls and
	/// set tuto.
	/// </summary>
	void SetTutorial(){
		if(!dataSet.switchList[(int)DataSet.Switch.witch_tuto_1] && dataSet.switchList[(int)DataSet.Switch.school_bus_tuto]){

			// First step: only the first list button stays clickable, and the make button gets the
			// sign.
			for(int i = 0; i < makingListButton.Count;i++){
				if(i != 0){
					makingListButton[i].GetComponent<Button>().interactable = false;
				}
			}

			ui.SetUISign(GameObject.Find ("button_make").gameObject);
			
			GameObject.Find ("button_close").GetComponent<Button>().interactable = false;
			CloseCategoryButton();
			GameObject.Find ("button_countUp").GetComponent<Button>().interactable = false;
			GameObject.Find ("button_countDown").GetComponent<Button>().interactable = false;
			tuto = true;
		}

		// Second step: only buttons whose message contains "m#innc3f" get a sign, and every other
		// list button is disabled. Setting witch_tuto_fire at the end means this branch runs at
		// most once.
		if(!dataSet.switchList[(int)DataSet.Switch.witch_tuto_fire]&& dataSet.switchList[(int)DataSet.Switch.witch_tuto_camp]){
			for(int i = 0; i < makingListButton.Count; i++){
			  if(makingListButton[i].GetComponent<ButtonBasic>().stringMessage.Contains ("m#innc3f")){
				   ui.SetUISign(makingListButton[i].gameObject);	
				}else{
					makingListButton[i].GetComponent<Button>().interactable = false;
				}
			}

			// Shifts the list content left by its own width.
			contentsPanel.GetComponent<RectTransform>().anchoredPosition -= new Vector2(contentsPanel.GetComponent<RectTransform>().sizeDelta.x,0);
			GameObject.Find ("button_close").GetComponent<Button>().interactable = false;
			CloseCategoryButton();
			// The fire category button is re-enabled right after CloseCategoryButton, so it is the
			// only category the player can pick.
			cButton2.GetComponent<Button>().interactable = true;
			ui.SetUISign(cButton2);
			GameObject.Find ("button_make").GetComponent<Button>().interactable = false;
			dataSet.switchList[(int)DataSet.Switch.witch_tuto_fire] = true;
			tuto = true;
		}
	}

	void CloseCategoryButton(){
		cButton1.GetComponent<Button>().interactable = false;
		cButton2.GetComponent<Button>().interactable = false;
		cButton3.GetComponent<Button>().interactable = false;
		cButton4.GetComponent<Button>().interactable = false;
		cButton5.GetComponent<Button>().interactable = false;
	}

	void OpenCategoryButton(){
		cButton1.GetComponent<Button>().interactable = true;
		cButton2.GetComponent<Button>().interactable = true;
		cButton3.GetComponent<Button>().interactable = true;
		cButton4.GetComponent<Button>().interactable = true;
		cButton5.GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// The sign is removed only if tuto is set and "signObj" exists. tuto is cleared only when the
	/// sign was actually found.
	/// </summary>
	void Make(){

		if(tuto){
			if(GameObject.Find ("signObj")){
				Destroy(GameObject.Find ("signObj").gameObject);
				tuto = false;
			}
		}

		if(this.makingEabled){
			bool exist = false;
			// Ids containing "pat" can be made only once. If the id is already in
			// dataSet.animalList, info window 467 is shown instead.
			if(this.nowMakingID.Contains("pat")){
				for(int i = 0; i < dataSet.animalList.Count;i++){
					if(dataSet.animalList[i] == this.nowMakingID){
						exist = true;
					}
				}
			}
			if(!exist){
				if(!dataSet.switchList[(int)DataSet.Switch.witch_tuto_1]  && dataSet.switchList[(int)DataSet.Switch.school_bus_tuto]){
					
					if(GameObject.Find ("signObj")){
						Destroy(GameObject.Find ("signObj").gameObject);
					}
				}
				// Hands the craft over to the scene: the camera moves to "potEyePoint", the target
				// and the pot collider are set, and witch_move is raised before the ingredients
				// are spent.
				GameObject.Find("homeEvent").SendMessage("SetCamera","potEyePoint");
				dataSet.nowMakingTarget = nowMakingID;
				GameObject.Find("potPoint").GetComponent<SphereCollider>().enabled = true;
				dataSet.switchList[(int)DataSet.Switch.witch_move] = true;
				for(int i = 0; i < itemIds.Count; i++){
					// Each entry is "id" or "id+n". For "herb+3" with makingCount 2, RemoveItem is
					// called with "herb" and 6, and a bare "herb" would remove 2.
					string[] tNowMakingID = itemIds[i].Split('+');
					int needCount = 1;
					if(tNowMakingID.Length > 1){
						needCount = int.Parse(tNowMakingID[1]);
					}
					dataSet.RemoveItem(tNowMakingID[0],this.makingCount*needCount);
				}
				CloseWindow();
			}else{
				ui.ShowInfoWindow(467);
			}
		}else{
			ui.ShowInfoWindow(35);
		}
	}

	void CloseWindow(){
		this.ui.CloseNowWindow();
	}

	/// <summary>
	/// subInfoPanel is restored as ui.nowPanel first, so CloseNowWindow closes the small info panel
	/// and not this window.
	/// </summary>
	void CloseSubItemInfo(){
		ui.nowPanel = subInfoPanel;
		this.ui.CloseNowWindow();
	}

	private GameObject subInfoPanel;

	void ShowSubItemInfo(string nowTargetID){

		// No info panel opens while the current panel's name contains "talkWindow".
		if(!this.ui.nowPanel.name.Contains("talkWindow")){
			ui.CreateWindow("itemInfoPanel_small");
			GameObject tNowPanel = this.ui.nowPanel;
			// The new panel's close button is redirected to CloseSubItemInfo on this object.
			tNowPanel.transform.Find(tNowPanel.name+"_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
			tNowPanel.transform.Find(tNowPanel.name+"_sub/button_close").GetComponent<ButtonBasic>().functionName = "CloseSubItemInfo";
			tNowPanel.transform.Find(tNowPanel.name+"_sub/Image").GetComponent<Image>().sprite = (Sprite)Resources.Load("ItemImages/"+this.GetItemImageNameByID(nowTargetID),typeof(Sprite));

			subInfoPanel = tNowPanel;

			// Looks up the item's index in itemNameInfo and uses the same index into itemInfo. If
			// nothing matches, itemNum stays 0.
			int itemNum = 0;
			for(int i = 0; i < dataSet.itemNameInfo.Count;i++){
				if(dataSet.itemNameInfo[i].id == nowTargetID){
					itemNum = i;
					break;
				}
			}
			string tAreaText = ui.GetInfoText(118)+"\n";//この材料が採取できる場所
			itemStat tItemStat = dataSet.itemInfo[itemNum];
			// Area ids are comma-separated and each one is turned into a name through ui.GetName.
			// If the joined names come out empty, info text 370 is shown instead.
			string[] nowAreaIDs = tItemStat.area.Split(',');
			if(nowAreaIDs.Length > 0){
				string  tItemLocationInfo = ui.GetName(nowAreaIDs[0]);
				for(int w = 1; w < nowAreaIDs.Length; w++){
					tItemLocationInfo += ","+ui.GetName(nowAreaIDs[w]);
				}
				if(tItemLocationInfo.Length == 0){
					tItemLocationInfo = ui.GetInfoText(370);
				}
				tAreaText += tItemLocationInfo;
			}

			tNowPanel.transform.Find(tNowPanel.name+"_sub/nameText").GetComponent<Text>().text = dataSet.itemNameInfo[itemNum].name;
			tNowPanel.transform.Find(tNowPanel.name+"_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>().text = dataSet.GetItemExplain(itemNum);
			tNowPanel.transform.Find(tNowPanel.name+"_sub/areaText").GetComponent<Text>().text = tAreaText;
		}
	}

	/// <summary>
	/// Adds pNum to makingCount and clamps the result. For example, 9 + 1 gives 10, which shows
	/// info window 36 and sets the count back to 9, while 1 - 1 gives 0, which becomes 1 without a
	/// message.
	/// </summary>
	void CountNum(int pNum){
		this.makingCount += pNum;

		if(this.makingCount < 1){
			makingCount = 1;
		}else if(makingCount > 9){
			this.ui.ShowInfoWindow(36);
			this.makingCount = 9;
		}
		// The clamped count is mirrored into DataSet and the ingredient slots are recomputed for
		// the new multiplier.
		dataSet.nowMakingCount = makingCount;
		
		this.SetMakingListCount();
	}

	/// <summary>
	/// Finds the recipe index for nowMakingID, in magicStats for magic and in ui.itemInfo for
	/// items, and then fills the four slots from that recipe's needItem list. If no id matches,
	/// index 0 is used.
	/// </summary>
	void SetMakingListCount(){

		int nowMakingIDNum = 0;

		string tMakingItemID = nowMakingID;
		
		if (this.magicMode){
			this.mainImage.sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_"+tMakingItemID,typeof(Sprite));
			for(int i = 0; i < dataSet.magicStats.Count; i++){
				if(dataSet.magicStats[i].ID == tMakingItemID){
					nowMakingIDNum = i;
					break;
				}
			}
		}else{
			this.mainImage.sprite = (Sprite)Resources.Load("ItemImages/"+this.GetItemImageNameByID(tMakingItemID),typeof(Sprite));
			for(int i = 0; i < ui.itemInfo.Count; i++){
				if(ui.itemInfo[i].id == tMakingItemID){
					nowMakingIDNum = i;
					break;
				}
			}
		}

		string[] tNeedItems = new string[0];
		if(this.magicMode){
			tNeedItems = this.dataSet.magicStats[nowMakingIDNum].needItem.Split(',');
		}else{
			tNeedItems = this.ui.itemInfo[nowMakingIDNum].needItem.Split(',');
		}
		itemIds.Clear();
		for(int i = 0; i < tNeedItems.Length;i ++){
			this.itemIds.Add(tNeedItems[i]);
		}
		
		int itemNumber = tNeedItems.Length;
		// Starts as true and is cleared by any slot that is short.
		this.makingEabled = true;
		for(int i = 0; i < 4; i++){
			if(i < itemNumber){
				this.needItemImages[i].enabled =true;
				this.needItemCounts[i].enabled = true;

				string tNeedItemID = tNeedItems[i].Split('+')[0];
				
				this.needItemImages[i].sprite = (Sprite)Resources.Load("ItemImages/"+this.GetItemImageNameByID(tNeedItemID),typeof(Sprite));
				needItemButton[i].GetComponent<ButtonBasic>().stringMessage = tNeedItemID;
				//必要かず
				int tHaveItemCount = this.CountItem(tNeedItems[i].Split('+')[0]);
				// The required amount is n times makingCount for "id+n" and makingCount alone
				// otherwise. With "ore+2" and a count of 3, a stock of 5 shows "5/6" in red and
				// blocks making.
				int tNeedItemCount = 0;

				if(tNeedItems[i].Contains("+")){
					tNeedItemCount = int.Parse(tNeedItems[i].Split('+')[1]) * makingCount;
				}else{
					tNeedItemCount = makingCount;
				}

				this.needItemCounts[i].text = ""+tHaveItemCount+"/"+tNeedItemCount;
				if(tHaveItemCount >= tNeedItemCount){
					needItemCounts[i].color = new Color(1,1,1,1);
				}else{
					this.makingEabled = false;
					needItemCounts[i].color = new Color(1,0,0,1);
				}
			}else{
				// Slots past the recipe's ingredient count are hidden, so at most four ingredients
				// can be shown.
				this.needItemCounts[i].enabled = false;
				this.needItemImages[i].enabled = false;
			}
			
			if(makingCountText){
				makingCountText.text = ui.GetInfoText(18)+makingCount;
			}
		}
	}

	/// <summary>
	/// The list is not rebuilt here. The buttons are destroyed and SetButton runs from CheckLoading
	/// about 0.1 seconds later.
	/// </summary>
	void SetItemList(){
		this.ShowCategoryButton(cButton1);
		this.nowMakingType = "item";//アイテム専用のリスト
		this.RemoveMakingButtons();
		this.loading = true;
		this.loadingTime = 0.1f;
	}

	void ShowCategoryButton(GameObject tButton){
		cButton1.GetComponent<Image>().sprite = normalButtonImage;
		cButton2.GetComponent<Image>().sprite = normalButtonImage;
		cButton3.GetComponent<Image>().sprite = normalButtonImage;
		cButton4.GetComponent<Image>().sprite = normalButtonImage;
		cButton5.GetComponent<Image>().sprite = normalButtonImage;
		tButton.GetComponent<Image>().sprite = selectedButtonImage;
	}
	
	void SetMagicList(string magicType){

		this.nowMakingType= magicType;
		switch(nowMakingType){
		case("fire"):
			this.ShowCategoryButton(cButton2);
			break;
		case("thunder"):
			this.ShowCategoryButton(cButton3);
			break;
		case("ice"):
			this.ShowCategoryButton(cButton4);
			break;
		case("sub"):
			this.ShowCategoryButton(cButton5);
			break;
		}
		this.RemoveMakingButtons();
		this.loading = true;
		this.loadingTime = 0.1f;
	}

	/// <summary>
	/// Only destroys the button objects. makingListButton is cleared later by SetButton.
	/// </summary>
	void RemoveMakingButtons(){

		for(int i = 0; i < makingListButton.Count; i++){
			Destroy(makingListButton[i]);
		}
	}

	/// <summary>
	/// Adds every DataSet entry that contains "m#" and ends with the given character. For example,
	/// an id ending in 'f' goes to the fire list.
	/// </summary>
	void AddMaigicList(char type){
		for(int i = 0; i < dataSet.makingList.Count; i++){
			string tMakingbuttonName = dataSet.makingList[i];
			if(tMakingbuttonName.Contains("m#")){
				char nowChar = tMakingbuttonName[tMakingbuttonName.Length-1];
				if(nowChar == type){
					makingList.Add(dataSet.makingList[i]);
				}
			}
		}
	}

	void SetButton(){
		makingList.Clear();
		switch(this.nowMakingType){
		case("item"):
			for(int i = 0; i < this.dataSet.makingList.Count; i++){
				if(!dataSet.makingList[i].Contains("m#")){
					makingList.Add(this.dataSet.makingList[i]);
				}
			}
			break;
		case("fire"):
			AddMaigicList('f');
			break;
		case("thunder"):
			AddMaigicList('t');
			break;
		case("ice"):
			AddMaigicList('i');
			break;
		// The "sub" category combines three suffixes and adds them in the order n, r, k.
		case("sub"):
			AddMaigicList('n');
			AddMaigicList('r');
			AddMaigicList('k');
			break;
		}

		int tNumber = makingList.Count;



		// Centres the buttons, which sit 130 apart. With 3 entries the start is -130, giving
		// offsets -130, 0 and 130. With 8 entries the start is -195 and the content is 750+130*3 =
		// 1140 wide so it can scroll.
		float tStartPos = 0;
		if(tNumber > 5){
			tStartPos = -(65 * (tNumber - 5));
		}else{
			tStartPos = -(65 * (tNumber-1));
		}

		// infoText_1 is shown only when the filtered list is empty.
		if(tNumber > 0){
			infoText_1.enabled = false;
		}else{
			infoText_1.enabled = true;
		}


		if(tNumber > 5){
			contentsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(750+(130*(this.makingList.Count-5)),150);
		}else{
			contentsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(750,150);
		}



		makingListButton.Clear();
		for(int i = 0; i < tNumber; i++){
			
			GameObject tButton = null;


			// Lists of up to five buttons are placed from startPosition with a y offset of -5.
			// Longer lists use startPosition_2 with -12.
			if(tNumber < 6){
				tButton = Instantiate(buttonSample,listButtonStartPos.transform.position,Quaternion.identity) as GameObject;
				tButton.transform.SetParent(this.contentsPanel.transform);

				tButton.GetComponent<RectTransform>().anchoredPosition = tButton.GetComponent<RectTransform>().anchoredPosition + new Vector2(130*i+tStartPos,-5);
			}else{
				tButton = Instantiate(buttonSample,listButtonStartPos2.transform.position,Quaternion.identity) as GameObject;
				tButton.transform.SetParent(this.contentsPanel.transform);
				
				tButton.GetComponent<RectTransform>().anchoredPosition = tButton.GetComponent<RectTransform>().anchoredPosition + new Vector2(130*i+tStartPos,-12);
			}

			tButton.GetComponent<ButtonBasic>().targetObj = gameObject;
			tButton.GetComponent<ButtonBasic>().stringMessage = makingList[i];
			// Entries containing "m#inn" are drawn 1.3 times larger than the others.
			if(makingList[i].Contains("m#inn")){
				tButton.transform.localScale *= ui.multiRatio*animationPanelRatio*1.3f;
			}else{
				tButton.transform.localScale *= ui.multiRatio*animationPanelRatio;
			}

			if(makingList[i].Contains("m#")){
				tButton.GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_"+makingList[i],typeof(Sprite));
			}else{	
				tButton.GetComponent<Image>().sprite = (Sprite)Resources.Load("ItemImages/"+GetItemImageNameByID(makingList[i]),typeof(Sprite));
			}

			makingListButton.Add(tButton);
		}
		// Every rebuild resets the scroll content to the same position, (0,147).
		contentsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,147);


		// Tutorial step that can run on a rebuild after witch_tuto_fire has been set. It moves the
		// sign to the first list button and sets witch_tuto_camp_2 so it runs only once.
		if(this.dataSet.switchList[(int)DataSet.Switch.witch_tuto_fire] && !dataSet.switchList[(int)DataSet.Switch.witch_tuto_camp_2]){
			if(tuto){
				if(GameObject.Find ("signObj")){
					Destroy(GameObject.Find ("signObj").gameObject);
					tuto = false;
				}
			}
			ui.SetUISign(makingListButton[0]);
			dataSet.switchList[(int)DataSet.Switch.witch_tuto_camp_2] = true;
			tuto = true;
		}

	}

	/// <summary>
	/// Parses myItemList entries of the form "id+n", where a bare "id" counts as 1. If several
	/// entries share the id, the last one wins. An id that is not held returns 0.
	/// </summary>
	int CountItem(string id){
		int tCount = 0;
		for(int i= 0; i < this.dataSet.myItemList.Count; i++){
			if(this.dataSet.myItemList[i].Split('+')[0] == id){
				if(this.dataSet.myItemList[i].Contains("+")){
					tCount = int.Parse(this.dataSet.myItemList[i].Split('+')[1]);
				}else{
			  		tCount = 1;
				}
			}
		}
		return tCount;
	}

	/// <summary>
	/// Undoes the tutorial lock: it removes the sign, re-enables the close, category and make
	/// buttons, and makes this panel current in ui again.
	/// </summary>
	void EndTalkAboutMagic(){
		Destroy(GameObject.Find ("signObj").gameObject);
		GameObject.Find ("button_close").GetComponent<Button>().interactable = true;
		GameObject.Find ("button_item").GetComponent<Button>().interactable = true;
		OpenCategoryButton();
		GameObject.Find ("button_make").GetComponent<Button>().interactable = true;
		ui.nowPanel = this.gameObject;
	}

	void ShowItemInfo(string targetID){
		// Tutorial step, run once: it starts the talk-about-magic event, points the sign at
		// "potInfoCenter" and sets witch_tuto_camp_3.
		if(dataSet.switchList[(int)DataSet.Switch.witch_tuto_fire] && !dataSet.switchList[(int)DataSet.Switch.witch_tuto_camp_3]){
			Destroy(GameObject.Find("signObj").gameObject);
			GameObject tObj = GameObject.Find ("potInfoCenter").gameObject;
			GameObject.Find ("tutorialEvent_talkAboutMagic").SendMessage("StartEventDirectly");
			ui.SetUISign(tObj);
			dataSet.switchList[(int)DataSet.Switch.witch_tuto_camp_3] = true;
		}

		this.nowMakingID = targetID;
		// Every new selection starts again at a count of 1, both locally and in DataSet.
		makingCount = 1;
		dataSet.nowMakingCount = 1;
		this.magicMode = false;
		// Any id containing "m#" is treated as magic. This changes where SetMakingListCount looks
		// up the recipe and where the name comes from.
		if(targetID.Contains("m#")){
			this.magicMode = true;
		}

		this.SetMakingListCount();

		if(this.magicMode){
			for(int i = 0; i < dataSet.magicStats.Count; i++){
				if(this.dataSet.magicStats[i].ID == targetID){
					// The index found in magicStats is also used to read magicNameStats and
					// GetMagicExplain.
					this.itemNameText.text = this.dataSet.magicNameStats[i].name;
					this.itemExplainText.text = this.dataSet.GetMagicExplain(i);
				}
			}
		}else{
			for(int i = 0; i < ui.itemNameInfo.Count; i++){
				if(this.ui.itemNameInfo[i].id == targetID){
					this.itemNameText.text = this.ui.itemNameInfo[i].name;
					this.itemExplainText.text = this.dataSet.GetItemExplain(i);
				}
			}
		}

		// Keeps the type icon beside the name. For example, a preferred width of 200 puts it at x
		// = 165 - 80 = 85.
		makingTypeImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(165-(itemNameText.preferredWidth*0.4f),233);

		if(magicMode){
			makingTypeImage.GetComponent<Image>().sprite = (Sprite)Resources.Load ("UI/icon_magic",typeof(Sprite));
		}else{
			makingTypeImage.GetComponent<Image>().sprite = (Sprite)Resources.Load ("UI/icon_item",typeof(Sprite));
		}
	}

	//材料のIDから画像名を探すメソッド
	string GetItemImageNameByID(string targetID){
		// Returns the sprite name of the last itemInfo entry whose id matches, or an empty string
		// when none match. In that case the Resources.Load path ends at "ItemImages/".
		string tItemImageName = string.Empty;
		for(int i = 0; i < this.ui.itemInfo.Count; i++){
			if(targetID == this.ui.itemInfo[i].id){
				tItemImageName = ui.itemInfo[i].spriteName;//ItemInfoを参照し、いればパス（アイテムの名前）をreturn
			}
		}
		return tItemImageName;
	}

	void Update(){
		CheckLoading();

	}

	/// <summary>
	/// Counts down with Time.deltaTime. SetButton therefore runs on a later frame than
	/// RemoveMakingButtons, after Unity has finished the deferred Destroy calls.
	/// </summary>
	void CheckLoading(){
		if(this.loading){
			if(this.loadingTime > 0){
				this.loadingTime -= Time.deltaTime;
			}else{
				this.loading = false;
				this.SetButton();
			}
		}
	}
}

/*
 * Runs the player's movement and the field HUD during play in a scene. SetPosition must run first,
 * since it fills the references that every other method reads; 0.3 s later PlayStart lets
 * LateUpdate turn mouse or touch input into raycasts. A tap goes through FieldTouchMoving, a press
 * held past 0.1 s goes through FieldTouchMoving2 each frame, and the joystick calls
 * MoveToPointByJoystick; each path sets a NavMeshAgent destination, and Update watches for arrival
 * and then calls StopMoving. The flags moving, movingChecking, attackMotion, homing and tutoring,
 * together with eventOperator.eventOperating and the UI panel lists, decide whether any input is
 * accepted. The center menu, map camera, tent rest and home or warp magic are each driven by
 * chains of Invoke timers, so their steps happen in the order set by those delays.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayControl : MonoBehaviour {

	/// <summary>
	/// Taken from eventOperator in SetPosition and destroyed by SetTent and HideCharacter; after
	/// that StopMoving's null check skips all of its work.
	/// </summary>
	GameObject playerObj;
	Transform playerTrans;
	NavMeshAgent agent;
	
	public EventOperator eventOperator;
	
	UIOperator ui;
	
	/// <summary>
	/// Last target given to the player's agent: one unit ahead for the joystick, 1.3 units toward
	/// the tap for a held press, or the exact point for a tap. It is also handed to the following
	/// pet as its destination.
	/// </summary>
	Vector3 movingDestination;
	Camera mainCamera;
	public Player player;
	
	/// <summary>
	/// Turned on by SetMovingBool 0.1 s after a destination is set; Update checks for arrival only
	/// while it is true.
	/// </summary>
	bool moving;
	/// <summary>
	/// While true, every movement entry point ignores input. SetMovingBool clears it after a move
	/// starts, and SetMovingCheckBool clears it after a stop or an attack.
	/// </summary>
	public bool movingChecking;
	
	/// <summary>
	/// While set, joystick rotation and every movement path are blocked, and StopMoving leaves the
	/// current animation alone; it is cleared 1.5 s after AttackMotion.
	/// </summary>
	public bool attackMotion;
	
	DataSet dataSet;
	
	GameObject mapCameraObj;
	GameObject dirObj;
	
	/// <summary>
	/// Set when home magic or a warp begins; it blocks movement and any second start of ToHome,
	/// Warp or WarpToHome. Nothing in this class clears it.
	/// </summary>
	public bool homing;
	
	CanvasGroup cGroup;
	Animator cAnim;
	
	RectTransform clockArm;
	
	Animator bAnim;
	
	GameObject mapCloseButton;
	GameObject centerButton;
	
	GameObject tracingPat;
	
	GameObject playerBattleInfoBar;
	
	/// <summary>
	/// openedCenter and centerOpened are both set by ShowCenter and cleared by CloseCenter; ToHome
	/// reads the first and ShowMap reads the second.
	/// </summary>
	bool openedCenter;
	public bool mapOn;
	
	string nowAnimationName;
	
	bool centerOpened;
	/// <summary>
	/// Records that the center menu was open when the map opened, so closing the map opens the menu
	/// again.
	/// </summary>
	bool recenter;
	
	public bool joystickMode;

	bool movingEnable;

	private Ray ray;
	private RaycastHit hit;
	
	public GameObject joystick;
	public bool joystickPressing;
	
	/// <summary>
	/// Set by ShowCenterUiTuto and cleared only in ToHome. While it is set, movement is blocked,
	/// CloseCenter does nothing and ShowCenter moves on to Tuto1.
	/// </summary>
	bool tutoring;
	
	GameObject fieldTouchSignSample;
	
	GameObject sObj;
	
	/// <summary>
	/// Stays false until 0.3 s after SetPosition, so LateUpdate ignores clicks made while the scene
	/// is still being set up.
	/// </summary>
	bool playStart;
	
	Text goldText;
	
	/// <summary>
	/// Cached together with tracingPat by GetTracingPat; patMoving asks Update to play the pet's
	/// idle animation once this agent has slowed down.
	/// </summary>
	NavMeshAgent patAgent;
	bool patMoving;
	
	/// <summary>
	/// Set when a riding animal is dropped because the canvas forbids pets; it greys out the pat
	/// button in SetPosition and ShowCenter.
	/// </summary>
	public bool noPat;
	
	CanvasGroup bottomBarCanvasGroup;
	
	/// <summary>
	/// Hold-to-move gate: Checking means a 0.1 s timer is running, and Ok means the press has been
	/// held long enough for continuous movement.
	/// </summary>
	bool fieldMovingOk;
	bool fieldMovingOkChecking;
	
	/// <summary>
	/// Single-bit layer masks for layers 8, 12, 14 and 15 (256, 4096, 16384, 32768). The joystick
	/// raycast ORs all four; the touch raycasts use l1, l2 and l4 only.
	/// </summary>
	int l1 = 1 << 8;
	int l2 = 1 << 12;
	int l3 = 1 << 14;
	int l4 = 1 << 15;
	
	/// <summary>
	/// "scene,startPosition" pair stored by Warp and split by ChangeScene; when empty, ChangeScene
	/// goes to the home location instead.
	/// </summary>
	string customWarp = string.Empty;
	
	/// <summary>
	/// worldTime is used directly as degrees and capped at 270; a negative z rotation turns the arm
	/// clockwise, so worldTime 300 draws the arm at -270.
	/// </summary>
	public void SetClock(){
		float angle = dataSet.worldTime;
		if(angle > 270){
			angle = 270;
		}
		clockArm.rotation = Quaternion.Euler(0,0,-angle);
	}
	
	void HideCenter() {
		cAnim.Play("closedWindow");
		cGroup.interactable = false;
	}
	
	void CreateWindow(string s) {
		ui.CreateWindow(s);
	}
	
	/// <summary>
	/// During the tutorial this does nothing at all. The bottom bar stays hidden while homing. When
	/// the map is not showing, SetOPF re-enables the center button and clears eventOperating after
	/// 0.2 s; when the map is open, ShowMap keeps control of eventOperating.
	/// </summary>
	public void CloseCenter() {
		if(!tutoring){
			centerOpened = false;
			openedCenter = false;
			StopMoving();
			cAnim.Play("panel_normalClose_sub");
			if(!homing){
				ShowBottomBar();
			}
			if(! mapOn){
				Invoke ("SetOPF",0.2f);
			}
			cGroup.interactable = false;
		}
	}
	
	void SetOPF(){
		centerButton.GetComponent<CanvasGroup>().alpha = 1;
		centerButton.GetComponent<Button>().interactable = true;
		eventOperator.eventOperating = false;
		if(joystickMode){
			joystick.GetComponent<JoystickButton>().Show ();
		}
	}
	
	/// <summary>
	/// Setting eventOperating here blocks field movement until SetOPF clears it. Gold, the HP/MP
	/// bars and the clock are refreshed on every open because they may change between opens.
	/// </summary>
	void ShowCenter() {
		goldText.text = dataSet.gold.ToString();
		centerOpened = true;
		SetHpBar();
		openedCenter = true;
		eventOperator.eventOperating = true;
		centerButton.GetComponent<CanvasGroup>().alpha = 0.4f;
		centerButton.GetComponent<Button>().interactable = false;
		StopMoving();
		SetClock();
		cAnim.Play("panel_normalOpen");
		cGroup.interactable = true;
		
		HideBottomBar();
		
		if(dataSet.blockToHome){
			transform.Find("Center/button_home").GetComponent<Button>().interactable = false;
			transform.Find("Center/button_home/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
		}
		
		//現在動物に乗っている状態であれば、パットのじゅもん袋は見せない
		if(noPat){
			transform.Find("Center/button_pat").GetComponent<Button>().interactable = false;
			transform.Find("Center/button_pat/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
		}
		
		if(tutoring){
			Tuto1();
		}
	}
	
	/// <summary>
	/// Resets the hold-to-move flags, so a press that is still held has to wait 0.1 s again before
	/// continuous movement resumes.
	/// </summary>
	public void ShowBottomBar(){
		fieldMovingOk = false;
		fieldMovingOkChecking = false;
		bAnim.Play ("battleInfoWindowOpen");
		bottomBarCanvasGroup.interactable = true;
		transform.Find("BottomRight/Panel/button_tip").GetComponent<Button>().interactable = true;
		transform.Find("BottomRight/Panel/button_tip/Image").GetComponent<Image>().color = new Color(1,1,1,1);
	}
	
	void HideBottomBar(){
		// bAnim is null until SetPosition assigns it, so the animator call is skipped on early
		// calls; the tip button is still greyed out each time.
		if(bAnim){
			bottomBarCanvasGroup.interactable = false;
			bAnim.Play ("battleInfoWindowClose_sub");
		
		}
		transform.Find("BottomRight/Panel/button_tip").GetComponent<Button>().interactable = false;
		transform.Find("BottomRight/Panel/button_tip/Image").GetComponent<Image>().color = new Color(1,1,1,0);
		
	}
	
	public void SetPosition() {
		joystick = transform.Find("BottomLeft/button_joystick").gameObject;
		// A missing key returns 0, so joystick mode stays off unless the setting is stored as
		// exactly 1.
		if(PlayerPrefs.GetInt("joystickMode") == 1){
			joystickMode = true;
			joystick.GetComponent<Button>().interactable = true;
			joystick.GetComponent<CanvasGroup>().alpha = 1;
		}else{
			joystick.GetComponent<Button>().interactable = false;
			joystick.GetComponent<CanvasGroup>().alpha = 0;
			joystickMode = false;
		}
		
		// Every shared service (events, UI, saved data) comes from the SystemManager object; if
		// that object is missing, the rest of this setup cannot run.
		GameObject systemManager = GameObject.Find("SystemManager").gameObject;
		eventOperator = systemManager.GetComponent<EventOperator>();
		ui = systemManager.GetComponent<UIOperator>();
		ui.panelList.Clear();
		dataSet = systemManager.GetComponent<DataSet>();
		
		playerBattleInfoBar = transform.Find("BottomCenter/panel").gameObject;
		bottomBarCanvasGroup = playerBattleInfoBar.GetComponent<CanvasGroup>();
		bAnim = transform.Find ("BottomCenter/panel").GetComponent<Animator>();
		cAnim = transform.Find ("Center").GetComponent<Animator>();
		clockArm = transform.Find ("Center/clockImage/clockArm").GetComponent<RectTransform>();
		cGroup = transform.Find("Center").GetComponent<CanvasGroup>();
		HideCenter();
		// The info text must contain at least one '#': the part before it goes to numText and the
		// part after it goes to titleText.
		string[] ss = ui.GetInfoText(164 + dataSet.storyLine).Split ('#');
		transform.Find("Center/titleText").GetComponent<Text>().text = ss[1];
		transform.Find("Center/numText").GetComponent<Text>().text = ss[0];
		
		SetClock();

		transform.Find("Center/mapNameText").GetComponent<Text>().text = ui.GetInfoText(315) + ui.GetName(Application.loadedLevelName);
		transform.Find("BottomCenter/panel/button_centerUI").GetComponent<ButtonBasic>().targetObj = gameObject;
		mapCloseButton = transform.Find("BottomCenter/button_closeMap").gameObject;
		mapCloseButton.GetComponent<ButtonBasic>().targetObj = gameObject;
		mapCloseButton.GetComponent<Button>().interactable = false;
		centerButton = transform.Find("BottomCenter/panel/button_centerUI").gameObject;
		
		playerObj = eventOperator.playerObj;
		playerTrans = playerObj.transform;
		// Lets the Player component call back into this controller.
		playerObj.GetComponent<Player>().play = GetComponent<PlayControl>();
		agent = eventOperator.playerNav;
		mainCamera = ui.mainCamera;

		float CanvasX = GetComponent<RectTransform>().sizeDelta.x;
		float CanvasY = GetComponent<RectTransform>().sizeDelta.y;
		// Each corner group is moved by half the canvas size; a 1280×720 canvas puts BottomLeft at
		// (640, 360) and LeftUp at (640, -360).
		transform.Find("BottomCenter").GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-400);
		transform.Find("BottomLeft").GetComponent<RectTransform>().anchoredPosition = new Vector2(CanvasX/2,CanvasY/2); 
		transform.Find("BottomRight").GetComponent<RectTransform>().anchoredPosition = new Vector2(-CanvasX/2,CanvasY/2); 
		transform.Find("LeftUp").GetComponent<RectTransform>().anchoredPosition = new Vector2(CanvasX/2,-CanvasY/2);
		transform.Find("Center/button_item").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find("Center/button_magic").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find("BottomCenter/panel/button_map").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find("BottomCenter/panel/button_worldMap").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find("Center/button_home").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find("Center/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find("Center/button_magicBook").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find("Center/button_enemy").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find("Center/button_pat").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find("Center/button_stat").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find("Center/button_option").GetComponent<ButtonBasic>().targetObj = gameObject;
		transform.Find("BottomRight/Panel/button_tip").GetComponent<ButtonBasic>().targetObj = gameObject;
		
		//現在tipリストに何もメッセージがない場合はTipボタンを使えなくする
		if(dataSet.tipList.Count == 0){
			transform.Find("BottomRight/Panel/button_tip").GetComponent<Button>().interactable = false;
		}
		
		// Restores the saved riding animal. Without blackJoeOk that animal is cleared and a
		// message is shown; if the canvas forbids pets, the player dismounts, riding mode ends and
		// noPat is set.
		if(dataSet.nowAnimalName.Length > 0){
			if(dataSet.nowAnimalName == "blackJoe" && ! dataSet.blackJoeOk){
				dataSet.nowAnimalName = string.Empty;
				ui.ShowInfoText(267,true);
			}else{
				GameObject cObj = GameObject.Find("Canvas").gameObject;
				if(!cObj.GetComponent<CanvasStarter>().noPat){
					playerObj.GetComponent<Player>().SetAnimal();
				}else{
					playerObj.GetComponent<Player>().SetOffAnimalStats();
					dataSet.ridingMode = false;
					dataSet.nowAnimalName = string.Empty;
					noPat = true;
				}
			}
		}else{
			playerObj.GetComponent<Player>().SetOffAnimalStats();
		}
		
		fieldTouchSignSample = Resources.Load ("UI/fieldTouchSign") as GameObject;
		
		if(dataSet.blockToHome){
			transform.Find("Center/button_home").GetComponent<Button>().interactable = false;
			transform.Find("Center/button_home/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
		}
		
		//現在動物に乗っている状態であれば、パットのじゅもん袋は見せない
		if(noPat){
			transform.Find("Center/button_pat").GetComponent<Button>().interactable = false;
			transform.Find("Center/button_pat/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
		}
		
		// An HP of 0 or below is raised to 1 before the bars are drawn and the save is written.
		dataSet.savedPosition = string.Empty;
		
		if(dataSet.hp <= 0){
			dataSet.hp = 1;
		}
		SetHpBar();
		dataSet.Save(1000);
		
		goldText = transform.Find("Center/goldText").GetComponent<Text>();
		
		// PlayStart opens LateUpdate to input once this delay has passed.
		Invoke("PlayStart",0.3f);
		
	}
	
	void PlayStart(){
		playStart = true;
	}
	
	void ToTitle(){
		// The last four arguments name this object's methods as callbacks for Yes and No, so
		// renaming ToTitleStart or CloseNowWindow breaks the dialog.
		ui.ShowQuestionWindowYN(223,gameObject,"ToTitleStart",gameObject,"CloseNowWindow");
	}
	
	/// <summary>
	/// Fades to black over 2 s and loads the title scene when the fade ends.
	/// </summary>
	void ToTitleStart(){
		ui.CloseNowWindow();
		CloseCenter();
		eventOperator.eventOperating = true;
		eventOperator.ScreenColorEffect("0,0,0,1","2");
		Invoke ("ToTitleFinal",2.0f);
	}
	void ToTitleDirectly(){
		eventOperator.eventOperating = true;
		ui.panelList.Clear();
		Application.LoadLevel("Title");
	}
	
	void ToTitleFinal(){
		ui.panelList.Clear();
		Application.LoadLevel("Title");
	}
	
	void CloseNowWindow(){
		ui.CloseNowWindow();
	}
	
	/// <summary>
	/// Timed chain: SleepTalk at 1.5 s, the fade at 3 s, then the diary panel 2 s after that. The
	/// player object is destroyed at once and a tent figure takes its place.
	/// </summary>
	void SetTent(){
		eventOperator.eventOperating = true;
		CloseCenter();
		
		dataSet.iniStartAngle = playerTrans.rotation.eulerAngles.y.ToString();
		// The position is written as "x,y,z" with the invariant culture, so the decimal separator
		// is always a dot whatever the device's locale.
		dataSet.iniStartPos = playerTrans.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + playerTrans.position.y.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + playerTrans.position.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
		
		sObj = Instantiate(Resources.Load ("Character/luna_tenting1")as GameObject,playerTrans.position, Quaternion.Euler(0,134.0f,0)) as GameObject;
		sObj.name = "luna_tenting";
		
		dataSet.PlayBGM ("StopBGM",1.0f);
		
		Invoke("SleepTalk",1.5f);
		Invoke ("FadeOutForTent",3.0f);
		dataSet.PlaySound ("cloth_1");
		
		Destroy (playerObj);
		
		// Resting advances time by 50, raises max HP and MP by 3 and fully heals; for example,
		// worldTime 240 becomes 290, which ResetScene later wraps or clamps.
		dataSet.worldTime += 50;
		dataSet.maxHp += 3;
		dataSet.maxMp += 3;
		dataSet.hp = dataSet.maxHp;
		dataSet.mp = dataSet.maxMp;
	}
	
	void SleepTalk(){
		dataSet.PlaySound("sleep");
		ui.MiniTalkWindow(sObj,"2167");
	}

	void ShowTip(){
		StopMoving();
		ui.CreateWindow("tipPanel");
	}
	
	void FadeOutForTent(){
		eventOperator.ScreenColorEffect("0,0,0,1","2");
		dataSet.infoMessageHPMP = true;
		Invoke ("ShowDiaryPanel",2.0f);
	}
	
	/// <summary>
	/// ui.nowPanel is read straight after CreateWindow, so this relies on CreateWindow having made
	/// the diary panel the current panel.
	/// </summary>
	void ShowDiaryPanel(){
		ui.CreateWindow("diaryPanel");
		ui.nowPanel.GetComponent<DiaryPanel>().opening = false;
		ui.nowPanel.GetComponent<DiaryPanel>().tenting = true;
	}
	
	void EndSave(){
		Invoke ("ResetScene",1.0f);
	}
	
	/// <summary>
	/// Once worldTime reaches 270, night mode wraps it to 0 and ends the night; otherwise it is
	/// held at 270. For example, 290 becomes 0 with nightMode set, or 270 without it. The current
	/// scene is then reloaded.
	/// </summary>
	void ResetScene(){
		if(dataSet.worldTime >= 270){
			if(dataSet.nightMode){
				dataSet.worldTime = 0;
				dataSet.nightMode = false;
			}else{
				dataSet.worldTime = 270;
			}
		}
		
		ui.panelList.Clear();
		Application.LoadLevel(Application.loadedLevelName.ToString());
	}
	
	void ShowStat(){
		StopMoving();
		ui.CreateWindow("statPanel");
	}
	
	void ShowPotPanel(){
		StopMoving();
		ui.CreateWindow("potPanel");
	}
	
	void ShowEnemyPanel(){
		StopMoving();
		ui.CreateWindow("enemyListPanel");
	}
	
	void ShowPatPanel(){
		StopMoving();
		ui.CreateWindow("patListPanel");
	}
	
	void ShowSettingPanel(){
		StopMoving();
		ui.CreateWindow("optionPanel");
	}
	
	/// <summary>
	/// Stops the agent where it stands and blocks movement; SetMovingCheckBool clears the attack
	/// flag 1.5 s later.
	/// </summary>
	public void AttackMotion(){
		ui.MiniTalkWindow(playerObj,"163");
		agent.SetDestination(playerTrans.position);
		moving = false;
		movingChecking = true;
		Invoke ("SetMovingCheckBool", 1.5f);
		attackMotion = true;
		
		player.Animate("attack_1",0.1f);
		
	}
	
	/// <summary>
	/// Disables every center-menu button and draws its icon at half alpha; Tuto1 then turns the
	/// home button back on by itself.
	/// </summary>
	void NoPlayUI(){
		dataSet.noPlayUI = true;
		transform.Find("Center/button_item").GetComponent<Button>().interactable = false;
		transform.Find("Center/button_item/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
		transform.Find("Center/button_magic").GetComponent<Button>().interactable = false;
		transform.Find("Center/button_magic/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
		transform.Find("Center/button_magicBook").GetComponent<Button>().interactable = false;
		transform.Find("Center/button_magicBook/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
		transform.Find("Center/button_home").GetComponent<Button>().interactable = false;
		transform.Find("Center/button_home/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
		transform.Find("Center/button_enemy").GetComponent<Button>().interactable = false;
		transform.Find("Center/button_enemy/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
		transform.Find("Center/button_stat").GetComponent<Button>().interactable = false;
		transform.Find("Center/button_stat/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
		transform.Find("Center/button_pat").GetComponent<Button>().interactable = false;
		transform.Find("Center/button_pat/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
		transform.Find("Center/button_option").GetComponent<Button>().interactable = false;
		transform.Find("Center/button_option/Image").GetComponent<Image>().color = new Color(1,1,1,0.5f);
	}
	
	void ReleasePlayUI(){
		dataSet.noPlayUI = false;
		transform.Find("Center/button_item").GetComponent<Button>().interactable = true;
		transform.Find("Center/button_item/Image").GetComponent<Image>().color = new Color(1,1,1,1);
		transform.Find("Center/button_magic").GetComponent<Button>().interactable = true;
		transform.Find("Center/button_magic/Image").GetComponent<Image>().color = new Color(1,1,1,1);
		transform.Find("Center/button_magicBook").GetComponent<Button>().interactable = true;
		transform.Find("Center/button_magicBook/Image").GetComponent<Image>().color = new Color(1,1,1,1);
		//現在ホーム移動禁止の場合はボタンを押せなくする
		if(!dataSet.blockToHome){
			transform.Find("Center/button_home").GetComponent<Button>().interactable = true;
			transform.Find("Center/button_home/Image").GetComponent<Image>().color = new Color(1,1,1,1);
			transform.Find("Center/button_pat").GetComponent<Button>().interactable = true;
			transform.Find("Center/button_pat/Image").GetComponent<Image>().color = new Color(1,1,1,1);
		}
		transform.Find("Center/button_enemy").GetComponent<Button>().interactable = true;
		transform.Find("Center/button_enemy/Image").GetComponent<Image>().color = new Color(1,1,1,1);
		transform.Find("Center/button_stat").GetComponent<Button>().interactable = true;
		transform.Find("Center/button_stat/Image").GetComponent<Image>().color = new Color(1,1,1,1);
		transform.Find("Center/button_pat").GetComponent<Button>().interactable = true;
		transform.Find("Center/button_pat/Image").GetComponent<Image>().color = new Color(1,1,1,1);
		transform.Find("Center/button_option").GetComponent<Button>().interactable = true;
		transform.Find("Center/button_option/Image").GetComponent<Image>().color = new Color(1,1,1,1);
	}
	
	public void StartEvent(){
		// bAnim doubles as a check that SetPosition has already run.
		if(bAnim){
			HideBottomBar();
		}
	}
	
	public void EndEvent(){
		if(bAnim){
			ShowBottomBar();
		}
	}
	
	public void MoveToPointByJoystick(float angle,Vector2 mPosition) {
		// Rotation follows the stick angle, and the target is one unit ahead along the new facing.
		if(!homing && ! tutoring){
		if(!attackMotion){
			playerTrans.rotation = Quaternion.Euler (0,angle,0);
			}
		movingDestination = playerTrans.position + (playerTrans.TransformDirection(Vector3.forward));
		mPosition += new Vector2(mainCamera.WorldToScreenPoint(playerTrans.position).x,mainCamera.WorldToScreenPoint(playerTrans.position).y);
		// Joystick input counts only when nothing else is active: no move starting, no attack, no
		// settings screen, no event, no open or animating panel, and no closing.
		if(! movingChecking && ! attackMotion && ! dataSet.setting && joystickMode && ! eventOperator.eventOperating && ui.panelList.Count == 0 && ui.nowAnimatingPanel.Count == 0 && ! ui.closing){
				int layerMask = l1 | l2 | l3 | l4;
				
					Color rayColor = Color.red;
					// A ray is cast straight down from one unit above the target, up to 3 units;
					// with no ground hit, for example past an edge, the player does not move.
					if (Physics.Raycast((movingDestination + new Vector3(0,1,0)), -Vector3.up, out hit,3,layerMask)) {
						bool goMove = true;
						int nowLayer = hit.collider.gameObject.layer;
						
						if(hit.collider.gameObject.CompareTag("Sea") && dataSet.ridingMode){
							//海に入るためにはサンゴを持つことが必要
							if(!dataSet.swimOK){
								ui.ShowInfoText(62,true);
								goMove = false;
							}else{
								dataSet.PlayFootSound(false);
							}
						}
						
						if(goMove){
							// On layer 14, if the player already touches this event object, the
							// stick fires the object's event instead of moving.
							if(nowLayer == 14){
							//インタラクティブオブジェクト上であれば、移動せず、オブジェクトのイベントを発生させる
								if(dataSet.eventTouching && dataSet.eventTouchingObj == hit.collider.gameObject){
									hit.collider.gameObject.SendMessage("StartEvent");
								}else{
									MoveByJoystick(angle);
								}
							}else{
								dataSet.eventTouching = false;
								
							MoveByJoystick(angle);
							}
						}
					}
		}
		}
	}

	/// <summary>
	/// The run animation is started only if it is not already playing, while swim is re-triggered
	/// every call.
	/// </summary>
	void MoveByJoystick(float angle){
		
		if(!dataSet.swimmingMode){
			if (dataSet.nowAnimationName != "run_1") {
				player.Animate("run_1",0f);
			}
		}else{
			player.Animate("swim",0.2f);
		}
		
		//飼いならした動物の挙動
		GetTracingPat();
		
		// A following pet more than 2 units away is sent to the same target and stops 2 units
		// short; a ridden animal is skipped because it moves with the player.
		if(!dataSet.ridingMode){
			if(tracingPat && tracingPat.GetComponent<NavMeshAgent>()){
				if(Vector3.Distance(playerTrans.position,tracingPat.transform.position) > 2){
					patAgent.stoppingDistance = 2;
					tracingPat.GetComponent<NavMeshAgent>().destination = movingDestination;
					Invoke ("CheckPatRunAnimation",0.1f);
				}
			}
		}
		
		agent.SetDestination(movingDestination);
		// Blocks new input until SetMovingBool runs 0.1 s later and turns on arrival tracking in
		// Update.
		movingChecking = true;
		Invoke ("SetMovingBool", 0.1f);
		
	}
	
	/// <summary>
	/// Hold version of FieldTouchMoving: the checks are the same, but floor hits move in 1.3-unit
	/// steps toward the point, called every frame while the press lasts.
	/// </summary>
	void FieldTouchMoving2(){
		if(! joystickMode && ! movingChecking && ! attackMotion && ! dataSet.setting && ! tutoring && ! homing && ! eventOperator.eventOperating && ui.panelList.Count == 0 && ui.nowAnimatingPanel.Count == 0 && ! ui.closing){
		ray  = mainCamera.ScreenPointToRay(Input.mousePosition);
			int layerMask = l1| l2 | l4;
			if (Physics.Raycast(ray.origin, ray.direction, out hit, 100f,layerMask)) {
			
				bool goMove = true;
				int nowLayer = hit.collider.gameObject.layer;
				// Objects tagged TouchEvent get their mini talk, and movement is still processed
				// afterwards.
				if(hit.collider.gameObject.CompareTag("TouchEvent")){
					//書物類
					hit.collider.gameObject.SendMessage("DoMiniTalkEvent");
				}
				
				if(hit.collider.gameObject.CompareTag("Sea") && dataSet.ridingMode){
					//海に入るためにはサンゴを持つことが必要
					if(!dataSet.swimOK){
						ui.ShowInfoText(62,true);
						goMove = false;
					}else{
						dataSet.PlayFootSound(false);
					}
				}
				
				//eventの途中であり、しかもそれが直線移動から外れていなければ
				if(eventOperator.resetEventObj && playerObj){
					GameObject ro = eventOperator.resetEventObj;
					float scaleVec = 0;
					if(ro.GetComponent<SphereCollider>()){
						scaleVec = ro.GetComponent<SphereCollider>().radius;
					}else if(ro.GetComponent<BoxCollider>()){
						scaleVec = ro.GetComponent<BoxCollider>().size.x * 0.5f;
					}
					
					if(Vector3.Distance(new Vector3(hit.point.x,ro.transform.position.y,hit.point.z),ro.transform.position) < (scaleVec * ro.transform.localScale.x) + 0.1f){
						ro.SendMessage("StartEvent");
						goMove = false;
					}
					eventOperator.resetEventObj = null;
					
				}

				if(goMove){
					if(nowLayer == 14){
						//インタラクティブオブジェクト上であれば、移動せず、オブジェクトのイベントを発生させる
						if(dataSet.eventTouching && dataSet.eventTouchingObj == hit.collider.gameObject){
							hit.collider.gameObject.SendMessage("StartEvent");
						}else if(hit.collider.gameObject.GetComponent<BoxCollider>()){
							FieldTouchConstantMove(hit.point);
						}else{
							MoveToPoint (hit.collider.gameObject.transform.position);
						}
					}else{
						dataSet.eventTouching = false;
						//紋章
						if(nowLayer == 8){
							FieldTouchConstantMove(hit.point);
						//タップ床判定
						}else if(nowLayer == 12){
							FieldTouchConstantMove(hit.point);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// For example, a hit 10 units away gives a target 1.3 units in that direction; while the press
	/// is held, later calls keep pushing the target forward. A touch marker is spawned at the hit
	/// point.
	/// </summary>
	void FieldTouchConstantMove(Vector3 point){
		if(! joystickMode){
			HideBottomBar();
			Vector3 moveDir = (point - playerTrans.position).normalized;
			Instantiate(fieldTouchSignSample,point,Quaternion.identity);
			movingDestination = playerObj.transform.position + (moveDir * 1.3f);
			
			if(!dataSet.swimmingMode){
				if (dataSet.nowAnimationName != "run_1") {
					player.Animate("run_1",0f);
				}
			}else{
				player.Animate("swim",0.2f);
			}
			
			//騎乗動物の挙動
			if(!dataSet.ridingMode && player.patObj){
				GetTracingPat();
				
				// The pet follows only when it is more than 3 units behind, using the walking
				// speed from DataSet and stopping 3 units short.
				if(tracingPat  && ! eventOperator.eventOperating && patAgent){
					if(Vector3.Distance(playerTrans.position,tracingPat.transform.position) > 3){
						patAgent.stoppingDistance = 3;
						patAgent.speed = dataSet.SetWalkSpeed();
						patAgent.destination = movingDestination;
						Invoke ("CheckPatRunAnimation",0.1f);
					}
				}
			}
			
			agent.SetDestination(movingDestination);
			movingChecking = true;
			Invoke ("SetMovingBool", 0.1f);
		}
	}
	
	/// <summary>
	/// Tap movement on release: the player goes to the exact hit point, or to the object's own
	/// position for layer-14 colliders that are not boxes.
	/// </summary>
	void FieldTouchMoving(){
		if(! joystickMode && ! movingChecking && ! attackMotion && ! dataSet.setting && ! tutoring && ! homing && ! eventOperator.eventOperating && ui.panelList.Count == 0 && ui.nowAnimatingPanel.Count == 0 && ! ui.closing){
		ray  = mainCamera.ScreenPointToRay(Input.mousePosition);
			int layerMask = l1| l2 | l4;
			if (Physics.Raycast(ray.origin, ray.direction, out hit, 100f,layerMask) ) {
			
				bool goMove = true;
				int nowLayer = hit.collider.gameObject.layer;
				if(hit.collider.gameObject.CompareTag("TouchEvent")){
					//書物類
					hit.collider.gameObject.SendMessage("DoMiniTalkEvent");
				}
				
				if(hit.collider.gameObject.CompareTag("Sea") && dataSet.ridingMode){
					//海に入るためにはサンゴを持つことが必要
					if(!dataSet.swimOK){
						ui.ShowInfoText(62,true);
						goMove = false;
					}else{
						dataSet.PlayFootSound(false);
					}
				}
				
				//eventの途中であり、しかもそれが直線移動から外れていなければ
				if(eventOperator.resetEventObj && playerObj){
					GameObject ro = eventOperator.resetEventObj;
					float scaleVec = 0;
					if(ro.GetComponent<SphereCollider>()){
						scaleVec = ro.GetComponent<SphereCollider>().radius;
					}else if(ro.GetComponent<BoxCollider>()){
						scaleVec = ro.GetComponent<BoxCollider>().size.x * 0.5f;
					}
					
					if(Vector3.Distance(new Vector3(hit.point.x,ro.transform.position.y,hit.point.z),ro.transform.position) < (scaleVec * ro.transform.localScale.x) + 0.1f){
						ro.SendMessage("StartEvent");
						goMove = false;
					}
					eventOperator.resetEventObj = null;
					
				}

				if(goMove){
					if(nowLayer == 14){
						//インタラクティブオブジェクト上であれば、移動せず、オブジェクトのイベントを発生させる
						if(dataSet.eventTouching && dataSet.eventTouchingObj == hit.collider.gameObject){
							hit.collider.gameObject.SendMessage("StartEvent");
						}else if(hit.collider.gameObject.GetComponent<BoxCollider>()){
							MoveToPoint (hit.point);
						}else{
							MoveToPoint (hit.collider.gameObject.transform.position);
						}
					}else{
						dataSet.eventTouching = false;
						//紋章
						if(nowLayer == 8){
							MoveToPoint (hit.point);
							//タップ床判定
						}else if(nowLayer == 12){
							MoveToPoint (hit.point);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Does anything only if the hold check is still pending, so a timer left over after a release,
	/// StopMoving or ShowBottomBar changes nothing.
	/// </summary>
	void FieldTouchMoveOk(){
		
		if(fieldMovingOkChecking){
		fieldMovingOk = true;
		fieldMovingOkChecking = false;
		}
	}
	
	/// <summary>
	/// A release is handled as a tap. While the press is held, the first frame starts a 0.1 s
	/// timer, and every frame after FieldTouchMoveOk fires calls FieldTouchMoving2.
	/// </summary>
	void LateUpdate() {
		
		//ブラウザエディタで１秒以上長押ししながら動かしていると、C#側の処理が止まらなくなり、フリーズしてしまう。それを回避するための処理
		if(Input.GetMouseButtonUp(0) && playStart){
			fieldMovingOk = false;
			fieldMovingOkChecking = false;
			FieldTouchMoving();
		}else if (Input.GetMouseButton(0) && playStart){
			if(fieldMovingOk){
				FieldTouchMoving2();
			}else{
				if(!fieldMovingOkChecking){
					fieldMovingOkChecking = true;
					Invoke ("FieldTouchMoveOk",0.1f);
				}
			}
		} 
		
	}
	
	void Update() {
		
		//パットが停止していることを確認する
		if(patMoving){
			if(patAgent){
				if(patAgent.velocity.magnitude < 0.1f){
			    	PatAnimation("idle");
					patMoving = false;
				}
			}else{
				patMoving = false;
			}
		}
		
		//セーブ用プレイ時間
			if(dataSet){
		   dataSet.playTime += Time.deltaTime;
		}
		
        if (moving) {
	        if (agent && agent.enabled) {
				// Arrival counts only when remainingDistance is exactly 0. The bottom bar returns
				// only when no event or panel is active and the joystick is off.
				if (agent.remainingDistance == 0) {
					if (!eventOperator.eventOperating && ui.panelList.Count == 0 && !joystickMode) {
						ShowBottomBar();
					}
					StopMoving();
				}
			}
		}
	}
	
	/// <summary>
	/// Clearing both flags means a press held while a panel closes has to wait 0.1 s again before
	/// continuous movement resumes.
	/// </summary>
	public void ClosePanelCheck(){
		//スピードを出している場合は、強制的に順次移動判定化 
		fieldMovingOk = false;
		fieldMovingOkChecking = false;
	}

	/// <summary>
	/// Has three states: the first open creates a top-down camera 100 units above the player; later
	/// opens reuse it and move it over the player; the last branch closes it. recenter and mapOn
	/// are set before CloseCenter, because CloseCenter clears centerOpened and skips SetOPF only
	/// while mapOn is true.
	/// </summary>
	void ShowMap() {
		StopMoving();
		if (mapCameraObj == null && !eventOperator.eventOperating) {
			mapOn = true;
			mapCloseButton.GetComponent<Button>().interactable = true;
			if (centerOpened) {
				recenter = true;
			}
			CloseCenter();
			HideBottomBar();
			eventOperator.eventOperating = true;
			
			mapCameraObj = Instantiate(Resources.Load("UI/mapCamera"), playerTrans.position + new Vector3(0, 100,0), Quaternion.Euler(90,0,0)) as GameObject;
			dirObj = mapCameraObj.transform.Find("dirObj").gameObject;
			mapCameraObj.transform.Find("signObjCamera").GetComponent<Camera>().enabled = true;
			// dirObj is taken out from under the camera and turned to the player's yaw, so it
			// marks the player's heading on the map.
			dirObj.transform.SetParent(null);
			dirObj.transform.rotation = Quaternion.Euler(90,playerTrans.rotation.eulerAngles.y,0);
			
			joystick.GetComponent<JoystickButton>().Hide();
			
		} else if (!mapOn) {
			if (centerOpened) {
				recenter = true;
			}
			eventOperator.eventOperating = true;
			mapOn = true;
			mapCloseButton.GetComponent<Button>().interactable = true;
			CloseCenter();
			mapCameraObj.GetComponent<Camera>().enabled = true;
			mapCameraObj.transform.position = playerTrans.position + new Vector3(0, 100,0);
			dirObj.transform.position = playerTrans.position + new Vector3(0,99,0);
			mapCameraObj.transform.Find("signObjCamera").GetComponent<Camera>().enabled = true;
			dirObj.transform.rotation = Quaternion.Euler(90,playerTrans.rotation.eulerAngles.y,0);
			dirObj.transform.Find("obj").GetComponent<MeshRenderer>().enabled = true;
			
			HideBottomBar();
			joystick.GetComponent<JoystickButton>().Hide();
			
		} else {
			// Reopening the center here sets eventOperating true, but the next lines set it back
			// to false.
			if (recenter) {
				ShowCenter();
				recenter = false;
			}
			mapOn = false;
			mapCloseButton.GetComponent<Button>().interactable = false;
			eventOperator.eventOperating = false;
			mapCameraObj.transform.Find("signObjCamera").GetComponent<Camera>().enabled = false;
			mapCameraObj.GetComponent<Camera>().enabled = false;
			dirObj.transform.Find("obj").GetComponent<MeshRenderer>().enabled = false;
			ShowBottomBar();
			joystick.GetComponent<JoystickButton>().Show();
		}
	}
	
	/// <summary>
	/// Sends the pet to its own position. If the joystick is held and either no event is running or
	/// no panels are open, the idle animation and the input lock are skipped so the stick can keep
	/// driving; otherwise idle plays and input is locked for 0.22 s. The agent's destination is
	/// always reset.
	/// </summary>
	public void StopMoving() {
		if (playerObj) {
			//パットの動きを止める
			if(player.patObj){
				if(!dataSet.ridingMode && player.patObj.GetComponent<NavMeshAgent>()){
					player.patObj.GetComponent<NavMeshAgent>().destination = player.patObj.transform.position;
				}
			}
			
			bool gogo = false;
			if(!eventOperator.eventOperating || ui.panelList.Count == 0){
				if(joystickPressing){
					gogo = true;
				}
			}
			
			if(!gogo){
			if(!attackMotion){
				if(!dataSet.swimmingMode){
					player.Animate("idle_standing",0.2f);
					
					//パットの待機モーション
					if(player.patObj && !dataSet.ridingMode){
						if(player.patObj.GetComponent<Animator>()){
							player.patObj.GetComponent<Animator>().CrossFade("idle",0.1f);
						}else{
							player.patObj.GetComponent<Animation>().CrossFade("idle",0.1f);
						}
					}
					
				}else{
					// While swimming, swim is replayed only when swimOK is false.
					if(!dataSet.swimOK){
						player.Animate("swim",0.2f);
					}
				}
			}
			moving = false;
			movingChecking = true;
			Invoke ("SetMovingCheckBool", 0.22f);
			}
			agent.SetDestination(playerTrans.position);
			
			fieldMovingOk = false;
			fieldMovingOkChecking = false;
		}
	}

	void SetMovingCheckBool() {
			attackMotion = false;
			movingChecking = false;
	}

	/// <summary>
	/// Tap movement goes straight to the point; apart from that, it follows the same steps as
	/// FieldTouchConstantMove.
	/// </summary>
	void MoveToPoint(Vector3 point) {
		if(! joystickMode){
			HideBottomBar();
			
			Instantiate(fieldTouchSignSample,point,Quaternion.identity);
			movingDestination = point;
			
			if(!dataSet.swimmingMode){
				if (dataSet.nowAnimationName != "run_1") {
					player.Animate("run_1",0f);
				}
			}else{
				player.Animate("swim",0.2f);
			}
			
			//騎乗動物の挙動
			if(!dataSet.ridingMode && player.patObj){
				GetTracingPat();
				
				if(tracingPat  && ! eventOperator.eventOperating && patAgent){
					if(Vector3.Distance(playerTrans.position,tracingPat.transform.position) > 3){
						patAgent.stoppingDistance = 3;
						patAgent.speed = dataSet.SetWalkSpeed();
						patAgent.destination = movingDestination;
						Invoke ("CheckPatRunAnimation",0.1f);
					}
				}
			}
			
			agent.SetDestination(movingDestination);
			movingChecking = true;
			Invoke ("SetMovingBool", 0.1f);
		}
	}
	
	/// <summary>
	/// Uses the legacy Animation component when there is one, and the Animator otherwise.
	/// </summary>
	void PatAnimation(string s){
		GetTracingPat();
		if(tracingPat){
			if(tracingPat.GetComponent<Animation>()){
				tracingPat.GetComponent<Animation>().Play (s);
			}else{
				tracingPat.GetComponent<Animator>().Play (s);
			}
		}
	}
	
	void PatMovingCheck(){
		patMoving = true;
	}

	/// <summary>
	/// The lookup runs only while nothing is cached. Unity's == treats a destroyed object as null,
	/// so a destroyed pet is looked up again.
	/// </summary>
	void GetTracingPat(){
		if(tracingPat == null){
		if(player.patObj){
			tracingPat = player.patObj;
			
		}
		if(tracingPat){patAgent = tracingPat.GetComponent<NavMeshAgent>();}
		}
	}
	
	/// <summary>
	/// PatMovingCheck runs 0.2 s later so Update starts the idle check only after the pet has had
	/// time to speed up; run plays only if the pet is already moving.
	/// </summary>
	void CheckPatRunAnimation(){
		Invoke ("PatMovingCheck",0.2f);
		GetTracingPat();
		
		if(tracingPat){
			if(tracingPat.GetComponent<NavMeshAgent>().velocity.magnitude > 0){
			if(tracingPat.GetComponent<Animation>()){
				tracingPat.GetComponent<Animation>().Play ("run");
			}else{
				tracingPat.GetComponent<Animator>().Play ("run");
			}
			}
		}
	}
	
	/// <summary>
	/// If an event started during the 0.1 s gap, the move is not tracked, so Update never calls
	/// StopMoving for it.
	/// </summary>
	void SetMovingBool() {
		if (!eventOperator.eventOperating) {
			movingChecking = false;
			moving = true;
		} else {
			moving = false;
			movingChecking = false;
		}
	}
	
	void ShowItemBox() {
		ui.CreateWindow("itemBoxPanel");
	}
	
	void ShowMagicList() {
		ui.CreateWindow("panel_battleMagicWindow");
	}
	
	public void SetHpBar() {
		playerBattleInfoBar.transform.Find("hpText").GetComponent<Text>().text = dataSet.hp + " / " + dataSet.maxHp;
		// Both values are floored before dividing; hp 7.6 with maxHp 20 gives 7 / 20 = 0.35.
		playerBattleInfoBar.transform.Find("playerHpBar").GetComponent<Slider>().value = Mathf.Floor(dataSet.hp) / Mathf.Floor(dataSet.maxHp);
		playerBattleInfoBar.transform.Find("mpText").GetComponent<Text>().text = dataSet.mp + " / " + dataSet.maxMp;
		playerBattleInfoBar.transform.Find("playerMpBar").GetComponent<Slider>().value = Mathf.Floor(dataSet.mp) / Mathf.Floor(dataSet.maxMp);
	}
	
	/// <summary>
	/// Ends a running tutorial. Timed chain: HideCharacter at 3.5 s, HomeWarp 1 s later, then
	/// ChangeScene 2 s after that. The player faces 150° unless dataSet.lose is set, and WarpTalk
	/// at 3 s depends on that facing.
	/// </summary>
	public void ToHome() {
		if(!homing){
			homing = true;
			if(tutoring){
				Destroy(GameObject.Find("signObj").gameObject);
				tutoring = false;
				ReleasePlayUI();
			}
			
			if(openedCenter){
				CloseCenter();
				HideBottomBar();
			}
			StopMoving();
			eventOperator.eventOperating = true;
			player.Animate("homeMagic",0.2f);
			dataSet.PlaySound("magic_1");
			Invoke ("HideCharacter",3.5f);
			//船に乗った状態では部屋を向かない
			if(!dataSet.lose){
				playerTrans.rotation = Quaternion.Euler(0,150.0f,0);
			}
			dataSet.homing = true;
			GameObject effect = Instantiate(Resources.Load("Effect/homeMagic") as GameObject,playerTrans.position + new Vector3(0.3f, 0,-0.3f),Quaternion.identity) as GameObject;
			
			if(dataSet.playerObjName != "luna_2"){
				Invoke ("WarpTalk",3);
			}
			
			dataSet.specificFootSoundMode = false;
		}
	}
	
	/// <summary>
	/// info must be "sceneName,startPosition". Unlike ToHome, this sets noAfterWarpTalk, schedules
	/// no WarpTalk and leaves dataSet.homing unchanged.
	/// </summary>
	public void Warp(string info){
		if(!homing){
			customWarp = info;
			dataSet.noAfterWarpTalk = true;
			StopMoving();
			homing = true;
			
			eventOperator.eventOperating = true;
			player.Animate("homeMagic",0.2f);
			dataSet.PlaySound("magic_1");
			Invoke ("HideCharacter",3.5f);
			//船に乗った状態では部屋を向かない
			if(!dataSet.lose){
				playerTrans.rotation = Quaternion.Euler(0,150.0f,0);
			}
			GameObject effect = Instantiate(Resources.Load("Effect/homeMagic") as GameObject,playerTrans.position + new Vector3(0.3f, 0,-0.3f),Quaternion.identity) as GameObject;
			dataSet.specificFootSoundMode = false;
		}
	}
	
	/// <summary>
	/// Same sequence as Warp with customWarp emptied, so ChangeScene loads the home location.
	/// </summary>
	void WarpToHome(){
		if(!homing){
			customWarp = string.Empty;
			dataSet.noAfterWarpTalk = true;
			StopMoving();
			homing = true;
			
			eventOperator.eventOperating = true;
			player.Animate("homeMagic",0.2f);
			dataSet.PlaySound("magic_1");
			Invoke ("HideCharacter",3.5f);
			//船に乗った状態では部屋を向かない
			if(!dataSet.lose){
				playerTrans.rotation = Quaternion.Euler(0,150.0f,0);
			}
			GameObject effect = Instantiate(Resources.Load("Effect/homeMagic") as GameObject,playerTrans.position + new Vector3(0.3f, 0,-0.3f),Quaternion.identity) as GameObject;
			dataSet.specificFootSoundMode = false;
		}
	}
	
	void WarpTalk(){
		// The talk appears only if the player still faces 150° after rounding, which is not the
		// case when the turn was skipped.
		if(Mathf.Round(playerTrans.rotation.eulerAngles.y) == 150){
		ui.MiniTalkWindow(playerObj,"288");
		GameObject.Find ("miniTalkBox/Image").GetComponent<itemMiniPopSprite>().enabled = false;
		}
	}
	
	void HideCharacter(){
		Destroy (playerObj);
		// An empty home location falls back to the default scene name.
		if(dataSet.nowHomeLocation.Length < 1){
			dataSet.nowHomeLocation = "LunaHouse_cave";
		}
		Invoke ("HomeWarp",1);
	}
	
	void HomeWarp(){
		eventOperator.ScreenColorEffect("0,0,0,1","2");
		Invoke ("ChangeScene",2.0f);
	}
	
	void ChangeScene() {
		ui.panelList.Clear();
		// For example, customWarp "Forest,gate1" loads scene Forest with iniStartPos "gate1"; with
		// no custom warp the start position is the scene's "startPoint".
		if(customWarp.Length == 0){
			dataSet.iniStartPos = "startPoint";
			dataSet.afterHomeMagic = true;
			Application.LoadLevel(dataSet.nowHomeLocation);
		}else{
			string[] cw = customWarp.Split (new char[]{','});
			dataSet.iniStartPos = cw[1];
			dataSet.afterHomeMagic = true;
			customWarp = string.Empty;
			Application.LoadLevel(cw[0]);
		}
	}
	
	private void HideMenu(){
	}
	
	/// <summary>
	/// First tutorial step: tip and map buttons are disabled and the center button is marked, and
	/// it stays disabled until OpenCenterButton runs 0.8 s later.
	/// </summary>
	void ShowCenterUiTuto(){
		tutoring = true;
		transform.Find("BottomRight/Panel/button_tip").GetComponent<Button>().interactable = false;
		transform.Find("BottomCenter/panel/button_map").GetComponent<Button>().interactable = false;
		transform.Find("BottomCenter/panel/button_worldMap").GetComponent<Button>().interactable = false;
		Invoke ("SetBlackMiniCenterButton",0.3f);
		ui.SetUISign(centerButton);
		centerButton.GetComponent<Button>().interactable = false;
	}
	
	void SetBlackMiniCenterButton(){
	 ui.MiniBlackBox(centerButton,ui.GetInfoText(414),GameObject.Find("signObj").transform);
		Invoke ("OpenCenterButton",0.5f);
	}
	
	void OpenCenterButton(){
		centerButton.GetComponent<Button>().interactable = true;
	}
	
	/// <summary>
	/// Called from ShowCenter while tutoring: removes the previous sign and locks the whole menu,
	/// then re-enables and marks only the home button, which leads into ToHome.
	/// </summary>
	void Tuto1(){
		Destroy(GameObject.Find("signObj").gameObject);
		NoPlayUI();
		transform.Find("Center/button_home").GetComponent<Button>().interactable = true;
		transform.Find("Center/button_home/Image").GetComponent<Image>().color = new Color(1,1,1,1);
		ui.SetUISign(transform.Find("Center/button_home").gameObject);
		Invoke ("MakeSignToHomeButton",0.2f);
	}
	
	void MakeSignToHomeButton(){
		ui.MiniBlackBox(transform.Find("Center/button_home").gameObject,ui.GetInfoText(415),GameObject.Find("signObj").transform);
	}
}

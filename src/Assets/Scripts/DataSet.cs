/*
 * Holds the player's whole game state in one component. It serializes that state into
 * '|'-separated strings, with '$'-joined lists, stored under the PlayerPrefs keys "diary_N", and
 * it also drives background music, sound effects and footstep timing. Awake leaves a single object
 * named SystemManager, reads the sound options, then IniSet loads the clips, audio sources and XML
 * stat tables. Save writes fields in a fixed order that SetLoadedFile reads back by index, so the
 * two must change together. SetSystemManager runs per scene: it places or spawns the player,
 * settles day or night, and starts music through delayed Invoke calls.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Several methods here are run through Invoke with their name as a string (IniSwitchCheck,
/// StartBGM, BGMstart, SettingOK, SwimCheck, AddTip, PlayAfterBGM, OffFootSoundBool), so renaming
/// any of them silently stops those calls.
/// </summary>
public class DataSet : MonoBehaviour {

	public string verstionName;
	public bool testVersion;
	public bool OtherAndroidMarcket;
	public bool forTest;
	public AudioSource audioSource;
	AudioSource specialAudioSource;
	public AudioSource tickAudioSource;
	public bool titleMode;
	public int storyLine;
	public List<string> myItemList = new List<string>();
	public List<string> fastItemList = new List<string>();
	public List<string> makingList = new List<string>();
	public string language;
	/// <summary>
	/// Story flags indexed by number, saved as one '$'-joined list of True/False. After a load its
	/// length is whatever was saved.
	/// </summary>
	public bool[] switchList;
	public float maxHp;
	public float hp;
	public float maxMp;
	public float mp;
	public float sp;
	public float str;
	public float def;
	public float agt;
	public float bless;
	public float animalDef;
	public float animalSpeed;
	/// <summary>
	/// Base power per magic slot before the slot multiplier. SetXMLFiles seeds it from the first
	/// three magicPower values when it is empty.
	/// </summary>
	public float[] oriMagicPower;
	public List<float> magicPower = new List<float>();
	public List<int> magicProp = new List<int>();
	public List<int> needMPforMagic = new List<int>();
	public List<int> magicTargetRange = new List<int>();
	/// <summary>
	/// Per-slot comma-separated triple of magic IDs, each optionally suffixed '+n'. The first ID
	/// picks the stat row, and the second and third scale power and MP cost (see
	/// SetMagicSlotStats).
	/// </summary>
	public List<string> magicSlot = new List<string>();
	public List<string> magicList = new List<string>();
	public List<string> animalList = new List<string>();
	public bool nowHome;
	public string nowAnimalName;
	public bool ridingMode;
	public float walkSpeed = 3.5f;
	public string nowHomeLocation = string.Empty;
	public List<string> tresureBoxList = new List<string>();
	public List<string> warpList = new List<string>();
	public List<string> tipList = new List<string>();
	public List<string> enemyListForInfo = new List<string>();
	public bool swimOK;
	public bool swimmingMode;
	public bool eventTouching;
	public GameObject eventTouchingObj;
	public float worldTime;
	public bool nightMode;
	public int gold;
	/// <summary>
	/// Entries have the form eventName + floor(x*100) + "+" + the historyTime at which that object
	/// comes back, built by AddRegenList and consumed by CheckRegenList.
	/// </summary>
	public List<string> regenList = new List<string>();
	public int historyTime;
	public float playTime;
	/// <summary>
	/// Player position as 'x,y,z', written with the invariant culture by Save and copied into
	/// iniStartPos on load.
	/// </summary>
	public string savedPosition = string.Empty;
	public string iniStartAngle = string.Empty;
	public int addedAttackTime;
	public string weapon = "original";
	public float weaponStrEffect = 1;
	public float weaponStrBySPEffect = 1;
	public float weaponSpEffect = 1;
	public float weaponMpEffect = 1;
	public string playerObjName = "luna_0";
	public float weaponNightMpEffect;
	public bool noPlayUI;
	public bool noSaveField;
	public bool blockToHome;
	public bool blockSave;
	public List<string> magicBookList = new List<string>();
	public bool ruminaid;
	public bool tenting;
	public float waterAgtEffect;
	/// <summary>
	/// Per-slot multipliers indexed by slot number, so three slots are assumed. Slot 0 gets 1.3x
	/// power at full MP cost, while slot 2 gets 1.0x power at 0.8x cost.
	/// </summary>
	public float[] slotPowerEffect = new float[]{1.3f,1.1f,1.0f};
	public float[] slotMPeffect = new float[]{1.0f,0.9f,0.8f};
	public bool growingSword;
	public float bladeHPMinus;
	public bool bladeMode;
	public bool blackJoeOk;
	
	// NOT SAVE VALUE
	public float agtEffectByAnimal = 1;
	/// <summary>
	/// Spawn hint read by SetSystemManager: either 'x,y,z' coordinates or the name of a GameObject
	/// to spawn at.
	/// </summary>
	public string iniStartPos = string.Empty;
	public List<enemyNameStat> enemyNameStat = new List<enemyNameStat>();
	public List<enemyStat> enemyStats = new List<enemyStat>();
	public List<magicStat> magicStats = new List<magicStat>();
	public List<magicNameStat> magicNameStats = new List<magicNameStat>();
	public List<itemStat> itemInfo = new List<itemStat>();
	public List<itemNameStat> itemNameInfo = new List<itemNameStat>();
	public Animator playerAnimator;
	public bool afterHomeMagic;
	public bool who;
	public GameObject playerObj;
	public GameObject stickObj;
	public string nowMakingTarget;
	public int nowMakingCount;
	public bool afterSleepAtHome;
	public bool homeEvent;
	public bool destroySkipButton;
	AudioClip specialSound;
	AudioClip bgm;
	/// <summary>
	/// Fade-out length in seconds. A nonzero value means Update is fading the BGM, with
	/// bgmFadeTimeProgress counting down from it.
	/// </summary>
	float bgmFadeTime;
	float bgmFadeTimeProgress;
	AudioClip footSound;
	AudioClip footSound2;
	AudioClip footSound3;
	AudioClip tickSound;
	public bool specificFootSoundMode;
	public AudioClip specificFootSound;
	float specificFootSoundTiming;
	bool footSoundOn;
	/// <summary>
	/// Delay before the next footstep check. It starts at 0 and is reset by OffFootSoundBool to
	/// suit the current animation.
	/// </summary>
	float footTime;
	public bool lose;
	public string nowAnimationName;
	public bool noAfterWarpTalk;
	GameObject tipButton;
	/// <summary>
	/// Pending tip text of the form 'type,id&amp;type,id…', held until AddTip runs.
	/// </summary>
	public string instString;
	string instBGMString;
	string tipString = string.Empty;
	bool constantFootSound;
	public string nowBGMname;
	bool addTipInvoking;
	public bool eventBGM;
	public HomeEvent homeEventComponent;
	public bool setting;
	public bool homing;
	public int screenHeight;
	public bool soundEffectOption;
	public bool bgmOption;
	public bool infoMessageHPMP;
	public string instDiaryTitle;
	public bool fastMoonCharge;
	/// <summary>
	/// Values run consecutively from 300: witch_tuto_1 = 300, school_bus_tuto = 301, and so on up
	/// to witch_tuto_camp_3 = 306.
	/// </summary>
	public enum Switch { witch_tuto_1 = 300, school_bus_tuto, witch_tuto_fire, witch_tuto_camp, witch_move, witch_tuto_camp_2, witch_tuto_camp_3 }
	/// <summary>
	/// beginner_ok = 310 and home_sleep = 311.
	/// </summary>
	public enum SwitchList { beginner_ok = 310, home_sleep }

	/// <summary>
	/// Coroutine that posts a load request and splits the response on '}'. Each piece longer than
	/// 20 characters is stored under diary_i, where i is its position, so short pieces leave that
	/// slot as it was. On a request error it stops without touching PlayerPrefs.
	/// </summary>
	IEnumerator DoDown() {
		WWWForm form = new WWWForm(); 
		form.AddField("action", "load");
		form.AddField("saveID","YOUR_SAVE_ID");
		form.AddField("savePASS","YOUR_SAVE_PASSWORD");
		WWW www = new WWW("http://saves.example/saveFiles.php",form);
		yield return www;
		if(!string.IsNullOrEmpty(www.error)) yield break;
		string[] diaries = www.text.Trim().Split('}');
		for(int i=0;i<diaries.Length;i++){
			if(diaries[i].Length > 20){
				PlayerPrefs.SetString("diary_"+i,diaries[i]);
			}
		}
	}

	/// <summary>
	/// Builds the upload in the layout DoDown reads: diary_0, then 29 '}'-separated positions for
	/// slots 1 to 29. Each position is left empty unless that slot's string exceeds 20 characters,
	/// so slot indices stay aligned on download.
	/// </summary>
	IEnumerator UpFiles(){
		WWWForm form = new WWWForm(); 
		form.AddField("action", "save");
		form.AddField("saveID","YOUR_SAVE_ID");
		form.AddField("savePASS","YOUR_SAVE_PASSWORD");
		string upString = PlayerPrefs.GetString("diary_0");
		for(int i=1;i<30;i++){
			upString = upString+"}";
			if(PlayerPrefs.GetString("diary_"+i).Length > 20){
				upString = upString+PlayerPrefs.GetString("diary_"+i);
			}
		}
		form.AddField("datas",upString);
		WWW www = new WWW("http://saves.example/saveFiles.php",form);
		yield return www;
	}

	void Awake(){

		if(PlayerPrefs.HasKey("languageOption")){
			language = PlayerPrefs.GetString("languageOption");
		}
		ResolutionCheck();

		// Any value other than 1 turns the option on, including a missing key, which GetInt reads
		// as 0.
		if(PlayerPrefs.GetInt("noSoundEffect") == 1){
			soundEffectOption = false;
		}else{
			soundEffectOption = true;
		}

		if(PlayerPrefs.GetInt("noBGM") == 1){
			bgmOption = false;
		}else{
			bgmOption = true;
		}

		// Keeps one object by name. In title mode the new instance replaces any existing
		// SystemManager; elsewhere a second instance destroys itself, so the existing one keeps
		// its state. Renaming to "trash" first matters because Destroy is deferred to the end of
		// the frame, and without it GameObject.Find could still return the dying object.
		if(GameObject.Find("SystemManager")){
			if(titleMode){
				GameObject obj = GameObject.Find("SystemManager");
				if(obj != this.gameObject){
					obj.name = "trash";
					Destroy(obj);
				}
				this.gameObject.name = "SystemManager";
			}else if(GameObject.Find("SystemManager") != this.gameObject){
				this.gameObject.name = "trash";
				Destroy(this.gameObject);

			}
		}else{
			this.gameObject.name = "SystemManager";
		}
		playTime = 0f;

		IniSet();
	}

	void Start(){
		if(titleMode){
			this.GetComponent<UIOperator>().SetUI();
		}
	}

	/// <summary>
	/// Asks the current Android activity to run one of two market checks, chosen by
	/// OtherAndroidMarcket. With forTest it does nothing, and it returns 1 in every case.
	/// </summary>
	public int CheckPackage(){
		if (!forTest) {	
			AndroidJavaClass javaClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject> ("currentActivity");
			if (!OtherAndroidMarcket) {
				activity.Call ("GetMarcket");
			} else {
				activity.Call ("GetOtherMarcket");
			}
		}
	return 1;
	}

	/// <summary>
	/// Any result other than "ok" removes the title buttons and images, sets who, fades the BGM out
	/// over 1 second and sends NoPlayer to TitleManager.
	/// </summary>
	public void MarcketResult(string rs){
		if(rs != "ok"){
			Destroy(GameObject.Find("button_start").gameObject);
			Destroy(GameObject.Find("button_load").gameObject);
			Destroy(GameObject.Find("button_continue").gameObject);
			Destroy(GameObject.Find("LeftDown").gameObject);
			Destroy(GameObject.Find("TitleImage").gameObject);
			Destroy(GameObject.Find("circleImage1").gameObject);
			Destroy(GameObject.Find("circleImage2").gameObject);
			Destroy(GameObject.Find("circleImage3").gameObject);
			who = true;
			PlayBGM("StopBGM",1);
			GameObject.Find("TitleManager").SendMessage("NoPlayer");
		}
	}
	
	/// <summary>
	/// Needs at least three magicPower entries when oriMagicPower is empty. The name tables are
	/// chosen by language, so language must be set first. GetItemExplain and GetMagicExplain index
	/// a stat list and its name list with the same number.
	/// </summary>
	void SetXMLFiles(){
		if(oriMagicPower.Length == 0){
			oriMagicPower = new float[3];
			for(int i=0;i<3;i++){
				oriMagicPower[i] = magicPower[i];
			}
		}
		enemyStats = EnemyIO.Read(Application.dataPath + "/Resources/XML/enemyInfoXML.xml");
		enemyNameStat = EnemyNameIO.Read(Application.dataPath + "/Resources/XML/enemyNameXML_"+language+".xml");
		magicStats = MagicIO.Read(Application.dataPath + "/Resources/XML/magicInfoXML.xml");
		magicNameStats = MagicNameIO.Read(Application.dataPath + "/Resources/XML/magicNameXML_"+language+".xml");
		itemInfo = ItemIO.Read(Application.dataPath+"/Resources/XML/itemInfoXML.xml");
		itemNameInfo = ItemNameIO.Read(Application.dataPath+"/Resources/XML/itemNameXML_"+language+".xml");
	}
	
	/// <summary>
	/// Expects child objects named subSound and tickSound, each with an AudioSource.
	/// magicTargetRange gets one zero per slot when empty so SetMagicSlotStats can index it, and
	/// IniSwitchCheck runs 0.3 s later.
	/// </summary>
	void IniSet(){
		footSound = Resources.Load("Sounds/step_1") as AudioClip;
		footSound2 = Resources.Load("Sounds/water_1") as AudioClip;
		footSound3 = Resources.Load("Sounds/punch_1") as AudioClip;
		tickSound = Resources.Load("Sounds/tick_2") as AudioClip;
		audioSource = GetComponent<AudioSource>();
		specialAudioSource = transform.Find("subSound").GetComponent<AudioSource>();
		tickAudioSource = transform.Find("tickSound").GetComponent<AudioSource>();
		PlayerPrefs.SetString("language",language);
		SetXMLFiles();
		if(magicTargetRange.Count == 0){
			magicTargetRange.Add(0);
			magicTargetRange.Add(0);
			magicTargetRange.Add(0);
		}
		Invoke("IniSwitchCheck",0.3f);
	}

	/// <summary>
	/// Bools become "True"/"False", which bool.Parse reads back. An empty array gives "", which the
	/// parse helpers turn back into an empty array.
	/// </summary>
	string ArrayToString(bool[] targetArray){
		string targetString = string.Empty;
		if(targetArray.Length > 0){
			targetString = targetArray[0].ToString();
			for (int i=1; i<targetArray.Length; i++) {
				targetString=targetString+"$"+targetArray[i].ToString();
			}
		}
		return targetString;
	}

	/// <summary>
	/// Uses current-culture formatting, as does float.Parse in ParseArrayToFloat. For example,
	/// {1.5, 2} becomes "1.5$2".
	/// </summary>
	string ArrayToString(float[] targetArray){
		string targetString = string.Empty;
		if(targetArray.Length > 0){
			targetString = targetArray[0].ToString();
			for (int i=1; i<targetArray.Length; i++) {
				targetString=targetString+"$"+targetArray[i];
			}
		}
		return targetString;
	}

	/// <summary>
	/// Items must not contain '$' or '|', or they would split into extra fields on load.
	/// </summary>
	string ListToString(List<string> targetList){
		string targetString = string.Empty;
		if(targetList.Count > 0){
			targetString = targetList[0];
			for (int i=1; i<targetList.Count; i++) {
				targetString=targetString+"$"+targetList[i];
			}
		}
		return targetString;
	}

	string ListToString(List<float> targetList){
		string targetString = string.Empty;
		if(targetList.Count > 0){
			targetString = targetList[0].ToString();
			for (int i=1; i<targetList.Count; i++) {
				targetString=targetString+"$"+targetList[i];
			}
		}
		return targetString;
	}

	string ListToString(List<int> targetList){
		string targetString = string.Empty;
		if(targetList.Count > 0){
			targetString = targetList[0].ToString();
			for (int i=1; i<targetList.Count; i++) {
				targetString=targetString+"$"+targetList[i];
			}
		}
		return targetString;
	}

	/// <summary>
	/// Splitting "" yields one empty element, so that case is replaced by an empty array. Otherwise
	/// every element must parse.
	/// </summary>
	public bool[] ParseArrayToBool(string tString){
		string[] targetArray = tString.Split('$');
		if(tString.Length == 0){
			targetArray = new string[]{};
		}
		bool[] showArray = new bool[targetArray.Length];
		for (int i=0; i<targetArray.Length; i++) {
			showArray[i]=bool.Parse(targetArray[i]);
		}
		return showArray;
	}

	float[] ParseArrayToFloat(string tString){
		string[] targetArray = tString.Split('$');
		if(tString.Length == 0){
			targetArray = new string[]{};
		}
		float[] showArray = new float[targetArray.Length];
		for (int i=0; i<targetArray.Length; i++) {
			showArray[i]=float.Parse(targetArray[i]);
		}
		return showArray;
	}
	
	List<string> ParseToStringList(string tString){
		string[] stringArray = tString.Split('$');
		if(tString.Length == 0){
			stringArray = new string[]{};
		}
		List<string> showList = new List<string>();
		for (int i=0; i<stringArray.Length; i++) {
			showList.Add(stringArray[i]);
		}
		return showList;
	}

	List<float> ParseToFloatList(string tString){
		string[] stringArray = tString.Split('$');
		if(tString.Length == 0){
			stringArray = new string[]{};
		}
		List<float> showList = new List<float>();
		for (int i=0; i<stringArray.Length; i++) {
			showList.Add(float.Parse(stringArray[i]));
		}
		return showList;
	}

	List<int> ParseToIntList(string tString){
		string[] stringArray = tString.Split('$');
		if(tString.Length == 0){
			stringArray = new string[]{};
		}
		List<int> showList = new List<int>();
		for (int i=0; i<stringArray.Length; i++) {
			showList.Add(int.Parse(stringArray[i]));
		}
		return showList;
	}
	
	/// <summary>
	/// Reads slot num as '|'-separated fields in the order Save writes them, and returns field 1,
	/// the scene name optionally followed by ',' and a diary title. Fields 53 to 56 are read only
	/// when present, so shorter saves still load and keep the current values for those fields.
	/// </summary>
	public string SetLoadedFile(int num){
		string[] getString = PlayerPrefs.GetString("diary_"+num).Split('|');
			storyLine = int.Parse(getString[0]);
			playTime = float.Parse(getString[2]);
		//string
			language = getString[3];
		
		switchList = ParseArrayToBool(getString[4]);

			//float
			maxHp = float.Parse(getString[5]);
			hp = float.Parse(getString[6]);
			maxMp = float.Parse(getString[7]);
			mp = float.Parse(getString[8]);
			sp = float.Parse(getString[9]);
			str = float.Parse(getString[10]);
			def = float.Parse(getString[11]);
			agt = float.Parse(getString[12]);
			bless = float.Parse(getString[13]);
			animalDef = float.Parse(getString[14]);
			animalSpeed = float.Parse(getString[15]);

		myItemList = ParseToStringList(getString[16]);
		fastItemList = ParseToStringList(getString[17]);
		makingList = ParseToStringList(getString[18]);
		magicPower = ParseToFloatList(getString[19]);
		oriMagicPower = ParseArrayToFloat(getString[20]);
		magicProp = ParseToIntList(getString[21]);
		needMPforMagic = ParseToIntList(getString[22]);
		magicTargetRange = ParseToIntList(getString[23]);
		magicSlot = ParseToStringList(getString[24]);
		magicList = ParseToStringList(getString[25]);
		nowHome = bool.Parse(getString[26]);
		animalList = ParseToStringList(getString[27]);
		nowAnimalName = getString[28];
		ridingMode = bool.Parse(getString[29]);
		walkSpeed = float.Parse(getString[30]);
		swimOK = bool.Parse(getString[31]);
		swimmingMode = bool.Parse(getString[32]);
		eventTouching = bool.Parse(getString[33]);
		nowHomeLocation = getString[34];
		tresureBoxList = ParseToStringList(getString[35]);
		warpList = ParseToStringList(getString[36]);
		worldTime = float.Parse(getString[37]);
		nightMode = bool.Parse(getString[38]);
		tipList = ParseToStringList(getString[39]);
		enemyListForInfo = ParseToStringList(getString[40]);
		gold = int.Parse(getString[41]);
		regenList = ParseToStringList(getString[42]);
		historyTime = int.Parse(getString[43]);
		savedPosition = getString[44];
		// Copies the saved 'x,y,z' so the next SetSystemManager spawns the player there.
		iniStartPos = savedPosition;
		iniStartAngle = getString[45];
		addedAttackTime = int.Parse(getString[46]);
		weapon = getString[47];
		weaponStrEffect = float.Parse(getString[48]);
		playerObjName = getString[49];
		noPlayUI = bool.Parse(getString[50]);
		weaponSpEffect = float.Parse(getString[51]);
		weaponMpEffect = float.Parse(getString[52]);
		if(getString.Length > 53){
			weaponNightMpEffect = float.Parse(getString[53]);
		}
		if(getString.Length > 54){
			ruminaid = bool.Parse(getString[54]);
		}
		if(getString.Length > 55){
			magicBookList = ParseToStringList(getString[55]);
		}
		if(getString.Length > 56){
			weaponStrBySPEffect = float.Parse(getString[56]);
		}
		// Cleared so that SetSystemManager uses the loaded position rather than the startPoint
		// object.
		homeEvent = false;
		return getString[1];
	}

	void BlockHome(){
		blockToHome = true;
	}
	void ReleaseHome(){
		blockToHome = false;
	}
	/// <summary>
	/// These setters are reached by name. blockSave only affects Save(1000), while blockToHome is
	/// only stored here.
	/// </summary>
	void BlockSave(){
		blockSave = true;
	}
	void ReleaseSave(){
		blockSave = false;
	}
	void BlockSaveAndHome(){
		blockSave = true;
		blockToHome = true;
	}

	public void ReleaseSaveAndHome(){
		blockToHome = false;
		blockSave = false;
	}

	/// <summary>
	/// Writes slot num only when a player object exists or tenting is set. Slot 1000 is skipped
	/// while blockSave is on, and it is the only slot that shows no confirmation window; other
	/// slots display num+1, so slot 2 shows 3.
	/// </summary>
	public void Save(int num){
		bool saveBool = true;
		if(num == 1000 && blockSave){
			saveBool = false;
		}

		if((playerObj || tenting) && saveBool){
			// While tenting with no player, the object named luna_tenting is used and stays
			// assigned to playerObj afterwards.
			if(playerObj == null){
				playerObj = GameObject.Find("luna_tenting").gameObject;
			}
			// The invariant culture here matches the invariant parse in SetSystemManager.
			string playerPosition = playerObj.transform.position.x.ToString(CultureInfo.InvariantCulture)+","+playerObj.transform.position.y.ToString(CultureInfo.InvariantCulture)+","+playerObj.transform.position.z.ToString(CultureInfo.InvariantCulture);
			string nowHomeString = Application.loadedLevelName;
			if(instDiaryTitle != null && instDiaryTitle.Length > 0){
				nowHomeString = nowHomeString+","+instDiaryTitle;
			}
			// With no new diary title, the title is reused from the slot's existing save. For
			// example, an old field 1 of "Forest,Home" saved from scene Cave gives "Cave,Home".
			if(!nowHomeString.Contains(",")){
				var fileString = PlayerPrefs.GetString("diary_"+num).Split('|');
				if(fileString.Length>10 && fileString[1].Contains(",")){
					nowHomeString = Application.loadedLevelName+","+(fileString[1].Split(',')[1]);
				}
			}

			// Field order is the index order SetLoadedFile uses: 0 storyLine, 1 scene, 2 playTime,
			// and so on through 44 position, 45 y angle and 56 weaponStrBySPEffect. New fields
			// belong at the end, read behind a Length check. Numbers other than the position use
			// the current culture.
			var saveString = storyLine+"|"+nowHomeString+"|"+playTime+"|"+language+"|"+ArrayToString(switchList)+"|"+maxHp+"|"+hp+"|"+maxMp+"|"+mp
				+"|"+sp+"|"+str+"|"+def+"|"+agt+"|"+bless+"|"+animalDef+"|"+animalSpeed
					 +"|"+ListToString(myItemList)+"|"+ListToString(fastItemList)+"|"+ListToString(makingList)
					 +"|"+ListToString(magicPower)+"|"+ArrayToString(oriMagicPower)+"|"+ListToString(magicProp)+"|"+ListToString(needMPforMagic)
					 +"|"+ListToString(magicTargetRange)+"|"+ListToString(magicSlot)+"|"+ListToString(magicList)
					+"|"+nowHome+"|"+ListToString(animalList)+"|"+nowAnimalName+"|"+ridingMode+"|"+walkSpeed+"|"+swimOK+"|"+swimmingMode+"|"
					+eventTouching+"|"+nowHomeLocation.ToString()+"|"+ListToString(tresureBoxList)+"|"+ListToString(warpList)+"|"+worldTime+"|"+nightMode
			+"|"+ListToString(tipList)+"|"+ListToString(enemyListForInfo)
					+"|"+gold+"|"+ListToString(regenList)+"|"+historyTime
					+"|"+playerPosition+"|"+playerObj.transform.rotation.eulerAngles.y+"|"+addedAttackTime
					+"|"+weapon+"|"+weaponStrEffect+"|"+playerObjName+"|"+noPlayUI+"|"+weaponSpEffect+"|"+weaponMpEffect+"|"+weaponNightMpEffect+"|"+ruminaid
					+"|"+ListToString(magicBookList)
					+"|"+weaponStrBySPEffect
					;
				PlayerPrefs.SetString("diary_"+num,saveString);
			if(num != 1000){
				GetComponent<UIOperator>().ShowInstantInfoWindow(173,"#num",(num+1).ToString());
			}
		}
	}

	/// <summary>
	/// Runs 0.3 s after IniSet and clears one story flag, so switchList must have at least 18
	/// entries by then.
	/// </summary>
	void IniSwitchCheck(){
		switchList[17] = false;
	}

	void EndPart1(){
		storyLine = 1;
		nowHomeLocation = "LunaHouse_ice";
		warpList.Add(nowHomeLocation);
		makingList.Add("moonWand3");
		magicList.Add("m#innc3i");
		makingList.Add("m#innc4i");
		makingList.Add("m#innc5i");
		makingList.Add("m#innc6i");
		makingList.Add("snowRat2");
		makingList.Add ("boarMeat2");
		makingList.Add ("defIce");
		makingList.Add ("spIce");
		Save(1000);
	}

	void EndPart2(){
		myItemList.Remove("runningLeaf");
		storyLine = 2;
	}

	void EndPart3(){
		storyLine = 3;
	}

	/// <summary>
	/// Adds blackJoe to animalList only while flag 222 is unset.
	/// </summary>
	void EndPart4(){
		if(!switchList[222]){
			AddPat("blackJoe");
		}
		storyLine = 4;
	}

	/// <summary>
	/// Needs a Canvas carrying CanvasStarter. The endingOK key is stored in PlayerPrefs outside any
	/// diary slot, so it outlives individual saves.
	/// </summary>
	void EndPart5(){

		GameObject.Find("Canvas").GetComponent<CanvasStarter>().BGM2 = Resources.Load("Sounds/BGM_battleBoss") as AudioClip;

		PlayerPrefs.SetInt("endingOK",1);
		switchList[224] = true;
	}

	void SetAfterEnding(){
		switchList[224] = true;
		SceneManager.LoadScene("LunaHouse_cave");
	}

	/// <summary>
	/// Replaces the warp list with a fixed set and appends two items directly to myItemList,
	/// bypassing AddItem's front insertion and counting. It then clears flag 135, turns off
	/// autoTalkSkip and autosaves to slot 1000.
	/// </summary>
	void StartAfterEnding(){
		warpList.Clear();
		warpList.Add("LunaHouse_cave");
		warpList.Add("LunaHouse_ice");
		warpList.Add("Castle_aramute_new");
		warpList.Add("Castle_arua_new");
		warpList.Add("Castle_eliycion_new");
		warpList.Add("Castle_aimhard_new");
		warpList.Add("Castle_durok_new");
		warpList.Add("PieberryRoom");
		myItemList.Add("luna_0");
		myItemList.Add("luna_6");
		switchList[135] = false;
		this.GetComponent<UIOperator>().autoTalkSkip = false;
		Save(1000);
	}

	public void NoLis(){
		GetComponent<GPGSManager>().LogoutGPGS();
		GetComponent<UIOperator>().ShowInfoWindow(464);
	}

	void AddPat(string s){
		animalList.Add(s);
	}
	
	public float GetSP(){
		return sp;
	}

	/// <summary>
	/// Builds a key from the event name and floor(x*100). For example, event "rock" at x 1.234 with
	/// historyTime 10 and rTime 5 stores "rock123+15". Only x enters the key, so objects of the
	/// same event at equal x share one entry.
	/// </summary>
	public void AddRegenList(GameObject obj,int rTime){
		regenList.Add(obj.GetComponent<EventLoader>().eventName+Mathf.Floor(obj.transform.position.x*100)+"+"+(historyTime+rTime));
		}

	/// <summary>
	/// Returns the stored return time of the first matching entry while it is still in the future,
	/// and 0 otherwise. An expired entry is removed at this point, so "rock123+15" with historyTime
	/// 15 returns 0 and is dropped. Appending "+" to the prefix keeps "rock12" from matching
	/// "rock123".
	/// </summary>
	public float CheckRegenList(GameObject obj){
		int num = 0;
		string objString = obj.GetComponent<EventLoader>().eventName+Mathf.Floor(obj.transform.position.x*100);
		int breakNum = 0;
		for(int i=0;i<regenList.Count;i++){
			if(regenList[i].StartsWith(objString+"+")){
				breakNum = i;
				num = int.Parse(regenList[i].Split('+')[1]);
				break;
			}
		}
		if(num == 0 || num <= historyTime){
			if(num > 0){
				regenList.RemoveAt(breakNum);
			}
			return 0;
		}else{
			return num;
		}
	}

	/// <summary>
	/// Posts only when a GPGSManager component is attached.
	/// </summary>
	public void CheckAchievement(string s){
		if(GetComponent<GPGSManager>()){
			GetComponent<GPGSManager>().PostAchievement(s);
		}
	}

	/// <summary>
	/// Takes 'tips-delay': "info,12-1.5" schedules AddTip in 1.5 s, with the delay parsed in the
	/// invariant culture. While one call is pending, later calls overwrite instString but do not
	/// reschedule, so only the latest text is processed. Tip text therefore cannot contain '-'.
	/// </summary>
	public void AddTipInvokeD(string s){
		string[] disInfo = s.Split('-');
		instString = disInfo[0];
		if(!addTipInvoking){
			Invoke("AddTip",float.Parse(disInfo[1], CultureInfo.InvariantCulture));
			addTipInvoking = true;
		}
	}

	/// <summary>
	/// Keeps enemyListForInfo free of duplicates.
	/// </summary>
	public void AddEnemyInfo(string enemyID){
		bool newItem = true;
		for(int i=0;i<enemyListForInfo.Count;i++) {
			if (enemyListForInfo[i] == enemyID) {
				newItem = false;
				break;
			}
		}
		if (newItem) {
			enemyListForInfo.Add(enemyID);
		}
	}
	
	/// <summary>
	/// "tutorial" is rewritten as "info" before storing. Each '&amp;'-separated tip not yet in
	/// tipList is inserted at the front, so "info,5&amp;quest,7" on an empty list ends as [quest,7,
	/// info,5].
	/// </summary>
	public void AddTip(){
		if(instString.Length > 0){
			instString = instString.Replace("tutorial","info");
			string[] scriptID = instString.Split('&');
			tipString = scriptID[0];
			bool tipAdded = false;
			for(int i=0;i<scriptID.Length;i++){
				string newID = scriptID[i];
				bool newTip = true;
				for(int t=0;t<tipList.Count;t++){
					if(tipList[t] == newID){
						newTip = false;
					}
				}
				if(newTip){
					tipAdded = true;
					List<string> secondList = new List<string>();
					secondList.Add(newID);
					for(int m=0;m<tipList.Count;m++){
						secondList.Add(tipList[m]);
					}
					tipList = secondList;
				}
			}
			// The popup uses only the first tip in the batch, even if only later ones were new. It
			// is skipped while an event runs, although the tips are still recorded.
			if(tipAdded && !GetComponent<EventOperator>().eventOperating){
				// The button is cached on first find. If no button_tip exists, nothing is shown
				// and the cache stays null for the next try.
				if(tipButton == null){
					if(GameObject.Find("button_tip")){
						PlaySound("tip");
						tipButton = GameObject.Find("button_tip").gameObject;
						tipButton.GetComponent<Button>().interactable = true;
						tipButton.GetComponent<Animator>().Play("tipButton_new");
						ShowTipBlackInfo();
					}
				}else{
					ShowTipBlackInfo();
					PlaySound("tip");
					tipButton.GetComponent<Animator>().Play("tipButton_new");
				}
			}
			addTipInvoking = false;
			instString = string.Empty;
		}
	}

	/// <summary>
	/// An unknown type gives "", so the header reads "[  ]".
	/// </summary>
	string GetTypeName(string id){
		string typeString = string.Empty;
		switch(id){
			case "talk":
			typeString = this.GetComponent<UIOperator>().GetInfoText(495);
			break;
			case "info":
			typeString = this.GetComponent<UIOperator>().GetInfoText(493);
			break;
			case "quest":
			typeString = this.GetComponent<UIOperator>().GetInfoText(494);
			break;
			case "QuestSuccess":
			typeString = this.GetComponent<UIOperator>().GetInfoText(496);
			break;

		}
		return typeString;
	}

	/// <summary>
	/// tipString must have the form 'type,number'; the number selects the info text.
	/// </summary>
	void ShowTipBlackInfo(){
		string[] tipStringSplit = tipString.Split(',');
		string sendString = "[ "+GetTypeName(tipStringSplit[0])+" ]\n" + this.GetComponent<UIOperator>().GetInfoText(int.Parse(tipStringSplit[1]));
		this.GetComponent<UIOperator>().BlackInfoWindow_rightDown(sendString,tipButton);
	}

	/// <summary>
	/// Returns animalSpeed while riding and walkSpeed otherwise, without changing any state.
	/// </summary>
	public float SetWalkSpeed (){
		float newSpeed = walkSpeed;
		if(ridingMode){
			newSpeed = animalSpeed;
		}
		return newSpeed;
	}
	
	void ResolutionCheck(){
		screenHeight = Screen.height;
	}

	
	/// <summary>
	/// Position priority is: startPoint for homeEvent or after sleeping at home. Otherwise
	/// iniStartPos is used, either as coordinates or as the name of an object to spawn at; in
	/// scenes whose name contains "unaHouse", coordinates are ignored in favour of startPoint. An
	/// empty hint also falls back to startPoint. Outside the homeEvent and unaHouse branches the
	/// hint is cleared, so a later scene load falls back to startPoint.
	/// </summary>
	public void SetSystemManager(Color skyColor) {
		setting = false;
		nowAnimationName=string.Empty;
		footSoundOn = false;
		Vector3 setPos = new Vector3(0,0,0);
		if(homeEvent){
			setPos = GameObject.Find("startPoint").transform.position;
		}else if(!afterSleepAtHome){
			if(iniStartPos.Length > 0){
				if(iniStartPos.Contains(",")){
					if(Application.loadedLevelName.Contains("unaHouse")){
						setPos = GameObject.Find("startPoint").transform.position;
					}else{
						string[] posXYZ = iniStartPos.Split(',');
						setPos = new Vector3(float.Parse(posXYZ[0],CultureInfo.InvariantCulture),float.Parse(posXYZ[1],CultureInfo.InvariantCulture),float.Parse(posXYZ[2],CultureInfo.InvariantCulture));
						iniStartPos = string.Empty;
					}
				}else{
					setPos = GameObject.Find(iniStartPos).transform.position;
					iniStartPos = string.Empty;
				}
			}else{
				setPos = GameObject.Find("startPoint").transform.position;
				iniStartPos = string.Empty;
			}
		}else{
			setPos = GameObject.Find("startPoint").transform.position;
			iniStartPos = string.Empty;
		}
		// Defaults to facing 180 degrees. The saved angle is parsed in the current culture, as
		// Save wrote it, then cleared so it applies once.
		float setAngle = 180;
		if(iniStartAngle.Length > 0 ){ 
			setAngle = float.Parse(iniStartAngle);
			iniStartAngle = string.Empty;
		}
		// A new player is built from Resources/Character/playerObjName. Names containing "luna"
		// get the weapon and stick, and others run SetStart. An existing player is moved with its
		// NavMeshAgent disabled so the agent does not hold it to its old navmesh position.
		if(playerObj == null){
			playerObj = Instantiate(Resources.Load("Character/" + playerObjName) as GameObject, setPos, Quaternion.Euler (0,180,0)) as GameObject;
			if(playerObjName.Contains("luna")){
				playerObj.GetComponent<Player>().SetWeapon(weapon);
				stickObj = playerObj.GetComponent<Player>().stick;
			}else{
				playerObj.GetComponent<Player>().SetStart();
			}
			playerObj.name = "playerObj";
		}else{
			playerObj.GetComponent<NavMeshAgent>().enabled = false;
			playerObj.transform.position = setPos;
			playerObj.GetComponent<NavMeshAgent>().enabled = true;
		}
		if(!afterHomeMagic){
			playerObj.GetComponent<Animator>().Play("idle_standing");
		}else{
			Instantiate(Resources.Load("Effect/homeMagicAfter") as GameObject, playerObj.transform.position, Quaternion.identity);
			playerObj.GetComponent<Animator>().Play("afterHomeMagic");
		}

		GameObject mainCamera = playerObj.transform.Find("mainCamera").gameObject;
		mainCamera.GetComponent<Camera>().backgroundColor = skyColor;
		mainCamera.GetComponent<Camera>().enabled = false;
		GetComponent<EventOperator>().SetPlayerObj();
		playerObj.transform.rotation = Quaternion.Euler(0,setAngle,0);
		GetComponent<UIOperator>().SetUI();
		GetComponent<UIOperator>().PutFadeScreenAndMapName();
		GetComponent<BattleSystem>().SetUI();
		mainCamera.GetComponent<Camera>().enabled = true;
		bool nightInfo = false;
		string mapStr = Application.loadedLevelName;
		// These two scenes always start by day.
		if(mapStr == "Castle_prison" || mapStr == "Castle_aramute") {
			worldTime = 0;
			nightMode = false;
		}
		// worldTime at or above 270 means night, clamped to 270. After sleeping at home, a night
		// flips to morning: time 0, flag 54 cleared, message 245. Otherwise message 244 appears
		// only on the change from day; for example, 300 with nightMode false becomes 270, night,
		// and the message shows. Below 270 the time is kept and nightMode is cleared.
		if(worldTime >= 270){
			if(!afterSleepAtHome){
				if(!nightMode){
					GetComponent<UIOperator>().ShowInfoText(244,true);
					nightInfo = true;
				}
				worldTime = 270;
				nightMode = true;
			}else{
				if(nightMode){
					worldTime = 0;
					nightMode = false;
					switchList[54] = false;
					GetComponent<UIOperator>().ShowInfoText(245,true);
				}else{
					nightInfo = true;
					GetComponent<UIOperator>().ShowInfoText(244,true);
					worldTime = 270;
					nightMode = true;
				}
			}
		}else{
			nightMode = false;
		}
		if(nightMode){
			GetComponent<EventOperator>().SetCameraLenseColor("blueNight");
			// A bright sky, with every channel above 0.5, is replaced at night by a fixed dark
			// blue.
			if(skyColor.r > 0.5f && skyColor.g > 0.5f && skyColor.b > 0.5f){
				mainCamera.GetComponent<Camera>().backgroundColor = new Color(0.1f,0.2f,0.3f);
			}else{
				mainCamera.GetComponent<Camera>().backgroundColor = skyColor;
			}
		}else{
			// By day, the robe/moonLight child is removed if the player has one.
			if(playerObj){
				if(playerObj.transform.Find("robe/moonLight")){
					Destroy(playerObj.transform.Find("robe/moonLight").gameObject);
				}
			}
			mainCamera.GetComponent<Camera>().backgroundColor = skyColor;
		}

		// StartBGM fires at 0.3 s and BGMstart another 0.2 s after that, so music starts about 0.5
		// s after setup.
		homing = false;
		Invoke("StartBGM",0.3f);
		Invoke("SettingOK",0.2f);
		// The HP/MP notice shows once, and is skipped when the night message was shown in this
		// same call.
		if(infoMessageHPMP){
			if(!nightInfo){
				GetComponent<UIOperator>().ShowInfoText(232,true);
			}
			infoMessageHPMP = false;
		}

		// The walking-smoke effect is parented to the player and created stopped.
		GameObject walkingSmog = Instantiate(Resources.Load("Effect/walkingSmog") as GameObject, playerObj.transform.position+new Vector3(0,0.1f,0),Quaternion.Euler(-90,0,0))as GameObject;
		walkingSmog.name = "walkingSmog";
		walkingSmog.transform.SetParent(playerObj.transform);
		walkingSmog.transform.localScale = new Vector3(0.4f,0.4f,0.4f);
		walkingSmog.GetComponent<ParticleSystem>().Stop();
		Invoke("SwimCheck",0.3f);
	}

	void SwimCheck(){
		if(swimmingMode){
			playerObj.GetComponent<Player>().Animate("swim",0.2f);
		}
	}

	void SetPlayerObj(string s){
		playerObjName = s;
	}

	void SettingOK(){
		setting = false;
	}

	void StartBGM(){
		if(!eventBGM){
			Invoke("BGMstart",0.2f);
		}
	}

	/// <summary>
	/// eventBGM is checked again when the timer fires, so an event that takes over the music during
	/// the delay wins. With neither BGM nor noBGM set, the current music keeps playing.
	/// </summary>
	void BGMstart(){
		if(!eventBGM){
			GameObject canvas = GameObject.Find("Canvas").gameObject;
			if(canvas.GetComponent<CanvasStarter>().BGM){
				PlayBGM(canvas.GetComponent<CanvasStarter>().BGM,1);
			}else if(canvas.GetComponent<CanvasStarter>().noBGM){
				PlayBGM("StopBGM",2.5f);
			}
		}
	}

	/// <summary>
	/// Linear fade where volume is remaining time over total time; with a total of 2 s and 0.5 s
	/// left, volume is 0.25. At zero the source stops and volume returns to 1 for the next track.
	/// </summary>
	void Update(){
		if(bgmFadeTime > 0){
			if(bgmFadeTimeProgress > 0){
				bgmFadeTimeProgress = bgmFadeTimeProgress - Time.deltaTime;
				audioSource.volume = bgmFadeTimeProgress/bgmFadeTime;
			}else{
				audioSource.Stop();
				bgmFadeTime = 0;
				audioSource.volume = 1.0f;
			}
		}
	}

	/// <summary>
	/// Cancels any running fade at once.
	/// </summary>
	public void SetVolumeNormal(){
		bgmFadeTime = 0;
		audioSource.volume = 1.0f;
	}

	/// <summary>
	/// Fills "#power" from the stat row with the same index as the name row.
	/// </summary>
	public string GetItemExplain(int num){
		return itemNameInfo[num].explain.Replace("#power",itemInfo[num].power);
	}
	public string GetMagicExplain(int num){
		return magicNameStats[num].explain.Replace("#power",magicStats[num].power);
	}

	/// <summary>
	/// Returns -1 when the id is missing, whereas GetMagicNumByID returns 0.
	/// </summary>
	int GetMagicNum(string id){
		int getInt = -1;
		for(int i=0; i<magicStats.Count; i++){
			if(magicStats[i].ID == id){
				getInt = i;
				break;
			}
		}
		return getInt;
	}

	/// <summary>
	/// Each material ID is taken before any '+n' suffix. The first ID's power field has the form
	/// 'base,spScale', or '?,spScale'. A first ID that is not found zeroes all three values for the
	/// slot.
	/// </summary>
	public void SetMagicSlotStats(int targetSlotNum){		
		string[] materialSlot = magicSlot[targetSlotNum].Split(',');
		int slotNum = GetMagicNum(materialSlot[0].Split('+')[0]);
		if(slotNum != -1){
			int slot2Num = -1;
			int slot3Num = -1;
			float power1 = 1;
			float power2 = 1;
			float mp1 = 1;
			float mp2 = 1;
			string[] powString = magicStats[slotNum].power.Split(',');
			mp2 = float.Parse(powString[1], CultureInfo.InvariantCulture);
			// A first entry containing the digit 6 or 7 anywhere, suffix included, sets target
			// range 1.
			if(materialSlot[0].Contains("6") || materialSlot[0].Contains("7")){
				magicTargetRange[targetSlotNum] = 1;
			}else{
				magicTargetRange[targetSlotNum] = 0;
			}
			if(materialSlot[1].Length > 0){
				slot2Num = GetMagicNum(materialSlot[1].Split('+')[0]);
				power1 = float.Parse(magicStats[slot2Num].power, CultureInfo.InvariantCulture);
				mp1 = float.Parse(magicStats[slot2Num].needMp, CultureInfo.InvariantCulture);
			}
			if(materialSlot[2].Length > 0){
				slot3Num = GetMagicNum(materialSlot[2].Split('+')[0]);
				power2 = float.Parse(magicStats[slot3Num].power, CultureInfo.InvariantCulture);
			}
			// For example, base 10, spScale 0.5 and sp 7 give ceil(10 + ceil(3.5)) = 14. A '?'
			// base uses ceil(sp*12) + hp*3 + mp*4 instead.
			if(powString[0] != "?"){
				oriMagicPower[targetSlotNum] = Mathf.FloorToInt(Mathf.Ceil(float.Parse(powString[0], CultureInfo.InvariantCulture) + Mathf.Ceil(GetSP()*mp2)));
			}else{
				oriMagicPower[targetSlotNum] = Mathf.FloorToInt(Mathf.Ceil(GetSP()*12.0f) + hp*3.0f + mp*4.0f);
			}
			// Continuing the example, a second material power of 1.5 in slot 0 gives ceil(14 * 1.5
			// * 1.3) = ceil(27.3) = 28.
			magicPower[targetSlotNum] = Mathf.Ceil(oriMagicPower[targetSlotNum]*power1*slotPowerEffect[targetSlotNum]);
			// The cost is floor(needMp * second material's needMp * third material's power * slot
			// factor); needMp 8 with both factors 1 in slot 0 gives 8. A '?' cost takes the whole
			// of maxMp.
			if(magicStats[slotNum].needMp != "?"){
				needMPforMagic[targetSlotNum] = Mathf.FloorToInt(float.Parse(magicStats[slotNum].needMp, CultureInfo.InvariantCulture) * mp1 * power2 * slotMPeffect[targetSlotNum]);
			}else{
				needMPforMagic[targetSlotNum] = Mathf.FloorToInt(maxMp);
			}
		}else{
			oriMagicPower[targetSlotNum] = 0;
			magicPower[targetSlotNum] = 0;
			needMPforMagic[targetSlotNum] = 0;
		}
	}

	/// <summary>
	/// Positive values show message 295. Zero or negative values show 296 with the absolute value,
	/// so "-3" shows 3.
	/// </summary>
	void PlusFame(string s){
		int plusFame = int.Parse(s);
		bless = bless+plusFame;
		if(plusFame>0){
			GetComponent<UIOperator>().ShowInstantInfoWindow(295,"#power",s);
		}else{
			GetComponent<UIOperator>().ShowInstantInfoWindow(296,"#power",Mathf.Abs(plusFame).ToString());
		}
	}

	/// <summary>
	/// Takes 'recipeId,messageId': the message is shown and the recipe appended.
	/// </summary>
	void AddMakingList(string s){
		string[] makingListString = s.Split(',');
		GetComponent<UIOperator>().ShowInstantInfoWindow(int.Parse(makingListString[1]),"none",string.Empty);
		makingList.Add(makingListString[0]);
	}

	public void AddWorldTime(float n){
		worldTime = worldTime + n;
	}

	/// <summary>
	/// Parses with the invariant culture, so "1.5" works under any locale.
	/// </summary>
	public void AddWorldTime(string s){
		worldTime = worldTime + float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Each copy gets a suffix one above the highest existing suffix among entries containing id,
	/// so 'fire+0' and 'fire+2' lead to 'fire+3', and the first copy is 'fire+0'. The match is by
	/// substring, so "fire" also counts "bigfire+5".
	/// </summary>
	public void AddMagic(string id,int count){
		for (int i=0; i<count; i++) {
			int nextNum = 0;
			for(int m=0;m<magicList.Count;m++){
				if(magicList[m].Contains(id) && magicList[m].Contains("+")){
					int checkNum = int.Parse(magicList[m].Split('+')[1])+1;
					if(checkNum>nextNum){
						nextNum = checkNum;
					}
				}
			}
			magicList.Add (id+"+"+nextNum);
		}
	}

	/// <summary>
	/// Entries are a bare 'id' for one item or 'id+n' for n. Returns the count of the last matching
	/// entry, or 0 when none match.
	/// </summary>
	public int CountItem(string id){
		int count = 0;
		for(int i=0;i<myItemList.Count;i++){
			if(id == myItemList[i].Split('+')[0]){
				if(myItemList[i].Contains("+")){
					count = int.Parse(myItemList[i].Split('+')[1]);
				}else{
					count=1;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Takes 'id,count' and follows the same rules as the public overload.
	/// </summary>
	void RemoveItem(string s){
		string[] removeString = s.Split(',');
		string id = removeString[0];
		int count = int.Parse(removeString[1]);
		int beforeCount = 0;
		for(int i=0;i<myItemList.Count;i++){
			if(myItemList[i].Split('+')[0] == id){
				string[] countString = myItemList[i].Split('+');
				if(countString.Length>1){
					beforeCount = int.Parse(countString[1]);
					int calcNum = beforeCount-count;
					if(calcNum <= 0){
						myItemList.Remove(myItemList[i]);
					}else if(calcNum == 1){
						myItemList[i]=id;
					}else{
						myItemList[i] = id+"+"+calcNum;
					}
				}else{
					beforeCount = 1;
					myItemList.Remove(myItemList[i]);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Only the first matching entry changes. A result at or below zero removes it, and exactly 1
	/// becomes a bare 'id'. Returns stock minus request, so 'herb+3' minus 5 is removed and returns
	/// -2, and no match returns -count.
	/// </summary>
	public int RemoveItem(string id,int count){
		int beforeCount = 0;
		for(int i=0;i<myItemList.Count;i++){
			if(myItemList[i].Split('+')[0] == id){
				string[] countString = myItemList[i].Split('+');
				if(countString.Length>1){
					beforeCount = int.Parse(countString[1]);
					int calcNum = beforeCount-count;
					if(calcNum <= 0){
						myItemList.Remove(myItemList[i]);
					}else if(calcNum == 1){
						myItemList[i]=id;
					}else{
						myItemList[i] = id+"+"+calcNum;
					}
				}else{
					beforeCount = 1;
					myItemList.Remove(myItemList[i]);
				}
				break;
			}
		}
		return beforeCount-count;
	}

	/// <summary>
	/// An existing 'id+n' becomes id+(n+count), and a bare 'id' becomes id+(count+1).
	/// </summary>
	public void AddItem(string id,int count){
		bool alreadyHave = false;
		for(int i=0;i<myItemList.Count;i++){
			if(myItemList[i].Split('+')[0] == id){
				string[] countString = myItemList[i].Split('+');
				if(countString.Length>1){
					myItemList[i] = id+"+"+(int.Parse(countString[1])+count);
				}else{
					myItemList[i] = id+"+"+(count+1);
				}
				alreadyHave = true;
				break;
			}
		}
		// New ids go to the front, with '+count' only when count exceeds 1, so adding one herb
		// stores a bare 'herb'. The list is rebuilt through Clear and Add instead of being
		// replaced, so anything holding this same List object sees the change.
		if(!alreadyHave){
			List<string> newList = new List<string>();
			newList.Add(id);
			for(int i=0;i<myItemList.Count;i++){
				newList.Add(myItemList[i]);
			}
			myItemList.Clear();
			for(int i=0;i<newList.Count;i++){
				myItemList.Add(newList[i]);
			}
			if(count > 1){
				myItemList[0] = myItemList[0]+"+"+count;
			}
		}
	}

	/// <summary>
	/// Returns 0 on a miss, which cannot be told apart from the first row.
	/// </summary>
	public int GetMagicNumByID(string id){
		int getInt = 0;
		for(int i=0; i<magicStats.Count; i++){
			if(magicStats[i].ID == id){
				getInt = i;
				break;
			}
		}
		return getInt;
	}
	
	/// <summary>
	/// The last matching row wins, and no match gives "".
	/// </summary>
	public string GetItemImageNameByID(string targetID){
		string returnName=string.Empty;
		for(int i=0; i<itemInfo.Count; i++){
			if(targetID == itemInfo[i].id){
				returnName=itemInfo[i].spriteName;
			}
		}
		return returnName;
	}
	
	public int GetItemNumByID(string id){
		int getInt = 0;
		for(int i=0; i<itemInfo.Count; i++){
			if(itemInfo[i].id == id){
				getInt = i;
				break;
			}
		}
		return getInt;
	}

	/// <summary>
	/// A clip whose name contains "StopBGM" starts a fade of fadeTime seconds instead of playing. A
	/// clip with the current track's name is ignored, so it keeps playing rather than restarting.
	/// With bgmOption off nothing new starts, but a stop still fades.
	/// </summary>
	public void PlayBGM(AudioClip target,float fadeTime){
		if(!target.name.Contains("StopBGM")){
			if(bgmOption && nowBGMname != target.name){
				nowBGMname = target.name;
				bgmFadeTimeProgress = 0;
				bgmFadeTime = 0;
				audioSource.volume = 1.0f;
				bgm = target; 
				audioSource.clip = bgm;
				audioSource.loop = true;
				audioSource.Play();
			}
		}else{
			nowBGMname = string.Empty;
			bgmFadeTimeProgress = fadeTime;
			bgmFadeTime = fadeTime;
		}
	}

	/// <summary>
	/// A second call before the timer fires overwrites the name. Both timers then play the latest
	/// name, and the second is ignored by the same-name check.
	/// </summary>
	public void PlayBGMDelay(string targetName,float times){
		instBGMString = targetName;
		Invoke("PlayAfterBGM",times);
	}

	void PlayAfterBGM(){
		PlayBGM(instBGMString,1.0f);
	}

	/// <summary>
	/// ".mp3" and ".ogg" are stripped to form the Resources path. Only the exact name "StopBGM"
	/// fades out.
	/// </summary>
	public void PlayBGM(string targetName,float fadeTime){
		if(targetName != "StopBGM"){
			if(bgmOption && nowBGMname != targetName){
				nowBGMname = targetName;
				SetVolumeNormal();
				bgm = Resources.Load("Sounds/" + targetName.Replace(".mp3",string.Empty).Replace(".ogg",string.Empty)) as AudioClip;
				audioSource.clip = bgm;
				audioSource.loop = true;
				audioSource.Play();
			}
		}else{
			nowBGMname = string.Empty;
			bgmFadeTimeProgress = fadeTime;
			bgmFadeTime = fadeTime;
		}
	}

	public void PlaySound(AudioClip target){
		if(soundEffectOption){
			audioSource.PlayOneShot(target);
		}
	}

	/// <summary>
	/// Uses its own source so StopSpecialSound can cut it without touching the BGM or other
	/// effects.
	/// </summary>
	public void PlaySpecialSound(string s){
		if(soundEffectOption){
			specialSound = Resources.Load("Sounds/" + s) as AudioClip;
			specialAudioSource.PlayOneShot(specialSound);
		}
	}

	public void PlayTickSound(){
		if(soundEffectOption){
			tickAudioSource.PlayOneShot(tickSound);
		}
	}

	public void StopSpecialSound(){
		if(soundEffectOption){
			specialAudioSource.Stop();
		}
	}

	public void PlaySound(string s){
		if(soundEffectOption){
			if(audioSource == null){
				audioSource = GetComponent<AudioSource>();
			}
			AudioClip sound = Resources.Load("Sounds/" + s) as AudioClip;
			audioSource.PlayOneShot(sound);
		}
	}

	/// <summary>
	/// Starts one footstep cycle when none is pending. OffFootSoundBool fires after footTime and
	/// clears footSoundOn, so calling this every frame gives steps spaced by the last footTime.
	/// </summary>
	public void PlayFootSound(bool cons){
		if(soundEffectOption){
			constantFootSound = cons;
			if(!footSoundOn){
				Invoke("OffFootSoundBool",footTime);
				footSoundOn = true;
			}
		}
	}

	public void ChangeFootSound(string sName,float timing){
		specificFootSound = Resources.Load("Sounds/" + sName) as AudioClip;
		specificFootSoundMode = true;
		specificFootSoundTiming = timing;
	}

	public void SpecificSoundOff(){
		specificFootSoundMode = false;
	}

	/// <summary>
	/// Plays a step only while the agent moves or constantFootSound is set. The clip and next
	/// interval follow the animation state: running 0.3 s, swim 1.0 s, punch 0.5 s, and swimming in
	/// any other state 0.25 s. In specific mode, running or riding uses the custom clip and its
	/// timing, or water steps while swimming.
	/// </summary>
	void OffFootSoundBool(){
		if(playerAnimator && playerObj.GetComponent<NavMeshAgent>().velocity.magnitude > 0 || (playerAnimator && constantFootSound)){
			if(!specificFootSoundMode){
				if(playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("run_1")){
					PlaySound(footSound);
					footTime = 0.3f;
				}else if(playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("swim")){
					PlaySound(footSound2);
					footTime = 1.0f;
				}else if(playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("punch")){
					PlaySound(footSound3);
					footTime = 0.5f;
				}else if(swimmingMode){
					PlaySound(footSound2);
					footTime = 0.25f;
				}
			}else{
				if(playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("run_1") || playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("run_riding")){
					if(!swimmingMode){
						PlaySound(specificFootSound);
						footTime = specificFootSoundTiming;
					}else{
						PlaySound(footSound2);
						footTime = 0.25f;
					}
				}else if(playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("swim")){
					PlaySound(footSound2);
					footTime = 1.0f;
				}
			}
		}
		// Cleared on every path, so the next PlayFootSound can schedule again.
		footSoundOn = false;
	}

	void RecoverHPMP(){
		hp = maxHp;
		mp = maxMp;
	}

	void AddMirrorRoom(){
		warpList.Add("Castle_eliycion_new2");
	}
	void AddTemarRoom(){
		warpList.Add("Castle_durok_new2");
	}

	/// <summary>
	/// Runs at most once: it needs bless above 33 and flag 253 unset, then sets the flag so the
	/// warp is not added twice.
	/// </summary>
	void AddAramuteRoom(){
		if(!switchList[253] && bless > 33f){
			switchList[253] = true;
			warpList.Add("Castle_aramute_room");
		}
	}
}

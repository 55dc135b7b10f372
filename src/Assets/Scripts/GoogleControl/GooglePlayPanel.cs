/*
 * Runs a Google Play Games panel that shows whether the player is logged in, switches between
 * login and logout, opens cloud save and load, and sends up to fifteen achievements again. Start
 * must run first, because it takes the DataSet, GPGSManager and UIOperator components from the
 * SystemManager object that every other method uses. Long operations create a loading panel stored
 * in loadingPanel, and later steps such as EndLoad, OKLoginCheck and CheckLogOut destroy it.
 * Sending achievements is a timed chain: CheckAchievementStart sets fifteen found flags from saved
 * diary data, then CheckAchievementStepByStep sends one per call and invokes itself again every
 * eight seconds.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using System;
using UnityEngine.UI;

public class GooglePlayPanel : MonoBehaviour {
	private Text loginText;
	private GPGSManager gs;
	private UIOperator ui;
	private GameObject loadingPanel;
	/// <summary>
	/// Time in seconds that CheckLogOut has spent polling; CheckLogin resets it to 0, and each poll
	/// adds 0.5.
	/// </summary>
	private float outTimes;
	private Text statText;
	/// <summary>
	/// Found flags, reset and then set by CheckAchievementStart, that mark which of the fifteen
	/// achievements the saved data qualifies for.
	/// </summary>
	private bool robin;
	private bool alfredo;
	private bool mishel;
	private bool pieberry;
	private bool sophia;
	private bool alflady;
	private bool dwarf;
	private bool pandaKum;
	private bool rudina;
	private bool nuke;
	private bool merchant;
	private bool ralph;
	private bool sera;
	private bool justice;
	private bool teacher;
	/// <summary>
	/// Sent flags that CheckAchievementStepByStep sets after it reports the matching achievement,
	/// so each one is sent at most once per run.
	/// </summary>
	private bool robin0;
	private bool alfredo0;
	private bool mishel0;
	private bool pieberry0;
	private bool sophia0;
	private bool alflady0;
	private bool dwarf0;
	private bool pandaKum0;
	private bool rudina0;
	private bool nuke0;
	private bool merchant0;
	private bool ralph0;
	private bool sera0;
	private bool justice0;
	private bool teacher0;
	private DataSet dataSet;
	
	void Start(){
		// The scene must contain an object named SystemManager, because all three managers are
		// read from it.
		GameObject instanceMaster = GameObject.Find("SystemManager").gameObject;
		dataSet = instanceMaster.GetComponent<DataSet>();
		
		gs = instanceMaster.GetComponent<GPGSManager>();
		ui = instanceMaster.GetComponent<UIOperator>();
		// Both child paths are built from this object's own name, so the hierarchy must contain
		// <name>_sub/button_login/Text and <name>_sub/loginStatText.
		loginText = transform.Find(this.gameObject.name+"_sub/button_login/Text").GetComponent<Text>();
		statText = transform.Find(this.gameObject.name+"_sub/loginStatText").GetComponent<Text>();
		
		// When logged out the status text is yellow; when logged in it is cleared and the colour
		// is set to light blue.
		if(!gs.Checking()){
			loginText.text = ui.GetInfoText(391);
			statText.text = ui.GetInfoText(442);
			statText.color = new Color(1f,0.9f,0.3f,1f);
		}else{
			loginText.text = ui.GetInfoText(392);
			statText.text = string.Empty;
			statText.color = new Color(0.55f,0.95f,1f,1f);
		}
		
		// A login attempt starts by itself only when the player is logged out, and OKLoginCheck
		// destroys the loading panel it creates.
		if(!gs.Checking()){
			MakeLoadingPanel();
			gs.LoginGPGS();
		}
	}
	
	/// <summary>
	/// When logged in, opens the cloud window and points its save, load and close buttons at this
	/// object; otherwise shows question 398, passing CloseAndLoginStart and CloseWindow by name as
	/// strings, so those methods must keep their names.
	/// </summary>
	void ShowCloudPanel(){
		if(gs.Checking()){
			ui.CreateWindow("cloudPanel");
			ui.nowPanel.transform.Find("cloudPanel_sub/button_save").GetComponent<ButtonBasic>().targetObj = this.gameObject;
			ui.nowPanel.transform.Find("cloudPanel_sub/button_load").GetComponent<ButtonBasic>().targetObj = this.gameObject;
			ui.nowPanel.transform.Find("cloudPanel_sub/button_close").GetComponent<ButtonBasic>().targetObj = this.gameObject;
		}else{
			ui.ShowQuestionWindowYN(398,this.gameObject,"CloseAndLoginStart",this.gameObject,"CloseWindow");
		}
	}
	
	void EndSave(){
		Destroy(loadingPanel);
	}
	void EndLoad(){
		Destroy(loadingPanel);
	}
	/// <summary>
	/// Joins each stored diary_0 to diary_29 entry with a '}' after it, and starts gs.SaveToCloud
	/// only if the result is longer than 100 characters. For example, a single 80-character entry
	/// gives 81 characters, so info 427 is shown instead.
	/// </summary>
	void CloudSave(){
		string inner = string.Empty;
		for(int i=0; i<30; i++){
			if(PlayerPrefs.HasKey("diary_"+(i))){
				inner = inner+PlayerPrefs.GetString("diary_"+(i))+"}";
			}
		}
		if(inner.Length > 100){
			CloseWindow();
			MakeLoadingPanel();
			gs.SaveToCloud();
		}else{
			ui.ShowInfoWindow(427);
		}
	}
	/// <summary>
	/// Only the yes answer to question 429 reaches CloudLoadFinal.
	/// </summary>
	void CloudLoad(){
		ui.ShowQuestionWindowYN(429,this.gameObject,"CloudLoadFinal",this.gameObject,"CloseWindow");
	}
	
	void CloudLoadFinal(){
		// The question window is closed before the loading panel appears, and EndLoad destroys
		// that panel later.
		CloseWindow();
		MakeLoadingPanel();
		gs.LoadFromCloud();
	}
	
	
	//업적 제어 관련
	void ShowAchievement(){
		// Uses the same login check as ShowCloudPanel, asking question 398 when the player is
		// logged out.
		if(gs.Checking()){
			gs.ShowAchievement();
		}else{
			ui.ShowQuestionWindowYN(398,this.gameObject,"CloseAndLoginStart",this.gameObject,"CloseWindow");
		}
	}
	void CheckAchievement(){
		// The achievement pass starts only when the player is logged in.
		if(gs.Checking()){
			CheckAchievementStart();
		}else{
			ui.ShowQuestionWindowYN(398,this.gameObject,"CloseAndLoginStart",this.gameObject,"CloseWindow");
		}
	}
	
	/// <summary>
	/// Clears both flag sets so that a repeated run sends everything again. It then reads diary_0
	/// to diary_29, splits each entry on '|', and when the fifth field is longer than 10
	/// characters, DataSet.ParseArrayToBool turns it into switches whose fixed indices set the
	/// found flags.
	/// </summary>
	void CheckAchievementStart(){
		MakeLoadingPanel();
		robin = false;
		alfredo = false;
		mishel = false;
		pieberry = false;
		sophia = false;
		alflady = false;
		dwarf = false;
		pandaKum = false;
		rudina = false;
		nuke = false;
		merchant = false;
		ralph = false;
		sera = false;
		justice = false;
		teacher = false;
		
		robin0 = false;
		alfredo0 = false;
		mishel0 = false;
		pieberry0 = false;
		sophia0 = false;
		alflady0 = false;
		dwarf0 = false;
		pandaKum0 = false;
		rudina0 = false;
		nuke0 = false;
		merchant0 = false;
		ralph0 = false;
		sera0 = false;
		justice0 = false;
		teacher0 = false;
		for(int i=0; i<30; i++){
			if(PlayerPrefs.HasKey("diary_"+(i))){
				string[] diaryStat = PlayerPrefs.GetString("diary_"+(i)).Split('|');
				//미리 적힌 바 추출
				//체크
				if(diaryStat.Length>4 && diaryStat[4].Length > 10){
					bool[] switchList = dataSet.ParseArrayToBool(diaryStat[4]);
					for(int j=0; j<switchList.Length; j++){
						// Flags only change from false to true, so one qualifying diary entry is
						// enough. These first three also count when a PlayerPrefs int with the
						// same name equals 1.
						if(switchList[106] || PlayerPrefs.GetInt("robin") == 1){
							robin = true;
						}
						if(switchList[156] || PlayerPrefs.GetInt("alfredo") == 1){
							alfredo = true;
						}
						if(switchList[107] || PlayerPrefs.GetInt("mishel") == 1){
							mishel = true;
						}
						if(switchList[72]){
							pieberry = true;
						}
						if(switchList[140]){
							sophia = true;
						}
						if(switchList[200]){
							alflady = true;
						}
						if(switchList[90]){
							dwarf = true;
						}
						if(switchList[163]){
							pandaKum = true;
						}
						if(switchList[136]){
							rudina = true;
						}
						if(switchList[138]){
							nuke = true;
						}
						if(switchList[151]){
							merchant = true;
						}
						if(switchList[88]){
							ralph = true;
						}
						if(switchList[56]){
							sera = true;
						}
						if(switchList[193]){
							justice = true;
						}
						if(switchList[96]){
							teacher = true;
						}
					}
				}
			}
		}
		
		// Starts the chain at once; the loading panel made above stays up until the final step
		// calls EndLoad.
		CheckAchievementStepByStep();
	}
	
	void RobinLoading(){
		// Called one second after the first report, so step 1 sets its progress label late, while
		// the other steps set theirs right away.
		loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 1 / 15 >";
	}
	
	/// <summary>
	/// Each call sends the first achievement whose found flag is set and whose sent flag is not,
	/// marks it as sent, and schedules itself again in stepTimes (8) seconds. When none are left,
	/// it shows info 477 and removes the loading panel. For example, if only sophia and teacher are
	/// found, the calls show 5/15, then 15/15 eight seconds later, and finish eight seconds after
	/// that.
	/// </summary>
	void CheckAchievementStepByStep(){
		float stepTimes = 8f;
		if(robin && !robin0){
			Invoke("RobinLoading",1f);
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_01");
			robin0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(alfredo && !alfredo0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 2 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_02");
			alfredo0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(mishel && !mishel0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 3 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_03");
			mishel0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(pieberry && !pieberry0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 4 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_04");
			pieberry0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(sophia && !sophia0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 5 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_05");
			sophia0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(alflady && !alflady0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 6 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_06");
			alflady0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(dwarf && !dwarf0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 7 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_07");
			dwarf0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(pandaKum && !pandaKum0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 8 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_08");
			pandaKum0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(rudina && !rudina0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 9 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_09");
			rudina0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(nuke && !nuke0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 10 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_10");
			nuke0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(merchant && !merchant0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 11 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_11");
			merchant0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(ralph && !ralph0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 12 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_12");
			ralph0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(sera && !sera0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 13 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_13");
			sera0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(justice && !justice0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 14 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_14");
			justice0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else if(teacher && !teacher0){
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = ui.GetInfoText(419)+"\n< 15 / 15 >";
			dataSet.CheckAchievement("YOUR_ACHIEVEMENT_ID_15");
			teacher0 = true;
			Invoke("CheckAchievementStepByStep",stepTimes);
		}else{
			ui.ShowInfoWindow(ui.GetInfoText(477));
			EndLoad();
		}
		
	}
	
	
	
	void CloseAndLoginStart(){
		// Called on the yes answer to question 398: it closes the question, then switches the
		// login state.
		CloseWindow();
		CheckLogin();
	}
	
	void MakeLoadingPanel(){
		// Instantiates the UI/loadingPanel prefab under the canvas and scales it by ui.multiRatio;
		// each call replaces the reference in loadingPanel with the new instance.
		loadingPanel = Instantiate(Resources.Load("UI/loadingPanel") as GameObject, ui.canvasPosition, Quaternion.identity) as GameObject;
		loadingPanel.transform.SetParent(ui.canvasTransform);
		loadingPanel.transform.localScale *= ui.multiRatio;
	}
	
	void CheckLogOut(){
		// Polls every 0.5 seconds until the player shows as logged out, then resets the labels and
		// shows info 393. After outTimes reaches 10, which takes 20 polls or about ten seconds, it
		// stops and shows info 394 instead.
		if(!gs.Checking()){
			Destroy(loadingPanel);
			loginText.text = ui.GetInfoText(391);
			statText.text = ui.GetInfoText(442);
			statText.color = new Color(1f,0.9f,0.3f,1f);
			ui.ShowInfoText(393,true);
		}else if(outTimes<10f){
			outTimes += 0.5f;
			Invoke("CheckLogOut",0.5f);
		}else{
			ui.ShowInfoText(394,true);
			Destroy(loadingPanel);
		}
		// Runs on every poll, including while still waiting, and destroys any object named exactly
		// loadingPanel.
		if(GameObject.Find("loadingPanel")){
			Destroy(GameObject.Find("loadingPanel").gameObject);
		}
	}
	
	void CheckLogin(){
		// Logs in when logged out; otherwise resets outTimes, schedules CheckLogOut half a second
		// ahead and then asks for logout.
		MakeLoadingPanel();
		if(!gs.Checking()){
			gs.LoginGPGS();
		}else{
			outTimes = 0f;
			Invoke("CheckLogOut",0.5f);
			gs.LogoutGPGS();
		}
	}
	
	void OKLoginCheck(){
		// Refreshes the labels from the current login state, showing 434 when still logged out and
		// 397 when logged in.
		Destroy(loadingPanel);
		if(!gs.Checking()){
			loginText.text = ui.GetInfoText(391);
			statText.text = ui.GetInfoText(442);
			statText.color = new Color(1f,0.9f,0.3f,1f);
			ui.ShowInfoText(434,true);
		}else{
			loginText.text = ui.GetInfoText(392);
			statText.text = string.Empty;
			statText.color = new Color(0.55f,0.95f,1f,1f);
			ui.ShowInfoText(397,true);
		}
	}
		
	void CloseWindow(){
		// Used as the no answer of every yes/no question on this panel.
		ui.CloseNowWindow();
	}
}

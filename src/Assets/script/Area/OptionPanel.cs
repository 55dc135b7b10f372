/*
 * Runs the options window. On start it links each button back to this panel and labels every
 * toggle from its PlayerPrefs value; each toggle method then flips that same pref, relabels its
 * button, carries the change into DataSet or the play UI and shows a notice. Which UI it talks to
 * depends on DataSet: on the title screen the return button becomes a Change Language button, in
 * play it uses PlayControl, at home HomeControl. ToTitle only asks for confirmation, and only a
 * yes answer reaches ToTitleFinal or ToStartScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionPanel : MonoBehaviour {
	PlayControl playUI;
	HomeControl homeUI;
	UIOperator ui;
	DataSet dataSet;
	GameObject movingOption;
	GameObject bgmButton;
	GameObject soundButton;
	GameObject trainingButton;
	GameObject patButton;
	/// <summary>
	/// Set to true in Start and read by Start and ToTitle to choose between the language behaviour
	/// and the return-to-title behaviour of the same button.
	/// </summary>
	bool changeLanguage;

	void Start () {
		GameObject SM = GameObject.Find("SystemManager").gameObject;
		ui = SM.GetComponent<UIOperator> ();
		dataSet = SM.GetComponent<DataSet> ();
		changeLanguage = true;
		// At most one of playUI and homeUI is found, and neither on the title screen; later
		// methods test them for null to know where the panel is open.
		if (!dataSet.titleMode) {
			if (!dataSet.nowHome) {
				playUI = GameObject.Find ("playUI").GetComponent<PlayControl> ();
			} else {
				homeUI = GameObject.Find ("homeUI").GetComponent<HomeControl> ();
			}
		} else {
			if(!changeLanguage){
				Destroy (GameObject.Find ("button_toTitle").gameObject);
			} else {
				// On the title screen the return button is relabelled directly, with infoTextNum
				// set to 0, and pointed at this panel so its press is handled here.
				GameObject textOBJ = GameObject.Find ("button_toTitle/Text").gameObject;
				textOBJ.GetComponent<SimpleUIText> ().infoTextNum = 0;
				textOBJ.GetComponent<Text> ().text = "Change Language";
				transform.Find (gameObject.name + "_sub/button_toTitle").GetComponent<ButtonBasic> ().targetObj = gameObject;
			}
		}
		// Every button reports back to this panel through targetObj. The child paths start with
		// this object's own name, so the prefab's children must keep that naming.
		movingOption = transform.Find (gameObject.name + "_sub/button_movingOption").gameObject;
		movingOption.GetComponent<ButtonBasic> ().targetObj = gameObject;
		bgmButton = transform.Find (gameObject.name + "_sub/button_bgm").gameObject;
		bgmButton.GetComponent<ButtonBasic> ().targetObj = gameObject;
		soundButton = transform.Find (gameObject.name + "_sub/button_sound").gameObject;
		soundButton.GetComponent<ButtonBasic> ().targetObj = gameObject;
		transform.Find (gameObject.name + "_sub/button_close").GetComponent<ButtonBasic> ().targetObj = gameObject;
		trainingButton = transform.Find (gameObject.name + "_sub/button_training").gameObject;
		trainingButton.GetComponent<ButtonBasic> ().targetObj = gameObject;
		patButton = transform.Find (gameObject.name + "_sub/button_pat").gameObject;
		patButton.GetComponent<ButtonBasic> ().targetObj = gameObject;
		// GetInt returns 0 for a missing key, so on first run each toggle shows its 0-state label.
		// The pair of text ids chosen here must match the pair used by the matching toggle method
		// below.
		if (PlayerPrefs.GetInt ("noBGM") == 1) {
			bgmButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (214);
		} else {
			bgmButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (213);
		}
		if (PlayerPrefs.GetInt ("noSoundEffect") == 1) {
			soundButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (216);
		} else {
			soundButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (215);
		}
		if (PlayerPrefs.GetInt ("trainingSpeed") == 1) {
			trainingButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (259);
		} else {
			trainingButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (258);
		}
		if (PlayerPrefs.GetInt ("patAttack") == 1) {
			patButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (308);
		} else {
			patButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (307);
		}
		if (PlayerPrefs.GetInt ("joystickMode") == 1) {
			movingOption.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (206);
		} else {
			movingOption.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (207);
		}
		// Outside the title screen the return button is wired here, since the earlier branch only
		// handled title mode.
		if (!dataSet.titleMode) {
			transform.Find (gameObject.name + "_sub/button_toTitle").GetComponent<ButtonBasic> ().targetObj = gameObject;
		}
	}

	void ShowGooglePanel(){
		ui.CreateWindow ("googlePlayPanel");
	}
	
	/// <summary>
	/// Both answers are routed by method name to this object: yes goes to ToTitleFinal or
	/// ToStartScene, no goes to CloseWindow.
	/// </summary>
	void ToTitle () {
		if(!changeLanguage){
			ui.ShowQuestionWindowYN (223, gameObject, "ToTitleFinal", gameObject, "CloseWindow");
		}else{
			if (dataSet.titleMode) {
				ui.ShowQuestionWindowYN (491, gameObject, "ToStartScene", gameObject, "CloseWindow");
			} else {
				ui.ShowQuestionWindowYN (223, gameObject, "ToTitleFinal", gameObject, "CloseWindow");
			}
		}
	}

	/// <summary>
	/// Removing languageOption makes RogoAnimation show its language panel again, because it only
	/// does so when that key is absent. The SystemManager object is destroyed before the scene
	/// load.
	/// </summary>
	void ToStartScene () {
		PlayerPrefs.DeleteKey ("languageOption");
		Destroy (GameObject.Find ("SystemManager").gameObject);
		Application.LoadLevel ("StartScene");
	}

	/// <summary>
	/// Fades to black over 2 seconds and loads Title through ChangeToTitle after the same 2
	/// seconds, so the switch happens once the screen is dark. In play the event operator is also
	/// flagged as busy for the fade.
	/// </summary>
	void ToTitleFinal () {
		ui.CloseNowWindow ();
		if (playUI) {
			playUI.CloseCenter ();
			playUI.eventOperator.eventOperating = true;
			playUI.eventOperator.ScreenColorEffect ("0,0,0,1", "2");
		} else {
			GameObject.Find ("SystemManager").GetComponent<EventOperator> ().ScreenColorEffect ("0,0,0,1", "2");
		}
		Invoke ("ChangeToTitle", 2.0f);
		// At home the home UI also lowers its panel and runs its own ToTitle alongside the fade.
		if (homeUI) {
			homeUI.DownPanel ();
			homeUI.ToTitle ();
		}
	}

	void ChangeToTitle () {
		Application.LoadLevel ("Title");
	}
	
	void CloseWindow () {
		ui.CloseNowWindow ();
	}

	/// <summary>
	/// A pref value of 1 means sound effects are off. Each branch switches to the other state,
	/// writing the pref and DataSet.soundEffectOption together so the saved and runtime settings
	/// agree.
	/// </summary>
	void ChangeSoundOption(){
		if (PlayerPrefs.GetInt ("noSoundEffect") == 1) {
			soundButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (215);
			PlayerPrefs.SetInt ("noSoundEffect", 0);
			dataSet.soundEffectOption = true;
			ui.ShowInfoText (219, true);
		} else {
			soundButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (216);
			dataSet.soundEffectOption = false;
			PlayerPrefs.SetInt ("noSoundEffect", 1);
			ui.ShowInfoText (220, true);
		}
	}

	/// <summary>
	/// Unlike the sound and music toggles, no DataSet field is updated here; only the pref and the
	/// label change.
	/// </summary>
	void SetPatAttack(){
		if (PlayerPrefs.GetInt ("patAttack") == 1) {
			patButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (307);
			PlayerPrefs.SetInt ("patAttack", 0);
			ui.ShowInfoText (309, true);
		} else {
			patButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (308);
			PlayerPrefs.SetInt ("patAttack", 1);
			ui.ShowInfoText (310, true);
		}
	}

	void SetTrainingSpeed(){
		if (PlayerPrefs.GetInt ("trainingSpeed") == 1) {
			trainingButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (258);
			PlayerPrefs.SetInt ("trainingSpeed", 0);
			ui.ShowInfoText (261, true);
		} else {
			trainingButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (259);
			PlayerPrefs.SetInt ("trainingSpeed", 1);
			ui.ShowInfoText (260, true);
		}
	}
	
	/// <summary>
	/// Turning music back on picks the track to resume from the scene's CanvasStarter: BGM2 when
	/// its switch is on and BGM1's switch is off, otherwise BGM. The name is empty when BGM is
	/// unset, and BGM_title when there is no Canvas or no CanvasStarter on it. Playback starts 0.5
	/// seconds later, after nowBGMname is cleared.
	/// </summary>
	void ChangeBGMOption(){
		if (PlayerPrefs.GetInt ("noBGM") == 1) {
			bgmButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (213);
			PlayerPrefs.SetInt ("noBGM", 0);
			dataSet.bgmOption = true;
			string tempBGM = string.Empty;
			if (GameObject.Find ("Canvas")) {
				CanvasStarter CS = GameObject.Find ("Canvas").GetComponent<CanvasStarter> ();
				if (CS != null) {
					if (CS.BGM != null) {
						if (dataSet.switchList [CS.BGM2switch]) {
							if (!dataSet.switchList [CS.BGM1switch]) {
								tempBGM = CS.BGM2.name;
							} else {
								tempBGM = CS.BGM.name;
							}
						} else {
							tempBGM = CS.BGM.name;
						}
					} else {
						tempBGM = string.Empty;
					}
				} else {
					tempBGM = "BGM_title";
				}
			} else {
				tempBGM = "BGM_title";
			}
			dataSet.nowBGMname = string.Empty;
			dataSet.PlayBGMDelay (tempBGM, 0.5f);
			ui.ShowInfoText (217, true);
		} else {
			ui.ShowInfoText (218, true);
			bgmButton.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (214);
			dataSet.audioSource.Stop ();
			PlayerPrefs.SetInt ("noBGM", 1);
			dataSet.bgmOption = false;
		}
	}

	/// <summary>
	/// The saved joystick mode is always flipped. The live joystick is switched and shown or hidden
	/// only when the panel is open during play, the only case in which playUI is set.
	/// </summary>
	void ChangeMovingOption () {
		if (PlayerPrefs.GetInt ("joystickMode") == 1) {
			movingOption.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (207);
			if (playUI) {
				playUI.joystickMode = false;
				playUI.joystick.GetComponent<JoystickButton> ().joystickMode = false;
				playUI.joystick.GetComponent<JoystickButton> ().Hide ();
			}
			PlayerPrefs.SetInt ("joystickMode", 0);
			ui.ShowInfoText (209, true);
		} else {
			ui.ShowInfoText (208, true);
			movingOption.transform.Find ("Text").GetComponent<Text> ().text = ui.GetInfoText (206);
			PlayerPrefs.SetInt ("joystickMode", 1);
			if (playUI) {
				playUI.joystickMode = true;
				playUI.joystick.GetComponent<JoystickButton> ().joystickMode = true;
				playUI.joystick.GetComponent<JoystickButton> ().Show ();
			}
		}
	}
}

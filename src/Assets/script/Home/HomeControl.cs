/*
 * Drives the home HUD panel. SetPosition must run first to fetch the SystemManager components and
 * the child UI. After that, LateUpdate sweeps the clock hand toward the angle read from
 * dataSet.worldTime whenever no event or panel is open. ToHome starts an Invoke-timed chain that
 * animates the player, destroys it, fades the screen and loads the home scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeControl : MonoBehaviour {
	GameObject playerObj;
	EventOperator eventOperator;
	UIOperator ui;
	Vector3 movingDestination;
	Camera mainCamera;
	Player player;
	DataSet dataSet;
	bool homing;
	RectTransform clockArm;
	Animator bAnim;
	GameObject playerBattleInfoBar;
	bool clockAnimation;
	float targetAngle;
	float nowAngle;
	bool clockSoundStart;

	/// <summary>
	/// The hand turns at 125 degrees per second and overshoots by 5 degrees before snapping back.
	/// For targetAngle 100 it stops once nowAngle reaches -105 or lower, then is set to about -100.
	/// An open event or panel stops the ticking sound, and clearing clockSoundStart lets it restart
	/// when the sweep resumes.
	/// </summary>
	void LateUpdate () {
		if (eventOperator.eventOperating || ui.panelList.Count > 0) {
			if (clockSoundStart) {
				dataSet.StopSpecialSound ();
				clockSoundStart = false;
			}
		}
		if (!eventOperator.eventOperating && ui.panelList.Count == 0 && clockAnimation) {
			if (nowAngle > -targetAngle - 5f) {
				if (!clockSoundStart) {
					dataSet.PlaySpecialSound ("clockArm");
					clockSoundStart = true;
				}
				nowAngle -= Time.deltaTime * 125f;
				clockArm.rotation = Quaternion.Euler(0,0,nowAngle);
			} else {
				dataSet.PlaySound ("clockOK");
				dataSet.StopSpecialSound ();
				clockArm.rotation = Quaternion.Euler(0,0,nowAngle+5f);
				clockAnimation = false;
			}
		}
	}

	/// <summary>
	/// Acts only at the capped 270-degree time with nothing open, showing window 145 by day or 147
	/// in night mode.
	/// </summary>
	void CheckClockInfo() {
		if (!eventOperator.eventOperating && ui.panelList.Count == 0 && targetAngle == 270f) {
			if (!dataSet.nightMode) {
				ui.ShowInfoWindow(145);
			} else {
				ui.ShowInfoWindow(147);
			}
		}
	}

	/// <summary>
	/// nowAngle is not reset, so a new sweep continues from the hand's current angle. The cap is
	/// also written back, so a world time of 310 becomes 270 in both places.
	/// </summary>
	public void SetClock() {
		clockAnimation = true;
		targetAngle = dataSet.worldTime;
		if (targetAngle > 270f) {
			targetAngle = 270f;
			dataSet.worldTime = 270f;
		}
	}

	/// <summary>
	/// Each child is looked up by a fixed path under BottomCenter, so renaming those objects breaks
	/// this setup.
	/// </summary>
	public void SetPosition () {
		GameObject ss = GameObject.Find ("SystemManager").gameObject;
		eventOperator = ss.GetComponent<EventOperator> ();
		ui = ss.GetComponent<UIOperator> ();
		dataSet = ss.GetComponent<DataSet> ();
		eventOperator.eventOperating = false;
		playerBattleInfoBar = transform.Find("BottomCenter/panel").gameObject;
		bAnim = transform.Find ("BottomCenter/panel").GetComponent<Animator> ();
		clockArm = transform.Find ("BottomCenter/panel/clockImage/clockArm").GetComponent<RectTransform> ();
		string[] s = ui.GetInfoText (164 + dataSet.storyLine).Split ('n');
		SetClock ();
		playerObj = eventOperator.playerObj;
		player = playerObj.GetComponent < Player > ();
		mainCamera = ui.mainCamera;
		transform.Find ("BottomCenter").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -400);
		transform.Find ("BottomCenter/panel/button_tip").GetComponent<ButtonBasic> ().targetObj = gameObject;
		transform.Find ("BottomCenter/panel/button_stat").GetComponent<ButtonBasic> ().targetObj = gameObject;
		transform.Find ("BottomCenter/panel/button_diary").GetComponent<ButtonBasic> ().targetObj = gameObject;
		transform.Find ("BottomCenter/panel/button_setting").GetComponent<ButtonBasic> ().targetObj = gameObject;
		if (dataSet.tipList.Count == 0) {
			transform.Find("BottomCenter/panel/button_tip").GetComponent<Button>().interactable = false;
		}
		SetHpBar ();
	}
	void ShowDiarySelection() {
		// Text 174 asks the question, and choices 175 and 176 call OpenSave or OpenLoad on this
		// object by name.
		ui.ShowQuestionWindow_long (gameObject, 174, 175, "OpenSave", 176, "OpenLoad");
	}
	void ShowOption() {
		ui.CreateWindow ("optionPanel");
	}
	public void ToTitle() {
		eventOperator.eventOperating = true;
		eventOperator.ScreenColorEffect ("0,0,0,1", "2");
		Invoke ("ChangeToTitle", 2.0f);
	}
	void ChangeToTitle() {
		Application.LoadLevel ("Title");
	}
	/// <summary>
	/// OpenSave and OpenLoad open the same diaryPanel and differ only in the opening flag set on
	/// ui.nowPanel right after it is created.
	/// </summary>
	void OpenSave() {
		ui.CloseNowWindow ();
		ui.CreateWindow ("diaryPanel");
		ui.nowPanel.GetComponent<DiaryPanel> ().opening = false;
	}
	void OpenLoad() {
		ui.CloseNowWindow ();
		ui.CreateWindow ("diaryPanel");
		ui.nowPanel.GetComponent<DiaryPanel> ().opening = true;
	}
	void ShowTip() {
		ui.CreateWindow ("tipPanel");
	}
	void ShowStat() {
		ui.CreateWindow ("statPanel");
	}
	/// <summary>
	/// StartEvent and DownPanel play the same closing animation. EndEvent raises the panel again
	/// through UpPanel after 0.2 s.
	/// </summary>
	public void StartEvent() {
		bAnim.Play ("battleInfoWindowClose_sub");
	}
	public void EndEvent() {
		Invoke ("UpPanel", 0.2f);
	}
	public void UpPanel() {
		bAnim.Play ("battleInfoWindowOpen");
	}
	public void DownPanel() {
		bAnim.Play ("battleInfoWindowClose_sub");
	}
	/// <summary>
	/// Parsing the values as floats makes the ratio fractional, so hp 30 of maxHp 40 fills the
	/// slider to 0.75.
	/// </summary>
	void SetHpBar() {
		playerBattleInfoBar.transform.Find ("hpText").GetComponent<Text> ().text = dataSet.hp.ToString () + " / " + dataSet.maxHp.ToString ();
		playerBattleInfoBar.transform.Find ("playerHpBar").GetComponent<Slider> ().value = float.Parse(dataSet.hp.ToString()) / float.Parse(dataSet.maxHp.ToString());
		playerBattleInfoBar.transform.Find ("mpText").GetComponent<Text> ().text = dataSet.mp.ToString () + " / " + dataSet.maxMp.ToString ();
		playerBattleInfoBar.transform.Find ("playerMpBar").GetComponent<Slider> ().value = float.Parse(dataSet.mp.ToString()) / float.Parse(dataSet.maxMp.ToString());
	}
	/// <summary>
	/// homing blocks re-entry. Timeline: at 3.0 s WarpTalk runs, at 3.5 s HideCharacter destroys
	/// the player, 1 s later HomeWarp fades, and 2 s after that ChangeScene loads the home, about
	/// 6.5 s in all.
	/// </summary>
	public void ToHome() {
		if (!homing) {
			homing = true;
			eventOperator.eventOperating = true;
			player.Animate ("homeMagic", 0.2f);
			dataSet.PlaySound ("magic_1");
			Invoke ("HideCharacter", 3.5f);
			if (!dataSet.lose) {
				playerObj.transform.rotation = Quaternion.Euler (0, 150f, 0);
			}
			GameObject effect = Instantiate (Resources.Load ("Effect/homeMagic") as GameObject, playerObj.transform.position + new Vector3 (0.3f, 0, -0.3f), Quaternion.identity) as GameObject;
			Invoke ("WarpTalk", 3.0f);
			dataSet.specificFootSoundMode = false;
		}
	}
	void WarpTalk() {
		// The talk shows only when the player faces yaw 150, which ToHome sets unless dataSet.lose
		// is true.
		if (Mathf.Round (playerObj.transform.rotation.eulerAngles.y) == 150f) {
			ui.MiniTalkWindow (playerObj, "288");
			(GameObject.Find ("miniTalkBox/Image").GetComponent<itemMiniPopSprite>()).enabled = false;
		}
	}
	void HideCharacter() {
		Destroy (playerObj);
		if (dataSet.nowHomeLocation.Length < 1) {
			dataSet.nowHomeLocation = "LunaHouse_cave";
		}
		Invoke ("HomeWarp", 1f);
	}
	void HomeWarp() {
		eventOperator.ScreenColorEffect ("0,0,0,1", "2");
		Invoke ("ChangeScene", 2f);
	}
	/// <summary>
	/// HomeEvent reads afterHomeMagic during the next scene's setup frame to play the arrival
	/// animation instead of the door entry.
	/// </summary>
	void ChangeScene() {
		dataSet.iniStartPos = "warpPoint";
		dataSet.afterHomeMagic = true;
		Application.LoadLevel (dataSet.nowHomeLocation);
	}
}

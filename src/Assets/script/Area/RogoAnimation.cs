/*
 * Plays the startup logo sequence as a step machine in LateUpdate and, in parallel, asks the
 * Android activity for a permission. Step 0 fades the black cover out and waits 2.3 seconds, step
 * 2 fades it back in and removes the logo, and step 3 fades the whole group. The permission answer
 * arrives through the string callbacks below, which can hold step 0 through waiting and set
 * permissionOk. At the end, permissionOk decides between loading Title, showing the language panel
 * and revealing the permission text.
 */
using UnityEngine;
using UnityEngine.UI;

public class RogoAnimation : MonoBehaviour {
	CanvasGroup cg;
	CanvasGroup black;
	int step;
	bool setting;
	Transform cvt;
	float multiRatio;
	public bool multiLanguage;
	public bool chinese;
	bool waiting;
	float waitTimes = 2.3f;
	bool permissionOk = true;

	void LateUpdate () {
		if (!setting) {
			cg = GetComponent<CanvasGroup> ();
			black = transform.Find ("Panel/blackImage").GetComponent<CanvasGroup> ();
			cvt = GameObject.Find ("Canvas").transform;
			// Wide screens are capped at 1920 pixels wide while keeping the aspect ratio:
			// 2560x1440 becomes 1920x1080, giving a multiRatio of 1.35.
			if (Screen.width > 1920) {
				int height = Mathf.FloorToInt (1920f * Screen.height / Screen.width);
				multiRatio = height / 800f;
				Screen.SetResolution (1920, height, true);
			} else {
				multiRatio = Screen.height / 800f;
			}
			Invoke ("CheckPermission", 1.5f);
			setting = true;
		}
		switch (step) {
		case 0:
			if (black.alpha > 0) {
				black.alpha -= 1.5f * Time.deltaTime;
			} else {
				if (!waiting) {
					if (waitTimes > 0) {
						waitTimes -= Time.deltaTime;
					} else {
						// NextStep and step++ each add one, so step goes from 0 to 2 and there is
						// no case 1.
						NextStep ();
						step++;
					}
				}
			}
			break;
		case 2:
			if (black.alpha < 1) {
				black.alpha += 1.5f * Time.deltaTime;
			} else {
				Destroy (transform.Find ("Panel/kiwiImage").gameObject);
				Destroy (transform.Find ("Panel/companyName").gameObject);
				Destroy (transform.Find ("Panel/Image").gameObject);
				Invoke ("NextStep", 4.2f);
				step++;
			}
			break;
		case 3:
			if (cg.alpha > 0) {
				cg.alpha -= 1 * Time.deltaTime;
			} else {
				step = 100;
				if (permissionOk) {
					if (multiLanguage) {
						if (chinese) {
							PlayerPrefs.SetString("languageOption", "cn");
							PlayerPrefs.SetInt("onlyOneLanguage", 1);
							Application.LoadLevel("Title");
						} else {
							// A language panel is shown only when no language has been saved yet;
							// otherwise the saved choice is kept and Title loads.
							if (!PlayerPrefs.HasKey ("languageOption")) {
								Transform canvasTransform = GameObject.Find ("Canvas").transform;
								GameObject languagePanel = Instantiate (Resources.Load ("UI/languagePanel")as GameObject, canvasTransform.position, Quaternion.identity) as GameObject;
								languagePanel.transform.localScale *= Screen.height / 800f;
								languagePanel.transform.SetParent (canvasTransform.transform);
								languagePanel.name = "languagePanel";
							} else {
								Application.LoadLevel ("Title");
							}
						}
					} else {
						Application.LoadLevel ("Title");
					}
				} else {
					if (multiLanguage) {
						if (!PlayerPrefs.HasKey ("languageOption")) {
							GameObject.Find ("PermissionText_en").GetComponent<Text> ().color = new Color (1, 1, 1, 1);
						} else {
							// The visible text follows the saved language code and falls back to
							// the English object when none is saved.
							GameObject.Find ("PermissionText_" + PlayerPrefs.GetString ("languageOption")).GetComponent<Text> ().color = new Color (1, 1, 1, 1);
						}
					} else {
						GameObject.Find ("PermissionText").GetComponent<Text> ().color = new Color (1, 1, 1, 1);
					}
				}
			}
			break;
		}
	}

	void CheckPermission () {
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		// A missing key reads as 0, so the permission is requested unless a never-ask answer was
		// recorded.
		if (PlayerPrefs.GetInt ("neverCheckPermission") == 0) {
			jo.Call ("CheckPermission");
		} else {
			jo.Call ("CheckNoPermission");
		}
	}

	void WaitPermissionResult (string rs) {
		if (rs == "wait") {
			waiting = true;
		}
	}

	void NextStep() {
		step++;
	}

	void SetPermission (string rs) {
		if (rs == "no") {
			permissionOk = false;
		} else if (rs == "ok") {
			permissionOk = true;
		}
	}

	void SetPermissionNeverAgain (string rs) {
		if (rs == "ok") {
			PlayerPrefs.SetInt ("neverCheckPermission", 1);
			permissionOk = false;
			waiting = false;
		}
	}

	void GetPermission (string rs) {
		waiting = false;
		if (rs == "no") {
			permissionOk = false;
		} else if (rs == "ok") {
			PlayerPrefs.SetInt ("neverCheckPermission", 0);
			permissionOk = true;
		}
	}	
}

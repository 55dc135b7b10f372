/*
 * Runs the home room scene. Its first LateUpdate looks up SystemManager components, marker points
 * and icons. It then places the player according to how they arrived (through the door, by home
 * magic, after sleeping, or under dataSet.homeEvent) and spawns the homeUI HUD, calling its
 * SetPosition. Later frames add to playTime and stop the nav agent on arrival. On mouse release
 * they raycast RoomObject colliders and run the player to a matching point, where ShowPanel opens
 * the window named after the clicked object. Most small methods run as named Invoke callbacks
 * forming timed sequences.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeEvent : MonoBehaviour {
	DataSet dataSet;
	UIOperator ui;
	EventOperator eventOperator;
	Camera mainCamera;
	bool setting;
	GameObject playerObj;
	NavMeshAgent agent;
	Animator anim;
	Vector3 doorPoint, centerPoint, potPoint, magicPoint, bedPoint, itemPoint;
	Vector3 potEyePos;
	GameObject cameraObj;
	bool lookingAtPlayer;
	Vector3 nowLookingPoint;
	Vector3 iniCameraPos;
	Quaternion iniCameraAngle;
	bool cameraToIniStats;
	Vector3 lookingDestination;
	bool moving;
	bool panelMoving;
	/// <summary>
	/// Name of the clicked RoomObject. ShowPanel passes it to CreateWindow and the arrival code
	/// finds the object by it, so collider objects must be named like their windows.
	/// </summary>
	string registeredPanel;
	bool panelReady;
	GameObject sm;
	GameObject homeUI;
	Vector3 warpPoint;
	/// <summary>
	/// Stays false until SetReadyOK, 0.5 s after setup, so clicks during the entry are ignored.
	/// </summary>
	bool homeReadyOK;
	/// <summary>
	/// Raised for 0.2 s after a window closes, so that same release is not read as a room-object
	/// touch.
	/// </summary>
	bool blockRoomObjTouch;

	Sprite bedSprite, potSprite, doorSprite, bookSprite, warpSprite, boxSprite;
	GameObject bedObj, potObj, doorObj, bookObj, warpObj, boxObj;

	void LateUpdate () {
		if (!setting) {
			sm = GameObject.Find ("SystemManager").gameObject;
			dataSet = sm.GetComponent<DataSet> ();
			ui = sm.GetComponent<UIOperator> ();
			eventOperator = sm.GetComponent<EventOperator> ();
			cameraObj = GameObject.Find ("mainCamera").gameObject;
			mainCamera = cameraObj.GetComponent<Camera> ();
			cameraObj.GetComponent<Camera> ().fieldOfView = 17f;
			playerObj = dataSet.playerObj;
			// Camera tracing to the player is turned off; this script moves the camera itself.
			eventOperator.cameraTraceToPlayer = false;

			bedSprite = Resources.Load ("UI/icon_sleep", typeof(Sprite)) as Sprite;
			potSprite = Resources.Load ("UI/icon_magicBook", typeof(Sprite)) as Sprite;
			doorSprite = Resources.Load ("UI/icon_door", typeof(Sprite)) as Sprite;
			bookSprite = Resources.Load ("UI/icon_magic", typeof(Sprite)) as Sprite;
			warpSprite = Resources.Load ("UI/icon_warp", typeof(Sprite)) as Sprite;
			boxSprite = Resources.Load ("UI/icon_item", typeof(Sprite)) as Sprite;

			bedObj = GameObject.Find ("bedPoint").gameObject;
			potObj = GameObject.Find ("potPanel").gameObject;
			doorObj = GameObject.Find ("doorPanel").gameObject;
			bookObj = GameObject.Find ("magicPanel").gameObject;
			warpObj = GameObject.Find ("warpCircleEvent").gameObject;
			boxObj = GameObject.Find ("itemBoxPanel").gameObject;

			anim = playerObj.GetComponent<Animator> ();
			agent = playerObj.GetComponent<NavMeshAgent> ();
			doorPoint = GameObject.Find ("doorPoint").transform.position;
			centerPoint = GameObject.Find ("startPoint").transform.position;
			potPoint = GameObject.Find ("potPoint").transform.position;
			magicPoint = GameObject.Find ("magicPoint").transform.position;
			bedPoint = GameObject.Find ("bedPoint").transform.position;
			itemPoint = GameObject.Find ("itemPoint").transform.position;
			potEyePos = GameObject.Find ("potEyePoint").transform.position;
			dataSet.homeEventComponent = GetComponent<HomeEvent> ();
			dataSet.ReleaseSaveAndHome ();
			if(!dataSet.homeEvent){
				if (dataSet.savedPosition.Length == 0) {
					playerObj.transform.rotation = Quaternion.Euler (0, 270f, 0);
				}
				if (!dataSet.afterSleepAtHome) {
					// With switch 19 set and 20 not, any running event is cleared and the saved
					// position dropped, which lets the door entry below run.
					if (dataSet.switchList [19] && !dataSet.switchList [20]) {
						eventOperator.eventOperating = false;
						dataSet.savedPosition = string.Empty;
					}
					if (!dataSet.afterHomeMagic) {
						// Door entry: the player starts outside and the door animation plays. Then
						// ToCenter, 0.1 s later, plays the door sound and walks in to doorPoint_2.
						if (dataSet.savedPosition.Length == 0 && !eventOperator.eventOperating) {
							playerObj.transform.position = GameObject.Find ("doorOutPoint").transform.position;
							GameObject.Find ("doorObj").GetComponent<Animation> ().Play ("open");
							Invoke ("ToCenter", 0.1f);
						}
					} else {
						// Home-magic arrival: a lost battle is moved from BattleSystem.lose to
						// dataSet.lose and answered by LoseTalk after 2 s. StandUp at 3 s clears
						// panels and the event flag.
						if (!eventOperator.eventOperating) {
							playerObj.transform.position = centerPoint;
							playerObj.transform.rotation = Quaternion.Euler (0, 180f, 0);
						}
						if (sm.GetComponent<BattleSystem> ().lose) {
							Invoke ("LoseTalk", 2.0f);
							sm.GetComponent<BattleSystem> ().lose = false;
							dataSet.lose = true;
						}
						dataSet.PlaySound ("magic_1");
						anim.Play ("afterHomeMagic");
						dataSet.afterSleepAtHome = false;
						if (!dataSet.noAfterWarpTalk) {
							Invoke ("HomeAfterMagicTalk", 1.0f);
						}
						Invoke ("StandUp", 3);
					}
					PutStick ();
				} else {
					ui.ShowInfoText (232, true);
					playerObj.transform.position = bedPoint;
					PutStick ();
					playerObj.transform.rotation = Quaternion.Euler (0, 180f, 0);
					anim.Play ("idle_standing");
					dataSet.afterSleepAtHome = false;
					// Time advances 50 per sleep unless already at 270. 200 becomes 250, while 260
					// becomes 310 and is cut back to 270 by HomeControl.SetClock when the HUD's
					// SetPosition runs below. Message 245 appears only when the sum is exactly 30.
					if (dataSet.worldTime >= 270f) {
						ui.ShowInfoText (244, true);
					} else {
						dataSet.worldTime += 50f;
						if (dataSet.worldTime == 30f) {
							ui.ShowInfoText (245, true);
						}
					}
				}
			} else {
				// Under dataSet.homeEvent the door and center placement is skipped, and
				// noAfterWarpTalk is cleared once it has skipped the talk.
				if (dataSet.afterSleepAtHome) {
					playerObj.transform.position = bedPoint;
					anim.Play ("idle_standing");
				} else if (dataSet.afterHomeMagic) {
					if (sm.GetComponent<BattleSystem> ().lose) {
						Invoke ("LoseTalk", 2.0f);
						sm.GetComponent<BattleSystem> ().lose = false;
						dataSet.lose = true;
					}
					dataSet.PlaySound ("magic_1");
					anim.Play ("afterHomeMagic");
					dataSet.afterSleepAtHome = false;
					if (!dataSet.noAfterWarpTalk) {
						Invoke ("HomeAfterMagicTalk", 1.0f);
					} else {
						dataSet.noAfterWarpTalk = false;
					}
					Invoke ("StandUp", 3);
				}
			}
			// The HUD is created after time and flags are settled, since SetPosition reads
			// worldTime, hp and the tip list at once.
			GameObject canvas = GameObject.Find ("Canvas").gameObject;
			homeUI = Instantiate (Resources.Load ("UI/homeUI") as GameObject, canvas.transform.position, Quaternion.identity) as GameObject;
			homeUI.transform.localScale *= ui.multiRatio;
			homeUI.transform.SetParent (canvas.transform.Find ("BackgroundUI").transform);
			homeUI.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
			homeUI.SendMessage ("SetPosition");
			homeUI.name = "homeUI";
			dataSet.nowHome = true;
			dataSet.afterHomeMagic = false;
			dataSet.specificFootSoundMode = false;
			dataSet.swimmingMode = false;
			dataSet.swimOK = false;
			dataSet.savedPosition = string.Empty;
			// 0.5 s later SetReadyOK allows clicks. Another 0.5 s after that, CheckCenterBar
			// raises the HUD bar, or keeps it closed if an event is running.
			Invoke ("SetReadyOK", 0.5f);

			if (dataSet.testVersion && dataSet.switchList [298]) {
				EndDemoPlay ();
			}
			setting = true;
		} else {
			dataSet.playTime += Time.deltaTime;
		}

		// Unity's Vector3 == allows a tiny tolerance, so this fires on arrival. Resetting the
		// destination to the current position stops the agent.
		if (moving && playerObj.transform.position == agent.destination) {
			agent.SetDestination (playerObj.transform.position);
			anim.CrossFade ("idle_standing", 0.2f);
			moving = false;
		}
		if (panelMoving && !panelReady && playerObj.transform.position == agent.destination) {
			// Facing is kept to yaw only by zeroing the pitch and roll that LookAt gives.
			playerObj.transform.LookAt (GameObject.Find (registeredPanel).transform.position);
			playerObj.transform.rotation = Quaternion.Euler (0, playerObj.transform.rotation.eulerAngles.y, 0);
			agent.SetDestination (playerObj.transform.position);
			anim.CrossFade ("idle_standing", 0.2f);
			Invoke ("ShowPanel", 0.2f);
			if (ui.nowSignObj != null) {
				Destroy (ui.nowSignObj);
			}
			panelReady = true;
		}
		// A release counts only while the Animator is in Luna.idle_standing and nothing is moving,
		// open, animating or running an event.
		if (Input.GetMouseButtonUp (0) && playerObj) {
			if (anim.GetCurrentAnimatorStateInfo (0).IsName ("Luna.idle_standing")) {
				if (!blockRoomObjTouch && homeReadyOK) {
					if (playerObj.GetComponent<NavMeshAgent> ().velocity.magnitude == 0f && !dataSet.setting
					    && !dataSet.switchList [8] && !lookingAtPlayer && !panelMoving && ui.panelList.Count == 0
					    && !eventOperator.eventOperating && dataSet.nowHome) {
						ui.ResetNowAnimatingPanelList ();
						if (ui.nowAnimatingPanel.Count == 0) {
							Ray ray = mainCamera.ScreenPointToRay (Input.mousePosition);
							RaycastHit info;
							if (Physics.Raycast (ray.origin, ray.direction, out info, 100f)) {
								if (info.collider.gameObject.tag == "RoomObject") {
									bool f = true;
									// While a name sign is up for one object, clicks on a
									// different object are ignored.
									if (ui.signTargetObj && ui.nowSignObj && ui.signTargetObj != info.collider.gameObject) {
										f = false;
									}
									if (f) {
										registeredPanel = info.collider.gameObject.name;
										switch (registeredPanel) {
										case "centerPoint":
											// The warp circle is offered only with more than one
											// warp destination, and switch 23 then lets ShowPanel
											// open the warp list. The walk to the center happens
											// either way.
											if (dataSet.warpList.Count > 1) {
												dataSet.switchList [23] = true;
												dataSet.PlaySound ("signPop");
												ui.RoomObectNamePop (warpObj, 340);
											}
											MoveToPanel (centerPoint);
											break;
										case "potPanel":
											dataSet.PlaySound ("signPop");
											ui.RoomObectNamePop (potObj, 15);
											MoveToPanel (potPoint);
											break;
										case "itemBoxPanel":
											dataSet.PlaySound ("signPop");
											ui.RoomObectNamePop (boxObj, 342);
											MoveToPanel (itemPoint);
											break;
										case "bedPanel":
											dataSet.PlaySound ("signPop");
											ui.RoomObectNamePop (bedObj, 339);
											MoveToPanel (bedPoint);
											break;
										case "magicPanel":
											if (dataSet.switchList [120]) {
												dataSet.PlaySound ("signPop");
												ui.RoomObectNamePop (bookObj, 20);
												MoveToPanel (magicPoint);
											}
											break;
										case "doorPanel":
											dataSet.PlaySound ("signPop");
											ui.RoomObectNamePop (doorObj, 341);
											MoveToPanel (doorPoint);
											break;
										}
									}
								}
							}
						}
					}
				}
				// Switch 213 is cleared 0.2 s after every release in the idle state, whether or
				// not anything was hit.
				Invoke ("SwitchOff213", 0.2f);
			}
		}
		// Each frame the camera closes 5 × deltaTime of the remaining gap, about 8% at 60 fps. It
		// snaps into place once within 0.1 units.
		if (cameraToIniStats) {
			if (Vector3.Distance (cameraObj.transform.position, iniCameraPos) > 0.1f) {
				cameraObj.transform.LookAt (centerPoint);
				cameraObj.transform.position += (iniCameraPos - cameraObj.transform.position) * Time.deltaTime * 5f;
			} else {
				cameraObj.transform.position = iniCameraPos;
				cameraToIniStats = false;
			}
		}
		// Eases the same way toward nowLookingPoint while aiming at lookingDestination. It stops
		// without snapping, and while it runs it also blocks clicks.
		if (lookingAtPlayer) {
			cameraObj.transform.LookAt (lookingDestination);
			if (Vector3.Distance (cameraObj.transform.position, nowLookingPoint) > 0.1f) {
				cameraObj.transform.position += (nowLookingPoint - cameraObj.transform.position) * Time.deltaTime * 5f;
			} else {
				lookingAtPlayer = false;
			}
		}
	}
	void SwitchOff213() {
		dataSet.switchList[213] = false;
	}
	void SetCenterPointColliderOff() {
		GameObject.Find ("centerPoint").GetComponent<BoxCollider> ().enabled = false;
		Invoke ("SetCenterPointColliderOn", 0.2f);
	}
	void SetCenterPointColliderOn() {
		ui.nowAnimatingPanel.Clear ();
		GameObject.Find ("centerPoint").GetComponent<BoxCollider> ().enabled = true;
	}
	void SetReadyOK() {
		homeReadyOK = true;
		playerObj.GetComponent<Player> ().HideStick ();
		Invoke ("CheckCenterBar", 0.5f);
	}
	void CheckCenterBar() {
		if (!eventOperator.eventOperating) {
			homeUI.GetComponent<HomeControl> ().UpPanel ();
		} else {
			homeUI.GetComponent<HomeControl> ().StartEvent ();	
		}
	}
	void SleepMiniTalk1() {
		ui.MiniTalkWindow (GameObject.Find ("bedPoint5").gameObject, "4939");
	}
	void SleepMiniTalk2() {
		ui.MiniTalkWindow (GameObject.Find ("bedPoint3").gameObject, "4940");
	}
	/// <summary>
	/// Adds 25 to historyTime. Models other than luna_2 play sleepMotion_1 and are swapped 0.7 s
	/// later for the luna_sleep model. luna_2 instead turns to yaw 270 in LunaHouse_cave, or 12
	/// elsewhere, and plays sleep in place.
	/// </summary>
	void MakeSleepObj() {
		dataSet.historyTime += 25;
		if (dataSet.playerObjName != "luna_2") {
			playerObj.GetComponent<Animator> ().CrossFade ("sleepMotion_1", 0.2f);
			Invoke ("MakeSleepObj2", 0.7f);
		} else {
			if (Application.loadedLevelName == "LunaHouse_cave") {
				playerObj.transform.rotation = Quaternion.Euler (0, 270f, 0);
			} else {
				playerObj.transform.rotation = Quaternion.Euler (0, 12f, 0);
			}
			playerObj.GetComponent<Player> ().HideStick ();
			playerObj.GetComponent<Animator> ().CrossFade ("sleep", 0.2f);
		}
	}
	/// <summary>
	/// The sleep model is named playerObj2 and faces 180 in LunaHouse_cave, 270 elsewhere. Its two
	/// talk lines follow 0.7 s and 3.9 s later.
	/// </summary>
	void MakeSleepObj2() {
		Destroy (playerObj);
		float f = 270f;
		if (Application.loadedLevelName == "LunaHouse_cave") {
			f = 180f;
		}
		GameObject re = Instantiate (Resources.Load ("Character/luna_sleep") as GameObject, GameObject.Find ("bedPoint").transform.position, Quaternion.Euler (0f, f, 0f)) as GameObject;
		re.name = "playerObj2";
		re.GetComponent<Animator> ().Play ("sleepMotion_2");
		Invoke ("SleepMiniTalk1", 0.7f);
		Invoke ("SleepMiniTalk2", 3.9f);
	}
	public void SetHPMPBar() {
		homeUI.transform.Find ("BottomCenter/panel/playerHpBar").GetComponent<Slider> ().value = dataSet.hp / dataSet.maxHp;
		homeUI.transform.Find ("BottomCenter/panel/playerMpBar").GetComponent<Slider> ().value = dataSet.mp / dataSet.maxMp;
		homeUI.transform.Find ("BottomCenter/panel/hpText").GetComponent<Text> ().text = dataSet.hp + "/" + dataSet.maxHp;
		homeUI.transform.Find ("BottomCenter/panel/mpText").GetComponent<Text> ().text = dataSet.mp + "/" + dataSet.maxMp;
	}
	/// <summary>
	/// The window closes after 2 s, and CloseTalkWindow then clears the dataSet.lose set during
	/// arrival.
	/// </summary>
	void LoseTalk() {
		ui.CreateCharacterTalkWindow("luna", "crisis", "291", "0");
		Invoke ("CloseTalkWindow", 2.0f);
	}
	void CloseTalkWindow() {
		dataSet.lose = false;
		ui.CloseTalkWindow ();
	}
	void BlockRoomObjTouchOff() {
		blockRoomObjTouch = false;
	}
	void BlockRoomObjTouchOn() {
		blockRoomObjTouch = true;
		Invoke ("BlockRoomObjTouchOff", 0.2f);
	}
	void HomeAfterMagicTalk() {
		ui.MiniTalkWindow (playerObj, "289");
	}
	void StandUp() {
		ui.ClearPanelList ();
		eventOperator.eventOperating = false;
		anim.CrossFade("idle_standing", 1.0f);
	}
	/// <summary>
	/// Restores the 3.5 agent speed after the 5.2 run and sets switch 8, which stops further
	/// room-object clicks.
	/// </summary>
	void GoOut() {
		ui.CloseNowWindow ();
		agent.speed = 3.5f;
		GameObject.Find ("doorPoint").SendMessage ("SetColliderOn");
		dataSet.switchList [8] = true;
	}
	/// <summary>
	/// Opens the window only if none is open. For the center point it shows the warp list, facing
	/// yaw 180, only when switch 23 is set. Both flags are always cleared so the next click can
	/// start a move.
	/// </summary>
	void ShowPanel() {
		if (ui.panelList.Count == 0) {
			if (registeredPanel != "centerPoint") {
				ui.CreateWindow (registeredPanel);
			} else {
				if (dataSet.switchList [23]) {
					ui.ShowWarpList ();
					playerObj.transform.rotation = Quaternion.Euler (0, 180f, 0);
				}
			}
		}
		panelMoving = false;
		panelReady = false;
	}
	void PutStick() {
		playerObj.GetComponent<Player> ().HideStick ();
	}
	void ToCenter() {
		dataSet.PlaySound ("woodDoorOpen");
		MoveTo (GameObject.Find ("doorPoint_2").transform.position);
	}
	/// <summary>
	/// Ignored while a panel is open or a move is under way.
	/// </summary>
	void MoveToPanel (Vector3 pos) {
		if (ui.panelList.Count == 0 && !panelMoving && !moving) {
			agent.speed = 5.2f;
			anim.Play ("run_1");
			agent.SetDestination (pos);
			panelMoving = true;
		}
	}
	/// <summary>
	/// Keeps the current speed and does not check for a move already in progress.
	/// </summary>
	void MoveTo(Vector3 pos) {
		if (ui.panelList.Count == 0) {
			anim.Play ("run_1");
			agent.SetDestination (pos);
			moving = true;
		}
	}
	/// <summary>
	/// potEyePoint, bedPanel and bedPoint2 store the current camera position for the later return
	/// and start easing toward their look point. bedPanel also refills HP and MP. Cases with no
	/// body do nothing.
	/// </summary>
	void SetCamera(string pos) {
		switch (pos) {
		case "iniPos":
			cameraToIniStats = true;
			break;
		case "potEyePoint":
			lookingDestination = GameObject.Find ("potLookingPoint").transform.position;
			iniCameraAngle = cameraObj.transform.rotation;
			iniCameraPos = cameraObj.transform.position;
			nowLookingPoint = potEyePos;
			lookingAtPlayer = true;
			break;
		case "itemBoxPanel":
			break;
		case "bedPanel":
			dataSet.hp = dataSet.maxHp;
			dataSet.mp = dataSet.maxMp;
			SetHPMPBar ();
			lookingDestination = GameObject.Find ("bedPoint4").transform.position;
			iniCameraAngle = cameraObj.transform.rotation;
			iniCameraPos = cameraObj.transform.position;
			nowLookingPoint = GameObject.Find ("bedEyePoint").transform.position;
			lookingAtPlayer = true;
			break;
		case "bedPoint2":
			lookingDestination = GameObject.Find ("bedPoint2").transform.position;
			iniCameraAngle = cameraObj.transform.rotation;
			iniCameraPos = cameraObj.transform.position;
			nowLookingPoint = GameObject.Find ("bedEyePoint2").transform.position;
			lookingAtPlayer = true;
			break;
		case "magicPanel":
			break;
		case "doorPanel":
			break;
		}
	}
	void CameraToIniPos () {
		cameraToIniStats = true;
	}
	void CloseNowWindow() {
		blockRoomObjTouch = true;
		Invoke ("BlockRoomObjTouchOff", 0.2f);
		ui.CloseNowWindow ();
	}
	/// <summary>
	/// Switch 298 is set before saving, so the saved data makes later home setups in the test
	/// version end the demo again.
	/// </summary>
	void EndDemoPlay() {
		if (dataSet.testVersion) {
			ui.ShowInfoWindow_event (252, gameObject, "ToTitle");
			dataSet.switchList [298] = true;
			dataSet.Save (1000);
		}
	}
	void ToTitle() {
		eventOperator.ScreenColorEffect ("0,0,0,1", "1");
		Invoke ("ToTitleFinal", 1f);
	}
	void ToTitleFinal() {
		Application.LoadLevel ("Title");
	}
}

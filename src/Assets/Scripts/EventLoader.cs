/*
 * Turns a scene point into an event trigger backed by the DataSet, EventOperator and UIOperator on
 * the SystemManager object. The first LateUpdate runs the destroy and item checks and, if they
 * pass, spawns the model, trigger collider, navmesh obstacle and enemy, and loads the
 * '|'-separated event script. When the player object enters or stays in the trigger while no event
 * or panel is open, StartEvent runs a step through EventOperator, and DoNextEvent or DoEvent move
 * to other steps. EndEvent and EndEventAndDestory close the event, restore the UI and save; Reset
 * rewinds it to step 0.
 */
using UnityEngine;

public class EventLoader : MonoBehaviour {

	//===========================================
	GameObject SystemManager;
	EventOperator eventOperator;
	UIOperator ui;
	DataSet dataSet;
	public bool destroyAfterEnding;
	public string basicObject;
	public string basicObjectName;
	public string startPat;
	public string noStartPat;
	public string itemID=string.Empty;
	public string enemyID=string.Empty;
	public string enemyObjID=string.Empty;
	public string startItem=string.Empty;
	public string eventName;
	public float meetingRange;
	public bool triggerStay;
	public float iniAngle;
	public GameObject enemyObj;
	public int startSwitch;

	public int[] startSwitchsIfAllOn;
	public int[] startSwitchsIfOneOn;
	public int destroySingleSwitchIfOn;
	public int destroySingleSwitchIfOff;
	public int[] destroySwitchsIfAllOn;
	public int[] destroySwitchsIfOneOn;
	public int[] destroySwitchsIfAllOff;
	public int[] destroySwitchsIfOneOff;
	public string[] eventList;
	private TextAsset textAsset;
	public int eventStep;
	/// <summary>
	/// Set when a check rules this event out. While it is set, both trigger handlers and StartEvent
	/// do nothing. An already opened treasure box also sets it and is kept but not run.
	/// </summary>
	bool destroying=false;
	GameObject rangeLine;
	NavMeshObstacle obstacle;
	PlayControl playUI;
	HomeControl homeUI;
	/// <summary>
	/// False until the one-time setup in LateUpdate has run; the trigger handlers ignore the player
	/// until then.
	/// </summary>
	bool setting;
	public bool itemObj;
	public int battleBGMnum;
	public int regenTime;
	string checkingPat=string.Empty;
	string noCheckingPat=string.Empty;
	public string achievementID_start=string.Empty;
	public string achievementID=string.Empty;
	public int noStartSwitchNum=0;
	public bool nightEvent;
	public bool onlyDay;
	bool boxColldier;

	public string switchOnAfterEvent=string.Empty;
	public string switchOffAfterEvent=string.Empty;
	public int spendingTime;

	/// <summary>
	/// Set by Reset. The next OnTriggerStay with the player, once no event is running, turns the
	/// obstacle on and clears this flag.
	/// </summary>
	bool checkingTriggerIn;

	/// <summary>
	/// Set by Reset and cleared 0.2 seconds later by BlockEventOff. While it is set, both trigger
	/// handlers and StartEventDirectly do nothing.
	/// </summary>
	bool blockEvent;

	public float delayTime;
	bool delay;

	//===========================================
	void Start () {
		// With a positive delayTime, the trigger handlers stay off until DelayOK runs after that
		// many seconds.
		if(delayTime>0){
			delay=true;
			Invoke("DelayOK",delayTime);
		}
	}

	void DelayOK(){
		delay=false;
	}

	void LateUpdate () {
		// Setup runs only once, in the first LateUpdate. The setting flag then stays true even
		// when a check ruled the event out.
		if(setting==false){
			SystemManager=GameObject.Find("SystemManager").gameObject;
			eventOperator=SystemManager.GetComponent<EventOperator>();
			ui=SystemManager.GetComponent<UIOperator>();
			dataSet=SystemManager.GetComponent<DataSet>();
			gameObject.layer=14;

			// A meetingRange of exactly 100, or an existing BoxCollider, makes the box the
			// trigger. Otherwise a SphereCollider of radius meetingRange is added below.
			if(meetingRange==100 || GetComponent<BoxCollider>()){//createColliderDirectly
				GetComponent<BoxCollider>().isTrigger=true;
				boxColldier=true;
			}

			// DestroyCheck runs first, and ItemCheck runs only if destroying is still false. A
			// missing start item only sets destroying, so the object stays but never spawns its
			// model or handles triggers.
			DestroyCheck();

			if(destroying==false){
				ItemCheck();
			}

			//========================================================================================
			//生成モデル
			if(destroying==false){
				if(basicObject!=null && basicObject.Length>0){
					// basicObject names a prefab under Resources. It is spawned at this point with
					// yaw iniAngle and is not parented to this object.
					GameObject basicObj=Instantiate((Resources.Load(basicObject) as GameObject),transform.position,Quaternion.Euler(0,iniAngle,0)) as GameObject;
					if(basicObjectName!=null && basicObjectName.Length>0){
						basicObj.name=basicObjectName;
					}
				}

				if(dataSet.nowHome==true){
					homeUI=GameObject.Find("homeUI").GetComponent<HomeControl>();
				}

			    if(boxColldier==false){
				    gameObject.AddComponent<SphereCollider>();
				    GetComponent<SphereCollider>().radius=meetingRange;
				    GetComponent<SphereCollider>().isTrigger=true;
			    }


				//=======================================================
				//イベント内容のロード
				SetEventList();
				


				//=======================================================
				//イベントスイッチの読み込み
				bool read=SwitchChecking();


				//=======================================================
				//イベントスイッチが入ってるならとりあえずNavmeshObstacleをセット
				if(read==true){
					// When SwitchChecking passed at setup, a carving obstacle of radius
					// meetingRange is added but left disabled. StartEvent and OnTriggerExit switch
					// it off, and OnTriggerStay switches it on after a Reset.
					obstacle=gameObject.AddComponent<NavMeshObstacle>();
					obstacle.GetComponent<NavMeshObstacle>().carving=true;
					if(!GetComponent<BoxCollider>()){
						obstacle.shape=NavMeshObstacleShape.Capsule;
					}
					obstacle.radius=meetingRange;
					obstacle.enabled=false;
				}
				else{
					// Without the start switches, only an added sphere is switched off; a
					// BoxCollider trigger stays enabled. SwitchChecking is checked again on each
					// trigger call.
					if(boxColldier==false){
						GetComponent<SphereCollider>().enabled=false;
					}
				}



				//=======================================================
				//敵をセットする
				if(enemyObjID.Length>0 && read==true){
					// An iniAngle of 1000 gives the spawned enemy a random whole-degree yaw from 0
					// to 359.
					if(iniAngle==1000){
						iniAngle=Random.Range(0,360);
					}
					enemyObj=Instantiate((Resources.Load("Enemy/"+enemyObjID) as GameObject),transform.position,Quaternion.Euler(0,iniAngle,0)) as GameObject;
					rangeLine=Instantiate((Resources.Load("eventRange") as GameObject),transform.position+new Vector3(0,0.5f,0),Quaternion.Euler(-90,0,0)) as GameObject;
					// The range marker is scaled by meetingRange times 6.63, so meetingRange 2
					// gives 13.26 on each axis.
					rangeLine.transform.localScale=new Vector3(1,1,1)*meetingRange*6.63f;
					// enemyObjID picks the prefab under Enemy/, while the spawned object takes
					// enemyID as its name.
					enemyObj.name=enemyID;
				}
				

				//=======================================================
				if(itemID.Length>0 && eventName=="EventFiles/event_8"){
					GameObject returnObj=Instantiate((Resources.Load("UI/itemObj") as GameObject),transform.position,Quaternion.identity) as GameObject;
					returnObj.transform.SetParent(transform);
					returnObj.name="itemObj";
					itemObj=true;
				}
			}
			
			
			setting=true;
		}
	}

	/// <summary>
	/// With no startItem the check passes. Otherwise an inventory entry whose part before '+'
	/// equals startItem must exist, or destroying is set without destroying the object.
	/// </summary>
	void ItemCheck(){
		bool checkItem=false;
		if(startItem.Length>0){
			for(int i=0;i<dataSet.myItemList.Count;i++){
				if(dataSet.myItemList[i].Split('+')[0]==startItem){
					checkItem=true;
					break;
				}
			}
			
		}
		else{
			checkItem=true;
		}
		
		if(checkItem==false){
			destroying=true;
		}

	}

	/// <summary>
	/// Runs the removal rules in order, and later rules are skipped once destroying is set. Most
	/// rules call Destroy, but an active regen timer and an opened treasure box only set the flag.
	/// </summary>
	void DestroyCheck(){
		bool timeChecking=false;
		bool regenChecked=false;

		// This local holds the value DataSet stores for this object and shadows the field of the
		// same name, which is the configured regen period; "this." selects the field.
		float regenTime=dataSet.CheckRegenList(this.gameObject);
		if(destroyAfterEnding==true && dataSet.switchList[224]==true){
			destroying=true;
			Destroy(gameObject);
		}

		// With a configured regen period and a positive stored value, the event is held back
		// (destroying is set and the object is kept). regenChecked then asks for a regen sign at
		// the end.
		if(this.regenTime>0 && destroying==false){
			if(regenTime>0){
				timeChecking=true;
			}
			
			if(timeChecking==true){
				destroying=true;
				regenChecked=true;
			}
		}

		if(destroying==false){
			if(startPat!=null){
				bool noDestroy=false;
				// A '#noDestroy' suffix keeps the object and moves the animal test to
				// AnytimeChecking at trigger time; for example "dog#noDestroy" sets checkingPat to
				// "dog". Without the suffix, a different nowAnimalName removes the object now.
				// Patterns of one character or fewer are ignored.
				if(startPat.Contains("#noDestroy")){
					noDestroy=true;
					checkingPat=startPat.Replace("#noDestroy",string.Empty);
				}
				
				if(startPat.Length>1 && dataSet.nowAnimalName!=startPat.Replace("#noDestroy",string.Empty) && noDestroy==false){
					destroying=true;
					Destroy(gameObject);
				}
			}
		}
		
		
		if(destroying==false){
			if(noStartPat!=null){
				bool noDestroy=false;
				if(noStartPat.Contains("#noDestroy")){
					noDestroy=true;
					noCheckingPat=noStartPat.Replace("#noDestroy",string.Empty);
				}
				
				// This mirrors the startPat rule: the object is removed when the current animal
				// equals noStartPat, unless '#noDestroy' defers the test to noCheckingPat.
				if(noStartPat.Length>1 && dataSet.nowAnimalName==noStartPat.Replace("#noDestroy",string.Empty) && noDestroy==false){
					destroying=true;
					Destroy(gameObject);
				}
			}
		}
		
		
		if(destroying==false){
			// nightEvent objects exist only at night, and onlyDay ones only by day.
			if(nightEvent==true && dataSet.nightMode==false){
				destroying=true;
				Destroy(gameObject);
			}
		}
		
		if(destroying==false){
			if(onlyDay==true && dataSet.nightMode==true){
				destroying=true;
				Destroy(gameObject);
			}
		}
		
		
		// The treasure, pat and switch rules are skipped while a regen timer holds the event.
		if(timeChecking==false && destroying==false){
			// An opened box is recorded in tresureBoxList as the scene name plus the object name.
			// A match keeps the box, plays its close animation and sets destroying, so it cannot
			// run again in this scene load.
			if(gameObject.name.Contains("treasureBox")){
				string nowHome=Application.loadedLevelName;
				for(int i=0;i<dataSet.tresureBoxList.Count;i++){
					if(dataSet.tresureBoxList[i]==nowHome+gameObject.name){
						destroying=true;
						GetComponent<Animation>().Play("close");
					}
				}
			}
			else if(enemyObjID.Contains("pat")){
				for(int i=0;i<dataSet.animalList.Count;i++){
					if(dataSet.animalList[i]==enemyObjID){
						destroying=true;
						Destroy(gameObject);
					}
				}
			}

			if(destroying==false){
				if(destroySingleSwitchIfOn!=0){
					if(dataSet.switchList[destroySingleSwitchIfOn]==true){
						destroying=true;
						Destroy(gameObject);
					}
				}
				if(destroySingleSwitchIfOff!=0 && destroying==false){
					if(dataSet.switchList[destroySingleSwitchIfOff]==false){
						destroying=true;
						Destroy(gameObject);
					}
				}
				// Here destroying doubles as the rule's result: it starts true, and any switch
				// that is off clears it. The "one on" and "off" rules below follow the same
				// pattern with the opposite start value or test.
				if(destroySwitchsIfAllOn.Length>0 && destroying==false){
					destroying=true;
					for(int i=0;i<destroySwitchsIfAllOn.Length;i++){
						if(dataSet.switchList[destroySwitchsIfAllOn[i]]==false){
							destroying=false;
						}
					}
					if(destroying==true){
						Destroy(gameObject);
					}
				}
				if(destroySwitchsIfOneOn.Length>0 && destroying==false){
					destroying=false;
					for(int i=0;i<destroySwitchsIfOneOn.Length;i++){
						if(dataSet.switchList[destroySwitchsIfOneOn[i]]==true){
							destroying=true;
						}
					}
					if(destroying==true){
						Destroy(gameObject);
					}
				}
				if(destroySwitchsIfAllOff.Length>0 && destroying==false){
					destroying=true;
					for(int i=0;i<destroySwitchsIfAllOff.Length;i++){
						if(dataSet.switchList[destroySwitchsIfAllOff[i]]==true){
							destroying=false;
						}
					}
					if(destroying==true){
						Destroy(gameObject);
					}
				}
				if(destroySwitchsIfOneOff.Length>0 && destroying==false){
					destroying=false;
					for(int i=0;i<destroySwitchsIfOneOff.Length;i++){
						if(dataSet.switchList[destroySwitchsIfOneOff[i]]==false){
							destroying=true;
						}
					}
					if(destroying==true){
						Destroy(gameObject);
					}
				}
			}
		}
		
		
		
		if(regenChecked==true && enemyID!=null){
			// The sign gets a fraction from the configured period and the stored value offset by
			// historyTime. With period 10, stored value 25 and historyTime 20, the fraction is
			// (10-(25-20))/10 = 0.5.
			ui.SetRegenSign(gameObject,(this.regenTime-(regenTime-dataSet.historyTime))/this.regenTime,enemyID);
		}
	}


	/// <summary>
	/// Jumps to step num and runs it. A step whose text before ':' is not CharacterTalk first
	/// closes an open talk window, so consecutive talk steps share one window. An index past the
	/// end of the script does nothing.
	/// </summary>
	public void DoEvent(int num){
		eventStep=num;
		if(eventStep<eventList.Length){
			if(eventList[eventStep].Split(':')[0]!="CharacterTalk"){//続きの会話じゃない時
				if(ui.nowTalking==true){
					ui.CloseTalkWindow();
				}
			}
			eventOperator.DoEvent(eventList[eventStep]);
		}
	}

	public void DoNextEvent(){
		// Works like DoEvent for the following step; past the end of the list, nothing runs.
		eventStep++;
		if(eventStep<eventList.Length){
			if(eventList[eventStep].Split(':')[0]!="CharacterTalk"){//続きの会話じゃない時
				if(ui.nowTalking==true){
					ui.CloseTalkWindow();
				}
			}
			eventOperator.DoEvent(eventList[eventStep]);
		}
	}

	public void DoFirstEvent(){
		// Step 0 is skipped, so this method never runs the script's first entry; the script
		// "a|b|c" starts with "b".
		if(eventStep==0){
			eventStep++;
		}
		eventOperator.DoEvent(eventList[eventStep]);
	}

	//================================
	//スイッチ設定による読み込み可能かどうかのチェック
	bool SwitchChecking(){
		bool read=false;
		bool noStartChecked=false;
		// A set noStartSwitchNum blocks the event outright. Otherwise the first configured rule
		// decides: startSwitch if it is non-zero, else all of startSwitchsIfAllOn, else any of
		// startSwitchsIfOneOn, else the event always passes.
		if(dataSet.switchList[noStartSwitchNum]==true && noStartSwitchNum!=0){
			noStartChecked=true;
		}


		if(noStartChecked==false){
			if(startSwitch!=0){
				if(dataSet.switchList[startSwitch]==true){
					read=true;
				}
			}
			else if(startSwitchsIfAllOn.Length>0){
				read=true;
				for(int i=0;i<startSwitchsIfAllOn.Length;i++){
					if(dataSet.switchList[startSwitchsIfAllOn[i]]==false){
						read=false;
					}
				}
			}
			else if(startSwitchsIfOneOn.Length>0){
				for(int i=0;i<startSwitchsIfOneOn.Length;i++){
					if(dataSet.switchList[startSwitchsIfOneOn[i]]==true){
						read=true;
					}
				}
			}
			else{
				read=true;
			}
		}


		return read;
	}

	//================================
	//パッドの条件が合ってるかどうかのチェック
	bool AnytimeChecking(){
		// Applies the deferred '#noDestroy' animal rules; empty patterns pass.
		bool checkingOK=true;
		if(checkingPat.Length>0 && dataSet.nowAnimalName!=checkingPat){
			checkingOK=false;
		}
		if(noCheckingPat.Length>0 && dataSet.nowAnimalName==noCheckingPat){
			checkingOK=false;
		}
		return checkingOK;
	}

	//================================
	void OnTriggerEnter(Collider hit) {
		// Runs only for events that are not stay events, and only when the player object enters
		// while no delay, block, open panel, running event or destroying flag applies and the
		// switch and animal rules pass. An enabled obstacle on this object also stops it.
		if(delay==false){
			if(setting==true){
				if(blockEvent==false){
					if(ui.panelList.Count==0){
						if(destroying==false && triggerStay==false){
							if(eventOperator.eventOperating==false){
								if(SwitchChecking()==true){
									bool obstFlg=true;
									if(obstacle && obstacle.enabled==true){//他の人のイベントのオブスタクルに引っかかってるとき
										obstFlg=false;
									}
									if(AnytimeChecking()==true){
										if(obstFlg==true){
											if(hit.gameObject.name=="playerObj"){
												StartEvent();
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	void OnTriggerExit(Collider hit) {
		// Leaving the trigger always switches the obstacle off.
		if(hit.gameObject.name=="playerObj"){
			if(obstacle){
				obstacle.enabled=false;
			}
		}
	}

	/// <summary>
	/// Stay events start while the player remains inside, under the same gates as OnTriggerEnter
	/// except for the obstacle test.
	/// </summary>
	void OnTriggerStay(Collider hit) {
		if(delay==false){
			if(blockEvent==false){
				if(setting==true){
					if(ui.panelList.Count==0){
						if(destroying==false && triggerStay==true){
							if(eventOperator.eventOperating==false){
								if(SwitchChecking()==true){
									if(AnytimeChecking()==true){
										if(hit.gameObject.name=="playerObj"){
											StartEvent();
										}
									}
								}
							}
						}
					}
				}
			}
		}


		// After a Reset, the first stay frame with the player and no running event turns the
		// carving obstacle on.
		if(checkingTriggerIn == true){
			if(eventOperator.eventOperating==false){
				if(hit.gameObject.name=="playerObj"){
					if(obstacle){
						obstacle.enabled=true;
					}
					checkingTriggerIn=false;
				}
			}
		}

	}

	void SetEventList(){
		// eventName is a Resources path to a text asset whose '|'-separated entries are each one
		// step passed to EventOperator.DoEvent.
		textAsset=Resources.Load(eventName) as TextAsset;
		eventList=new string[0];
		eventList=textAsset.ToString().Split('|');
	}

	/// <summary>
	/// Rewinds to step 0 without disabling this component. It re-enables the sphere trigger and
	/// range marker, restores the UI, blocks triggers for 0.2 seconds, saves except for event_4,
	/// hands this object to EventOperator as resetEventObj and applies the after-event switches.
	/// event_14 also restores normal volume and the current BGM.
	/// </summary>
	public void Reset(){
		blockEvent=true;
		checkingTriggerIn=true;
		if(rangeLine!=null){
			rangeLine.GetComponent<MeshRenderer>().enabled=true;
		}
		if(playUI!=null){
			playUI.joystick.GetComponent<JoystickButton>().Show();
			playUI.EndEvent();
		}
		if(homeUI!=null){
			homeUI.EndEvent();
		}
		if(GetComponent<SphereCollider>()){
			GetComponent<SphereCollider>().enabled=true;
		}
		Invoke("BlockEventOff",0.2f);

		eventStep=0;
		if(dataSet!=null){
			if(eventName!="EventFiles/event_4"){
				dataSet.Save(1000);
			}
		}

		eventOperator.resetEventObj=gameObject;

		if(eventName=="EventFiles/event_14"){
			dataSet.SetVolumeNormal();
			dataSet.PlayBGM(dataSet.nowBGMname,0);
		}
		// The enemy's NavMeshAgent is switched off here; EnemyNavCheck turns it back on 0.2
		// seconds after the next StartEvent.
		if(enemyObj!=null && enemyObj.GetComponent<NavMeshAgent>()){
			enemyObj.GetComponent<NavMeshAgent>().enabled=false;
		}

		EndSwitchCheck();
	}

	void BlockEventOff(){
		blockEvent=false;
	}

	/// <summary>
	/// SetColliderOn and SetColliderOff toggle the sphere trigger together with the range marker,
	/// and do nothing when there is no SphereCollider.
	/// </summary>
	void SetColliderOn(){
		if(GetComponent<SphereCollider>()){
			GetComponent<SphereCollider>().enabled=true;
			if(rangeLine){
				rangeLine.GetComponent<MeshRenderer>().enabled=true;
			}
		}
	}

	void SetColliderOff(){
		if(GetComponent<SphereCollider>()){
			GetComponent<SphereCollider>().enabled=false;
			if(rangeLine){
				rangeLine.GetComponent<MeshRenderer>().enabled=false;
			}
		}
	}

	/// <summary>
	/// Repeats the availability checks, then hides the joystick, records an opened treasure box and
	/// sets switch 22 for a "sea" enemy when not riding. It also disables the trigger, obstacle and
	/// range marker, registers this point with EventOperator and UIOperator, and runs the first
	/// step. eventTouching is cleared first and set again only if the checks pass.
	/// </summary>
	void StartEvent(){
		dataSet.eventTouchingObj=null;
		dataSet.eventTouching=false;
		if(ui.panelList.Count==0){
			if(destroying==false){
				if(eventOperator.eventOperating==false){
					if(SwitchChecking()==true){
						if(dataSet.nowHome==false){
							if(playUI==null && GameObject.Find("playUI")){
								playUI=GameObject.Find("playUI").GetComponent<PlayControl>();
								playUI.joystick.GetComponent<JoystickButton>().Hide();
							}
						}
						else{
							if(homeUI==null){
								homeUI=GameObject.Find("homeUI").GetComponent<HomeControl>();
							}
						}
						if(playUI!=null){
							playUI.StopMoving();
							playUI.StartEvent();
						}
						if(homeUI!=null){
							homeUI.StartEvent();
						}
						if(gameObject.name.Contains("treasureBox")){
							string nowHome=Application.loadedLevelName;
							dataSet.tresureBoxList.Add(nowHome+gameObject.name);
						}
						if(enemyID.Length>0 && enemyID.Contains("sea") && dataSet.ridingMode==false){
							dataSet.switchList[22]=true;
						}

						if(GetComponent<SphereCollider>()){
							GetComponent<SphereCollider>().enabled=false;
						}

						if(obstacle){
							obstacle.enabled=false;
						}

						dataSet.eventTouching=true;
						dataSet.eventTouchingObj=this.gameObject;
						if(rangeLine!=null){
							rangeLine.GetComponent<MeshRenderer>().enabled=false;
						}

						eventOperator.nowEventPoint=this.gameObject;
						ui.nowEventPoint=gameObject;

						eventOperator.SetStarting();

						if(triggerStay==false){
							dataSet.playerObj.transform.LookAt(transform.position);
							// LookAt can tilt the player; keeping only the yaw leaves it upright.
							dataSet.playerObj.transform.rotation=Quaternion.Euler(0,dataSet.playerObj.transform.rotation.eulerAngles.y,0);
						}

						CheckAchievement_start();
						DoFirstEvent();

						Invoke("EnemyNavCheck",0.2f);
					}
				}
			}
		}
	}

	void EnemyNavCheck(){
		if(enemyObj!=null && enemyObj.GetComponent<NavMeshAgent>()){
			enemyObj.GetComponent<NavMeshAgent>().enabled=true;
		}
	}

	//================================
	//すでにチェックが済んでる場合
	void StartEventDirectly(){
		// Starts without the switch, animal or panel checks and enables the enemy agent at once.
		// It cancels pending Invokes on this component and does nothing while blockEvent is set.
		// It does not set eventTouchingObj or report the start achievement.
		if(blockEvent==false){
			CancelInvoke();
			eventStep=0;
			if(dataSet.nowHome==false){
				if(playUI==null){
					playUI=GameObject.Find("playUI").GetComponent<PlayControl>();
					playUI.joystick.GetComponent<JoystickButton>().Hide();
				}
			}
			else{
				if(homeUI==null){
					homeUI=GameObject.Find("homeUI").GetComponent<HomeControl>();
				}
			}
			if(playUI!=null){
				playUI.StopMoving();
				playUI.StartEvent();
			}
			if(homeUI!=null){
				homeUI.StartEvent();
			}
			if(gameObject.name.Contains("treasureBox")){
				string nowHome=Application.loadedLevelName;
				dataSet.tresureBoxList.Add(nowHome+gameObject.name);
			}
			if(enemyID.Length>0 && enemyID.Contains("sea") && dataSet.ridingMode==false){
				dataSet.switchList[22]=true;
			}
			if(obstacle){
				obstacle.enabled=false;
			}
			
			dataSet.eventTouching=true;
			if(rangeLine!=null){
				rangeLine.GetComponent<MeshRenderer>().enabled=false;
			}
			
			eventOperator.nowEventPoint=this.gameObject;
			ui.nowEventPoint=gameObject;

			if(enemyObj!=null && enemyObj.GetComponent<NavMeshAgent>()){
				enemyObj.GetComponent<NavMeshAgent>().enabled=true;
			}

			eventOperator.SetStarting();
			DoFirstEvent();
		}
	}

	/// <summary>
	/// Closes the event and disables both triggers and this component, so the point stays inert
	/// while it is loaded. With a regen period, it adds the object to DataSet's regen list.
	/// historyTime advances by 5 and world time by spendingTime.
	/// </summary>
	public void EndEvent(){
		if(playUI){
			playUI.joystick.GetComponent<JoystickButton>().Show();
			playUI.EndEvent();
		}
		if(dataSet.nowHome==true){
			if(homeUI==null){
				homeUI=GameObject.Find("homeUI").GetComponent<HomeControl>();
			}
			homeUI.EndEvent();
		}
		if(GetComponent<SphereCollider>()){
			GetComponent<SphereCollider>().enabled=false;
		}
		if(GetComponent<BoxCollider>()){
			GetComponent<BoxCollider>().enabled=false;
		}
		if(regenTime>0){
			dataSet.AddRegenList(gameObject,regenTime);
		}
		dataSet.historyTime+=5;//履歴は常にプレイ時間なので５ずつ
		dataSet.switchList[22]=false;
		ui.nowEventPoint=null;

		// A spendingTime below 9 is raised to 9 and stored back in the field, so 3 becomes 9.
		if(spendingTime<9){
			spendingTime=9;
		}


		dataSet.AddWorldTime(spendingTime);
		eventOperator.eventOperating=false;
		eventOperator.nowEventPoint=null;
		GetComponent<EventLoader>().enabled=false;
		if(eventName!="EventFiles/event_4"){
			dataSet.Save(1000);
		}

		// event_14 adds 10 world time and 7 history time, plus 35 and 27 more when the enemy has
		// staticPosition. These are added after Save is called.
		if(eventName=="EventFiles/event_14"){
			dataSet.worldTime+=10;
			dataSet.historyTime+=7;
			if(enemyObj!=null && enemyObj.GetComponent<Obj_basic>().staticPosition){
				dataSet.worldTime+=35;
				dataSet.historyTime+=27;
			}
		}

		EndSwitchCheck();
	}

	/// <summary>
	/// Switch lists are comma-separated indexes, so "3,15" sets switches 3 and 15. The offs run
	/// after the ons, so an index in both lists ends off. An empty entry, such as one from a
	/// trailing comma, makes int.Parse throw.
	/// </summary>
	void EndSwitchCheck(){
		if(switchOnAfterEvent.Length>0){
			string[] switchOnAfterEventGroup=switchOnAfterEvent.Split(',');
			for(int i=0;i<switchOnAfterEventGroup.Length;i++){
				dataSet.switchList[int.Parse(switchOnAfterEventGroup[i])]=true;
			}
		}
		if(switchOffAfterEvent.Length>0){
			string[] switchOffAfterEventGroup=switchOffAfterEvent.Split(',');
			for(int i=0;i<switchOffAfterEventGroup.Length;i++){
				dataSet.switchList[int.Parse(switchOffAfterEventGroup[i])]=false;
			}
		}
	}

	/// <summary>
	/// Reports achievementID on request; the start achievement is reported by StartEvent instead.
	/// </summary>
	public void CheckAchievement(){
		if(achievementID.Length>0){
			dataSet.CheckAchievement(achievementID);
		}
	}

	void CheckAchievement_start(){
		if(achievementID_start.Length>0){
			dataSet.CheckAchievement(achievementID_start);
		}
	}

	/// <summary>
	/// Works like EndEvent but destroys the point instead of disabling it, and skips the regen
	/// list, the time advance and the after-event switches. Destroy takes effect at the end of the
	/// frame, so the save after it still runs.
	/// </summary>
	public void EndEventAndDestory(){
		if(playUI){
			playUI.joystick.GetComponent<JoystickButton>().Show();
			playUI.EndEvent();
		}
		if(dataSet.nowHome==true){
			if(homeUI==null){
				homeUI=GameObject.Find("homeUI").GetComponent<HomeControl>();
			}
			homeUI.EndEvent();
		}
		if(GetComponent<SphereCollider>()){
			GetComponent<SphereCollider>().enabled=false;
		}
		dataSet.switchList[22]=false;
		ui.nowEventPoint=null;
		eventOperator.eventOperating=false;
		eventOperator.nowEventPoint=null;
		GetComponent<EventLoader>().enabled=false;
		Destroy(gameObject);
		if(eventName!="EventFiles/event_4"){
			dataSet.Save(1000);
		}
	}
}

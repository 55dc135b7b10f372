/*
 * Runs an event script one command at a time for a Unity scene, and persists across scene loads.
 * DoEvent splits a colon-separated command into eventData and dispatches on eventData[0]. A
 * handler then does one of three things: it calls DoNextEvent at once, which asks the EventLoader
 * on nowEventPoint for the following step; it arms a flag (waitBegin, moveStarting, cameraMoving,
 * lookingAtCameraTarget) that Update or LateUpdate poll until the work finishes and then call
 * DoNextEvent; or it leaves advancing to a UI window or another component. Per-frame code and
 * delayed Invokes read eventData when they fire, so they see whichever command is current by then.
 * EndEvent resets the shared flags, saves, and schedules the map BGM check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class EventOperator : MonoBehaviour
{
	/// <summary>
	/// Sibling components fetched in Awake; every UI and game-state call goes through these two
	/// references.
	/// </summary>
	UIOperator UI;

	DataSet dataSet;

	/// <summary>
	/// Tokens of the current command, with the command name at index 0. Each DoEvent replaces it
	/// and EndEvent empties it. Handlers read fixed index positions, so the token order of each
	/// command is its format.
	/// </summary>
	public string[] eventData;

	/// <summary>
	/// Set true by DoEvent and SetStarting. Cleared by EndEvent, or by DoNextEvent when no event
	/// point is set.
	/// </summary>
	public bool eventOperating;

	/// <summary>
	/// Object whose EventLoader owns the running script; DoNextEvent and every step jump go through
	/// it.
	/// </summary>
	public GameObject nowEventPoint;

	public GameObject playerObj;
	GameObject cameraObj;
	/// <summary>
	/// While true and no shake or CameraView is active, Update snaps the camera to the player plus
	/// the recorded offset every frame.
	/// </summary>
	public bool cameraTraceToPlayer = true;

	/// <summary>
	/// Object the camera glides toward in CameraMove and, with setCameraPostionAfterMoving, keeps
	/// following afterwards.
	/// </summary>
	GameObject cameraTargetObj;

	/// <summary>
	/// Set by CameraMovement and cleared by CameraMove on arrival, which then advances the script.
	/// </summary>
	bool cameraMoving;
	/// <summary>
	/// Default field of view in degrees; EndEvent and CameraMovement reset targetSight or the
	/// camera to it.
	/// </summary>
	float basicSight = 17f;

	/// <summary>
	/// After a glide finishes, keeps the camera pinned to cameraTargetObj each frame until that
	/// object is gone.
	/// </summary>
	bool setCameraPostionAfterMoving;

	/// <summary>
	/// Camera-to-player offset captured in SetPlayerObj when the camera is detached;
	/// SetCameraDestination adds it to any target's position.
	/// </summary>
	public Vector3 rCameraPositionWithPlayerObj;
	public float cameraYposition;

	public NavMeshAgent playerNav;

	/// <summary>
	/// Turned on 0.1 s after TargetMovement through SetTargetMovementAgent; while true, LateUpdate
	/// runs MovingOperate.
	/// </summary>
	bool moveStarting;
	GameObject movingTarget;
	/// <summary>
	/// 0 = NavMeshAgent move, 1 = straight translation, 2 = instant placement; chosen from
	/// eventData[4] in TargetMovement.
	/// </summary>
	int movingType;
	Vector3 movingDestination;
	/// <summary>
	/// Marks that TargetMovement disabled the target's agent for a translation, so MovingOperate
	/// re-enables it on arrival.
	/// </summary>
	bool navOffForTranslate;
	float movingSpeed;
	/// <summary>
	/// Zero means no earlier frame has been measured yet, so the overshoot test in MovingOperate is
	/// skipped on the first frame.
	/// </summary>
	float pastDistance;//移動時、前回の対象との距離

	/// <summary>
	/// Seconds left for a Wait command; counted down in Update with scaled time, so TimeScale
	/// commands change its real length.
	/// </summary>
	float waitTime;
	bool waitBegin;

	/// <summary>
	/// Objects moved together by a ranged TargetMovement. destinationList and
	/// oriNavStopDistanceList are parallel to it by index.
	/// </summary>
	List<GameObject> animList = new List<GameObject>();
	List<Vector3> destinationList = new List<Vector3>();
	/// <summary>
	/// When set, the next TargetMovement does not arm per-frame polling and advances at once, and
	/// the next CharacterTalk window can't be closed by touch. DoEvent clears it after every
	/// dispatch.
	/// </summary>
	public bool waitCommandFromOutside;

	/// <summary>
	/// True between BattleStart and EndBattle; CameraMovement uses it to keep the basic field of
	/// view when a battle camera targets the player.
	/// </summary>
	bool nowBattle;

	//TargetMovement用
	Vector3 tranlateDirection;

    public GameObject enterSign;
	
	//カメラ―――――――――――――――-
	
	bool lookingAtCameraTarget;
	/// <summary>
	/// Position the camera eases toward while lookingAtCameraTarget is set.
	/// </summary>
	Vector3 nowLookingPoint;
	
	Vector3 iniCameraPos;
	Quaternion iniCameraAngle;
	
	bool cameraToIniStats;
	/// <summary>
	/// Point the camera faces every LateUpdate during a CameraView.
	/// </summary>
	Vector3 lookingDestination;
	
	/// <summary>
	/// Camera position saved when CameraView goes to a named point; a later CameraView with the
	/// token "iniCameraPoint" returns there.
	/// </summary>
	Vector3 iniCameraPoint;

	/// <summary>
	/// Field of view CameraMove eases toward and snaps to when the glide ends.
	/// </summary>
	float targetSight;
	
	/// <summary>
	/// Direction of the field-of-view easing: true widens toward targetSight, false narrows toward
	/// it.
	/// </summary>
	bool zoom;
	
	//カメラ―――――――――――――――-
	bool shaking;
	
	/// <summary>
	/// True while a ranged TargetMovement drives animList instead of movingTarget; MovingOperate
	/// and MovingEndAnimationCheck branch on it.
	/// </summary>
	bool multiMoving;

	//-
	bool noBGMinEvent;

	//カメラを大きく引くために使用
    public bool wideCameraMode;
	bool battleCheck;
	
	//-----------------------------------
	//Joystick
    public GameObject joystick;

    //戦闘敗北、逃避時に記憶のための変数。敗北、逃避時に記憶イベントのあるポイントに触れているか
    public bool escaped;

	/// <summary>
	/// When true, CameraMove drops Time.timeScale to 0.2 once the camera is within 0.3 units of its
	/// target, and restores 1 on arrival.
	/// </summary>
	bool wideSlow;
	
	/// <summary>
	/// Target's own stoppingDistance, saved before TargetMovement forces it to 0 so that arrival
	/// reads as remainingDistance == 0; restored afterwards.
	/// </summary>
	float oriNavStopDistance;
	/// <summary>
	/// Saved stoppingDistance per animList member, in the same order, restored when the group
	/// stops.
	/// </summary>
	List<float> oriNavStopDistanceList = new List<float>();
	
	//キャラ削除時に使用
	//キャラを消したら、カメラを安定させるために使用
	public bool noPlayerObj;
	
	public GameObject resetEventObj;
	
	//エンディング
	bool noEndBGMAfterBattle;
	/// <summary>
	/// Each entry is one stage of the ending, either a single illustration name or a comma-joined
	/// list; endingNum indexes it.
	/// </summary>
	GameObject endingReactTarget;
	List<string> endingIllustList = new List<string>();
	/// <summary>
	/// Index into endingIllustList of the illustration on screen; SetEnding resets it and
	/// NextEndingIllust advances it.
	/// </summary>
	int endingNum;

	int startPoint;//エンディングの処理分岐のため
	
	/// <summary>
	/// Thresholds compared against dataSet.bless by SetEnding and NextEndingIllust to choose which
	/// ending stages appear.
	/// </summary>
	int fame1 = 20;
	int fame2 = 33;
	
	/// <summary>
	/// Script step numbers the ending jumps to. DoNowEvent adds 1 to startPoint before using it, so
	/// each value is the step before the one that runs.
	/// </summary>
	int st1 = 152;
	int st2 = 163;
	int st3 = 198;

	/// <summary>
	/// DontDestroyOnLoad keeps this object alive through ChangeScene, which is why player and
	/// camera references are looked up again in SetPlayerObj.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		UI = GetComponent<UIOperator>();
		dataSet = GetComponent<DataSet>();
		
		enterSign = Resources.Load("UI/enterSign") as GameObject;
	}
	
	/// <summary>
	/// Suppresses both the BGM stop in EndBattle and the map BGM restart in CheckMapBGM;
	/// CheckMapBGM clears the flag once it has run.
	/// </summary>
	void NoEndBGMAfterBattle()
	{
		noEndBGMAfterBattle = true;
	}

	//-
	Vector3 SetCameraDestination(GameObject tObj)
	{
		Vector3 trueLookingAdjust = new Vector3(0, 0, 0);
		if (wideCameraMode)
		trueLookingAdjust = cameraObj.transform.TransformDirection(Vector3.back) * 10f;
		
		Vector3 destPoint = tObj.transform.position 
		+ rCameraPositionWithPlayerObj 
		+ trueLookingAdjust;
		
		return destPoint;
	}
	
	/// <summary>
	/// Player following runs before CameraMove, so an active glide in CameraMove overrides the snap
	/// in the same frame.
	/// </summary>
	void Update()
	{
		//プレイヤー追跡
		if(cameraTraceToPlayer && playerObj && !shaking && !lookingAtCameraTarget)
			cameraObj.transform.position = SetCameraDestination(playerObj);

        if (waitBegin)
        {
			// When the countdown reaches zero or less, the flag drops before DoNextEvent, so
			// DoEvent accepts the next command. For example, Wait:1.5 at 60 fps ends after about
			// 90 frames.
			if(waitTime > 0)
            	waitTime -= Time.deltaTime;
            else
            {
                waitBegin = false;
                waitTime = 0;
                DoNextEvent();
            }
        }
		
		//移動できるシームレス対象の移動とそれに対するカメラの追跡		
		if(!shaking)
			CameraMove();
    }
	
	//シームレスカメラの場合、スクリプトが重なると正しくカメラを追跡できない
	//なので、移動対象を制御するイベント処理はLateUpdateで処理
	void LateUpdate()
	{
		// Movement is checked here, after animation and agent updates, so arrival tests see this
		// frame's positions.
		if(moveStarting)
			MovingOperate();
		
	//カメラを一定方向を見る
		if(lookingAtCameraTarget)
		{
			// The camera faces lookingDestination every frame and closes 5 × deltaTime of the
			// remaining gap. With a 10-unit gap at deltaTime 0.016 it moves 0.8 units, so it slows
			// as it approaches.
			cameraObj.transform.LookAt(lookingDestination);
			
			if(Vector3.Distance(cameraObj.transform.position, nowLookingPoint) > 0.1f)
			{
				Vector3 diff = nowLookingPoint - cameraObj.transform.position;
				// The view ends, and the script advances, as soon as the gap is 0.5 units or less,
				// so the camera can stop short of nowLookingPoint by up to that much.
				if(diff.magnitude > 0.5f)
					cameraObj.transform.position += diff * Time.deltaTime * 5f;
				else
				{
					lookingAtCameraTarget = false;
					DoNextEvent();
				}
			}
			else
			{
				lookingAtCameraTarget = false;
				DoNextEvent();
			}
		}
	}

	//-
	public void DoNextEvent()
	{
		if(nowEventPoint)
			nowEventPoint.GetComponent<EventLoader>().DoNextEvent();
		else
		{
			Debug.Log("There is no NowEventPoint.");
			eventOperating = false;
		}
	}
	
	/// <summary>
	/// Parsed with the invariant culture so "0.5" means half a second in any locale. While
	/// waitBegin is set, DoEvent ignores incoming commands.
	/// </summary>
	public void WaitSec(string fTime)
	{
		waitTime = float.Parse(fTime, CultureInfo.InvariantCulture);
		waitBegin = true;
	}

	/// <summary>
	/// Plays animName on one or more objects and then advances. Target "playerObj" goes through
	/// Player.Animate; type "0" drives an Animator; any other type drives a legacy Animation. A
	/// name such as "guard_2~4" expands to guard_2, guard_3 and guard_4, and "self" means the event
	/// point.
	/// </summary>
	void Animate(string targetName, string type, string animName, float fade, float animSpeed)
	{
	//targetの@ObjのAnimatorまたはAnimationを取得
		
		if(targetName == "playerObj")
		{
			// On the player, type "0" forces no cross-fade; any other type uses the given fade
			// time.
			if(type != "0")
				playerObj.GetComponent<Player>().Animate(animName, fade);
			else 
				playerObj.GetComponent<Player>().Animate(animName, 0f);
			
			playerObj.GetComponent<Animator>().speed = animSpeed;
		}
		else if(type == "0")
		{
			if(targetName.Contains("~"))
			{
				string[] parseStr = targetName.Split('_');
				
				string[] termCount = parseStr[1].Split('~');
				
				// The upper bound is the last '~' piece and is inclusive, so "x_2~5" visits 2, 3,
				// 4 and 5.
				for(int i = int.Parse(termCount[0]); i < int.Parse(termCount[termCount.Length - 1]) + 1; i++)
				{
					GameObject obj = GameObject.Find(parseStr[0] + "_" + i).gameObject;
					
					// A fade of 0 starts the state immediately with Play; any other value blends
					// with CrossFade over that many seconds.
					if(fade != 0)
						obj.GetComponent<Animator>().CrossFade(animName, fade);
					else
						obj.GetComponent<Animator>().Play(animName);
					
					obj.GetComponent<Animator>().speed = animSpeed;
				}
			}
			else
			{
				GameObject targetObj = null;
				if(targetName != "self")
					targetObj = GameObject.Find(targetName).gameObject;
				else
					targetObj = nowEventPoint;
				
				if(fade != 0)
					targetObj.GetComponent<Animator>().CrossFade(animName, fade);
				else
					targetObj.GetComponent<Animator>().Play(animName);
				
				targetObj.GetComponent<Animator>().speed = animSpeed;
			}
		}
		else
		{
			if(targetName.Contains("~"))
			{
				string[] parseStr = targetName.Split('_');
				
				string[] termCount = parseStr[1].Split('~');
				
				for(int i = int.Parse(termCount[0]); i < int.Parse(termCount[termCount.Length - 1]) + 1; i++)
				{
					GameObject obj = GameObject.Find(parseStr[0] + "_" + i).gameObject;
					obj.GetComponent<Animation>().CrossFade(animName, fade);
					// The legacy clip whose speed is set is named by eventData[3]. Called through
					// Animate_Event, that is the same string as animName.
					obj.GetComponent<Animation>()[eventData[3]].speed = animSpeed;
				}
			}
			else
			{
				GameObject targetObj = null;
				if(targetName != "self")
					targetObj = GameObject.Find(targetName).gameObject;
				else
					targetObj = nowEventPoint;
				
				targetObj.GetComponent<Animation>().CrossFade(animName, fade);
				targetObj.GetComponent<Animation>()[eventData[3]].speed = animSpeed;
			}
		}
		
	//次へ
		DoNextEvent();
	}
	
	//-
	void MovingEndAnimationCheck()
	{
		if(!multiMoving)
		{
			// For a single target the stop animation is optional: it needs an eighth token that is
			// not empty.
			if(eventData.Length > 7 && eventData[7].Length > 0)//moveStop()
			{
				if(movingTarget == playerObj)
					playerObj.GetComponent<Player>().Animate(eventData[7], 0.1f);
				else
				{
					if(movingTarget.GetComponent<Animator>())
						movingTarget.GetComponent<Animator>().CrossFade(eventData[7], 0.1f);
					else
						movingTarget.GetComponent<Animation>().CrossFade(eventData[7], 0.1f);
				}
			}
		}
		else
		{
			// For a group, the first member decides whether every member is treated as Animator or
			// legacy Animation.
			if(animList[0].GetComponent<Animator>())
			{
				for(int i = 0;i < animList.Count;i++)
					animList[i].GetComponent<Animator>().CrossFade(eventData[7], 0.1f);
			}
			else
			{
				for(int i = 0;i < animList.Count;i++)
					animList[i].GetComponent<Animation>().CrossFade(eventData[7], 0.1f);
			}
		}
	}
	
	//キャラ移動
	void MovingOperate()
	{
	//瞬間移動
	//セットした後、オフにしてあげなければならないっぽい
		if(movingType == 2)
		{
			// The agent is turned off while the position is written directly, and turned back on
			// only if it was on before.
			bool navWasOn = false;
			if(movingTarget.GetComponent<NavMeshAgent>() && movingTarget.GetComponent<NavMeshAgent>().enabled)
			{
				movingTarget.GetComponent<NavMeshAgent>().enabled = false;
				navWasOn = true;
			}
			
			movingTarget.transform.position = movingDestination;
			
			if(navWasOn)
				movingTarget.GetComponent<NavMeshAgent>().enabled = true;
			
			moveStarting = false;
			
			MovingEndAnimationCheck();
			DoNextEvent();
		}
		
	//移動終了判定　NavMeshAgent//ポーズなどが前フレームから移動先までの距離を持つため　　　　
		else if(movingType == 0)
		{
			if(!multiMoving && movingTarget)
			{
				// TargetMovement set stoppingDistance to 0, so a remainingDistance of exactly 0
				// means the agent has reached movingDestination.
				if(movingTarget.GetComponent<NavMeshAgent>().remainingDistance == 0)//(remainingDistanceが-1)のときは経路ロスト
				{
					if(movingTarget == playerObj)
					{
						// The player's agent speed is put back to the normal walk speed from
						// DataSet after the scripted speed was used.
						playerObj.GetComponent<NavMeshAgent>().speed = dataSet.SetWalkSpeed();
					}
					
					moveStarting = false;
					
					movingTarget.GetComponent<NavMeshAgent>().stoppingDistance = oriNavStopDistance;
					
					MovingEndAnimationCheck();
					DoNextEvent();
				}				
			}
			else
			{
				bool allStop = true;
	
				// Every member must be at distance 0 in the same frame. Members already there get
				// the stop animation again each frame until the last one arrives.
				for(int i = 0;i < animList.Count;i++)
				{
					if(animList[i].GetComponent<NavMeshAgent>().remainingDistance != 0)
						allStop = false;
					else
					{
						if(eventData.Length > 7)
							animList[i].GetComponent<Animator>().CrossFade(eventData[7], 0.1f);
					}
				}
				
				if(allStop)
				{
					moveStarting = false;
					multiMoving = false;
					
					// Restored by index, which relies on oriNavStopDistanceList having been filled
					// in the same order as animList.
					for(int i = 0;i < animList.Count;i++)
						animList[i].GetComponent<NavMeshAgent>().stoppingDistance = oriNavStopDistanceList[i];
					animList.Clear();
					destinationList.Clear();

					DoNextEvent();
				}
			}
			
		}
		
	//EventOperatorで重さ判定を行っているのはAgentを外した移動処理
		else if(movingType == 1)
		{
			// Straight translation with no agent. It ends when within 0.1 units, or when a step no
			// longer brings the target closer; in that case it snaps exactly onto
			// movingDestination.
			float destinationDistance = Vector3.Distance(movingTarget.transform.position, movingDestination);
			if(destinationDistance < 0.1f)
			{
				moveStarting = false;
				
				if(navOffForTranslate)
				{
					if(movingTarget.GetComponent<NavMeshAgent>())
						movingTarget.GetComponent<NavMeshAgent>().enabled = true;
					navOffForTranslate = false;
				}
				
				MovingEndAnimationCheck();
				DoNextEvent();
			}
			else
			{
				movingTarget.transform.position += tranlateDirection * movingSpeed * Time.deltaTime;
				
				destinationDistance = Vector3.Distance(movingTarget.transform.position, movingDestination);
				// Overshoot test: with 0.12 units left and a step of 0.3, the new distance is
				// 0.18, which is not smaller than 0.12, so the move ends and snaps.
				if(pastDistance != 0 && destinationDistance >= pastDistance)
				{
					moveStarting = false;
					
					if(navOffForTranslate)
					{
						if(movingTarget.GetComponent<NavMeshAgent>())
							movingTarget.GetComponent<NavMeshAgent>().enabled = true;
						navOffForTranslate = false;
					}
					
					movingTarget.transform.position = movingDestination;
					MovingEndAnimationCheck();
					DoNextEvent();
				}
				else
				{
					pastDistance = destinationDistance;
				}
			}
		}
	}
	
	/// <summary>
	/// Called by Invoke 0.1 s after TargetMovement. Until moveStarting is set, MovingOperate does
	/// not poll, so arrival is not tested before the move has had a moment to begin.
	/// </summary>
	void SetTargetMovementAgent()
	{
	//動き出したら、真偽判定をさせておこす
		moveStarting = true;
	}
	
	//文字で指定されたポイントの座標を返す
	Vector3 TargetMovementDestination(string s)
	{
        Vector3 destination;

        if (s == "lunaFront")
        {
            destination = playerObj.transform.position + playerObj.transform.TransformDirection(Vector3.forward) * 1.5f;
        }
        else
        {
            destination = GameObject.Find(s).transform.position;
        }
		
		return destination;
	}
	
	//命令受けたら自走に
	void TargetMovement()
	{
	//複数判定初期化
		animList.Clear();
		destinationList.Clear();
		oriNavStopDistanceList.Clear();
		// Filled only for a ranged target; the ranged destination loop reuses the same bounds.
		string[] termCount = new string[0];
		
		multiMoving = false;
		
		if(eventData[1] == "playerObj")
		{
			movingTarget = playerObj;
		}
		else if(eventData[1].Contains("~"))
		{
			multiMoving = true;
			string[] parseStr = eventData[1].Split('_');
			string head = parseStr[0] + "_";
			
			termCount = parseStr[1].Split('~');
			
			// Ranged targets use "head_i", and this bound reads only the two pieces around '~'.
			for(int i = int.Parse(termCount[0]); i < int.Parse(termCount[1]) + 1; i++)
				animList.Add(GameObject.Find(head + i).gameObject);
		}
		else
			movingTarget = GameObject.Find(eventData[1]).gameObject;
		
		if(eventData[2] == "0")//ポイントを検索して目的座標として代入する
		{
			if(eventData[1].Contains("~"))
			{
			//Vector3、List
				for(int i = int.Parse(termCount[0]); i < int.Parse(termCount[1]) + 1; i++)
					destinationList.Add(TargetMovementDestination(eventData[3] + i));
			}
			else
				movingDestination = TargetMovementDestination(eventData[3]);
		}
		else//文字による座標指定
		{
			string[] positionXYZ = eventData[3].Split(',');
			// Literal coordinates are parsed with the invariant culture, so "1.5,0,-2" uses '.' as
			// the decimal point.
			movingDestination = new Vector3(float.Parse(positionXYZ[0], CultureInfo.InvariantCulture), float.Parse(positionXYZ[1], CultureInfo.InvariantCulture), float.Parse(positionXYZ[2], CultureInfo.InvariantCulture));
		}
		
		movingSpeed = float.Parse(eventData[5], CultureInfo.InvariantCulture);//スピード
		
	//[6]-スタート移動のアニメーション
		if(eventData.Length > 6 && eventData[6].Length > 0)//moveStart()
		{
			if(eventData[1].Contains("~"))
			{
				for(int i = 0;i < animList.Count;i++)
				{
					if(animList[i].GetComponent<Animator>())
						animList[i].GetComponent<Animator>().CrossFade(eventData[6], 0.1f);
					else
						animList[i].GetComponent<Animation>().CrossFade(eventData[6], 0.1f);	
				}
			}
			else
			{
				if(movingTarget == playerObj)
					playerObj.GetComponent<Player>().Animate(eventData[6], 0.1f);
				else
				{
					if(movingTarget.GetComponent<Animator>())
						movingTarget.GetComponent<Animator>().CrossFade(eventData[6], 0.1f);
					else
						movingTarget.GetComponent<Animation>().CrossFade(eventData[6], 0.1f);
				}
			}
		}
		
	//[7]移動終了後のアニメーションは、移動の条件式の中で判定して、移動が終了。
	//条件判定をクリアしたら、EventOperator内で、移動終了後のアニメーションをAnimatorに対しての命令で指示する
	//Animator.PlayかAnimation.Play
	//どのタイプの移動をさせるか
	
		switch(eventData[4])
		{
		case "0"://Agentによる移動
			if(!multiMoving)
			{
				// A target without an agent gets one with a tiny radius and very high acceleration
				// and turn rate, so it starts and turns almost at once.
				if(movingTarget.GetComponent<NavMeshAgent>())
					movingTarget.GetComponent<NavMeshAgent>().enabled = true;
				else
				{
				//生成してやる
					movingTarget.AddComponent<NavMeshAgent>();
					movingTarget.GetComponent<NavMeshAgent>().radius = 0.01f;
					movingTarget.GetComponent<NavMeshAgent>().acceleration = 800f;
					movingTarget.GetComponent<NavMeshAgent>().angularSpeed = 3000f;
				}
				
				NavMeshAgent movingAgent = movingTarget.GetComponent<NavMeshAgent>();
				
				movingAgent.destination = movingDestination;
			
				// Saved before stoppingDistance is forced to 0, because MovingOperate tests
				// arrival as remainingDistance == 0.
				oriNavStopDistance = movingAgent.stoppingDistance;
				movingAgent.stoppingDistance = 0f;
				
				movingAgent.speed = movingSpeed;
			}
			else
			{
				for(int i = 0;i < animList.Count;i++)
				{
					animList[i].GetComponent<NavMeshAgent>().enabled = true;//アクティベート
					animList[i].GetComponent<NavMeshAgent>().destination = destinationList[i];//パス
					//停止ストッピングディスタンス
					oriNavStopDistanceList.Add(animList[i].GetComponent<NavMeshAgent>().stoppingDistance);
					animList[i].GetComponent<NavMeshAgent>().stoppingDistance = 0f;
					//スピードセット
					animList[i].GetComponent<NavMeshAgent>().speed = movingSpeed;
				}
			}
			movingType = 0;
			break;
		case "1"://重さで処理する 動き出し：Tr.Tr.LooAt Tr.Rot
			// Types "1" and "3" look up eventData[3] as a scene object again, whatever [2] says.
			// Type "1" also turns the target to face the destination on the yaw axis only; type
			// "3" keeps its rotation.
			movingDestination = GameObject.Find(eventData[3]).transform.position;
			tranlateDirection = (movingDestination - movingTarget.transform.position).normalized;
			if(movingTarget.GetComponent<NavMeshAgent>())
				movingTarget.GetComponent<NavMeshAgent>().enabled = false;
			
			movingTarget.transform.LookAt(movingDestination);
			movingTarget.transform.rotation = Quaternion.Euler(0f, movingTarget.transform.rotation.eulerAngles.y,  0f);
			
			navOffForTranslate = true;
			// Reset so the first frame of the translation skips the overshoot comparison.
			pastDistance = 0f;
			movingType = 1;
			break;
		case "2":
			movingType = 2;
			break;
		case "3"://linkへ。距離見てトランスレート。完全な目的座標についたら、しっかり、フレームで停止できるようにして終了
			movingDestination = GameObject.Find(eventData[3]).transform.position;
			tranlateDirection = (movingDestination - movingTarget.transform.position).normalized;
			if(movingTarget.GetComponent<NavMeshAgent>())
				movingTarget.GetComponent<NavMeshAgent>().enabled = false;
				
			navOffForTranslate = true;
			pastDistance = 0f;
			movingType = 1;
			break;
		}
		
		// Normally polling starts after 0.1 s. With waitCommandFromOutside the script continues at
		// once and polling is never armed, so only a move whose agent already has a destination
		// goes on by itself.
		if(!waitCommandFromOutside)
			Invoke("SetTargetMovementAgent", 0.1f);
		else
		{
			waitCommandFromOutside = false;
			DoNextEvent();
		}
	}
	
	//-
	void MakePrefs(string s)
	{
		string[] parseStr = s.Split(',');
		Instantiate(Resources.Load(parseStr[0]) as GameObject, 
		GameObject.Find(parseStr[1]).transform.position, Quaternion.identity);
	}
	
	//-
	void CharacterTalk()
	{
		if(waitCommandFromOutside)
		{
			UI.dontCloseTalkWindowByTouch = true;
			waitCommandFromOutside = false;
		}
		
		UI.CreateCharacterTalkWindow(
		eventData[1], 		//名前
		eventData[2], 		//会話
		eventData[3],		//タイプ
		eventData[4]);		//発声音

	}
	
	/// <summary>
	/// Plays the emotion sound and shows eventData[2] above one object or above each object of an
	/// underscore range.
	/// </summary>
	void ShowEmotion()
	{
		dataSet.PlaySound("emotion_1");
		
		if(eventData[1].Contains("~"))
		{
			string[] parseStr = eventData[1].Split('_');
			string[] termCount = parseStr[1].Split('~');
			
			for(int i = int.Parse(termCount[0]); i < int.Parse(termCount[1]) + 1; i++)
				UI.CallEmotion(parseStr[0] + "_" + i, eventData[2]);
		}
		else
			UI.CallEmotion(eventData[1], eventData[2]);
		
		DoNextEvent();	
	}
	
	/// <summary>
	/// Sets the flag and advances; DoEvent clears the flag after the next command it dispatches.
	/// </summary>
	void NextEventAndWaitCommandFromOutside()
	{
		waitCommandFromOutside = true;
		
		DoNextEvent();
	}

	//-
	void EndEvent()
	{
		noPlayerObj = false;
		waitCommandFromOutside = false;
		
	//オブジェ削除型イベントの場合の判定
		if(dataSet.switchList[21] && !escaped && nowEventPoint.GetComponent<EventLoader>().enemyObj)
		{
			Instantiate(Resources.Load("Effect/homeMagicAfter") as GameObject, 
			nowEventPoint.GetComponent<EventLoader>().enemyObj.transform.position, Quaternion.identity);
			
			Destroy(nowEventPoint.GetComponent<EventLoader>().enemyObj);
			
			UI.ShowInfoText(247, true);
		}

        //escaped初期化
        escaped = false;
		
		//繰り返して処理するスイッチを終了
		dataSet.switchList[21] = false;
		
		cameraObj.GetComponent<Camera>().fieldOfView = basicSight;
		
		if(nowEventPoint)
		{
			if(nowEventPoint.GetComponent<EventLoader>().itemObj || nowEventPoint.name.Contains("treasureBox"))
			{
				// The pickup sound and popup are skipped for "Reset" endings and for items whose
				// ID contains "gold+".
				if(eventData[1] != "Reset" && !nowEventPoint.GetComponent<EventLoader>().itemID.Contains("gold+"))
				{
					dataSet.PlaySound("getSound_1");
					UI.ItemMiniPop(playerObj, nowEventPoint.GetComponent<EventLoader>().itemID);
				}
			}
			
			nowEventPoint.GetComponent<EventLoader>().CheckAchievement();
			
			switch(eventData[1])
			{
			case "Reset":
				nowEventPoint.GetComponent<EventLoader>().Reset();
				UI.ClearPanelList();//ウィンドウやゲージ表示をオブジェポイント用に積んでいたリストから削除
			break;
			case "DestroyEnd":
				nowEventPoint.GetComponent<EventLoader>().EndEventAndDestory();
				break;
			case "End":
				nowEventPoint.GetComponent<EventLoader>().EndEvent();
				break;
			}
		}
		if(!dataSet.nowHome)
			cameraTraceToPlayer = true;
		
		if(UI.playUI)
			UI.playUI.movingChecking = true;

		eventOperating = false;
		
		// The joystick comes back 0.2 s later so that the touch which ended the event is not read
		// as a joystick input.
		Invoke("SwitchOffEventOperating", 0.2f);//ジョイスティックをすぐアクティブにしてしまうと別のタッチを拾う
		
	//移動速度の変更
		if(playerObj)
		{
			playerObj.GetComponent<Player>().SetWalkSpeed();
		}
		
	//移動速度の変更
		if(playerObj)
		{
			// The agent speed set here overrides the one set just above: 1 while swimming without
			// riding, otherwise the walk speed from DataSet.
			if(dataSet.swimmingMode && !dataSet.ridingMode)
				playerObj.GetComponent<NavMeshAgent>().speed = 1f;
			else
				playerObj.GetComponent<NavMeshAgent>().speed = dataSet.SetWalkSpeed();
		}
		
		//-
		if(nowEventPoint)
		{
			// Every event saves except the one whose event file name is "EventFiles/event_4".
			if(nowEventPoint.GetComponent<EventLoader>().eventName != "EventFiles/event_4")
				dataSet.Save(1000);
		}
		else
			dataSet.Save(1000);
		
		dataSet.eventBGM = false;
		
		eventData = new string[0];

		Invoke("CheckMapBGM", 1f);
		
		dataSet.SetMagicSlotStats(0);
		dataSet.SetMagicSlotStats(1);
		dataSet.SetMagicSlotStats(2);

        dataSet.switchList[22] = false;
	}
	
	//-
	void SwitchOffEventOperating()
	{
		if(joystick)
			joystick.GetComponent<JoystickButton>().Show();
		if(UI.playUI)
			UI.playUI.movingChecking = false;
	}
	
	//対象物を向かせる
	void TargetRotation()
	{
		if(eventData[1] == "playerObj")
			playerObj.transform.rotation = Quaternion.Euler(0f, float.Parse(eventData[2], CultureInfo.InvariantCulture), 0f);
		else if(GameObject.Find(eventData[1]))
			GameObject.Find(eventData[1]).transform.rotation = Quaternion.Euler(0f, float.Parse(eventData[2], CultureInfo.InvariantCulture), 0f);
		
		DoNextEvent();
	}
	
	/// <summary>
	/// Adds a behaviour by its exact name; an empty or unlisted name adds nothing.
	/// </summary>
	void CheckAddComponent(GameObject ta, string cName)
	{
		switch(cName)
		{
		case "GoAhead":
			ta.gameObject.AddComponent<GoAhead>();
		break;
		case "Guest":
			ta.gameObject.AddComponent<Guest>();
		break;
		case "PieberryAndJusticeFighting":
			ta.gameObject.AddComponent<PieberryAndJusticeFighting>();
		break;
		case "SubPlayer":
			ta.gameObject.AddComponent<SubPlayer>();
		break;
		case "SubAction":
			ta.gameObject.AddComponent<SubAction>();
		break;
		case "Warrior":
			ta.gameObject.AddComponent<Warrior>();
		break;
		case "BabyPieberryRunning":
			ta.gameObject.AddComponent<BabyPieberryRunning>();
		break;
		}
	}
	
	//戦闘で利用
	void MakeLuna2()
	{
		GameObject luna2 = (GameObject)Instantiate(dataSet.playerObj, 
		GameObject.Find("mPoint0").transform.position, Quaternion.Euler(0f, 180f, 0f));
		
		luna2.name = "luna2";
		
		//削除　タッチエリア
		Destroy(luna2.transform.Find("touchArea").gameObject);
		
		//まぶたエフェクト
		if(luna2.transform.Find("blueNight"))
			Destroy(luna2.transform.Find("blueNight").gameObject);
		
		//削除　操作ポイント
		Destroy(luna2.transform.Find("patPoint").gameObject);
		
		//削除　移動煙
		Destroy(luna2.transform.Find("walkingSmog").gameObject);
		
		luna2.GetComponent<Obj_basic>().attackStopDistance = 1.2f;
		luna2.GetComponent<Obj_basic>().attackEffect = playerObj.GetComponent<Player>().attackEffect;
		luna2.GetComponent<Obj_basic>().attackSound = playerObj.GetComponent<Player>().attackSound;
		
		luna2.GetComponent<Player>().enabled = false;
		
		luna2.GetComponent<CapsuleCollider>().enabled = false;
		
		luna2.AddComponent<EnemyBattle>();
		luna2.GetComponent<EnemyBattle>().enemyID = "luna2";
		// The copy's attack limit is one more than dataSet.addedAttackTime.
		luna2.GetComponent<EnemyBattle>().maxAttackTime = dataSet.addedAttackTime + 1;
		luna2.GetComponent<EnemyBattle>().attackSound = dataSet.playerObj.GetComponent<Player>().attackSound;
		
		Invoke("SetLuna2AnimationIdle", 0.3f);
	}

    /// <summary>
    /// Runs 0.3 s after the copy is made: finds it by name, forces the idle state, and removes the
    /// mount child while riding.
    /// </summary>
    void SetLuna2AnimationIdle()
	{
		GameObject luna2 = GameObject.Find("luna2").gameObject;
		luna2.GetComponent<Animator>().Play("idle_standing");
		
		if(dataSet.ridingMode)
		{
			Destroy(luna2.transform.Find(dataSet.nowAnimalName).gameObject);
		}
	}
	
	//-
	void MakeObject()
	{
		GameObject makingObj = (Resources.Load(eventData[1]) as GameObject);
		
		if(eventData[2].Contains("~"))
		{
			string[] parseStr = eventData[2].Split('_');
			string[] termCount = parseStr[1].Split('~');
			for(int i = int.Parse(termCount[0]); i < int.Parse(termCount[termCount.Length - 1]) + 1; i++)
			{
				GameObject obj = (GameObject)Instantiate(makingObj, 
				GameObject.Find(parseStr[0] + "_" + i).transform.position, 
				Quaternion.Euler(0f, float.Parse(eventData[3], CultureInfo.InvariantCulture), 0f));//向き
				
				obj.name = eventData[4] + i;//名前
				CheckAddComponent(obj, eventData[5].Trim());//[5]
				
				if(eventData[6].Trim().Length > 0)
				{
					if(eventData[7].Trim().Length > 0)
						obj.SendMessage(eventData[6], eventData[7]);
					else
						obj.SendMessage(eventData[6]);
				}
			}
		}
		else
		{
			Vector3 pointPosition = new Vector3(0, 0, 0);
			// "self" spawns at the event point. Any other token containing "self" spawns at the
			// talk point of the event point's enemy.
			if(eventData[2].Contains("self"))
			{
				if(eventData[2] == "self")
					pointPosition = nowEventPoint.transform.position;
				else
					pointPosition = nowEventPoint.GetComponent<EventLoader>().enemyObj.GetComponent<Obj_basic>().talkPoint.transform.position;
			}
			else
			{
				pointPosition = GameObject.Find(eventData[2]).transform.position;
			}
				
			GameObject obj = (GameObject)Instantiate(makingObj, pointPosition, 
			Quaternion.Euler(0f, float.Parse(eventData[3], CultureInfo.InvariantCulture), 0f));
			
			obj.name = eventData[4];
			
			CheckAddComponent(obj, eventData[5].Trim());
			
			if(eventData[6].Trim().Length > 0)
			{
				if(eventData[7].Trim().Length > 0)
					obj.SendMessage(eventData[6], eventData[7]);
				else
					obj.SendMessage(eventData[6]);
			}
		}
		
		DoNextEvent();
	}

    /// <summary>
    /// Sends [2] with optional argument [3] to the named object; a missing object is skipped and
    /// the script still advances.
    /// </summary>
    void SendMessageToTarget()
	{
		if(GameObject.Find(eventData[1]))
		{
			if(eventData[3].Trim().Length > 0)
				GameObject.Find(eventData[1]).SendMessage(eventData[2], eventData[3]);
			else
				GameObject.Find(eventData[1]).SendMessage(eventData[2]);
		}
		
		DoNextEvent();
	}
	
	/// <summary>
	/// Chooses the scene BGM from the CanvasStarter on "Canvas". BGM2 plays when its switch is on,
	/// unless BGM1's switch is also on and is not index 0. The track is restarted only when the
	/// name differs from the one playing. Both suppression flags are cleared even when the check is
	/// skipped.
	/// </summary>
	void CheckMapBGM()
	{
		if(!noEndBGMAfterBattle && !noBGMinEvent)
		{
			CanvasStarter canvasStarter = GameObject.Find("Canvas").GetComponent<CanvasStarter>();
			
			string nowBGMname = String.Empty;
			if(canvasStarter.BGM)
			{
				if(canvasStarter.BGM2)
				{
					if(dataSet.switchList[canvasStarter.BGM2switch])
					{
						//同時発生
						if(dataSet.switchList[canvasStarter.BGM1switch] && canvasStarter.BGM1switch != 0)
							nowBGMname = canvasStarter.BGM.name;
						else
							nowBGMname = canvasStarter.BGM2.name;
					}
					else
						nowBGMname = canvasStarter.BGM.name;
				}
				else
					nowBGMname = canvasStarter.BGM.name;
			}
			
			if(nowBGMname != dataSet.nowBGMname)
				dataSet.PlayBGM(nowBGMname, 1f);
		}
		
		noEndBGMAfterBattle = false;
		noBGMinEvent = false;
	}
	
	//-
	public void EndBattle()
	{
		if(!noEndBGMAfterBattle)
			dataSet.PlayBGM("StopBGM", 1f);
		Invoke("CheckMapBGM", 1.5f);
		
		BattleSystem battleSystem = GetComponent<BattleSystem>();
		
		//FOVを普通に戻す
		targetSight = basicSight;
		
		//戦闘パートナーへの戦闘終了メッセージ送信 複数にするならリストを作る
		if(playerObj.GetComponent<Player>().patObj && playerObj.GetComponent<Player>().patObj.GetComponent<SubPlayer>())
		{
			playerObj.GetComponent<Player>().patObj.GetComponent<SubPlayer>().EndBattle();
		}
		
		if(!battleSystem.escaped)
		{
		//仲間にした動物ならリストに加える
			string nowEnemyObjID = battleSystem.nowEnemyObjID;
			// newAnimal becomes true when the ID is already listed, so an ID containing "pat" is
			// added only when it is missing; the list never holds duplicates from this path.
			if(nowEnemyObjID.Contains("pat"))
			{
				bool newAnimal = false;
				
				for(int i = 0;i < dataSet.animalList.Count;i++)
				{
					if(dataSet.animalList[i] == nowEnemyObjID)
						newAnimal = true;	
				}
				
				if(!newAnimal)
					dataSet.animalList.Add(nowEnemyObjID);
			}
		}
		
		UI.playUI.SetHpBar();
		
		nowBattle = false;
		
		DoNextEvent();
	}
	
	//-
	void BattleStart()
	{
		cameraTraceToPlayer = false;
		
		//playerObjに追従しているカメラをplayerObjから離す
		cameraObj.transform.parent = null;
		
		cameraTargetObj = null;
		
		for(int i = 0;i < eventData.Length;i++)
			eventData[i] = eventData[i].Replace("custom", nowEventPoint.GetComponent<EventLoader>().enemyID);
		
		int gnum = nowEventPoint.GetComponent<EventLoader>().battleBGMnum;
		
		if(!GetComponent<BattleSystem>().noChangeBattleBGM)
		{
			switch(gnum)
			{
			case 0:
			dataSet.PlayBGM("BGM_battleNormal", 0f);
			break;
			case 1:
			dataSet.PlayBGM("BGM_battleBoss", 0f);
			break;
			case 2:
			dataSet.PlayBGM("BGM_battleSpecial", 0f);
			break;
			}
		}
		
		GetComponent<BattleSystem>().SetBattle(eventData);
		nowBattle = true;
	}
	
	//オブジェwideForBattle
	void Widing()
	{
		if(wideCameraMode && cameraObj.GetComponent<Camera>().fieldOfView < targetSight)
			cameraObj.GetComponent<Camera>().fieldOfView += 160f * Time.deltaTime;
	}
	
	//-
	void CameraMove()
	{
		if(cameraMoving)
		{
			if(cameraTargetObj)
			{
				Vector3 destPoint = SetCameraDestination(cameraTargetObj);
				
				if(wideCameraMode)
					Widing();
				else
				{
					if(zoom)
					{
						if(cameraObj.GetComponent<Camera>().fieldOfView < targetSight)
							cameraObj.GetComponent<Camera>().fieldOfView += 60 * Time.deltaTime;
						else
							cameraObj.GetComponent<Camera>().fieldOfView = targetSight;
					}
					else
					{
						if(cameraObj.GetComponent<Camera>().fieldOfView > targetSight)
							cameraObj.GetComponent<Camera>().fieldOfView -= 80 * Time.deltaTime;
						else
							cameraObj.GetComponent<Camera>().fieldOfView = targetSight;
					}
				}
				
				float destDistance = Vector3.Distance(cameraObj.transform.position, destPoint);
				if(destDistance > 0.05f)
				{
					if(destDistance < 0.3f && wideSlow)
						Time.timeScale = 0.2f;
					
					Vector3 diff = destPoint - cameraObj.transform.position;
					// The step is 7 × deltaTime of the gap: 2 units at deltaTime 0.02 gives 0.28.
					// If that would pass the target (factor over 1), only deltaTime of the gap is
					// used, which cannot overshoot.
					diff = diff * Time.deltaTime * 7;
					if(diff.magnitude < destDistance)
						cameraObj.transform.position += diff;
					else
						cameraObj.transform.position += diff / 7;
				}
				else
				{
					Time.timeScale = 1f;
					wideSlow = false;
					cameraObj.GetComponent<Camera>().fieldOfView = targetSight;//FOV
					wideCameraMode = false;
					cameraMoving = false;

					DoNextEvent();
				}
			}
			else
			{
				Time.timeScale = 1f;
				wideSlow = false;
				cameraObj.GetComponent<Camera>().fieldOfView = targetSight;
				cameraMoving = false;
				
				DoNextEvent();
			}
		}
		else if(setCameraPostionAfterMoving)
		{
			if(cameraTargetObj)
				cameraObj.transform.position = SetCameraDestination(cameraTargetObj);
			else
				setCameraPostionAfterMoving = false;
		}
	}

    //-カメラ
	void CameraMovement()
	{
	//ズームのシャープさの判断
		targetSight = basicSight;
		if(cameraObj.GetComponent<Camera>().fieldOfView < targetSight)
			zoom = true;
		else
			zoom = false;
		
	//相手検索
		if(eventData[1] != "self")
			cameraTargetObj = GameObject.Find(eventData[1]).gameObject;
		else
			cameraTargetObj = nowEventPoint;
		
	//カメラワーク
	//追跡キャンセル
		cameraTraceToPlayer = false;
		
		// In battle, a glide onto the player keeps the basic field of view and ignores [2].
		if(nowBattle && eventData[1] == "playerObj")
			targetSight = basicSight;
		else if(eventData[2] != "check")//相手
			targetSight = basicSight + float.Parse(eventData[2], CultureInfo.InvariantCulture);
		else
		{
			// "check" switches to a wide 30° slowed glide only for event file
			// "EventFiles/event_14" when the enemy asks for a wide-screen battle. Swimming without
			// riding also turns on switch 22, which EndEvent turns off.
			if(nowEventPoint.GetComponent<EventLoader>().eventName == "EventFiles/event_14"
			&& nowEventPoint.GetComponent<EventLoader>().enemyObj.GetComponent<Obj_basic>().wideScreenBattle)
			{
				//ワイドレンズモードにしてバトルする
				dataSet.PlaySound("heavyWind");
				wideSlow = true;
				
				targetSight = 30f;
				wideCameraMode = true;
			}
		
    		if(dataSet.swimmingMode && !dataSet.ridingMode)
    			dataSet.switchList[22] = true;
		}
		// The easing direction is computed again here, after targetSight has its final value.
		zoom = cameraObj.GetComponent<Camera>().fieldOfView < targetSight;
		
		if(eventData[3] == "0")//[3]
			setCameraPostionAfterMoving = false;
		else
			setCameraPostionAfterMoving = true;
		
		cameraMoving = true;
	}
	//-
	public void ScreenColorEffect(string colorInfo, string fTime)
	{
		UI.PutBlackFadeScreen(colorInfo, fTime);
	}
	
	//-
	public void ChangeScene(string sName)
	{
		if(nowEventPoint)
			nowEventPoint.GetComponent<EventLoader>().CheckAchievement();
		
		noPlayerObj = false;
		
		dataSet.eventBGM = false;
		
		Application.LoadLevel(sName);
	}
	
	//イベント中に更新、playerIdlingでインスタンスを探している
	public void SetPlayerObj()
	{
		if(!playerObj && !noPlayerObj)
		{
			if(GameObject.Find("playerObj"))
			playerObj = GameObject.Find("playerObj");
			playerObj = GameObject.Find("playerObj").gameObject;
			playerNav = playerObj.GetComponent<NavMeshAgent>();
			
			cameraObj = playerObj.transform.Find("mainCamera").gameObject;
			cameraObj.transform.parent = null;
			
			rCameraPositionWithPlayerObj = cameraObj.transform.position - playerObj.transform.position;
			cameraYposition = cameraObj.transform.position.y;
			
			cameraTraceToPlayer = true;
		}
    }
	
	//NavMeshAgentの停止
	public void SetStarting()
	{
		if(joystick)
			joystick.GetComponent<JoystickButton>().Hide();
		
        if (!noPlayerObj)
		{
			SetPlayerObj();
		
			if(playerObj.GetComponent<NavMeshAgent>().velocity.magnitude > 0)
			{
				playerObj.GetComponent<NavMeshAgent>().SetDestination(playerObj.transform.position);
				
				if(!dataSet.swimmingMode)
					playerObj.GetComponent<Player>().Animate("idle_standing", 0.2f);
				else
					playerObj.GetComponent<Player>().Animate("swim", 0.2f);
			}
		}
		
		eventOperating = true;
	}
	
	//-指定対象または自分を削除する
	void DestroyObjects()
	{
		if(eventData[1] == "oldAnimal")
		{
			Destroy(playerObj.GetComponent<Player>().oldPatObj);
		}
		else if(eventData[1] == "itemObj")
		{
			Destroy(nowEventPoint.transform.Find("itemObj").gameObject);
		}
		else if(eventData[1].Contains("~"))
		{
			string[] termCount = eventData[1].Split('_')[1].Split('~');
			string objName = eventData[1].Split('_')[0];
			
			for(int i = int.Parse(termCount[0]); i < int.Parse(termCount[1]) + 1; i++)
				Destroy(GameObject.Find(objName + "_" + i));
		}
		else if(eventData[1] == "enemyObj")
		{
			Destroy(nowEventPoint.GetComponent<EventLoader>().enemyObj);
		}
		else if(GameObject.Find(eventData[1]))
		{
			GameObject delObj = GameObject.Find(eventData[1]).gameObject;
			// Renaming first matters because Destroy takes effect only at the end of the frame;
			// without it, a GameObject.Find for the same name later in this frame could still
			// return this object.
			delObj.name = "trash";
			Destroy(delObj);
		}
		
		if(eventData[1] == "playerObj")
		{
			noPlayerObj = true;
		}
		
		DoNextEvent();
	}
	
	//-オブジェのコンポーネント追加命令と追加したコンポーネントへのメッセージ送信
	void AddComponentAndSendMessageToTarget()
	{
		if(GameObject.Find(eventData[1]))
		{
			GameObject targetObj = GameObject.Find(eventData[1]).gameObject;
			
			string addCName = eventData[4];
			if(addCName.Trim().Length > 0)
			{
				CheckAddComponent(targetObj, eventData[4]);//[4] コンポーネントの追加
				
				if(eventData[2].Length > 0)//[2] コンポーネントに対するメッセージ送信
				{
					if(eventData[3].Length > 0)
						targetObj.SendMessage(eventData[2], eventData[3]);
					else
						targetObj.SendMessage(eventData[2]);
				}
			}
			else
			{
				//単発のメッセージ送信
				if(eventData[2].Length > 0)//[2] コンポーネントに対するメッセージ送信
				{
					if(eventData[3].Length > 0)
						targetObj.SendMessage(eventData[2], eventData[3]);
					else
						targetObj.SendMessage(eventData[2]);
				}
			}
		}
		
		//引数が指定されていて、かつ、引数の指定が自動イベント開始でないとき次のメッセージへ移行
		if(eventData.Length > 2 && eventData[2] != "StartEventDirectly")
			DoNextEvent();
	}

	//-
	void SetTargetParent()
	{
		GameObject movingObj = GameObject.Find(eventData[1]);
	
		if(movingObj.GetComponent<NavMeshAgent>())
			movingObj.GetComponent<NavMeshAgent>().enabled = false;
		
		movingObj.transform.parent = GameObject.Find(eventData[2]).transform;
		
		DoNextEvent();
	}
	
	//-オブジェクトの方向を向く
	void LookAtTarget()
	{
		GameObject targetObj = GameObject.Find(eventData[1]);
		
		if(eventData[2] != "nowEventPoint" && eventData[2] != "nowEvent")
			targetObj.transform.LookAt(GameObject.Find(eventData[2]).transform.position);
		else
			targetObj.transform.LookAt(nowEventPoint.transform.position);
		
		targetObj.transform.rotation = Quaternion.Euler(0f, targetObj.transform.rotation.eulerAngles.y,  0f);
		
		DoNextEvent();
	}
	
	//-
	void SwitchOff()
	{
		if(eventData[1].Contains("~"))
		{
			DataSet dataSet = GetComponent<DataSet>();
			
			string[] termCount = eventData[1].Split('~');
			for(int i = int.Parse(termCount[0]); i < int.Parse(termCount[1]) + 1; i++)
				dataSet.switchList[i] = false;
		}
		else
			GetComponent<DataSet>().switchList[int.Parse(eventData[1])] = false;
		
		DoNextEvent();
	}

    /// <summary>
    /// Same syntax as SwitchOff. Each index turned on is also passed to SwitchNumCheck.
    /// </summary>
    void SwitchOn()
	{
		if(eventData[1].Contains("~"))
		{
			DataSet dataSet = GetComponent<DataSet>();
			
			string[] termCount = eventData[1].Split('~');
			for(int i = int.Parse(termCount[0]); i < int.Parse(termCount[1]) + 1; i++)
			{
				dataSet.switchList[i] = true;
				
				SwitchNumCheck(i);
			}
		}
		else
		{
			int num = int.Parse(eventData[1]);
			GetComponent<DataSet>().switchList[num] = true;
			
			SwitchNumCheck(num);
		}
		
		DoNextEvent();
	}
	
	/// <summary>
	/// Side effects for particular switch indices: a PlayerPrefs flag, an achievement check, or
	/// both. Other indices do nothing.
	/// </summary>
	void SwitchNumCheck(int num)
	{
		switch(num)
		{
		case 218:
			PlayerPrefs.SetInt("kiss", 1);
			break;
		case 106:
			PlayerPrefs.SetInt("robin", 1);
			dataSet.CheckAchievement("ACHIEVEMENT_ID_01");
			break;
		case 156:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_02");
			PlayerPrefs.SetInt("alfredo", 1);
			break;
		case 107:
			PlayerPrefs.SetInt("mishel", 1);
			break;
		case 72:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_03");
			break;
		case 140:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_04");
			break;
		case 200:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_05");
			break;
		case 90:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_06");
			break;
		case 163:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_07");
			break;
		case 136:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_08");
			break;
		case 138:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_09");
			break;
		case 151:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_10");
			break;
		case 88:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_11");
			break;
		case 56:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_12");
			break;
		case 193:
			dataSet.CheckAchievement("ACHIEVEMENT_ID_13");
			break;
		}
	}

	//完成版カメラレンズ
	public void SetCameraLenseColor(string s)
	{
		if(s != "none")
		{
			bool plused = false;
			
			GameObject projector = null;
			if(playerObj.transform.Find(s))
			{
				plused = true;
				projector = playerObj.transform.Find(s).gameObject;
			}
			else
			{
				plused = true;
				projector = GameObject.Find(s).gameObject;
			}

			projector.GetComponent<Projector>().enabled = true;
			projector.transform.parent = null;
			
			switch(s)
			{
				case "blueNight":
					dataSet.worldTime = 270;
					dataSet.nightMode = true;
				break;
			}
		}
		else
		{
			dataSet.worldTime = 0;
			dataSet.nightMode = false;
		}
	}
	
	//-パネルにウィンドウを作らせる
	void MakePanel()
	{
		UI.CreateWindow(eventData[1]);
		
		DoNextEvent();
	}

    //-
	void SetFace()
	{
		Texture texture = Resources.Load("Character/luna_face_" + eventData[1]) as Texture;
		//これを代入
		Material faceMat = playerObj.transform.Find("head").GetComponent<SkinnedMeshRenderer>().material;
		faceMat.SetTexture ("_MainTex", texture);
		faceMat.SetTexture ("_EmissionMap", texture);
	}

    //注視サイン
	void SetSignObj()
	{
		string objHead = eventData[1];
		if(objHead.Contains("uiSign#"))
			UI.SetUISign(GameObject.Find(objHead.Replace("uiSign#", "")));
		else
			UI.SetSign(GameObject.Find(objHead).gameObject);
	}

    //-
	void ShowInfoMessage()
	{
		UI.ShowHideInfoText(int.Parse(eventData[1]));
	}
	
	//-質問
	void QuestionWindow()
	{
		GameObject yesObj = null;
		GameObject noObj = null;
		int num;
		
		num = int.Parse(eventData[1]);
		
		if(eventData[3] == "eventOperator")
		{
			yesObj = gameObject;
		}
		else if(GameObject.Find(eventData[3]))
		{
			yesObj = GameObject.Find(eventData[3]).gameObject;
		}
		
		if(eventData[6] == "eventOperator")
		{
		//メッセージ送信対象がEventOperatorのときはオブジェクトを探さず、EventOperatorを代入する
			noObj = gameObject;
		}
		else
		{
			noObj = GameObject.Find(eventData[6]).gameObject;
		}
		
		if(num != 58)
		{
			UI.ShowQuestionWindowYN(num, yesObj, eventData[2], noObj, eventData[5]);
		}
		else
		{
			//戦闘における特殊ウィンドウ
			UI.ShowQuestionWindow_battle(num, yesObj, eventData[2], noObj, eventData[5]);
		}
	}
	
	//-長い質問文
	void QuestionWindow_long()
	{
		int num;

        num = int.Parse(eventData[1]);

        UI.ShowQuestionWindow_long(num, int.Parse(eventData[2]), int.Parse(eventData[4]));
	}
	
	//-はいが選ばれた時
	void QuestionYes2()
	{
		nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[3]);
		UI.CloseNowWindow();
		
		DoNextEvent();
	}
	
	//-いいえが選ばれた時
	void QuestionNo2()
	{
		nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[5]);
		UI.CloseNowWindow();
		
		DoNextEvent();
	}
	
	//-
	void QuestionYes()
	{
		nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[4]);
		UI.CloseNowWindow();
		
		DoNextEvent();
	}
	
	//-
	void QuestionNo()
	{
		nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[7]);
		UI.CloseNowWindow();
		
		DoNextEvent();
	}
	
	//-
	void GetItem()
	{
		bool itemNone = false;
		
		if(eventData[1] != "custom")
		{
			string[] parseStr = eventData[1].Split('+');
			dataSet.nowMakingTarget = parseStr[0];
			
			if (eventData[1].Contains("+")){
				dataSet.nowMakingCount = int.Parse(parseStr[1]);
			}else if (eventData.Length > 2){
   	         	dataSet.nowMakingCount = int.Parse(eventData[2]);
			}else{
				dataSet.nowMakingCount = 1;
			}
        }
        else
        {
			string nowItemID = nowEventPoint.GetComponent<EventLoader>().itemID;
			if(nowItemID != "none")
			{
				if(nowItemID.Contains(","))
				{
					string[] itemLots = nowItemID.Split(',');
					
					int itemSelecter = UnityEngine.Random.Range(0, itemLots.Length);
					nowItemID = itemLots[itemSelecter];
				}
				
				string[] parseStr = nowItemID.Split('+');
				
				dataSet.nowMakingTarget = parseStr[0];
				
				if (parseStr.Length > 1){
					dataSet.nowMakingCount = int.Parse(parseStr[1]);
				}else{
					dataSet.nowMakingCount = 1;
				}
			}
			else
			{
				itemNone = true;
			}
		}
		
		if(itemNone)
			DoNextEvent();
		else
			UI.CreateWindow("makingResultPanel");
	}

	//[6]カメラポジション
	//オブジェの名前　その方向を向く
	//もとの位置と方向はPlayerから
	void CameraView()
	{
		cameraObj.GetComponent<Camera>().fieldOfView = targetSight;
		
		lookingDestination = GameObject.Find(eventData[1]).transform.position;
		
		iniCameraAngle = cameraObj.transform.rotation;
		iniCameraPos = cameraObj.transform.position;
		
		if(eventData[2] != "iniCameraPoint")
		{
			nowLookingPoint = GameObject.Find(eventData[2]).transform.position;
			iniCameraPoint = cameraObj.transform.position;
		}
		else
			nowLookingPoint = iniCameraPoint;
		
		lookingAtCameraTarget = true;
		cameraTraceToPlayer = false;
	}

    //-
	void SwitchJump()
	{
		if(dataSet.switchList[int.Parse(eventData[1])])
		{
			if(eventData[2] != "next")
				if(eventData[2].Contains("+"))
				{
					string pointNum = eventData[2].Replace("+", "");
					nowEventPoint.GetComponent<EventLoader>().eventStep += int.Parse(pointNum) - 1;
				}
				else
					nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[2]);
		}
		else
		{
			if(eventData[3] != "next")
				if(eventData[3].Contains("+"))
				{
					string pointNum = eventData[3].Replace("+", "");
					nowEventPoint.GetComponent<EventLoader>().eventStep += int.Parse(pointNum) - 1;
				}
				else
					nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[3]);
		}
		
		DoNextEvent();
	}
	
	//-
	public bool CheckItem(string s)
	{
		bool allItem = true;

		string[] itemID_NumArray = s.Split(',');
		for(int i = 0;i < itemID_NumArray.Length;i++)
		{
			string[] itemID_Num = itemID_NumArray[i].Split('+');
			
			if(dataSet.CountItem(itemID_Num[0]) < int.Parse(itemID_Num[1]))
				allItem = false;	
		}

        if (nowEventPoint)
		{
			if(allItem)
				nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[2]);
			else
				nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[3]);
		
			DoNextEvent();

        }

		return allItem;
	}
	
	//-
	void ItemCheck()
	{
		bool ok = false;
		
		if(dataSet.CountItem(eventData[1]) >= int.Parse(eventData[2]))
			ok = true;
			
		if(ok)
		{
			if(eventData[3] != "next")
			{
				nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[3]);
			}
		}
		else
		{
			if(eventData[4] != "next")
			{
				nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[4]);
			}
		}
		
		DoNextEvent();
	}
	
	//-
	void CheckHPMP()
	{
		string[] parseStr = eventData[1].Split(',');
		bool ok = false;
		
		if(parseStr[0] == "HP"){
            if (parseStr[1] == "percent")
            {
                if (dataSet.hp >= Mathf.Floor(dataSet.maxHp * float.Parse(parseStr[2], CultureInfo.InvariantCulture))){
                    ok = true;
                }
            }
            else
            {
                if(dataSet.hp >= float.Parse(parseStr[2], CultureInfo.InvariantCulture)){
                    ok = true;
                }
            }
        }
		else{
            if (parseStr[1] == "percent")
            {
                if (dataSet.mp >= Mathf.Floor(dataSet.maxMp * float.Parse(parseStr[2], CultureInfo.InvariantCulture))){
                    ok = true;
                }
            }
            else
            {
                if(dataSet.mp >= float.Parse(parseStr[2], CultureInfo.InvariantCulture)){
                    ok = true;
                }
            }
        }
        if (ok)
        {
            nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(parseStr[3]);

            // On success, the trainingSpeed preference doubles game speed.
            if(PlayerPrefs.GetInt("trainingSpeed") == 1)
                Time.timeScale = 2f;
        }
        else
        {
            nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(parseStr[4]);

        }
		
		DoNextEvent();
	}

    //-
	void AddTip()
	{
		dataSet.AddTip();
	}

    //-
	void AddTipInvoke()
	{
		
		if(dataSet.instString.Length > 0)
			dataSet.instString = dataSet.instString + "&" + eventData[1] + "," + eventData[2];
		else
			dataSet.instString = eventData[1] + "," + eventData[2];
		
		if(eventData[3] != "0")
			Invoke("AddTip", float.Parse(eventData[3], CultureInfo.InvariantCulture));
		else
			dataSet.AddTip();
	}
	
	//揺れを止める
	void ShakeOff()
	{
		GetComponent<BattleSystem>().eventShaking = false;
		shaking = false;
	}
	
	//-揺れ
	void Shake()
	{
		shaking = true;
		
		GetComponent<BattleSystem>().cameraTargetObj = cameraTargetObj;
		GetComponent<BattleSystem>().rCameraPositionWithPlayerObj = rCameraPositionWithPlayerObj;
		GetComponent<BattleSystem>().eventShaking = true;
		
		Invoke("ShakeOff", float.Parse(eventData[2], CultureInfo.InvariantCulture));
		
		GetComponent<BattleSystem>().ShakeScreen(float.Parse(eventData[1], CultureInfo.InvariantCulture), float.Parse(eventData[2], CultureInfo.InvariantCulture));
	}
	
	//-機能化
	public void Shake(GameObject nowTargetObj, float power, float times)
	{
		shaking = true;

		GetComponent<BattleSystem>().cameraTargetObj = nowTargetObj;
		GetComponent<BattleSystem>().rCameraPositionWithPlayerObj = rCameraPositionWithPlayerObj;
		GetComponent<BattleSystem>().eventShaking = true;
		
		Invoke("ShakeOff", times);
		
		GetComponent<BattleSystem>().ShakeScreen(power, times);
	}
	
	//-
	void CheckStat()
	{
		bool ok = false;
		
		switch(eventData[1])
		{
		case "maxHP":
			if(dataSet.maxHp >= float.Parse(eventData[2], CultureInfo.InvariantCulture)){
				ok = true;
			}
			break;
		case "maxMP":
			if(dataSet.maxMp	>= float.Parse(eventData[2], CultureInfo.InvariantCulture)){
				ok = true;
			}
			break;
		case "str":
			if(dataSet.str >= float.Parse(eventData[2], CultureInfo.InvariantCulture)){
				ok = true;
			}
			break;
		case "sp":
			if(dataSet.sp >= float.Parse(eventData[2], CultureInfo.InvariantCulture)){
				ok = true;
			}
			break;
		case "agt":
			if(dataSet.agt >= float.Parse(eventData[2], CultureInfo.InvariantCulture)){
				ok = true;
			}
			break;
		case "def":
			if(dataSet.def	>= float.Parse(eventData[2], CultureInfo.InvariantCulture)){
				ok = true;
			}
			break;
		}
		
		if(ok)
			nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[3]);
		else
			nowEventPoint.GetComponent<EventLoader>().eventStep = int.Parse(eventData[4]);
	}
	
	//-実際のイベント起動部分
	public void DoEvent(string eData)
	{
		if(!waitBegin)
		{
			eventOperating = true;
			eventData = eData.Split(':');

            UI.ClearPanelList();

            dataSet.tickAudioSource.Stop();
		
			switch(eventData[0])
			{
			case "CheckStat":
				CheckStat();
				DoNextEvent();
				break;
			case "SetTime":
			dataSet.worldTime = int.Parse(eventData[1]);
			
			// Time 0 turns night mode off; other values leave night mode as it was.
			if(dataSet.worldTime == 0)
				dataSet.nightMode = false;
			
			DoNextEvent();
			break;
			case "Illustration":
			Time.timeScale = 1f;
			
			if(eventData[1] != "close")
				UI.ShowIllustration(eventData[1]);
			else
				GameObject.Find("illustrationPanel").SendMessage("Close");
			
			DoNextEvent();
			break;
			case "Narration":
				// Uses tokens 3 and 4 and does not advance; the narration side continues the
				// script.
				UI.Narration(eventData[3], eventData[4]);
				break;
			case "ShakeEffect":
				Shake();
				DoNextEvent();
				break;
			case "AddTip":
				AddTipInvoke();
				DoNextEvent();
				break;
			case "CheckHPMP":
				CheckHPMP();
				break;
			case "SetAnimal":
				// "none" clears the mount, "self" uses the current battle enemy's ID, and any
				// other token names the animal directly.
				if(eventData[1] != "self" && eventData[1] != "none")
				{
				dataSet.nowAnimalName = eventData[1];
				playerObj.GetComponent<Player>().SetAnimal();
				}
				else if(eventData[1] == "none")
					dataSet.nowAnimalName = String.Empty;
				else
				{
					dataSet.nowAnimalName = /*パートナー名検索*/GetComponent<BattleSystem>().nowEnemyObjID;
					playerObj.GetComponent<Player>().SetAnimal();
				}
					
				DoNextEvent();
			break;
			case "ItemCheck":
				ItemCheck();
				break;
			case "CheckItem":
				CheckItem(eventData[1]);
				break;
			case "SwitchJump":
				SwitchJump();
				break;
			case "CameraView":
				CameraView();
				break;
			case "MiniTalk":
				UI.MiniTalkWindow(GameObject.Find(eventData[1]).gameObject, eventData[3]);
				DoNextEvent();
				break;
			case "QuestionWindow":
				QuestionWindow();
				break;
			case "QuestionWindow_long":
				QuestionWindow_long();
				break;
			case "GetItem":
				GetItem();
				break;
			case "InfoMessage":
				ShowInfoMessage();
				DoNextEvent();
				break;
			case "SignObj":
				SetSignObj();
				DoNextEvent();
				break;
			case "HomeEventBool_Off":
				dataSet.homeEvent = false;
				DoNextEvent();
				break;
			case "HomeEventBool":
				// Flips dataSet.homeEvent each time the command runs.
				if(!dataSet.homeEvent)
					dataSet.homeEvent = true;
				else
					dataSet.homeEvent = false;
				DoNextEvent();
				break;
			case "SetPlayerFace":
				SetFace();
				DoNextEvent();
				break;
			case "EndEvent":
				EndEvent();
				break;
			case "MakePanel":
				MakePanel();
				break;
			case "CameraLenseColor":
				SetCameraLenseColor(eventData[1]);
				DoNextEvent();
				break;
			case "TimeScale":
				Time.timeScale = float.Parse(eventData[1], CultureInfo.InvariantCulture);
				DoNextEvent();
				break;
			case "SwitchOff":
				SwitchOff();
				break;
			case "SwitchOn":
				SwitchOn();
				break;
			case "LookAt":
				LookAtTarget();
				break;
			case "SetIniStartPos":
				dataSet.iniStartPos = eventData[1];
				if(eventData.Length > 2)
					dataSet.iniStartAngle = eventData[2];
				
				DoNextEvent();
				break;
			case "SetParent":
				SetTargetParent();
				break;
			case "AddComponentAndSendMessageToTarget":
				AddComponentAndSendMessageToTarget();
				break;
			case "Destroy":
				DestroyObjects();
				break;
			case "ChangeScene":
			// EndEvent runs right after the scene load is requested, still on this object, which
			// survives the load.
			UI.panelList.Clear();
			ChangeScene(eventData[1]);
				
			EndEvent();
			break;
			case "ScreenColorEffect":
			ScreenColorEffect(eventData[1], eventData[2]);
			DoNextEvent();
			break;
			case "BGM":
			// Both flags keep CheckMapBGM from replacing the event music when the event ends.
			dataSet.eventBGM = true;
			noBGMinEvent = true;
			dataSet.PlayBGM(eventData[1], float.Parse(eventData[2], CultureInfo.InvariantCulture));
			DoNextEvent();
			break;
			case "CameraMovement":
			CameraMovement();
			break;
			case "Battle":
			BattleStart();
			break;
			case "SendMessageToTarget":
			SendMessageToTarget();
				break;
		case "MakeObject":
			MakeObject();
			break;
		case "Rotation":
			TargetRotation();
			break;
		case "NextEventAndWaitCommandFromOutside":
			NextEventAndWaitCommandFromOutside();
			break;
		case "EmotionBox":
			ShowEmotion();
			break;
		case "Wait":
			WaitSec(eventData[1]);
			break;
		case "TargetMovement":
			TargetMovement();
			break;
		case "CharacterTalk":
			CharacterTalk();
			break;
		case "DestroySkipButton":
			// Flips dataSet.destroySkipButton each time the command runs.
			if(!dataSet.destroySkipButton)
				dataSet.destroySkipButton = true;
			else
				dataSet.destroySkipButton = false;

			DoNextEvent();
			break;
		case "Animation":
			// Deferred by 0.01 s; Animate_Event reads eventData when it fires, not at dispatch.
			Invoke("Animate_Event", 0.01f);
			break;
		case "SoundEffect":
			dataSet.PlaySound(eventData[1]);
			DoNextEvent();
			break;
		}
			
			// Cleared after every dispatch, so the flag set by NextEventAndWaitCommandFromOutside
			// reaches only the command dispatched inside it.
			waitCommandFromOutside = false;
		}
	}
	
	/// <summary>
	/// Needs at least six tokens. With fewer, no animation plays and nothing advances the script.
	/// </summary>
	void Animate_Event()
	{
		if(eventData.Length > 5)
	    	Animate(eventData[1], eventData[2], eventData[3], 
			float.Parse(eventData[4], CultureInfo.InvariantCulture),//フェード
			float.Parse(eventData[5], CultureInfo.InvariantCulture));//スピード
	}
	
//エンディング！-------------------------------------------
	void SetEnding()
	{
		Time.timeScale = 1f;
		
		endingNum = 0;

		endingIllustList.Clear();
		
		if(dataSet.switchList[140])
		{
			endingIllustList.Add("end_1");
		
			startPoint = 119;
		}
		else
			startPoint = st1;//セリフで
		
		if(dataSet.bless > fame1){
			endingIllustList.Add("end_2");
		}
		else if(startPoint == st1)
			startPoint = st2;
		
		// Above fame2 the third stage joins its illustrations with commas; switch 136 adds one
		// extra image in the middle.
		if(dataSet.bless > fame2)
		{
			string illustString = "end_3-2";
			if(dataSet.switchList[136])
				illustString = illustString + ",end_3-1";
			
			illustString = illustString + ",end_3";

			endingIllustList.Add(illustString);
		}
		else if(startPoint == st2)
			startPoint = st3;
		
		{
		// The final stage is always added. Its middle image depends on switches 140 and 193 (both
		// on also sets switch 206), and switch 201 adds one more.
		string illustString = "end_4-1";

		
		if(dataSet.switchList[140] && dataSet.switchList[193])
		{
		dataSet.switchList[206] = true;
		illustString = illustString + ",end_4-3";
		}
		else if(dataSet.switchList[140] && !dataSet.switchList[193])
		{
		illustString = illustString + ",end_4-2";
		}
		else if(!dataSet.switchList[140] && dataSet.switchList[193])
		{
		illustString = illustString	+ ",end_4-4";
		}
		
		if(dataSet.switchList[201])
		illustString = illustString + ",end_4-5";
		
		illustString = illustString + ",end_4";
			
			endingIllustList.Add(illustString);
		}

		UI.ShowIllustration(endingIllustList[endingNum]);
		Invoke("DoNowEvent", 3f);
	}
	
	/// <summary>
	/// Steps startPoint by one, stores it as the loader's step and runs that step directly.
	/// </summary>
	void DoNowEvent()
	{
		startPoint++;
		nowEventPoint.GetComponent<EventLoader>().eventStep = startPoint;
		nowEventPoint.GetComponent<EventLoader>().DoEvent(startPoint);
	}

	//こっちの後に内容が反映される
	void NextEndingIllust()
	{
		Time.timeScale = 1f;
		
		if(dataSet.bless > fame1 && startPoint == 120){
			startPoint = st1;
		}
		else if(dataSet.bless > fame2 && startPoint == st1 + 1){
			startPoint = st2;
		}
		else
			startPoint = st3;

		endingNum++;
		UI.ShowIllustration(endingIllustList[endingNum]);
		Invoke("DoNowEvent", 1f);
	}

    //-
	void FinalIllust()
	{
		UI.autoTalkSkip = false;
		
		GameObject kissPrefs = (GameObject)Instantiate(Resources.Load("MapPrefs/kiss") as GameObject, 
		GameObject.Find("endingEffectPoint").transform.position, 
		Quaternion.identity);
		
		kissPrefs.name = "kissIllust";
	}
//-------------------------------------------------------
}

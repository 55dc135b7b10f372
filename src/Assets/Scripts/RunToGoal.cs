/*
 * Runs this object to the object named goalName when StartRun is called, then fires a configurable
 * finish. StartRun tunes the agent for near-instant turning and acceleration and plays the start
 * animations on itself and on patObj if set. Update waits for arrival within stopDist, then plays
 * the end animations, writes switchOnOff into switchList[endSwitch] and sends endFunction with
 * endFunctionValue to endEventTargetObjName. StopRunToGoal halts with the same end animations but
 * sets no switch and sends no message.
 */
using UnityEngine;

public class RunToGoal : MonoBehaviour {

	private NavMeshAgent agent;

	public string goalName;
	public float speed;
	bool running;
	public float stopDist;

	//Animation
	public string startAnimation;
	public string endAnimation;

	//終了後のイベント
	public string endEventTargetObjName;
	public string endFunction;//実行する関数名
	public string endFunctionValue;
	public int endSwitch;
	public bool switchOnOff;

	//プレゼント用
	public GameObject patObj;
	public string startPatAnimation;
	public string endPatAnimation;

	DataSet dataSet;

	void StartRun () {
		dataSet = GameObject.Find ("SystemManager").GetComponent <DataSet>();
		agent = GetComponent<NavMeshAgent>();
		agent.radius = 0.01f;
		agent.acceleration = 800f;
		agent.angularSpeed = 3000f;
		agent.stoppingDistance = 0f;
		agent.destination = GameObject.Find (goalName).transform.position;
		agent.speed = speed;
		Animate (startAnimation);
		if(patObj){
			AnimateTarget (patObj, startPatAnimation);
		}
		running = true;
	}

	//アニメーション再生
	void Animate (string s) {
		// An Animator takes precedence over legacy Animation; with neither component, nothing
		// plays.
		if(GetComponent <Animator>()){
			GetComponent <Animator>().Play (s);
		}else if(GetComponent <Animation>()){
			GetComponent <Animation>().Play (s);
		}
	}
	//ターゲットのアニメーション再生
	void AnimateTarget (GameObject target, string s) {
		if(target.GetComponent <Animator>()){
			target.GetComponent <Animator>().Play (s);
		}else if(target.GetComponent <Animation>()){
			target.GetComponent <Animation>().Play (s);
		}
	}

	void Update () {
		// remainingDistance is read only once the path is computed. running keeps the finish from
		// firing twice and keeps agent untouched before StartRun.
		if(running && !agent.pathPending && agent.remainingDistance <= stopDist){
			Animate (endAnimation);
			if(patObj){
				AnimateTarget (patObj, endPatAnimation);
			}
			dataSet.switchList[endSwitch] = switchOnOff;
			GameObject.Find (endEventTargetObjName).SendMessage (endFunction, endFunctionValue);
			running = false;
		}
	}

	void StopRunToGoal () {
		agent.speed = 0f;
		Animate (endAnimation);
		if(patObj){
			AnimateTarget (patObj, endPatAnimation);
		}
		running = false;
	}
}

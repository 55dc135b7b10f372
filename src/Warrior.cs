/*
 * Tracks ice, fire and thunder effects on one combatant, whose values live in BattleSystem lists
 * at index myNum. SetBattleInfo must run before the effect methods. CheckBuf starts or refreshes
 * an effect's timer and visual obstacle when the current magic matches. CheckBufTime counts the
 * timers down and clears entries and visuals at zero. The class also configures a NavMeshAgent and
 * plays idle once the agent arrives.
 */
using UnityEngine;

public class Warrior : MonoBehaviour {

	NavMeshAgent agent;
	/// <summary>
	/// Set by CheckStopAndPlayIdle; while true, Update polls the agent each frame.
	/// </summary>
	bool stopChecking = false;
	public BattleSystem bs;
	int myNum;
	GameObject iceObstacle;
	GameObject fireObstacle;
	GameObject thunderObstacle;

	/// <summary>
	/// Calls of CheckBufTime left before each effect ends; zero means inactive.
	/// </summary>
	public int nowIceTime = 0;
	public int nowFireTime = 0;
	public int nowThunderTime = 0;

	public void SetBattleInfo (GameObject bst, int num){
		bs = bst.GetComponent<BattleSystem>();
		myNum = num;
	}

	/// <summary>
	/// A timer of 3 expires on the third call; any timer at zero, even one never started, resets
	/// its list entry each call.
	/// </summary>
	public void CheckBufTime(){
		if(nowIceTime > 0) nowIceTime--;
		if(nowFireTime > 0) nowFireTime--;
		if(nowThunderTime > 0) nowThunderTime--;

		if(nowIceTime == 0){ //빙결 해제. 장애물 제거.
			bs.bufAgtList[myNum] = 0;
			if(iceObstacle) Destroy(iceObstacle);
		}
		if(nowFireTime == 0){ //화상 해제. 장애물 제거.
			if(fireObstacle) Destroy(fireObstacle);
			bs.bufFireDamageList[myNum] = 0;
		}
		if(nowThunderTime == 0){ //감전 해제. 장애물 제거.
			if(thunderObstacle) Destroy(thunderObstacle);
			bs.bufDefList[myNum] = 0;
		}

		bs.SetEnemyHpBar(myNum);
	}

	public void CheckBuf(){ // 각 Buf에 대해 체크합니다. 이 때, buf음수/양수를 보고 디/버프인지 체크합니다.
		// Ice and thunder count as debuffs when negative, fire when positive, and each needs
		// nowMagicType to match.
		if(bs.bufAgtList[myNum] < 0 && bs.nowMagicType == "ice"){ //이전 턴에 ice에 맞은 적이 있다면 Obj 생성
			if(iceObstacle == null){
				iceObstacle = Instantiate(Resources.Load("MagicPlan/ETC/iceObstacle") as GameObject, transform.position + new Vector3(0, 0.2f, 0), Quaternion.identity) as GameObject;
			}
			// Alpha grows with debuff size: -0.3 gives 0.5, -0.7 gives 0.9, clamped to 0.8.
			float alf = Mathf.Abs(bs.bufAgtList[myNum])+0.2f;
			if(alf > 0.8f) alf = 0.8f;
			nowIceTime = bs.maxIceTime;
			iceObstacle.transform.Find("Stomp").GetComponent<MeshRenderer>().material.SetColor("_TintColor",new Color(1,1,1,alf));
		}else{
			// A failed check removes the obstacle but leaves nowIceTime running.
			if(iceObstacle) Destroy(iceObstacle);
		}
		if(bs.bufFireDamageList[myNum] > 0 && bs.nowMagicType == "fire"){ //이전 턴에 fire에 맞은 적이 있다면 Obj 생성
			if(fireObstacle == null){
				fireObstacle = Instantiate(Resources.Load("MagicPlan/ETC/fireObstacle") as GameObject, transform.position + new Vector3(0, 0.2f, 0), Quaternion.identity) as GameObject;
			}
			// One stack gives emission 5, two give 15, four give 35, clamped to 30; start size
			// grows 0.1 per stack from 0.3.
			float emission = (bs.bufFireDamageList[myNum]-1)*10 + 5;
			nowFireTime = bs.maxFireTime;
			if(emission > 30) emission = 30;
			fireObstacle.transform.Find("Fire-Smoke").GetComponent<ParticleSystem>().emissionRate = emission;
			fireObstacle.transform.Find("Fire-Smoke").GetComponent<ParticleSystem>().startSize = 0.3f + 0.1f*(bs.bufFireDamageList[myNum]-1);
		}else{
			if(fireObstacle) Destroy(fireObstacle);
		}
		if(bs.bufDefList[myNum] < 0 && bs.nowMagicType == "thunder"){ //이전 턴에 thunder에 맞은 적이 있다면 Obj 생성
			if(thunderObstacle == null){
				thunderObstacle = Instantiate(Resources.Load("MagicPlan/ETC/thunderObstacle") as GameObject, transform.position + new Vector3(0, 0.2f, 0), Quaternion.identity) as GameObject;
			}
			float alf = Mathf.Abs(bs.bufDefList[myNum])+0.2f;
			if(alf > 0.8f) alf = 0.8f;
			nowThunderTime = bs.maxThunderTime;
			thunderObstacle.GetComponent<ParticleSystem>().startColor = new Color(0, 0.5f, 1, alf);
		}else{
			if(thunderObstacle) Destroy(thunderObstacle);
		}
	}//각 buf에 대해 체크합니다. 디/버프인지, 이전 턴인지 체크합니다.

	public void EndBattle(){//전투가 종료됐을 때 호출함
		nowIceTime = 0; nowFireTime = 0; nowThunderTime = 0; //버프타임을 0으로 만들어줌
		if(iceObstacle) Destroy(iceObstacle);
		if(fireObstacle) Destroy(fireObstacle);
		if(thunderObstacle) Destroy(thunderObstacle);
	}

	void Update () {
		if (stopChecking == true){
			CheckingRemainingDistanceToAnimateIdle();
		}
	}
	
	void BasicSetting(){
		if(!GetComponent<NavMeshAgent>()) gameObject.AddComponent<NavMeshAgent>();
		agent = GetComponent<NavMeshAgent>();
		agent.speed = 3;
		agent.acceleration = 3000;
		agent.angularSpeed = 300;
		agent.radius = 0.01f;
		gameObject.layer=10;
	}

	public void SetWarrior(string id){
		BasicSetting();
	}

	void CheckStopAndPlayIdle(){
		stopChecking = true;
	}
	
	/// <summary>
	/// A remaining distance under 0.1 counts as arrived; Animator is preferred over legacy
	/// Animation, then polling stops.
	/// </summary>
	void CheckingRemainingDistanceToAnimateIdle(){
		if (agent.remainingDistance < 0.1f){
			if(GetComponent<Animator>()) GetComponent<Animator>().CrossFade("idle", 0.2f);
			else GetComponent<Animation>().CrossFade("idle", 0.2f);
			stopChecking = false;
		}
	}

	/// <summary>
	/// Hides the first two sub objects, then sets up the agent like BasicSetting but with a larger
	/// radius and no layer change.
	/// </summary>
	void SetNPC(){
		GetComponent<Warrior_sub>().DestroyObject(0);
		GetComponent<Warrior_sub>().DestroyObject(1);

		if(GetComponent<NavMeshAgent>() == null){
			gameObject.AddComponent<NavMeshAgent>();
		}
		agent = GetComponent<NavMeshAgent>();
		agent.speed = 3;
		agent.acceleration = 3000;
		agent.angularSpeed = 300;
		agent.radius = 0.2f;
	}
}

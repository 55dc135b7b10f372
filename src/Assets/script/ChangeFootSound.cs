/*
 * Spawns a water splash on the player while they run or swim inside this trigger and the agent is
 * moving, and parents the splash to the player. The playing flag blocks repeats until a delayed
 * SetOffPlaying clears it. Setup runs 0.1 s after Start, and triggers are ignored until it
 * finishes.
 */
using UnityEngine;

public class ChangeFootSound : MonoBehaviour {

	private DataSet dataSet;
	private GameObject footEffectSample;
	private GameObject footEffectSample2;
	private GameObject playerObj;
	private NavMeshAgent agent;

	private bool setting;
	private bool playing;

	void Start () {
		Invoke ("Setting" , 0.1f);
	}

	private void Setting(){
		dataSet = GameObject.Find ("SystemManager").GetComponent <DataSet>();
		footEffectSample = Resources.Load ("Effect/waterBubble") as GameObject;
		footEffectSample2 = Resources.Load ("Effect/waterBubble2") as GameObject;

		// If there is no player at setup time, playerObj stays null, so no collider ever matches
		// in OnTriggerStay.
		if(dataSet.playerObj){
			playerObj = dataSet.playerObj;
			agent = playerObj.GetComponent<NavMeshAgent> ();
		}

		setting = true;
	}

	private void OnTriggerStay (Collider hit) {
		if (setting && hit.gameObject == playerObj && !playing) {
			if(dataSet.nowAnimationName.Contains("swim") || dataSet.nowAnimationName.Contains("run")){
				if(agent.desiredVelocity.magnitude > 0f){
					GameObject footSplash = null;
					if(dataSet.ridingMode){
						footSplash = Instantiate (footEffectSample2 , dataSet.playerObj.transform.position + new Vector3(0f , 0.3f , 0f) , Quaternion.Euler (270 , 0 , 0)) as GameObject;
					}else{
						footSplash = Instantiate (footEffectSample , dataSet.playerObj.transform.position , Quaternion.Euler (270 , 0 , 0)) as GameObject;
					}
					footSplash.transform.SetParent (playerObj.transform);
					playing = true;

					// Faster agents splash more often: above speed 3 the next splash can come 0.2
					// s later, otherwise 1 s later.
					if(agent.speed > 3f){
						Invoke ("SetOffPlaying" , 0.2f);
					}else{
						Invoke ("SetOffPlaying" , 1);
					}
				}
			}
		}
	}

	private void SetOffPlaying(){
		playing = false;
	}
}

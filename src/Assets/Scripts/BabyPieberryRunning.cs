/*
 * Walks a NavMeshAgent through the scene objects innerPoint_0 to innerPoint_11 in a repeating
 * loop, starting two seconds after Start. Update detects arrival and schedules DoRun for the next
 * point. StopRunning sets stopped, so any pending DoRun or CheckPosition call then does nothing.
 */
using UnityEngine;

public class BabyPieberryRunning : MonoBehaviour {

	NavMeshAgent agent;
	int nowPoint;
	bool starting;
	bool running;
	bool stopped;

	void Start () {
		agent = GetComponent <NavMeshAgent>();
		agent.speed = 3.5f;
		Invoke ("DoRun", 2f);
	}
	
	// Update is called once per frame
	void Update () {
		if(GetComponent <NavMeshAgent>().enabled){
			if(agent.remainingDistance == 0 && starting && running){
				if(nowPoint < 11){
					nowPoint++;
				}else{
					nowPoint = 0;
				}
				// Cleared so each arrival is handled only once; CheckPosition sets it again 0.1 s
				// after the new destination is given.
				running = false;
				Invoke ("DoRun", 0.2f);
			}
		}
	}

	void DoRun () {
		if(!stopped){
			agent.destination = GameObject.Find ("innerPoint_" + nowPoint).transform.position;
			Invoke ("CheckPosition", 0.1f);
		}
	}

	void CheckPosition () {
		if(!stopped){
			starting = true;
			running = true;
		}
	}

	void StopRunning () {
		starting = false;
		running = false;
		stopped = true;
	}
}

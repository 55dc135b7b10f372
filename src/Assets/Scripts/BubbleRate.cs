/*
 * Ties this particle system's emission rate to the player agent's speed: 2 at rest, and for
 * example 2 + 2 × 50 = 102 at speed 2.
 */
using UnityEngine;

public class BubbleRate : MonoBehaviour {

	ParticleSystem ps;
	NavMeshAgent agent;

	void Start () {
		ps = GetComponent <ParticleSystem>();
		agent = GameObject.Find ("playerObj").GetComponent < NavMeshAgent >();
	}
	
	void Update () {
		if(agent.velocity.magnitude > 0){
			ps.emissionRate = 2f + agent.velocity.magnitude * 50f;
		}else{
			ps.emissionRate = 2f;
		}
	}
}

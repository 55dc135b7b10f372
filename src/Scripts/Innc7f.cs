/*
 * Runs a timed stone-gathering spell. Stones fly at the centre until the first one arrives. Step1
 * through Step5 then push the gathered stones outward in bursts with shakes, sounds and explosion
 * effects, and EndMagic removes the effects and this object. The step field picks each frame's
 * movement in Update, and each stage schedules the next with Invoke.
 */
using UnityEngine;
using System.Collections.Generic;

public class Innc7f : MonoBehaviour {
	private int step;
	public List<GameObject> stones = new List<GameObject>();
	private List<GameObject> gatheredStones = new List<GameObject>();
	/// <summary>
	/// Explosion effects spawned by the steps, kept so EndMagic can destroy them.
	/// </summary>
	private List<GameObject> effects = new List<GameObject>();

	private GameObject lightObj;

	private DataSet dataSet;
	private bool sound1;

	private GameObject meteoExplosion2;
	private GameObject meteoExplosion3;
	private GameObject meteoExplosion4;

	private BattleSystem bs;

	void Start () {
		GameObject systemManager = GameObject.Find ("SystemManager").gameObject;
		dataSet = systemManager.GetComponent <DataSet>();
		bs = systemManager.GetComponent <BattleSystem>();

		meteoExplosion2 = Resources.Load ("Effect/meteoExplosion2") as GameObject;
		meteoExplosion3 = Resources.Load ("Effect/meteoExplosion3") as GameObject;
		meteoExplosion4 = Resources.Load ("Effect/meteoExplosion4") as GameObject;

		for (int i = 0 ; i < stones.Count; i ++) {
			stones[i].transform.LookAt (transform.position);
		}

		// Timeline from Start: Step1 at 1.5 s, Explosion1 at 3.5 s, Step2 at 3.58 s, Step3 at 4.08
		// s, Step4 at 4.16 s, Step5 at 4.66 s and EndMagic at 9 s.
		Invoke ("Step1", 1.5f);

		Invoke ("EndMagic" , 9f);
	}

	private void EndMagic () {
		for (int i = 0; i < effects.Count; i++) {
			Destroy(effects[i]);
		}
		Destroy (gameObject);
	}

	private void Step1 () {
		dataSet.PlaySound ("rockRoaring_3");
		lightObj = Instantiate (Resources.Load ("Effect/innc7fLighting") as GameObject , transform.position + new Vector3(0, 2f, 0) , Quaternion.identity) as GameObject;
		bs.ShakeScreen(0.8f, 4);
		Invoke ("Explosion1" , 2f);
	}

	private void Step2 (){
		step = 2;
		Invoke ("Step3" , 0.5f);
	}

	private void Step3 (){
		step = 3;
		bs.ShakeScreen(0.8f, 2);
		GameObject obj = Instantiate (meteoExplosion3, transform.position, Quaternion.identity) as GameObject;
		effects.Add (obj);
		dataSet.PlaySound ("explosion_3");
		Invoke ("SubSound" , 0.5f);
		Invoke ("Step4" , 0.08f);
	}

	private void Step4 (){
		step = 4;
		Invoke ("Step5" , 0.5f);
	}

	private void Step5 () {
		step = 5;
		bs.ShakeScreen(1.2f, 3);

		GameObject obj = Instantiate (meteoExplosion4, transform.position, Quaternion.identity) as GameObject;
		effects.Add (obj);

		dataSet.PlaySound ("explosion_3");
		Invoke ("SubSound" , 0.5f);
	}

	private void Explosion1 () {
		step = 1;
		for (int i = 0 ; i < gatheredStones.Count ; i++) {
			gatheredStones[i].transform.LookAt (transform.position);
			// Made kinematic so physics no longer moves them and only the scripted pushes in
			// Update decide their path.
			gatheredStones[i].GetComponent<Rigidbody> ().isKinematic = true;
		}
		Invoke ("Step2" , 0.08f);

		bs.ShakeScreen(0.5f, 1f);

		dataSet.PlaySound ("explosion_3");
		Invoke ("SubSound" , 0.5f);
		GameObject obj = Instantiate (meteoExplosion2, transform.position, Quaternion.identity) as GameObject;
		effects.Add (obj);
	}

	private void SubSound () {
		dataSet.PlaySound ("explosion_3");
	}

	void Update () {
		// Only the first stone's distance is checked. Once it is within 5 units, every stone moves
		// to gatheredStones in the same frame, with one blast and one shake.
		if (stones.Count > 0 && step == 0) {
			if (Vector3.Distance (stones [0].transform.position, transform.position) < 5) {
				dataSet.PlaySound ("explosion_3");
				bs.ShakeScreen(0.8f, 1f);
				for (int i = 0; i < stones.Count; i ++) {
					gatheredStones.Add (stones [i]);
				}
				stones.Clear ();
			}
		}
		// Step 0 flies free stones in at 40 units per second and lets gathered ones creep in at
		// 0.2. Steps 1, 3 and 5 push gathered stones away at 15, 15 and 50 units per second. Steps
		// 2 and 4 only keep them facing the centre. Stones not gathered before step leaves 0 stop
		// moving.
		if (step == 0) {
			for (int i = 0 ; i < stones.Count ; i++) {
				stones [i].transform.LookAt (transform.position);
				stones [i].transform.Translate (Vector3.forward * 40 * Time.deltaTime);
			}
			for (int i = 0 ; i < gatheredStones.Count ; i++) {
				gatheredStones [i].transform.LookAt (transform.position);
				gatheredStones [i].transform.Translate (Vector3.forward * 0.2f * Time.deltaTime);
			}
		} else if (step == 1) {
			for (int i = 0 ; i < gatheredStones.Count ; i++){
				gatheredStones [i].transform.LookAt (transform.position);
				gatheredStones [i].transform.Translate (Vector3.back * 15 * Time.deltaTime);
			}
		} else if (step == 2) {
			for (int i = 0 ; i < gatheredStones.Count ; i++){
				gatheredStones [i].transform.LookAt (transform.position);
			}
		} else if (step == 3) {
			for (int i = 0 ; i < gatheredStones.Count ; i++){
				gatheredStones [i].transform.LookAt (transform.position);
				gatheredStones [i].transform.Translate (Vector3.back * 15 * Time.deltaTime);
			}
		} else if (step == 4) {
			for (int i = 0 ; i < gatheredStones.Count ; i++){
				gatheredStones [i].transform.LookAt (transform.position);
			}
		} else if (step == 5) {
			for (int i = 0 ; i < gatheredStones.Count ; i++) {
				gatheredStones [i].transform.LookAt (transform.position);
				gatheredStones [i].transform.Translate (Vector3.back * 50 * Time.deltaTime);
			}
		}
	}
}

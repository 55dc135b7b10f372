/*
 * Plays a gather-and-burst effect. The balls turn toward this object, start sliding forward at 2
 * units per second at 2 s, and stop at 4 s. At 6 s they are destroyed while an explosion sound and
 * the thunderBlast effect appear here.
 */
using UnityEngine;
using System.Collections.Generic;

public class Innc5f : MonoBehaviour {

	private DataSet dataSet;
	private int step;
	public List<GameObject> ballList = new List<GameObject>();


	void Start () {
		dataSet = GameObject.Find ("SystemManager").GetComponent <DataSet>();

		for (int i = 0 ; i < ballList.Count ; i ++) {
			ballList [i].transform.LookAt (transform.position);
		}
		Invoke ("Gather" , 2f);
		Invoke ("Blast" , 4f);
	}

	private void Gather () {
		step = 1;
	}

	private void Blast () {
		step = 2;
		Invoke ("Hide" , 2f);
	}

	private void Hide () {
		for(var i = 0 ; i < ballList.Count ; i++){
			Destroy (ballList[i].gameObject);
		}

		dataSet.PlaySound ("explosion_3");
		Instantiate (Resources.Load ("Effect/thunderBlast"), transform.position , Quaternion.identity);
	}

	void Update () {
		// Step 2 has no branch, so the balls stand still until Hide.
		if (step == 1) {
			for (int i = 0 ; i < ballList.Count ; i ++) {
				ballList [i].transform.Translate (Vector3.forward * 2 * Time.deltaTime);
			}
		}
	}
}

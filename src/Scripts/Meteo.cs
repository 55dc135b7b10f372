/*
 * Flies forward at 15 units per second with a missile sound. On touching any trigger, it spawns
 * meteoExplosion, plays an explosion sound and destroys itself.
 */
using UnityEngine;

public class Meteo : MonoBehaviour {
	private DataSet dataSet;

	void Start () {
		dataSet = GameObject.Find ("SystemManager").GetComponent<DataSet> ();
		dataSet.PlaySound ("missile");
	}

	void Update () {
		transform.Translate (Vector3.forward * 15 * Time.deltaTime);
	}

	void OnTriggerEnter () {
		Instantiate (Resources.Load ("Effect/meteoExplosion") as GameObject , transform.position ,Quaternion.identity);
		dataSet.PlaySound ("explosion_3");
		Destroy (gameObject);
	}
}

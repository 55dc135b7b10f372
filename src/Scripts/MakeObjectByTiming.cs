/*
 * Spawns makingObj at this position with no rotation, timing seconds after Start.
 */
using UnityEngine;


public class MakeObjectByTiming : MonoBehaviour {

	public GameObject makingObj;
	public float timing;

	void Start () {
		Invoke ("Make", timing);
	}

	private void Make () {
		Instantiate (makingObj, transform.position , Quaternion.identity);
	}
}

/*
 * Moves forward at runSpeed once SetSpeed receives "speed,seconds". For example, "5,2" gives 5
 * units per second and removal after 2 s, while 100 seconds or more never removes it.
 */
using UnityEngine;

public class GoAhead : MonoBehaviour {
	
	private float runSpeed;

	private void SetSpeed (string s) {
		string[] splitStr = s.Split(',');
		runSpeed = float.Parse (splitStr[0]);
		float time = float.Parse (splitStr[1]);

		if (time < 100f) {
			Invoke ("DestroyIt" , time);
		}
	}

	private void DestroyIt () {
		Destroy (gameObject);
	}
	
	void Update () {
		transform.Translate (Vector3.forward * Time.deltaTime * runSpeed);
	}
}

/*
 * RangeOn parses a target range from a string. Update then grows the light's range by 55 units per
 * second until it reaches or passes that value.
 */
using UnityEngine;

public class LightControl : MonoBehaviour {

	private Light light;

	private bool rangeOn;
	private float maxRange;


	void Start () {
		light = GetComponent<Light> ();
	}
	
	void Update () {

		if (rangeOn) {
			if (light.range < maxRange) {
				light.range += 55f * Time.deltaTime;
			} else {
				rangeOn = false;
			}
		}
	}

	private void RangeOn (string s) {
		rangeOn = true;
		maxRange = float.Parse (s);
	}
}

/*
 * Spins each listed wheel about its local x axis at 180 degrees per second while moving is set by
 * MovingStart and not yet cleared by MovingStop.
 */
using UnityEngine;
using System.Collections.Generic;

public class Car : MonoBehaviour {

	private bool moving;
	public List<GameObject> wheels = new List<GameObject>();

	void Update () {
		if (moving) {
			for (int i = 0 ; i < wheels.Count ; i++) {
				wheels[i].transform.Rotate (new Vector3 (180f * Time.deltaTime, 0f, 0f));
			}
		}
	}

	private void MovingStart () {
		moving = true;
	}

	private void MovingStop () {
		moving = false;
	}
}

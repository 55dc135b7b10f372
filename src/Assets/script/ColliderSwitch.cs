/*
 * Turns the listed DataSet switches on when the object named playerObj enters, and clears the off
 * list 0.1 s later. An index in both lists therefore ends up false.
 */
using UnityEngine;

public class ColliderSwitch : MonoBehaviour {

	public int[] OnSwitchsIfTouch;
	public int[] OffSwitchsIfTouch;

	private DataSet dataSet;

	void Start () {
		dataSet = GameObject.Find ("SystemManager").GetComponent <DataSet>();
	}
	
	void OnTriggerEnter (Collider hit) {
		if (hit.gameObject.name == "playerObj") {
			for (int i = 0 ; i < OnSwitchsIfTouch.Length ; i ++) {
				dataSet.switchList[OnSwitchsIfTouch[i]] = true;
			}

			if (OffSwitchsIfTouch.Length > 0) {
				Invoke ("OffSwitch" , 0.1f);
			}
		}
	}

	private void OffSwitch () {
		for (int i = 0 ; i < OffSwitchsIfTouch.Length ; i ++) {
			dataSet.switchList[OffSwitchsIfTouch[i]] = false;
		}
	}
}

/*
 * Points this panel's yes and no buttons at the homeEvent object, so their clicks are handled
 * there.
 */
using UnityEngine;

public class DoorPanel : MonoBehaviour {

	void Start () {
		GameObject event_home = GameObject.Find ("homeEvent").gameObject;
		transform.Find (this.gameObject.name + "_sub/button_yes").GetComponent<ButtonBasic > ().targetObj = event_home;
		transform.Find (this.gameObject.name + "_sub/button_no").GetComponent<ButtonBasic > ().targetObj = event_home;
	}

}

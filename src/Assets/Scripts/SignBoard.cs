/*
 * When the object named playerObj enters the trigger outside an event, this halts the player's
 * movement and opens info window infoID.
 */
using UnityEngine;

public class SignBoard : MonoBehaviour {

	public int infoID;
	GameObject sm;

	void Start () {
		sm = GameObject.Find ("SystemManager").gameObject;
	}
	

	//ルナが当たった場合発動
	void OnTriggerEnter (Collider hit) {
		if(hit.gameObject.name == "playerObj" && !sm.GetComponent <EventOperator>().eventOperating){
			hit.gameObject.GetComponent <Player>().play.StopMoving();
			sm.GetComponent <UIOperator>().ShowInfoWindow(infoID);
		}
	}
}

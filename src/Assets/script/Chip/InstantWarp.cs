/*
 * Moves the player object to the target's position the moment it enters this trigger.
 */
using UnityEngine;

public class InstantWarp : MonoBehaviour {
	public GameObject target;
	GameObject playerObj;

	void Start () {
		playerObj = GameObject.Find ("playerObj").gameObject;
	}
	
	void OnTriggerEnter (Collider hit) {
		if (hit.gameObject == playerObj) {
			playerObj.transform.position = target.transform.position;
		}
	}
}

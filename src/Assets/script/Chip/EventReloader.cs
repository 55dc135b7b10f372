/*
 * When the player stays inside this trigger, advances the current event point's EventLoader once
 * and removes itself; actFinish blocks repeats before Destroy takes effect.
 */
using UnityEngine;

public class EventReloader : MonoBehaviour {
	EventOperator eventOperator;
	bool actFinish;
	
	void Start () {
		eventOperator = GameObject.Find("SystemManager").GetComponent<EventOperator>();
	}
	
	void OnTriggerStay (Collider hit) {
		if (!actFinish && hit.gameObject.name=="playerObj") {
			if (eventOperator)
			if (eventOperator.nowEventPoint) {
				eventOperator.nowEventPoint.GetComponent<EventLoader>().DoNextEvent ();
				actFinish = true;
				Destroy (gameObject);
			}
		}
	}
}

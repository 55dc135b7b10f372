/*
 * Lets this trigger attack anything tagged Animal on behalf of master. The master plays attack
 * (legacy Animation if it has one, otherwise Animator) and turns to face the target on the
 * horizontal plane, and the target receives Die. The box collider follows EventOperator's
 * eventOperating flag every frame and is off during events.
 */
using UnityEngine;

public class Beast : MonoBehaviour {

	public GameObject master;
	EventOperator eo;
	bool bite;
	
	// Use this for initialization
	void Start () {
		eo = GameObject.Find("SystemManager").GetComponent<EventOperator>();
	}
	
	// Update is called once per frame
	void Update () {
		ColliderCheck();
	}

	void ColliderCheck(){
		//イベント中のロック解除
		if(eo.eventOperating){
			GetComponent <BoxCollider>().enabled = false;
		}else if(!eo.eventOperating){
			GetComponent <BoxCollider>().enabled = true;
		}
	}

	//触れたとき
	void OnTriggerEnter (Collider hit) {
		if(hit.gameObject.tag == "Animal" && !bite){
			// bite blocks further hits until ResetBite clears it one second later.
			bite = true;
			Animate();
			master.transform.LookAt(hit.gameObject.transform);
			master.transform.rotation = Quaternion.Euler(0, master.transform.rotation.eulerAngles.y, 0);
			hit.gameObject.SendMessage("Die");
			Invoke("ResetBite", 1f);
		}
	}

	void ResetBite(){
		bite = false;
	}

	//アニメ
	void Animate(){
		if(master.GetComponent <Animation>()){
			master.GetComponent <Animation>().Play("attack");
		}else{
			master.GetComponent <Animator>().Play("attack");
		}
	}
}

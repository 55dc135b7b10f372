/*
 * Reacts when CheckPat is called with a name that equals DataSet's current animal: it sets switch
 * 210, detaches, jumps to oldPoint and starts CheckPos 3 seconds later. While the names still
 * match, CheckPos repeats every 2.5 seconds, showing a mini talk and setting moving. Update then
 * walks toward the player until within 3.5 units and plays attack. Once the names differ, it shows
 * irritation and idles.
 */
using UnityEngine;

public class OldTurtle : MonoBehaviour {

	DataSet dataSet;
	GameObject playerObj;
	UIOperator ui;
	bool moving;
	string target;
	bool closing;

	void CheckPat (string s) {
		// There is no Start, so the first CheckPat caches these lookups; CheckPos and Update rely
		// on them.
		if(dataSet == null){
			GameObject systemObj = GameObject.Find ("SystemManager").gameObject;
			dataSet = systemObj.GetComponent <DataSet>();
			playerObj = dataSet.playerObj;
			ui = systemObj.GetComponent <UIOperator>();
		}
		target = s;
		//探しているモノだった場合
		if(dataSet.nowAnimalName == target){
			dataSet.PlaySound ("dino_1");
			dataSet.switchList[210] = true;
			transform.SetParent (null);
			transform.position = GameObject.Find("oldPoint").transform.position;
			ui.CallEmotion (gameObject.name, "Surprised");
			Invoke ("CheckPos", 3f);
		}
	}
	void CheckPos () {
		if(dataSet.nowAnimalName == target){
			if(!closing){
				closing = true;
			}
			moving = true;
			ui.MiniTalkWindow (gameObject, "4670");
			Invoke ("CheckPos", 2.5f);
		}else{
			ui.CallEmotion (gameObject.name, "Irritation");
			GetComponent <Animation>().CrossFade ("idle", 0.2f);
			moving = false;
		}
	}

	void Update () {
		if(moving){
			//近づく
			if(Vector3.Distance (transform.position, playerObj.transform.position) > 3.5f){
				transform.LookAt(playerObj.transform.position);
				transform.rotation = Quaternion.Euler (0, transform.rotation.eulerAngles.y, 0);//傾き改善
				transform.Translate (Vector3.forward * 2f * Time.deltaTime);
			}else{
				GetComponent <Animation>().CrossFade ("attack", 0.2f);
				moving = false;
			}
		}
	}
}

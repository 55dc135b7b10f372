/*
 * Plays one line of a mini conversation each time DoMiniTalkEvent reaches this TouchEvent-tagged
 * object. The player is stopped, turned flat to face it and shown talkList[nowTalkNum]. eventing
 * blocks new calls until Reset runs 2 seconds later.
 */
using UnityEngine;

public class TouchMiniTalk : MonoBehaviour {

	public string[] talkList;
	public bool loop;//ループさせるか
	public string[] eventTalkNum;
	public string[] eventPref;
	GameObject playerObj;
	GameObject sm;
	UIOperator ui;
	int nowTalkNum;
	bool eventing;
	bool end;

	void Start () {
		sm = GameObject.Find("SystemManager").gameObject;
		ui = sm.GetComponent <UIOperator>();
		playerObj = sm.GetComponent <DataSet>().playerObj;
		gameObject.tag = "TouchEvent";
	}

	void DoMiniTalkEvent () {
		if(!eventing && !end){
			//ルナを止める
			ui.playUI.StopMoving();
			if(playerObj == null){
				playerObj = sm.GetComponent <DataSet>().playerObj;
			}
			playerObj.transform.LookAt(transform.position);
			playerObj.transform.rotation = Quaternion.Euler (0, playerObj.transform.rotation.eulerAngles.y, 0);
			ui.MiniTalkWindow (playerObj, talkList[nowTalkNum]);
			eventing = true;
			if(eventTalkNum.Length > 0){
				// eventTalkNum and eventPref pair by index; the first match for the current line
				// spawns MapPrefs/eventPref[i] at the player.
				for(int i=0; i<eventTalkNum.Length; i++){
					if(eventTalkNum[i] == talkList[nowTalkNum]){
						Instantiate (Resources.Load ("MapPrefs/" + eventPref[i]), playerObj.transform.position, Quaternion.identity);
						break;
					}
				}
			}
			nowTalkNum++;
			// With three lines, the third call leaves nowTalkNum at 3. Without loop the talk then
			// ends for good; with loop it restarts at 0.
			if(nowTalkNum >= talkList.Length){
				if(!loop){
					end = true;
				}else{
					nowTalkNum = 0;
				}
			}
			Invoke ("Reset", 2f);
		}
	}

	void Reset () {
		eventing = false;
	}
	
}

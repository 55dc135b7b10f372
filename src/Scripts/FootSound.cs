/*
 * On entering its state, run_1 switches the player to run_2 when there is no stick object or its
 * mesh is hidden. Each state update then plays a foot sound with the constantSound flag.
 */
using UnityEngine;

public class FootSound : StateMachineBehaviour {
	
	private DataSet dataSet;

	public string animationName;
	public bool constantSound;
	
	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		dataSet = GameObject.Find ("SystemManager").GetComponent <DataSet>();

		if(animationName == "run_1"){
			if(dataSet.stickObj){
				if(!dataSet.stickObj.GetComponent<MeshRenderer>().enabled){
					dataSet.playerObj.GetComponent<Animator> ().Play ("run_2");
				}
			}else{
				dataSet.playerObj.GetComponent<Animator> ().Play ("run_2");
			}
		}
	}
		
	override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		dataSet.PlayFootSound (constantSound);
	}
}

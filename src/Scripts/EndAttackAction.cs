/*
 * When the animator enters the state holding this behaviour, it tells BattleSystem that the attack
 * action has ended.
 */
using UnityEngine;

public class EndAttackAction : StateMachineBehaviour {
	
	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		GameObject.Find ("SystemManager").GetComponent <BattleSystem>().EndAttackAction ();
	}
}

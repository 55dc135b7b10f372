/*
 * Loops a fight animation: Fight starts the poses, then JusticeAttack and PieberryAttack schedule
 * each other every 0.5 seconds. StopFighting sets stopping, so the next pending call ends the
 * loop, because disabling the component alone does not cancel Invoke.
 */
using UnityEngine;

public class PieberryAndJusticeFighting : MonoBehaviour {
	Animator pAnim;
	Animator jAnim;
	Animator bAnim;
	bool stopping;

	void SetStart () {
		pAnim = GetComponent<Animator> ();
		jAnim = GameObject.Find("justice").GetComponent<Animator> ();
		bAnim = GameObject.Find("blackJoe").GetComponent<Animator> ();
	}

	void Fight () {
		SetStart ();
		pAnim.Play ("idle_battle");
		jAnim.Play ("idle");
		bAnim.Play ("downAttack");
		Invoke ("JusticeAttack", 1);
	}

	void JusticeAttack () {
		if (!stopping) {
			jAnim.CrossFade ("attack", 0.2f);
			Invoke ("PieberryAttack", 0.5f);
		}
	}

	void PieberryAttack () {
		if (!stopping) {
			pAnim.CrossFade ("attack", 0.2f);
			Invoke ("JusticeAttack", 0.5f);
		}
	}

	void StopFighting () {
		bAnim.Play ("idle");
		stopping = true;
		GetComponent<PieberryAndJusticeFighting> ().enabled = false;
	}
}

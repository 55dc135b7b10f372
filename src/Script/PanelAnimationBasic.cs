/*
 * Drives a panel's timed closes and pop sound. SetAnimatingOn and SetAnimatingOff add this object
 * to, or remove it from, UIOperator's nowAnimatingPanel, which ButtonBasic.DoAction checks before
 * acting.
 */
using UnityEngine;

public class PanelAnimationBasic : MonoBehaviour {
	private UIOperator ui;
	public float closeTime;
	public float closeTime2;
	public bool touchClose;

	public AudioClip popSound;

	void Start () {
		ui = GameObject.Find ("SystemManager").GetComponent<UIOperator>();
		if (closeTime > 0) {
			Invoke ("Close" , closeTime);
		}

		if (closeTime2 > 0) {
			Invoke ("Close2" , closeTime2);
		}

		if (popSound)
			ui.dataSet.PlaySound (popSound);
	}
	
	private void Close () {
		GetComponent<Animator> ().Play ("panel_normalClose");
	}

	private void Close2 () {
		GetComponent<Animator> ().Play ("close");
	}

	private void SetAnimatingOn () {
		// Panels under panel_infoTextWindow never enter the list, so they never block button
		// actions.
		if (transform.parent.gameObject.name != "panel_infoTextWindow") {
			ui.nowAnimatingPanel.Add(gameObject);
		}
	}

	private void SetAnimatingOff () {
		if (transform.parent.gameObject.name != "panel_infoTextWindow") {
			ui.nowAnimatingPanel.Remove(gameObject);
		}
	}

	private void Vanish () {
		if (transform.parent) {
			// The parent is taken off UIOperator's panel list before it is destroyed, and the
			// animating list is then rebuilt.
			ui.RemovePanelList (transform.parent.gameObject);
			Destroy (transform.parent.gameObject);
			ui.ResetNowAnimatingPanelList ();
		}
	}
}

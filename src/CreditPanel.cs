/*
 * On start, finds the SystemManager's UIOperator and shows the info text for its language;
 * CloseWindow delegates to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditPanel : MonoBehaviour {

	UIOperator ui;

	GameObject sm;

	// Use this for initialization
	void Start () {
		sm = GameObject.Find("SystemManager").gameObject;
		ui = sm.GetComponent<UIOperator>();
		GameObject.Find("infoText_" + ui.dataSet.language).GetComponent<Text>().enabled = true;
	}

	void CloseWindow(){
		ui.CloseNowWindow();
	}
}

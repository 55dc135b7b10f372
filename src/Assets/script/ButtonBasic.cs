/*
 * Sends a method call by name to a target object when this button is used, with at most one
 * argument, and lets closing buttons also fire from the Escape key. Both paths go through
 * DoAction, which does nothing while UIOperator still lists an animating panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonBasic : MonoBehaviour {

	public bool multiValues;
	public GameObject targetObj;
	public string functionName;
	public string targetObjString = string.Empty;
	public string stringMessage;
	public float floatMessage;
	public int intMessage;

	public GameObject mother;

	private UIOperator ui;
	private bool closing;
	private RectTransform canvasRect;

	private EventOperator eo;

	void Start () {
		GameObject systemManager = GameObject.Find ("SystemManager").gameObject;
		ui = systemManager.GetComponent<UIOperator> ();
		eo = systemManager.GetComponent<EventOperator> ();

		if (targetObjString.Length > 0) {
			targetObj = GameObject.Find (targetObjString).gameObject;
		}

		// A button counts as closing if its name holds both "button" and "close", or if it calls
		// CloseWindow or CloseNowWindow. Only closing buttons react to Escape.
		if ((name.Contains ("button") && name.Contains ("close")) || functionName == "CloseWindow" || functionName == "CloseNowWindow") {
			closing = true;
			canvasRect = GameObject.Find ("Canvas").GetComponent<RectTransform>();
		}
	}

	void Update () {
		if (closing && Input.GetKeyUp (KeyCode.Escape) && GetComponent<Button> ().interactable) {
			if(transform.parent && transform.parent.parent){
				if(ui.nowPanel == transform.parent.parent.gameObject){
					if(!eo.eventOperating){
						DoAction ();
					}
				}
			}
		}
	}

	public void DoAction(){
		ui.ResetNowAnimatingPanelList ();
		if(ui.nowAnimatingPanel.Count == 0){
			ui.dataSet.PlaySound("click_1");

			// The argument is chosen in this order: a non-empty string, then a non-zero float,
			// else the int. An empty string with floatMessage 0 therefore sends intMessage, even
			// when that is 0.
			if (!multiValues) {
				targetObj.SendMessage (functionName);
			} else {
				if (stringMessage.Length > 0) {
					targetObj.SendMessage (functionName, stringMessage);
				} else if (floatMessage != 0f) {
					targetObj.SendMessage (functionName, floatMessage);
				} else {
					targetObj.SendMessage (functionName, intMessage);
				}
			}
		}
	}

}

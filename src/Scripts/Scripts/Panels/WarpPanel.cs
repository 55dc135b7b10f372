/*
 * Fills the panel's scroll list at Start with one button per entry of DataSet.warpList, each
 * cloned from the template button_warp, and points every one of them and the close button at this
 * panel through targetObj. Each button carries its entry as stringMessage and shows
 * UIOperator.GetName of it as its label. Warp closes the window, sets the next start to warpPoint
 * with afterHomeMagic on, then loads the named level.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarpPanel : MonoBehaviour {
	private DataSet dataSet;
	private UIOperator ui;

	void Start () {
		GameObject systemManager = GameObject.Find ("SystemManager").gameObject;
		dataSet = systemManager.GetComponent<DataSet> ();
		ui = systemManager.GetComponent<UIOperator> ();

		transform.Find (this.gameObject.name + "_sub/button_close").GetComponent<ButtonBasic> ().targetObj = this.gameObject;

		GameObject buttonSample = transform.Find (this.gameObject.name + "_sub/Scroll View/Viewport/Content/button_warp").gameObject;
		for (int i = 0; i < dataSet.warpList.Count; i++) {
			GameObject tempObj = Instantiate (buttonSample, buttonSample.transform.position, Quaternion.identity) as GameObject;
			tempObj.transform.SetParent (buttonSample.transform.parent);
			// Entry i sits 100·i units below the template, so entry 2 lands 200 units lower.
			tempObj.GetComponent<RectTransform> ().anchoredPosition = buttonSample.GetComponent<RectTransform> ().anchoredPosition + new Vector2 (0, -100 * i);
			tempObj.name = "button_warp_" + i;
			tempObj.GetComponent<ButtonBasic> ().targetObj = this.gameObject;
			tempObj.GetComponent<ButtonBasic> ().stringMessage = dataSet.warpList [i];
			tempObj.transform.Find ("Text").GetComponent<Text> ().text = ui.GetName (dataSet.warpList [i]);
		}
		buttonSample.SetActive (false);
	}

	void Warp (string place) {
		ui.CloseNowWindow ();
		dataSet.iniStartPos = "warpPoint";
		dataSet.afterHomeMagic = true;
		Application.LoadLevel (place);
	}

	void CloseWindow () {
		ui.CloseNowWindow ();
	}
}

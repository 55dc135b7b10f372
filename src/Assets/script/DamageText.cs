/*
 * Each LateUpdate moves the label to the screen point 1 + upY units above its target while
 * detached, then parents it back under backUI. It destroys the label once the target is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageText : MonoBehaviour {

	public GameObject targetObj;
	public UIOperator ui;
	public Transform backUI;
	public float upY;

	void LateUpdate () {
		if (targetObj) {
			transform.SetParent (null);
			GetComponent<RectTransform> ().anchoredPosition = ui.mainCamera.WorldToScreenPoint (targetObj.transform.position + new Vector3(0 , 1f + upY, 0));
			transform.SetParent (backUI);
		} else {
			Destroy (gameObject);
		}
	}
}

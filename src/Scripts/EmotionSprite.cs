/*
 * Plays a four-frame emotion icon loaded from Emotions/basicName, moving to the next frame every
 * speed seconds. It keeps its parent over the target on screen, and destroys itself once the map
 * opens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EmotionSprite : MonoBehaviour {

	private Image image;
	private List<Sprite> sp = new List<Sprite>();
	private int num;
	public string basicName;

	private float spTime;
	public float speed = 0.1f;

	public GameObject targetObj;

	public UIOperator ui;
	public Transform backUI;

	public bool noTalkPoint;

	void Start () {
		image = GetComponent<Image> ();
		Sprite[] sprites = Resources.LoadAll<Sprite> ("Emotions/" + basicName);
		// Needs at least four sprites at that path; only the first four are used.
		for (int i = 0; i < 4; i++) {
			sp.Add(sprites[i]);
		}
		SetSprite ();
	}

	void SetSprite () {
		image.sprite = sp [num];
		num ++;
		if (num > 3) {
			num = 0;
		}
	}

	void Update () {
		if(spTime < speed){
			spTime += Time.deltaTime;
		}else{
			SetSprite ();
			spTime = 0;
		}

		if (targetObj) {
			transform.parent.SetParent (null);
			// Without noTalkPoint, the target must carry Obj_basic with a talkPoint; with it, the
			// target's own position is used.
			if(!noTalkPoint){
				transform.parent.GetComponent<RectTransform> ().anchoredPosition = ui.mainCamera.WorldToScreenPoint (targetObj.GetComponent<Obj_basic>().talkPoint.transform.position);
			}else{
				transform.parent.GetComponent<RectTransform> ().anchoredPosition = ui.mainCamera.WorldToScreenPoint (targetObj.transform.position);
			}
			transform.parent.SetParent (backUI);
		}

		if (ui.playUI && ui.playUI.mapOn == true) {
			Destroy (gameObject);
		}
	}
}

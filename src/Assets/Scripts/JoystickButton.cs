/*
 * Drives an on-screen joystick button. On start it registers itself with the EventOperator, reads
 * joystick mode from PlayerPrefs and, after a short delay, caches its center in screen pixels.
 * Each LateUpdate, while it is interactable in joystick mode and selected with the primary mouse
 * button held, it turns the pointer's offset from that center into a signed angle and a 50-unit
 * vector for PlayControl.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class JoystickButton : MonoBehaviour {

	private PlayControl playUI;
	private Button button;
	private DataSet dataSet;
	private EventSystem es;
	private string myName;
	public bool joystickMode;
	private Vector2 centerVector;
	private Vector2 centerPosition;
	private float angle;

	void Start () {
		playUI = GameObject.Find ("playUI").GetComponent<PlayControl>();
		GameObject SystemManager = GameObject.Find ("SystemManager").gameObject;
		SystemManager.GetComponent<EventOperator>().joystick = this.gameObject;
		this.transform.parent.GetComponent<RectTransform> ().sizeDelta = new Vector2(Screen.width, Screen.height);
		button = GetComponent<Button> ();
		myName = this.gameObject.name;
		es = GameObject.Find ("EventSystem").GetComponent<EventSystem> ();
		if (PlayerPrefs.GetInt ("joystickMode") == 1) {
			joystickMode = true;
		} else {
			joystickMode = false;
		}
		// Until this runs, centerPosition stays zero, so steering is measured from the screen
		// corner.
		Invoke ("SetMyPosition", 0.1f);
	}

	public void Hide(){
		GetComponent<Button> ().interactable = false;
		GetComponent<CanvasGroup> ().alpha = 0f;
	}

	public void Show(){
		if (joystickMode && !playUI.eventOperator.eventOperating) {
			GetComponent<Button> ().interactable = true;
			GetComponent<CanvasGroup> ().alpha = 1f;
		}
	}

	private void SetMyPosition(){
		centerVector = new Vector2 (0f, 100f);
		// Scales from a 1280x800 layout to screen pixels, e.g. x=200 on a 1920-wide screen gives
		// 300.
		centerPosition = new Vector2 (GetComponent<RectTransform> ().anchoredPosition.x*Screen.width/1280f, GetComponent<RectTransform> ().anchoredPosition.y*Screen.height/800f);
	}

	public void StopMoving(){
		playUI.StopMoving();
	}

	void LateUpdate () {
		if (joystickMode && button.interactable) {					
			if (Input.GetMouseButton (0)) {
				if (es.currentSelectedGameObject != null) {
					if (es.currentSelectedGameObject.name == myName) {
						playUI.joystickPressing = true;
						Vector2 mousePosition = new Vector2 (Input.mousePosition.x, Input.mousePosition.y) - centerPosition;
						// Vector2.Angle is unsigned (0 to 180) from straight up, so left-side
						// points are negated next, giving -180 to 180.
						angle = Vector2.Angle (centerVector, mousePosition);
						if (Input.mousePosition.x < centerPosition.x) {
							angle = -angle;
						}
						angle -= 23f;
						playUI.MoveToPointByJoystick (angle, mousePosition.normalized * 50f);
					}
				}
			} else {
				playUI.joystickPressing = false;
			}
		}
	}

}

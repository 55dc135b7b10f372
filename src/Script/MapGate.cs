/*
 * Places an entry sign at the gate. When the player walks in outside an event, it starts a screen
 * effect, and 0.5 s later stores the arrival point and angle in DataSet, advances both clocks and
 * loads the target scene.
 */
using UnityEngine;

public class MapGate : MonoBehaviour {
	public string MapName;
	public string warpPoint;

	private EventOperator eventOperator;
	private DataSet dataSet;

	private bool warping;

	public string warpAngle;
	public string visualAngle;
    public bool noPatAfterWarp;

    void Start () {
		if (warpAngle.Length == 0) {
			warpAngle = "0";
		}
		GameObject systemManager = GameObject.Find ("SystemManager").gameObject;
		eventOperator = systemManager.GetComponent <EventOperator> ();
		dataSet = systemManager.GetComponent <DataSet> ();

		float angle = float.Parse (warpAngle);
		// visualAngle only turns the sign; the player's arrival angle stays warpAngle.
		if (visualAngle != null && visualAngle.Length > 0) {
			angle = float.Parse (visualAngle);
		}

		GameObject obj = Instantiate (eventOperator.enterSign, transform.position , Quaternion.Euler (transform.rotation.eulerAngles.x , angle , 0))  as GameObject;
		obj.name = "enterSign_" + MapName;
		obj.transform.SetParent(transform);
	}

	void OnTriggerEnter (Collider hit) {
		if (eventOperator && !warping && hit.gameObject.name == "playerObj" && !eventOperator.eventOperating) {
			eventOperator.ScreenColorEffect ("0,0,0,1","0.5");
			Invoke ("ChangeScene" , 0.5f);

			// Blocks further triggers during the 0.5 s wait, so ChangeScene is queued only once.
			warping = true;
		}
	}
	private void ChangeScene(){
		if (noPatAfterWarp) {
			GameObject.Find("playerObj").GetComponent<Player>().SetOffAnimal();
		}
		dataSet.worldTime += 15;
		dataSet.historyTime += 5;
		dataSet.iniStartPos = warpPoint;
		dataSet.iniStartAngle = warpAngle;
		Application.LoadLevel (MapName);
	}
}

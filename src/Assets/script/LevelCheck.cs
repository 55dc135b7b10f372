/*
 * Runs a level-check panel. Start totals a step score from story switches and bless, and Go then
 * fills the gauge one step every 0.7 s with a sound. ShowLevel shows a rank sprite, and NextEvent
 * tells SystemManager to continue and closes the panel. The chain depends on Invoke timing and on
 * children under this object's name plus "_sub".
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCheck : MonoBehaviour {
	
	private DataSet dataSet;
	private Image gage;

	/// <summary>
	/// This is a float so that nowStep / maxStep divides as floats: 6 steps fill the gauge to 0.5.
	/// </summary>
	private float maxStep = 12;
	private int step = 2;
	private int nowStep;

	private GameObject levelImage;
	private bool ok;

	void Start () {
		dataSet = GameObject.Find ("SystemManager").GetComponent <DataSet>();
		gage = transform.Find (name + "_sub/gage").GetComponent<Image> ();

		levelImage = transform.Find (name + "_sub/levelPoint/level").gameObject;
		levelImage.GetComponent<Image> ().enabled = false;

		if (dataSet.switchList [136]) {
			step += 2;
		}
		if (dataSet.switchList [138]) {
			step += 1;
		}
		if (dataSet.switchList [90]) {
			step += 1;
		}
		if (dataSet.switchList [140]) {
			step += 1;
		}
		if (dataSet.switchList [151]) {
			step += 2;
		}
		if (dataSet.switchList [193]) {
			step += 1;
		}
		if (dataSet.switchList [201]) {
			step += 1;
		}
		// Bless adds 1 above 8 and below 12, 2 from 12 up to 24, and 3 above 24. The highest
		// possible step is 2 + 9 from switches + 3 = 14.
		if (dataSet.bless > 8 && dataSet.bless < 12) {
			step += 1;
		}
		if (dataSet.bless >= 12 && dataSet.bless < 25) {
			step += 2;
		}
		if (dataSet.bless > 24) {
			step += 3;
		}

		Invoke ("Go", 0.5f);
	}

	private void Go () {
		if (nowStep < step) {
			nowStep += 1;
			gage.fillAmount = nowStep / maxStep;
			dataSet.PlaySound ("signPop");
			Invoke ("Go", 0.7f);
		} else {
			Invoke ("ShowLevel", 1.0f);
		}
	}

	private void ShowLevel () {
		dataSet.PlaySound ("moonPowerCharged");

		string levelName = string.Empty;
		// Ranks: below 4 is c, 4 to 6 is b, 7 to 9 is a, 10 to 11 is s, and 12 or more is s2. For
		// example, step 8 loads UI/levelClock_a.
		if (step < 4) {
			levelName = "levelClock_c";
		} if (step >= 4 && step < 7) {
			levelName = "levelClock_b";
		} if (step >= 7 && step < 10) {
			levelName = "levelClock_a";
		} if (step >= 10 && step < 12) {
			levelName = "levelClock_s";
		} if (step >= 12) {
			levelName = "levelClock_s2";
		}

		levelImage.GetComponent<Image> ().sprite = (Sprite)Resources.Load ("UI/" + levelName, typeof(Sprite));
		levelImage.GetComponent<Image> ().enabled = true;

		transform.Find (name + "_sub/levelPoint").GetComponent<Animator>().Play ("levelCheck");
		Invoke ("NextEvent" , 3.5f);
	}

	private void NextEvent () {
		GameObject.Find ("SystemManager").SendMessage ("DoNextEvent");
		transform.Find (name + "_sub").GetComponent<Animator>().Play ("panel_normalClose_sub");
	}
}

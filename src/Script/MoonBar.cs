/*
 * Animates a fill image toward nowGage / (maxMoonPower + 1) at one fill unit per second. UpGage
 * adds power and raises the bar, and ResetGage drains it to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoonBar : MonoBehaviour {

	private Image slider;

	private float nowGage;

	private bool gageOn;
	private bool reseting;

	private float maxMoonPower;

	void Start () {
		maxMoonPower = GameObject.Find ("SystemManager").GetComponent<BattleSystem> ().maxMoonPower;
		slider = GetComponent<Image> ();
	}

	public void ResetGage () {
		nowGage = 0;
		reseting = true;
	}

	public void UpGage (float power) {
		nowGage += power;
		gageOn = true;
	}

	void Update () {
		if (reseting) {
			if (slider.fillAmount > nowGage) {
				slider.fillAmount -= 1 * Time.deltaTime;
			} else {
				reseting = false;
				slider.fillAmount = 0;
			}
		}

		if (gageOn) {
			// With maxMoonPower 9 and nowGage 5, the bar rises to 5 / 10 = 0.5.
			if (slider.fillAmount < nowGage / (maxMoonPower + 1f)) {
				slider.fillAmount += 1 * Time.deltaTime;
			} else {
				slider.fillAmount = nowGage / (maxMoonPower + 1f);
				gageOn = false;
			}
		}
	}
}

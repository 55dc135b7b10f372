/*
 * Hides this object's UI Image while leaving the object active.
 */
using UnityEngine;

public class VanishImage : MonoBehaviour {
	void VanishThisImage () {
		GetComponent<UnityEngine.UI.Image> ().enabled = false;
	}
}

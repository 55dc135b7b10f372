/*
 * Toggles the MeshRenderer of one of four assigned sub objects, chosen by index 0 to 3.
 * DestroyObject only disables the renderer and leaves the object in place.
 */
using UnityEngine;

public class Warrior_sub : MonoBehaviour {

	public GameObject subObject_1;
	public GameObject subObject_2;
	public GameObject subObject_3;
	public GameObject subObject_4;

	/// <summary>
	/// The string is parsed with int.Parse, so non-numeric text throws; indices outside 0 to 3
	/// change nothing.
	/// </summary>
	public void ShowObject(string s){
		int num = int.Parse(s);
		switch(num){
		case 0: subObject_1.GetComponent<MeshRenderer>().enabled = true; break;
		case 1: subObject_2.GetComponent<MeshRenderer>().enabled = true; break;
		case 2: subObject_3.GetComponent<MeshRenderer>().enabled = true; break;
		case 3: subObject_4.GetComponent<MeshRenderer>().enabled = true; break;
		}
	}

	public void ShowObject(int num){
		
		switch(num){
		case 0: subObject_1.GetComponent<MeshRenderer>().enabled = true; break;
		case 1: subObject_2.GetComponent<MeshRenderer>().enabled = true; break;
		case 2: subObject_3.GetComponent<MeshRenderer>().enabled = true; break;
		case 3: subObject_4.GetComponent<MeshRenderer>().enabled = true; break;
		}
	}

	public void DestroyObject(int num){
		switch(num){
		case 0: subObject_1.GetComponent<MeshRenderer>().enabled = false; break;
		case 1: subObject_2.GetComponent<MeshRenderer>().enabled = false; break;
		case 2: subObject_3.GetComponent<MeshRenderer>().enabled = false; break;
		case 3: subObject_4.GetComponent<MeshRenderer>().enabled = false; break;
		}
	}

}

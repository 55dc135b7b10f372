/*
 * On its first Update, spawns the animal prefab chosen by animalNum here, copies itemID and swim
 * onto an added Animal, then destroys itself.
 */
using UnityEngine;

public class HuntEvent : MonoBehaviour {
	public string animalNum;
	public string itemID;
	GameObject obj;
	bool setting;
	public bool swim;

	void Update () {
		if (!setting) {
			GameObject obj = Instantiate (Resources.Load ("Enemy/animal_" + animalNum), transform.position, Quaternion.identity) as GameObject;
			obj.AddComponent<Animal> ();
			obj.GetComponent<Animal> ().itemID = itemID;
			obj.GetComponent<Animal> ().swim = swim;
			Destroy (gameObject);
		}
	}
}

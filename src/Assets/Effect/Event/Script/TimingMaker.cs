/*
 * After timing seconds from Start, instantiates targetObj once at this object's position, rotated
 * by angleX/Y/Z.
 */
using UnityEngine;

public class TimingMaker : MonoBehaviour {

    public GameObject targetObj;
    public float timing;
    public float angleX, angleY, angleZ;

	// Use this for initialization
	void Start () {
        Invoke("Make", timing);
	}
	
	void Make () {
        Instantiate(targetObj, transform.position, Quaternion.Euler(angleX, angleY, angleZ));
	}
}

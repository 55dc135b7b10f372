/*
 * After LookAt finds a target by name, each Update turns the object to face it around Y only. X
 * and Z stay at the Euler angles held when LookAt was called, until StopLooking.
 */
using UnityEngine;

public class SubAction : MonoBehaviour
{
    GameObject target;
    Vector3 iniAngle;
    bool looking;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (looking)
        {
            transform.LookAt(target.transform.position);
            transform.rotation = Quaternion.Euler(iniAngle.x, transform.rotation.eulerAngles.y, iniAngle.z);
        }
    }

    void LookAt(string ts)
    {
        target = GameObject.Find(ts).gameObject;
        iniAngle = transform.rotation.eulerAngles;
        looking = true;
    }

    void StopLooking()
    {
        looking = false;
    }

}

/*
 * UseGravity hands the Rigidbody over to physics with gravity on.
 */
using UnityEngine;

public class RigidControl : MonoBehaviour
{
    void UseGravity()
    {
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().useGravity = true;
    }
}

/*
 * SetOn and SetOff enable or disable the attached Projector.
 */
using UnityEngine;

public class ProjectorControl : MonoBehaviour
{
    void SetOn()
    {
        GetComponent<Projector>().enabled = true;
    }

    void SetOff()
    {
        GetComponent<Projector>().enabled = false;
    }
}

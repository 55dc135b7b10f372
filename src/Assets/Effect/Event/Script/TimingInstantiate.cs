/*
 * Spawns an effect prefab loaded from Resources under Effect/ by makingObjName, makeTime seconds
 * after Start, with the given Euler rotation, and asks SystemManager to play startSound. A null
 * targetPositionObj makes it spawn at this object.
 */
using UnityEngine;

public class TimingInstantiate : MonoBehaviour
{

    public GameObject targetPositionObj;
    public string makingObjName;
    public AudioClip startSound;
    public float angleX, angleY, angleZ, makeTime;

    // Use this for initialization
    void Start()
    {
        Invoke("Make", makeTime);
    }

    void Make()
    {
        if (targetPositionObj == null)
        {
            targetPositionObj = gameObject;
        }

        Instantiate(Resources.Load("Effect/" + makingObjName) as GameObject, targetPositionObj.transform.position, Quaternion.Euler(angleX, angleY, angleZ));
        GameObject.Find("SystemManager").SendMessage("PlaySound", startSound);
    }
}

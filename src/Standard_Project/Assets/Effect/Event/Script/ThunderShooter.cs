/*
 * Once, 2 to 3.8 seconds after Start, spawns the Effect/thunderStrike prefab here and aims it at
 * center.
 */
using UnityEngine;

public class ThunderShooter : MonoBehaviour
{

    GameObject sObj;
    public GameObject center;
    // Use this for initialization
    void Start()
    {
        sObj = Resources.Load("Effect/thunderStrike") as GameObject;

        // Random.Range(0, 10) on ints gives 0 to 9, so the delay is 2.0, 2.2, and so on up to 3.8.
        Invoke("Shoot", 2 + Random.Range(0, 10)*0.2f);
    }

    void Shoot()
    {
        GameObject g = Instantiate(sObj, transform.position, Quaternion.identity) as GameObject;
        g.transform.LookAt(center.transform.position);
    }
    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Each LateUpdate, sets the scale to the scale captured at Start times sizing.
 */
using UnityEngine;

public class Scaler : MonoBehaviour
{
    public float sizing;

    private Vector3 oriSize;

    void Start()
    {
        oriSize = transform.localScale;
    }

    void LateUpdate()
    {
        transform.localScale = oriSize * sizing;
    }
}

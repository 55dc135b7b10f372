/*
 * Holds a single public GameObject reference, ridingPoint.
 */
using UnityEngine;

public class Riding : MonoBehaviour
{
    public GameObject ridingPoint;
}

using UnityEngine;

public class Rotate : MonoBehaviour {

    public float speed;

    // Update is called once per frame
    void Update () {
        // speed is degrees per second about local Z, independent of frame rate.
        transform.Rotate(new Vector3(0, 0, speed * Time.deltaTime));
    }
}

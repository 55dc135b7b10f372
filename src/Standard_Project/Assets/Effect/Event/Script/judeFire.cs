/*
 * Manages a fire effect whose child Point light brightens by 2 per second until EndJudeFireBall is
 * called. That call makes the light fade by 3 per second, stops emission on children m2 and m3,
 * and destroys the object 3 seconds later. SetFire with judeFirePoint applies a fixed rotation.
 */
using UnityEngine;

public class judeFire : MonoBehaviour
{

    Light light;
    bool lightDown;

    // Use this for initialization
    void Start()
    {
        if (transform.Find("Point light"))
        {
            light = transform.Find("Point light").GetComponent<Light>();
        }
    }
    void SetFire(string s)
    {
        if (s == "judeFirePoint")
        {
            transform.rotation = Quaternion.Euler(4, 100, 271);
        }
    }

    void Update()
    {
        if (lightDown)
            light.intensity -= 3 * Time.deltaTime;
        else 
        {
            if (light)
            {
                light.intensity += 2 * Time.deltaTime;
            }
        }
    }

    void EndJudeFireBall()
    {
        light = transform.Find("Point light").GetComponent<Light>();
        lightDown = true;
        transform.Find("m2").GetComponent<ParticleSystem>().emissionRate = 0;
        transform.Find("m3").GetComponent<ParticleSystem>().emissionRate = 0;

        Invoke("Des",3);
    }

    void Des()
    {
        Destroy(gameObject);
    }
}

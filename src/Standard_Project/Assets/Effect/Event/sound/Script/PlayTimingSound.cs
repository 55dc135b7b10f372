/*
 * Plays a sound through DataSet timing seconds after Start, or after the ParticleSystem's start
 * delay when AsParent is set.
 */
using UnityEngine;

public class PlayTimingSound : MonoBehaviour
{
    public bool AsParent;
    public float timing;
    public string soundName;
    public AudioClip sound;

    // Use this for initialization
    void Start()
    {
        if (AsParent)
        {
            timing = GetComponent<ParticleSystem>().startDelay;
        }

        Invoke("PlaySound", timing);
    }

    void PlaySound()
    {
        // A non-empty soundName is played by name; otherwise the AudioClip is used.
        if (soundName.Length > 0)
        {
            GameObject.Find("SystemManager").GetComponent<DataSet>().PlaySound(soundName);
        }
        else
        {
            GameObject.Find("SystemManager").GetComponent<DataSet>().PlaySound(sound);
        }

    }
}

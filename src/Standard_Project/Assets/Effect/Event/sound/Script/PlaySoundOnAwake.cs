/*
 * Plays sound through the DataSet on SystemManager once, delay seconds after Start.
 */
using UnityEngine;

public class PlaySoundOnAwake : MonoBehaviour
{

    public AudioClip sound;
    private float delay;

    void Start()
    {
        Invoke("PlaySound", delay);
    }

    void PlaySound()
    {
        GameObject.Find("SystemManager").GetComponent<DataSet>().PlaySound(sound);
    }
}

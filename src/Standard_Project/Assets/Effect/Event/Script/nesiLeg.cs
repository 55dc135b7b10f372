/*
 * Ties a particle splash and a looping water_2 sound to master's NavMeshAgent. When the agent
 * starts wanting to move, the sound and particles start. When it stops, the sound stops and the
 * particles stop 2 seconds later unless movement has resumed. Setup waits 0.2 seconds after Start,
 * and Update does nothing until agent is set.
 */
using UnityEngine;
using UnityEngine.Scripting;

public class nesiLeg : MonoBehaviour
{

    public GameObject master;
    NavMeshAgent agent;
    ParticleSystem pt;
    bool moving;

    // Use this for initialization
    void Start()
    {
        Invoke("SetStart", 0.2f);
    }

    void SetStart()
    {
        agent = master.GetComponent<NavMeshAgent>();
        pt = GetComponent<ParticleSystem>();
        pt.Stop();
    }

    // Update is called once per frame
    void Update()
    {
        if (agent)
        {
            if (agent.desiredVelocity.magnitude>0)
            {
                if (!moving)
                {
                    master.GetComponent<Obj_basic>().ReplaySound("water_2",1.5f);
                    pt.Play();
                }
                moving = true;
            }
            else if (moving)
            {
                master.GetComponent<Obj_basic>().StopReplaySound();
                moving = false;
                Invoke("NoLoop", 2.0f);
            }
        }
    }

    void NoLoop()
    {
        if (agent.desiredVelocity.magnitude <= 0)
        {
            pt.Stop();
        }
    }
}

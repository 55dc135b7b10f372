/*
 * Acts as a water volume. When the player enters, it turns dataSet.swimmingMode on and sets the
 * player's agent speed to 4 when riding or 1 otherwise. When the player leaves, it restores the
 * walk speed from SetWalkSpeed and plays run_1. Objects tagged SeaAnimal get agent speed 7 inside
 * and 0.5 on exit. DataSet and Player are fetched in the first LateUpdate, and OnTriggerEnter does
 * nothing until then.
 */
using UnityEngine;
using UnityEngine.Scripting;

public class SeaArea : MonoBehaviour
{
    private DataSet dataSet;
    private Player player;
    private bool setting, checking;

    void LateUpdate()
    {
        if(!setting)
        {
            dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
            player = dataSet.playerObj.GetComponent<Player>();
            checking = true;
            setting = true;
        }
    }

    /// <summary>
    /// Reopens OnTriggerStay for 0.2 seconds, after which NoCheck closes it again.
    /// </summary>
    void Check()
    {
        checking = true;
        Invoke("NoCheck", 0.2f);

    }

    void NoCheck()
    {
        checking = false;
    }

    void OnTriggerStay(Collider hit)
    {
        if (hit.gameObject.name == "playerObj" && dataSet && checking)
        {
            if (dataSet.ridingMode)
            {
                dataSet.swimmingMode = true;
                player.agent.speed = 4.0f;
            }
            else
            {
                player.agent.speed = 1.0f;
                dataSet.swimmingMode = true;
            }
            // Clearing checking makes the stay handler apply its settings only once per window.
            checking = false;
        }
    }

    void OnTriggerEnter(Collider hit)
    {
        if (setting)
        {
            if (hit.gameObject.tag == "SeaAnimal")
            {
                hit.gameObject.GetComponent<NavMeshAgent>().speed = 7.0f;
            }

            if (hit.gameObject.name == "playerObj")
            {
                if (dataSet.ridingMode)
                {
                    dataSet.swimmingMode = true;
                    player.agent.speed = 4.0f;
                }
                else
                {
                    player.agent.speed = 1.0f;
                    dataSet.swimmingMode = true;
                }
            }
        }
    }

    void OnTriggerExit(Collider hit)
    {
        if (hit.gameObject.tag == "SeaAnimal")
        {
            hit.gameObject.GetComponent<NavMeshAgent>().speed = 0.5f;

        }

        if (hit.gameObject.name != "playerObj")
        {
            return;
        }
        player.agent.speed = dataSet.SetWalkSpeed();
        dataSet.swimmingMode = false;
        player.Animate("run_1", 0.3f);
    }
}

/*
 * Sets itself up on the first LateUpdate by caching the player and UI from the SystemManager
 * object and adding a trigger sphere; when an object named playerObj enters, it faces the player,
 * opens a mini talk window for talkNum, and turns back to its starting yaw after times seconds.
 */
using UnityEngine;

public class TalkWithNPC : MonoBehaviour
{
    public bool noLookAt;
    public string talkNum;

    UIOperator ui;
    bool setting;
    GameObject playerObj;

    float rTimes;
    float times = 3;
    float iniAngle;

    void LateUpdate()
    {
        if (!setting)
        {
            iniAngle = this.transform.rotation.eulerAngles.y;

            GameObject obj = GameObject.Find("SystemManager").gameObject;
            playerObj = obj.GetComponent<DataSet>().playerObj;
            ui = obj.GetComponent<UIOperator>();

            this.gameObject.AddComponent<SphereCollider>();
            // Dividing by localScale.x keeps the world radius near 0.6; with scale 2 the local
            // radius is 0.3.
            this.GetComponent<SphereCollider>().radius = 0.6f / this.transform.localScale.x;
            this.GetComponent<SphereCollider>().isTrigger = true;

            setting = true;
        }

        if (setting)
        {
            if (rTimes > 0.0f)
            {
                rTimes -= Time.deltaTime;
                if (rTimes <= 0.0f)
                {
                    if (!noLookAt)
                    {
                        this.transform.rotation = Quaternion.Euler(0, iniAngle, 0);
                    }
                    rTimes = 0;
                }
            }
        }
    }

    void OnTriggerEnter(Collider hit)
    {
        if (hit.gameObject.name == "playerObj")
        {
            // rTimes doubles as a cooldown: re-entering before the countdown ends opens no new
            // window.
            if (rTimes == 0)
            {
                if (!noLookAt)
                {
                    this.transform.LookAt(playerObj.transform.position);
                    // Keeps only yaw so the NPC doesn't tilt toward the player's height.
                    this.transform.rotation = Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, 0);
                }

                rTimes = times;

                ui.MiniTalkWindow(this.gameObject, talkNum);
            }
        }
    }
}

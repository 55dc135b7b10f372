/*
 * Drives a pressure switch that lowers a door. A layer-9 collider entering the trigger presses the
 * button, stops player movement and sets eo.eventOperating. It then runs a sound and shake
 * sequence chained with Invoke (StartRoaring, then Check, then MoveOK) that moves doorObj and
 * frees control again. Door height depends on how many of the objects named switchObj_0 and
 * switchObj_1 report pushed. If dataSet.switchList[87] is already set at Start, the component and
 * its BoxCollider are disabled instead.
 */
using UnityEngine;

public class TrickButton : MonoBehaviour
{

    DataSet dataSet;
    GameObject doorObj;
    Vector3 iniPos;
    EventOperator eo;
    PlayControl play;
    public GameObject button;
    Vector3 iniButtonPos;
    /// <summary>
    /// Number of layer-9 colliders inside the trigger; the button counts as pushed while it is
    /// above zero.
    /// </summary>
    public int touchCount;
    /// <summary>
    /// While true, both trigger handlers ignore all contacts.
    /// </summary>
    bool roaring;
    public bool pushed;
    UIOperator ui;

    // Use this for initialization
    void Start()
    {
        GameObject g = GameObject.Find("SystemManager").gameObject;
        dataSet = g.GetComponent<DataSet>(); 
        if (!dataSet.switchList[87])
        {
            ui = g.GetComponent<UIOperator>();
            eo = g.GetComponent<EventOperator>();
            play = GameObject.Find("playUI").GetComponent<PlayControl>();
            doorObj = GameObject.Find("doorObj").gameObject;
            iniPos = doorObj.transform.position;
            iniButtonPos = button.transform.position;
        }
        else
        {
            GetComponent<TrickButton>().enabled = false;
            GetComponent<BoxCollider>().enabled = false;
        }
    }

    void OnTriggerEnter(Collider hit)
    {
        if (hit.gameObject.layer == 9 && !roaring && !dataSet.switchList[87])
        {
            button.transform.position = iniButtonPos + new Vector3(0, -0.25f, 0);
            touchCount++;

            if (touchCount > 0)
                pushed = true;

            // Only the first press starts the sequence; more colliders just raise the count.
            if (touchCount == 1)
            {
                roaring = true;
                play.StopMoving();
                eo.eventOperating = true;
                dataSet.PlaySound("rockChange");
                Invoke("StartRoaring", 1.0f);
            }
        }
    }

    void StartRoaring()
    {
        dataSet.PlaySound("rockRoaring_1");
        eo.Shake(dataSet.playerObj, 0.3f, 2.0f);
        Invoke("Check", 2.0f);
    }

    void SetRock()
    {
        int onCount = 0;
        if (GameObject.Find("switchObj_0").GetComponent<TrickButton>().pushed) onCount += 1;
        if (GameObject.Find("switchObj_1").GetComponent<TrickButton>().pushed) onCount += 1;

        // With both switches pushed the door drops 3 units, with one it drops 1 unit, and with
        // none it goes back to iniPos.
        if (onCount >= 2) doorObj.transform.position = iniPos + new Vector3(0, -3, 0);
        else if (onCount == 1) doorObj.transform.position = iniPos + new Vector3(0, -1.0f, 0);
        else doorObj.transform.position = iniPos;
    }

    void Check()
    {
        dataSet.PlaySound("rockRoaring_2");
        SetRock();
        Invoke("MoveOK", 1.0f);
    }

    void MoveOK()
    {
        ui.ShowInfoText(424, true);
        roaring = false;
        eo.eventOperating = false;
    }

    void OutSound()
    {
        dataSet.PlaySound("rockRoaring_2");
    }

    void OnTriggerExit(Collider hit)
    {
        if (hit.gameObject.layer == 9 && !roaring && !dataSet.switchList[87])
        {
            touchCount--;
            if (touchCount == 0)
            {
                button.transform.position = iniButtonPos;
                dataSet.PlaySound("clockOK");
                Invoke("OutSound", 0.5f);
                pushed = false;
                // The last release resets the door at once through Check, skipping the shake in
                // StartRoaring.
                Check();
            }
        }

    }
}

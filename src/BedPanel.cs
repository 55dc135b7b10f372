/*
 * Yes/no dialog for the bed. Yes moves the home camera, sets the home_sleep switch and the
 * afterSleepAtHome flag, turns on the bed point's collider, then closes the window; no only closes
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BedPanel : MonoBehaviour
{

    private DataSet dataSet;
    void Start()
    {
        dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
        transform.Find(gameObject.name + "_sub/button_yes").GetComponent<ButtonBasic>().targetObj = gameObject;
        transform.Find(gameObject.name + "_sub/button_no").GetComponent<ButtonBasic>().targetObj = gameObject;
    }
    void Sleep()
    {

        GameObject.Find("homeEvent").SendMessage("SetCamera", "bedPanel");
        GameObject sm = GameObject.Find("SystemManager");
        sm.GetComponent<DataSet>().switchList[(int)DataSet.SwitchList.home_sleep] = true;
        GameObject.Find("bedPoint").SendMessage("SetColliderOn");
        sm.GetComponent<DataSet>().afterSleepAtHome = true;
        sm.GetComponent<UIOperator>().CloseNowWindow();
    }
    void CloseNowWindow()
    {
        GameObject.Find("SystemManager").GetComponent<UIOperator>().CloseNowWindow();
    }
}

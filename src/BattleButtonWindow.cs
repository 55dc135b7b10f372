/*
 * Battle command window. On start it points its attack, spell, item and escape buttons, found
 * under the child named after this object plus "_sub", at this object. It disables all four while
 * switchList entry 1 is off. Its handlers pass each command on to the BattleSystem or open and
 * close the guide panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleButtonWindow : MonoBehaviour
{
    private string subName;
    private GameObject animationMother;
    private BattleSystem bs;

    void Start()
    {
        subName = gameObject.name + "_sub";
        bs = GameObject.Find("SystemManager").GetComponent<BattleSystem>();

        transform.Find(subName + "/button_attack").GetComponent<ButtonBasic>().targetObj = gameObject;
        transform.Find(subName + "/button_spell").GetComponent<ButtonBasic>().targetObj = gameObject;
        transform.Find(subName + "/button_item").GetComponent<ButtonBasic>().targetObj = gameObject;
        transform.Find(subName + "/button_escape").GetComponent<ButtonBasic>().targetObj = gameObject;

        if (!bs.ui.dataSet.switchList[1])
        {
            transform.Find(subName + "/button_attack").GetComponent<Button>().interactable = false;
            transform.Find(subName + "/button_spell").GetComponent<Button>().interactable = false;
            transform.Find(subName + "/button_item").GetComponent<Button>().interactable = false;
            transform.Find(subName + "/button_escape").GetComponent<Button>().interactable = false;

        }
    }

    void Escape()
    {
        bs.Escape();
    }

    void Attack()
    {
        bs.Attack();
    }
    void Spell()
    {
        bs.Spell();
    }
    void UseItem()
    {
        bs.UseItem();
    }
    void ShowInfoWindow()
    {
        bs.ui.CreateWindow("guidePanel");
        // Routes the guide panel's close button back here, so CloseWindow closes whichever window
        // is current.
        bs.ui.nowPanel.transform.Find("guidePanel_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
    }
    void CloseWindow()
    {
        bs.ui.CloseNowWindow();
    }
}

/*
 * Fills a Text from the UIOperator on SystemManager on its first LateUpdate. It applies the basic
 * font unless noChangeFont is set and info text infoTextNum unless that is zero. When
 * settingString is non-empty, it sets that string plus a space 0.01 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleUIText : MonoBehaviour
{

    public int infoTextNum;
    private bool setting;
    UIOperator ui;
    Text me;
    public bool noRefresh;
    public bool noChangeFont;
    public string settingString=string.Empty;

    // Use this for initialization

    void Awake()
    {
        me = GetComponent<Text>();
        // Blanks the text until the first LateUpdate fills it.
        if (!noRefresh)
            me.text = " ";
    }
    void LateUpdate()
    {
        if (!setting)
        {
            ui = GameObject.Find("SystemManager").GetComponent<UIOperator>();
            if (!noChangeFont)
                me.font = ui.basicFont;
            if (infoTextNum != 0) me.text = ui.GetInfoText(infoTextNum);

            me.FontTextureChanged();

            if (settingString.Length > 0)
                Invoke("SetAgain", 0.01f);

            setting = true;
        }

    }

    void SetAgain()
    {
        me.text = settingString+" ";
    }
}

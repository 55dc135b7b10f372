/*
 * On the first LateUpdate only, gives the Text the fontList entry at the index whose languageList
 * entry equals the languageOption PlayerPref; with no match the font stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetFont : MonoBehaviour
{

    public string[] languageList;
    public Font[] fontList;
    bool setting;

    void LateUpdate()
    {
        if (!setting)
        {
            for (int n = 0; n < languageList.Length; n++)
            {
                if (PlayerPrefs.GetString("languageOption") == languageList[n])
                {
                    GetComponent<Text>().font = fontList[n];
                }
            }

            setting = true;
        }

    }
}

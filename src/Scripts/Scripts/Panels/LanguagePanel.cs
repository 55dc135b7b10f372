/*
 * Saves the chosen language to the "languageOption" player preference, then Update fades this
 * panel's CanvasGroup out at one alpha unit per second and loads the Title scene once alpha
 * reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguagePanel : MonoBehaviour
{
    private bool starting;
    private CanvasGroup cg;
    public void SetLanguage(string s)
    {
        PlayerPrefs.SetString("languageOption", s);

        cg = GetComponent<CanvasGroup>();
        starting = true;
    }

    void Update()
    {
        if (starting)
        {
            if (cg.alpha > 0)
            {
                cg.alpha -= 1 * Time.deltaTime;
            }
            else
            {
                Application.LoadLevel("Title");
            }
        }
    }
}

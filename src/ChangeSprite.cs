/*
 * Swaps the Image sprite for a localized one at start. The saved "languageOption" preference is
 * matched against languageOption, and the first match loads the sprite named at the same index in
 * spriteName; with no match the sprite stays unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeSprite : MonoBehaviour
{
    public string[] languageOption;
    public string[] spriteName;
	// Use this for initialization
	void Start ()
    {
        if (languageOption.Length > 0)
        {
            string nowLanguage = PlayerPrefs.GetString("languageOption");
            for (int i = 0; i < languageOption.Length; i++)
            {
                if (languageOption[i] == nowLanguage)
                {
                    GetComponent<Image>().sprite = (Sprite)Resources.Load(spriteName[i], typeof(Sprite));
                    break;
                }
            }
        }
	}
}

/*
 * Picks the localization language from the device language on the first launch only, and stores a
 * PlayerPrefs flag so later launches keep the saved choice.
 */
using UnityEngine;

public class ChooseSystemLanguage : MonoBehaviour
{
    void Awake()
    {
        SetLanguage();
    }

    void SetLanguage()
    {
        // GetInt defaults to 0, so a missing flag counts as a first launch; Chinese and
        // ChineseSimplified select the Chinese language name, and every other language selects
        // English.
        if (PlayerPrefs.GetInt("SetLanguageOnce", 0) == 0)
        {
            switch(Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    Localization.language = "简体中文";
                    break;
                default:
                    Localization.language = "English";
                    break;
            }

            PlayerPrefs.SetInt("SetLanguageOnce", 1);//设置以及设置过语言的标志
        }
        else
        {
            //如果设置过语言，就执行从存储中读取语言数据。Localization插件已经自动做到
        }
    }
}

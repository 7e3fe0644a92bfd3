/*
 * Keeps the language dropdown and the Lean Localization language in step. It restores the saved
 * index at start and stores each choice under the Language key.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageDropDown : MonoBehaviour
{
    public Dropdown LDD;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.HasKey("Language"))
        {
            LDD.value = PlayerPrefs.GetInt("Language");
        }
    }

    public void ChooseLanguage(int value)
    {
        // Indices 0, 1 and 2 map to Simplified Chinese, Traditional Chinese and English; any other
        // value changes nothing and saves nothing.
        switch (value)
        {
            case 0:
                GetComponent<Lean.Localization.LeanLocalization>().SetCurrentLanguage("Chinese_Simplified");
                PlayerPrefs.SetInt("Language", 0);
                break;
            case 1:
                GetComponent<Lean.Localization.LeanLocalization>().SetCurrentLanguage("Chinese_Traditional");
                PlayerPrefs.SetInt("Language", 1);
                break;
            case 2:
                GetComponent<Lean.Localization.LeanLocalization>().SetCurrentLanguage("English");
                PlayerPrefs.SetInt("Language", 2);
                break;
        }
    }
}

/*
 * Lets the Escape key walk the settings menu: from SettingUI it opens the settings panel, from the
 * settings panel it opens the quit panel, and from the help or quit panel it returns to the
 * settings panel. Each press acts on only the first active panel in that order. QuitGame closes
 * the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingManager : MonoBehaviour
{
    public GameObject SettingUI;
    public GameObject SettingPanelUI;
    public GameObject HelpPanelUI;
    public GameObject QuitPanelUI;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The checks run in this order, so if several panels are active, only the first one
            // matched is changed.
            if (SettingUI.activeSelf)
            {
                SettingUI.SetActive(false);
                SettingPanelUI.SetActive(true);
            }
            else if (SettingPanelUI.activeSelf)
            {
                SettingPanelUI.SetActive(false);
                QuitPanelUI.SetActive(true);
            }
            else if (HelpPanelUI.activeSelf)
            {
                SettingPanelUI.SetActive(true);
                HelpPanelUI.SetActive(false);
            }
            else if (QuitPanelUI.activeSelf)
            {
                SettingPanelUI.SetActive(true);
                QuitPanelUI.SetActive(false);
            }
        }
    }

    public void QuitGame()
    {
        // Application.Quit has no effect when running inside the editor.
        Application.Quit();
    }
}

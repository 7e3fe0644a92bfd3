using UnityEngine;

public class demo : MonoBehaviour
{
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Each handler only opens a fixed Asset Store list in the default browser.
    /// </summary>
    public void GoURL_FX()
    {
        Application.OpenURL("https://assetstore.unity.com/lists/allseriesvideogamefxfrombranerix-22686");
    }
    public void GoURL_3D_Character()
    {
        Application.OpenURL("https://assetstore.unity.com/lists/all-series-3d-model-of-character-103889");
    }
    public void GoURL_Free()
    {
        Application.OpenURL("https://assetstore.unity.com/lists/list-93551");
    }
}

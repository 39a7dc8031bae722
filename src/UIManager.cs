using UnityEngine;

public enum UI_Type_Enum
{
    E_Victory
}

public class UIManager : Singleton<UIManager>
{
    private string uiResourcePath = "UI/";

    /// <summary>
    /// Loads the view named after type and returns it, active in the scene.
    /// </summary>
    public GameObject CreateView(UI_Type_Enum type)
    {
        return (GameObject)Nova.BundleLoadManager.Get().Load(uiResourcePath + type).assets;
    }
}

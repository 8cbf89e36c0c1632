using UnityEngine;

/// <summary>
/// Loads the interface prefabs and materials of the current style from Resources/Style-default/.
/// </summary>
public static class StyleManager
{
    static string styleFolder = "Style-default/";

    public static T GetResource<T>(string name) where T : Object
    {
        return Resources.Load<T>(styleFolder + name);
    }
}

using UnityEngine;

/// <summary>
/// The one place the lesson scripts load bundled resources through; plain Resources.Load.
/// </summary>
public static class ZalreviaResources
{
    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }
}

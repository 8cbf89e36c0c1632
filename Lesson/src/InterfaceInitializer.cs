using UnityEngine;
using UnityEngine.XR;

/// <summary>
/// Sits beside MainCameraManager, whose Awake calls Initialize before anything reads the mode
/// flags. Decides the interface mode from the loaded XR device and starts what nothing else
/// starts: the saved language, the navigation menu owner and the content menu.
/// </summary>
public class InterfaceInitializer : MonoBehaviour
{
    public static bool inVR;
    /// <summary>
    /// No headset, but the interface is laid out as in VR (world canvas) for trying it on a screen.
    /// </summary>
    public static bool mockVR;
    public static bool htcViveVR;
    /// <summary>
    /// Any headset other than the Vive (Oculus rig), as MainCameraManager picks its camera.
    /// </summary>
    public static bool gearVR;

    [Tooltip("Without a headset, lay the interface out as in VR.")]
    public bool mockVRWithoutHeadset = false;

    public void Initialize()
    {
        string device = XRSettings.enabled ? XRSettings.loadedDeviceName : string.Empty;
        inVR = !string.IsNullOrEmpty(device) && device != "None";
        htcViveVR = inVR && device == "OpenVR";
        gearVR = inVR && !htcViveVR;
        mockVR = !inVR && mockVRWithoutHeadset;

        // Saved by ConfigurationGUIHandler, which may store -1; an unsupported value keeps the
        // default.
        int savedLanguage = PlayerPrefs.GetInt("LangPref", -1);
        if (System.Array.IndexOf(GlobalSettings.supportedLanguages, savedLanguage) >= 0)
        {
            GlobalSettings.languageIndex = savedLanguage;
        }

        // The step selection shows and hides the navigation buttons, so their owner must exist
        // before the first step is selected.
        NavigationManager navigation = FindObjectOfType<NavigationManager>();
        if (navigation == null)
        {
            navigation = gameObject.AddComponent<NavigationManager>();
        }
        navigation.Init();

        // Needs MainCameraManager.instance, which is set before this is called.
        ContentMenu.StartUp();
    }
}

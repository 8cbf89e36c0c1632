// Stand-in for UnityEngine.XR (XRSettings): Unity is the host and is not rebuilt.
namespace UnityEngine.XR
{
    // All settable by the host; default: not in VR.
    public static class XRSettings
    {
        static XRSettings()
        {
            Engine.OnReset += Reset;
            Reset();
        }

        public static bool enabled;
        public static bool isDeviceActive;
        public static string loadedDeviceName;
        public static string[] supportedDevices;
        public static float eyeTextureResolutionScale;
        public static float renderViewportScale;

        static void Reset()
        {
            enabled = isDeviceActive = false;
            loadedDeviceName = "";
            supportedDevices = new string[0];
            eyeTextureResolutionScale = renderViewportScale = 1f;
        }
    }
}

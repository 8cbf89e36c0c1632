// Platform checks used by LibVLC to pick the native library name.
using System.Runtime.InteropServices;

namespace UMP.Helpers
{
    internal static class MediaPlayerHelper
    {
        public static bool IsMacPlatform => RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

        public static bool IsLinuxPlatform => RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
    }
}

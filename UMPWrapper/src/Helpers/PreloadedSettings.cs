// Settings LibVLC reads before loading libvlc: the system's libvlc (libvlc.so.5 on Linux) through the system loader.
namespace UMP
{
    internal class PreloadedSettings
    {
        public static PreloadedSettings Instance { get; } = new PreloadedSettings();

        public bool UseExternalLibs = true;
        public string AdditionalLibsPath = null;
    }
}

// Loads a native library by its platform file name and binds its exports to delegates.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UMP.Helpers
{
    internal static class LibLoaderHelper
    {
        // Returns IntPtr.Zero when the library cannot be opened (LibVLC treats a zero handle as "not loaded").
        public static IntPtr Load(string libName, bool useExternalLibs, string additionalLibsPath, string appendLibSymbols)
        {
            string ext = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? ".dll"
                : MediaPlayerHelper.IsMacPlatform ? ".dylib" : ".so";
            string fileName = libName + ext + (appendLibSymbols ?? string.Empty);
            string path = string.IsNullOrEmpty(additionalLibsPath) ? fileName : Path.Combine(additionalLibsPath, fileName);
            IntPtr handle;
            return NativeLibrary.TryLoad(path, out handle) ? handle : IntPtr.Zero;
        }

        public static T GetMethod<T>(IntPtr handle, string name) where T : Delegate
        {
            IntPtr address;
            if (!NativeLibrary.TryGetExport(handle, name, out address))
            {
                throw new EntryPointNotFoundException("Native export not found: " + name);
            }
            return Marshal.GetDelegateForFunctionPointer<T>(address);
        }

        public static void Unload(IntPtr handle)
        {
            NativeLibrary.Free(handle);
        }
    }
}

// Plays one media file through the libvlc wrapper and prints what libvlc reports (the host's part).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using UMP;
using UMP.Wrapper;

internal static class Program
{
    /// <summary>
    /// These delegates match the signatures libvlc calls back with, using the cdecl convention.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate IntPtr LockCallback(IntPtr opaque, IntPtr planes);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void DisplayCallback(IntPtr opaque, IntPtr picture);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void EventCallback(IntPtr libvlcEvent, IntPtr data);

    private static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: MediaExample <media file> [width height]");
            return 2;
        }
        // A size is read only when both width and height are given. With just one extra argument
        // the default of 32x24 is kept, and uint.Parse throws on text that is not a number.
        uint width = args.Length > 2 ? uint.Parse(args[1]) : 32, height = args.Length > 2 ? uint.Parse(args[2]) : 24;
        LibVLC vlc = LibVLC.Instance;
        Console.WriteLine("libvlc version: " + Marshal.PtrToStringAnsi(vlc.GetVersion()));
        string[] vlcArgs = { "--aout=dummy", "--vout=dummy", "--no-xlib", "--quiet" };
        // The dummy audio and video outputs and --no-xlib let playback run without a sound device
        // or an X11 display.
        IntPtr instance = vlc.New(vlcArgs.Length, vlcArgs);
        IntPtr media = vlc.MediaNewPath(instance, Path.GetFullPath(args[0]));
        IntPtr player = vlc.MediaPlayerNew(instance);
        vlc.MediaPlayerSetMedia(player, media);

        // The player's state when playback ends or fails (libvlc moves on from Error to Ended afterwards).
        lib_state end = lib_state.NothingSpecial;
        var done = new ManualResetEventSlim();
        // The same handler serves both end-reached and error events. It runs on a libvlc thread,
        // stores the state, and sets done, which ends the polling loop below.
        EventCallback onEnd = (e, d) => { end = vlc.MediaPlayerGetState(player); done.Set(); };
        IntPtr events = vlc.MediaPlayerEventManager(player);
        vlc.EventAttach(events, lib_event.MediaPlayerEndReached, Marshal.GetFunctionPointerForDelegate(onEnd), IntPtr.Zero);
        vlc.EventAttach(events, lib_event.MediaPlayerEncounteredError, Marshal.GetFunctionPointerForDelegate(onEnd), IntPtr.Zero);

        // Video is rendered by libvlc (its vmem output) into this buffer: RV32, 4 bytes per pixel.
        uint pitch = width * 4;
        // With the defaults, pitch is 32 * 4 = 128 bytes and the buffer is 128 * 24 = 3072 bytes.
        IntPtr frame = Marshal.AllocHGlobal((int)(pitch * height));
        int frames = 0;
        // Every frame is rendered into the same buffer as plane 0. The display callback may run on
        // another thread, so frames is incremented with Interlocked.
        LockCallback onLock = (o, planes) => { Marshal.WriteIntPtr(planes, frame); return IntPtr.Zero; };
        DisplayCallback onDisplay = (o, p) => Interlocked.Increment(ref frames);
        vlc.VideoSetCallbacks(player, Marshal.GetFunctionPointerForDelegate(onLock), IntPtr.Zero, Marshal.GetFunctionPointerForDelegate(onDisplay), IntPtr.Zero);
        vlc.VideoSetFormat(player, "RV32", width, height, pitch);

        vlc.MediaPlayerPlay(player);
        lib_state last = lib_state.NothingSpecial;
        long reached = 0;
        int volume = -1;
        // The loop polls every 20 ms, at most 300 times (about 6 seconds), and stops early once
        // done is set. The time reached is recorded only while the state is Playing.
        for (int i = 0; i < 300 && !done.Wait(20); i++)
        {
            lib_state state = vlc.MediaPlayerGetState(player);
            if (state == lib_state.Playing)
            {
                reached = Math.Max(reached, vlc.MediaPlayerGetTime(player));
                volume = vlc.AudioGetVolume(player);
            }
            if (state != last)
            {
                Console.WriteLine("state while playing: " + state);
                last = state;
            }
        }
        Console.WriteLine("state at the end: " + end);
        Console.WriteLine("length: " + vlc.MediaPlayerGetLength(player) + " ms, time reached: " + reached + " ms");
        Console.WriteLine("title: " + Marshal.PtrToStringUTF8(vlc.MediaGetMeta(media, lib_meta.Title)));
        Console.WriteLine("volume: " + volume);
        Console.WriteLine("video frames: " + frames + " of " + width + "x" + height + " RV32, " + pitch * height + " bytes each");

        // The player is stopped before the frame buffer is freed, so libvlc no longer writes into
        // it. Player, media and instance are then released in that order.
        vlc.MediaPlayerStop(player);
        vlc.MediaPlayerRelease(player);
        vlc.MediaRelease(media);
        vlc.Release(instance);
        Marshal.FreeHGlobal(frame);
        // These calls keep the delegates from being collected while native code still holds their
        // function pointers.
        GC.KeepAlive(onEnd);
        GC.KeepAlive(onLock);
        GC.KeepAlive(onDisplay);
        // If playback timed out without any end event, end is still NothingSpecial and the program
        // returns 0.
        return end == lib_state.Error ? 1 : 0;
    }
}

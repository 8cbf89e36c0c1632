/*
 * Exercises the UMP LibVLC wrapper against the native libvlc library by playing generated media
 * files. Each test writes a WAV or Y4M file to a temporary folder, and Play creates an instance, a
 * media object and a player, attaches one event callback to three player events, and routes video
 * into an unmanaged buffer through lock and display callbacks. Play waits up to 10 s for an event
 * other than Playing, then reads length, title and pixels before releasing player, media and
 * instance. The managed delegates are kept alive until after the release so native code never
 * calls a collected callback.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using UMP;
using UMP.Helpers;
using UMP.Wrapper;
using Xunit;

public class LibVLCTests
{
    /// <summary>
    /// Cdecl delegates matching libvlc's callback signatures, passed to native code as function
    /// pointers.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate IntPtr LockCallback(IntPtr opaque, IntPtr planes);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void DisplayCallback(IntPtr opaque, IntPtr picture);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void EventCallback(IntPtr libvlcEvent, IntPtr data);

    /// <summary>
    /// RV32 uses 4 bytes per pixel, so one frame is 32 × 24 × 4 = 3072 bytes.
    /// </summary>
    private const int W = 32, H = 24;

    [Theory]
    [InlineData("tone.wav")]
    [InlineData("clip.y4m")]
    public void PlaysMediaFile(string name)
    {
        string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
        File.WriteAllBytes(path, name.EndsWith(".wav") ? MakeWav() : MakeY4m());
        var r = Play(path);
        Assert.Contains(lib_state.Playing, r.States);
        Assert.Equal(lib_state.Ended, r.End);
        Assert.True(r.Length > 0);
        if (name.EndsWith(".y4m"))
        {
            Assert.True(r.Frames > 0);
            // libvlc filled the zeroed RV32 buffer down to its last row (W * 4 bytes per row).
            Assert.Contains(r.Pixels.Take(W * 4), b => b != 0);
            Assert.Contains(r.Pixels.Skip((H - 1) * W * 4), b => b != 0);
        }
    }

    [Fact]
    public void MissingFileEndsInError()
    {
        // The file is never created, so the last recorded state must be Error.
        Assert.Equal(lib_state.Error, Play(Path.Combine(Path.GetTempPath(), "no-such-media.wav")).End);
    }

    [Fact]
    public void MediaOptionsReachLibvlcOneByOne()
    {
        string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "tone.wav");
        File.WriteAllBytes(path, MakeWav());
        // Two options go in as one array; reading the title back shows the wrapper applied them.
        var r = Play(path, ":meta-artist=Lesson", ":meta-title=Tone");
        Assert.Equal(lib_state.Ended, r.End);
        Assert.Equal("Tone", r.Title);
    }

    [Fact]
    public void GetMethodOfMissingExportThrows()
    {
        IntPtr lib = LibLoaderHelper.Load(LibVLC.GetLibName, true, null, ".5");
        Assert.NotEqual(IntPtr.Zero, lib);
        // A missing export throws EntryPointNotFoundException instead of returning a zero pointer.
        Assert.Throws<EntryPointNotFoundException>(() => LibLoaderHelper.GetMethod<Action>(lib, "libvlc_no_such_export"));
        LibLoaderHelper.Unload(lib);
    }

    private static (lib_state[] States, lib_state End, long Length, int Frames, byte[] Pixels, string Title) Play(string path, params string[] options)
    {
        LibVLC vlc = LibVLC.Instance;
        // Dummy audio and video output let playback run with no device.
        string[] args = { "--aout=dummy", "--vout=dummy", "--no-xlib", "--quiet" };
        IntPtr instance = vlc.New(args.Length, args);
        IntPtr media = vlc.MediaNewPath(instance, path);
        vlc.MediaAddOption(media, options);
        IntPtr player = vlc.MediaPlayerNew(instance);
        vlc.MediaPlayerSetMedia(player, media);
        // The state at each event: Playing, then Ended or Error.
        var states = new System.Collections.Concurrent.ConcurrentQueue<lib_state>();
        var done = new ManualResetEventSlim();
        // Runs on a libvlc thread, hence the concurrent queue and the event handle; the first
        // Int32 of the event struct is its type, and any type other than Playing ends the wait.
        EventCallback onEvent = (e, d) =>
        {
            states.Enqueue(vlc.MediaPlayerGetState(player));
            if (Marshal.ReadInt32(e) != (int)lib_event.MediaPlayerPlaying)
            {
                done.Set();
            }
        };
        IntPtr events = vlc.MediaPlayerEventManager(player);
        foreach (lib_event e in new[] { lib_event.MediaPlayerPlaying, lib_event.MediaPlayerEndReached, lib_event.MediaPlayerEncounteredError })
        {
            vlc.EventAttach(events, e, Marshal.GetFunctionPointerForDelegate(onEvent), IntPtr.Zero);
        }
        IntPtr frame = Marshal.AllocHGlobal(W * H * 4);
        // AllocHGlobal does not zero memory, so it is cleared first; any nonzero byte afterwards
        // was written by libvlc.
        Marshal.Copy(new byte[W * H * 4], 0, frame, W * H * 4);
        int frames = 0;
        // Hands libvlc the single plane pointer for RV32; the returned picture id is zero.
        LockCallback onLock = (o, planes) => { Marshal.WriteIntPtr(planes, frame); return IntPtr.Zero; };
        // Interlocked because display is called from a libvlc thread.
        DisplayCallback onDisplay = (o, p) => Interlocked.Increment(ref frames);
        vlc.VideoSetCallbacks(player, Marshal.GetFunctionPointerForDelegate(onLock), IntPtr.Zero, Marshal.GetFunctionPointerForDelegate(onDisplay), IntPtr.Zero);
        vlc.VideoSetFormat(player, "RV32", W, H, W * 4);
        vlc.MediaPlayerPlay(player);
        Assert.True(done.Wait(10000));
        // Length is read before Stop.
        long length = vlc.MediaPlayerGetLength(player);
        vlc.MediaPlayerStop(player);
        string title = Marshal.PtrToStringAnsi(vlc.MediaGetMeta(media, lib_meta.Title));
        var pixels = new byte[W * H * 4];
        Marshal.Copy(frame, pixels, 0, pixels.Length);
        // The buffer is freed only after the player is released, so no decode can write into freed
        // memory.
        vlc.MediaPlayerRelease(player);
        vlc.MediaRelease(media);
        vlc.Release(instance);
        Marshal.FreeHGlobal(frame);
        GC.KeepAlive(onEvent);
        GC.KeepAlive(onLock);
        GC.KeepAlive(onDisplay);
        // The last state queued belongs to the event that ended the wait.
        return (states.ToArray(), states.Last(), length, frames, pixels, title);
    }

    // 0.5 s of 8-bit mono PCM at 8 kHz.
    private static byte[] MakeWav()
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        // 4000 samples at 8000 Hz is 0.5 s; the sine swings 100 around the 128 midpoint, giving 28
        // to 228.
        byte[] pcm = Enumerable.Range(0, 4000).Select(i => (byte)(128 + 100 * Math.Sin(i * 0.3))).ToArray();
        w.Write(Encoding.ASCII.GetBytes("RIFF"));
        // RIFF size is the 36 header bytes after this field plus the data.
        w.Write(36 + pcm.Length);
        w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        // fmt chunk: size 16, PCM format 1, 1 channel, 8000 Hz, byte rate 8000 × 1 × 1, block
        // align 1, 8 bits.
        w.Write(16);
        w.Write((short)1);
        w.Write((short)1);
        w.Write(8000);
        w.Write(8000);
        w.Write((short)1);
        w.Write((short)8);
        w.Write(Encoding.ASCII.GetBytes("data"));
        w.Write(pcm.Length);
        w.Write(pcm);
        return ms.ToArray();
    }

    // Three 32x24 I420 frames at 10 fps.
    private static byte[] MakeY4m()
    {
        var ms = new MemoryStream();
        ms.Write(Encoding.ASCII.GetBytes($"YUV4MPEG2 W{W} H{H} F10:1 Ip A1:1 C420jpeg\n"));
        for (int f = 0; f < 3; f++)
        {
            ms.Write(Encoding.ASCII.GetBytes("FRAME\n"));
            // Luma is a horizontal ramp, column × 8 (0 to 248), shifted by 40 per frame and
            // wrapped by the byte cast.
            ms.Write(Enumerable.Range(0, W * H).Select(i => (byte)(i % W * 8 + f * 40)).ToArray());
            // W × H / 2 bytes fill the two quarter-size chroma planes of 4:2:0 with one flat value
            // per frame.
            ms.Write(Enumerable.Repeat((byte)(90 + f * 20), W * H / 2).ToArray());
        }
        return ms.ToArray();
    }
}

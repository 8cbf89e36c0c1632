// libvlc's enums as LibVLC passes them; values from libvlc_events.h and libvlc_media.h (libvlc 3.0).
namespace UMP
{
    internal enum lib_event
    {
        MediaPlayerPlaying = 0x104,
        MediaPlayerEndReached = 0x109,
        MediaPlayerEncounteredError = 0x10A
    }

    internal enum lib_meta
    {
        Title = 0
    }

    internal enum lib_state
    {
        NothingSpecial = 0,
        Opening = 1,
        Buffering = 2,
        Playing = 3,
        Paused = 4,
        Stopped = 5,
        Ended = 6,
        Error = 7
    }
}

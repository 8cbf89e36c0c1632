using System;
using System.Runtime.InteropServices;
using UMP.Helpers;

namespace UMP.Wrapper
{
    /// <summary>
    /// This attribute makes the runtime skip its security stack walk on calls into unmanaged code
    /// made through this class's delegates. That removes a per-call cost from every wrapper below.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal class LibVLC
    {
        /// <summary>
        /// These are base names with no extension or version. GetLibName and GetLibCoreName add the
        /// platform-specific suffixes.
        /// </summary>
        public const string LIB_NAME = "libvlc";
        public const string LIB_CORE_NAME = "libvlccore";

        private static LibVLC _instance = null;

        /// <summary>
        /// Gets LibVLC instance.
        /// </summary>
        /// <value>The instance.</value>
        public static LibVLC Instance
        {
            get
            {
                // _instance is assigned only after the constructor returns. If loading or binding
                // throws, it stays null, and the next read of Instance repeats the whole load and
                // bind from scratch.
                if (_instance == null)
                {
                    _instance = new LibVLC();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Gets the name of the lib.
        /// </summary>
        /// <value>The name of the lib.</value>
        public static string GetLibName
        {
            get 
            {
                string baseLibName = LIB_NAME;
                if (MediaPlayerHelper.IsMacPlatform)
                {
                    // Worked example: on macOS the returned name is "libvlc.5", and everywhere
                    // else it is the plain "libvlc". This property builds only the base name and
                    // adds no file extension.
                    baseLibName += ".5";
                }
                return baseLibName;
            }
        }

        /// <summary>
        /// Gets the name of the lib core.
        /// </summary>
        /// <value>The name of the lib core.</value>
        public static string GetLibCoreName
        {
            get 
            {
                string baseLibName = LIB_CORE_NAME;
                if (MediaPlayerHelper.IsMacPlatform)
                {
                    // Worked example: on macOS this returns "libvlccore.8", and elsewhere
                    // "libvlccore". The constructor does not load this name; it loads GetLibName
                    // only.
                    baseLibName += ".8";
                }
                return baseLibName;
            }
        }

        #region public libvlc method definition

        /// <summary>
        /// Every delegate type in this region must match its native C prototype in parameter order,
        /// count and width, and must use Cdecl. GetMethod binds by export name only, so a wrong
        /// signature is not caught at binding time; it corrupts the call stack or arguments when
        /// the function runs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_video_set_aspect_ratio_sign(IntPtr p_mi, string psz_aspect);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_log_unset_sign(IntPtr p_instance);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_log_set_sign(IntPtr p_instance, IntPtr callback, IntPtr data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_new_sign(int argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] argv);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_release_sign(IntPtr libvlc_instance_t);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_get_version_sign();
        /// <summary>
        /// lib_event, lib_meta and lib_state cross the boundary as plain integers. Their members
        /// must keep the same numeric values as the matching native enums, or a different event,
        /// meta field or state is meant without any error.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_event_attach_sign(IntPtr p_event_manager, lib_event i_event_type, IntPtr f_callback, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_event_detach_sign(IntPtr p_event_manager, lib_event i_event_type, IntPtr f_callback, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_media_new_location_sign(IntPtr p_instance, [MarshalAs(UnmanagedType.LPStr)] string path);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_media_new_path_sign(IntPtr p_instance, [MarshalAs(UnmanagedType.LPStr)] string path);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_media_add_option_sign(IntPtr p_md, [MarshalAs(UnmanagedType.LPStr)] string options);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_media_release_sign(IntPtr libvlc_media_inst);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_media_get_mrl_sign(IntPtr p_md);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_media_get_meta_sign(IntPtr p_md, lib_meta e_meta);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_media_event_manager_sign(IntPtr p_md);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_media_parse_sign(IntPtr media);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_media_parse_async_sign(IntPtr media);
        /// <summary>
        /// A bool return value or parameter in a delegate is marshaled by default as a 4-byte
        /// integer. Any non-zero native value reads as true, and true is passed as 1. The same
        /// applies to will_play, set_mute and get_mute below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool libvlc_media_is_parsed_sign(IntPtr p_md);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_media_player_new_sign(IntPtr p_libvlc_instance);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_media_player_release_sign(IntPtr libvlc_mediaplayer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_media_player_set_media_sign(IntPtr libvlc_media_player_t, IntPtr libvlc_media_t);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_media_player_event_manager_sign(IntPtr libvlc_media_player_t);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_media_player_is_playing_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_media_player_play_sign(IntPtr libvlc_mediaplayer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_media_player_set_pause_sign(IntPtr mp, int do_pause);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_media_player_pause_sign(IntPtr libvlc_mediaplayer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_media_player_stop_sign(IntPtr libvlc_mediaplayer);
        /// <summary>
        /// The native player stores the lock, unlock, display and opaque pointers and calls them
        /// after this call returns. If a pointer came from a managed delegate, that delegate must
        /// stay referenced for as long as the callbacks are set, or the native side calls into
        /// collected code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_video_set_callbacks_sign(IntPtr mp, IntPtr @lock, IntPtr unlock, IntPtr display, IntPtr opaque);
        /// <summary>
        /// Pitch is the byte length of one row. Example: "RV32" uses 4 bytes per pixel, so a width
        /// of 1280 gives a pitch of 5120, and a 720-row frame needs 5120 * 720 = 3,686,400 bytes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_video_set_format_sign(IntPtr mp, [MarshalAs(UnmanagedType.LPStr)] string chroma, uint width, uint height, uint pitch);
        /// <summary>
        /// Setting a fixed format and setting format callbacks are alternatives for the same
        /// player. Configure one or the other before playback starts, not both.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_video_set_format_callbacks_sign(IntPtr mp, IntPtr setup, IntPtr cleanup);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long libvlc_media_player_get_length_sign(IntPtr libvlc_mediaplayer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long libvlc_media_player_get_time_sign(IntPtr libvlc_mediaplayer);
        /// <summary>
        /// Times are in milliseconds and carried as 64-bit values. Example: one minute thirty
        /// seconds is 90000.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_media_player_set_time_sign(IntPtr libvlc_mediaplayer, long time);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate float libvlc_media_player_get_position_sign(IntPtr p_mi);
        /// <summary>
        /// Position is a fraction of the media length, not a time. Example: with a length of 120000
        /// ms, a position of 0.25f corresponds to 30000 ms.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_media_player_set_position_sign(IntPtr p_mi, float f_pos);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool libvlc_media_player_will_play_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate float libvlc_media_player_get_rate_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_media_player_set_rate_sign(IntPtr p_mi, float rate);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate lib_state libvlc_media_player_get_state_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate float libvlc_media_player_get_fps_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_video_get_size_sign(IntPtr p_mi, uint num, out uint px, out uint py);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate float libvlc_video_get_scale_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_video_set_scale_sign(IntPtr p_mi, float f_factor);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_video_take_snapshot_sign(IntPtr p_mi, uint stream, [MarshalAs(UnmanagedType.LPStr)] string filePath, uint i_width, uint i_height);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_video_get_spu_count_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_video_get_spu_description_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_video_get_spu_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_video_set_spu_sign(IntPtr p_mi, int i_spu);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_video_set_subtitle_file_sign(IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] string path);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_audio_set_format_sign(IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] string format, int rate, int channels);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_audio_set_callbacks_sign(IntPtr mp, IntPtr play, IntPtr pause, IntPtr resume, IntPtr flush, IntPtr drain, IntPtr opaque);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_audio_set_format_callbacks_sign(IntPtr mp, IntPtr setup, IntPtr cleanup);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_audio_get_track_count_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_audio_get_track_description_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_track_description_release_sign(IntPtr p_track_description);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_audio_get_track_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_audio_set_track_sign(IntPtr p_mi, int i_track);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_audio_get_volume_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_audio_set_volume_sign(IntPtr p_mi, int volume);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_audio_set_mute_sign(IntPtr p_mi, bool mute);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool libvlc_audio_get_mute_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_audio_output_list_get_sign(IntPtr p_mi);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_audio_output_list_release_sign(IntPtr p_list);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int libvlc_audio_output_set_sign(IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] string psz_name);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_audio_output_device_set_sign(IntPtr p_mi,
            [MarshalAs(UnmanagedType.LPStr)] string psz_audio_output,
            [MarshalAs(UnmanagedType.LPStr)] string psz_device_id);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr libvlc_audio_output_device_list_get_sign(IntPtr p_mi,
            [MarshalAs(UnmanagedType.LPStr)] string aout);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void libvlc_audio_output_device_list_release_sign(IntPtr p_list);

        /// <summary>
        /// All of these stay null until LoadMethodsFromLibrary binds them. The constructor calls
        /// that method once, so they are not reassigned afterwards.
        /// </summary>
        private libvlc_video_set_aspect_ratio_sign _libvlc_video_set_aspect_ratio = null;
        private libvlc_log_unset_sign _libvlc_log_unset = null;
        private libvlc_log_set_sign _libvlc_log_set = null;
        private libvlc_new_sign _libvlc_new = null;
        private libvlc_release_sign _libvlc_release = null;
        private libvlc_get_version_sign _libvlc_get_version = null;
        private libvlc_event_attach_sign _libvlc_event_attach = null;
        private libvlc_event_detach_sign _libvlc_event_detach = null;
        private libvlc_media_new_location_sign _libvlc_media_new_location = null;
        private libvlc_media_new_path_sign _libvlc_media_new_path = null;
        private libvlc_media_add_option_sign _libvlc_media_add_option = null;
        private libvlc_media_release_sign _libvlc_media_release = null;
        private libvlc_media_get_mrl_sign _libvlc_media_get_mrl = null;
        private libvlc_media_get_meta_sign _libvlc_media_get_meta = null;
        private libvlc_media_event_manager_sign _libvlc_media_event_manager = null;
        private libvlc_media_parse_sign _libvlc_media_parse = null;
        private libvlc_media_parse_async_sign _libvlc_media_parse_async = null;
        private libvlc_media_is_parsed_sign _libvlc_media_is_parsed = null;
        private libvlc_media_player_new_sign _libvlc_media_player_new = null;
        private libvlc_media_player_release_sign _libvlc_media_player_release = null;
        private libvlc_media_player_set_media_sign _libvlc_media_player_set_media = null;
        private libvlc_media_player_event_manager_sign _libvlc_media_player_event_manager = null;
        private libvlc_media_player_is_playing_sign _libvlc_media_player_is_playing = null;
        private libvlc_media_player_play_sign _libvlc_media_player_play = null;
        private libvlc_media_player_set_pause_sign _libvlc_media_player_set_pause = null;
        private libvlc_media_player_pause_sign _libvlc_media_player_pause = null;
        private libvlc_media_player_stop_sign _libvlc_media_player_stop = null;
        private libvlc_video_set_callbacks_sign _libvlc_video_set_callbacks = null;
        private libvlc_video_set_format_sign _libvlc_video_set_format = null;
        private libvlc_video_set_format_callbacks_sign _libvlc_video_set_format_callbacks = null;
        private libvlc_media_player_get_length_sign _libvlc_media_player_get_length = null;
        private libvlc_media_player_get_time_sign _libvlc_media_player_get_time = null;
        private libvlc_media_player_set_time_sign _libvlc_media_player_set_time = null;
        private libvlc_media_player_get_position_sign _libvlc_media_player_get_position = null;
        private libvlc_media_player_set_position_sign _libvlc_media_player_set_position = null;
        private libvlc_media_player_will_play_sign _libvlc_media_player_will_play = null;
        private libvlc_media_player_get_rate_sign _libvlc_media_player_get_rate = null;
        private libvlc_media_player_set_rate_sign _libvlc_media_player_set_rate = null;
        private libvlc_media_player_get_state_sign _libvlc_media_player_get_state = null;
        private libvlc_media_player_get_fps_sign _libvlc_media_player_get_fps = null;
        private libvlc_video_get_size_sign _libvlc_video_get_size = null;
        private libvlc_video_get_scale_sign _libvlc_video_get_scale = null;
        private libvlc_video_set_scale_sign _libvlc_video_set_scale = null;
        private libvlc_video_take_snapshot_sign _libvlc_video_take_snapshot = null;
        private libvlc_video_get_spu_count_sign _libvlc_video_get_spu_count = null;
        private libvlc_video_get_spu_description_sign _libvlc_video_get_spu_description = null;
        private libvlc_video_get_spu_sign _libvlc_video_get_spu = null;
        private libvlc_video_set_spu_sign _libvlc_video_set_spu = null;
        private libvlc_video_set_subtitle_file_sign _libvlc_video_set_subtitle_file = null;
        private libvlc_audio_set_format_sign _libvlc_audio_set_format = null;
        private libvlc_audio_set_callbacks_sign _libvlc_audio_set_callbacks = null;
        private libvlc_audio_set_format_callbacks_sign _libvlc_audio_set_format_callbacks = null;
        private libvlc_audio_get_track_count_sign _libvlc_audio_get_track_count = null;
        private libvlc_audio_get_track_description_sign _libvlc_audio_get_track_description = null;
        private libvlc_track_description_release_sign _libvlc_track_description_release = null;
        private libvlc_audio_get_track_sign _libvlc_audio_get_track = null;
        private libvlc_audio_set_track_sign _libvlc_audio_set_track = null;
        private libvlc_audio_get_volume_sign _libvlc_audio_get_volume = null;
        private libvlc_audio_set_volume_sign _libvlc_audio_set_volume = null;
        private libvlc_audio_set_mute_sign _libvlc_audio_set_mute = null;
        private libvlc_audio_get_mute_sign _libvlc_audio_get_mute = null;
        private libvlc_audio_output_list_get_sign _libvlc_audio_output_list_get = null;
        private libvlc_audio_output_list_release_sign _libvlc_audio_output_list_release = null;
        private libvlc_audio_output_set_sign _libvlc_audio_output_set = null;
        private libvlc_audio_output_device_set_sign _libvlc_audio_output_device_set = null;
        private libvlc_audio_output_device_list_get_sign _libvlc_audio_output_device_list_get = null;
        private libvlc_audio_output_device_list_release_sign _libvlc_audio_output_device_list_release = null;

        /// <summary>
        /// Zero means nothing is loaded. The constructor sets this once, and Release checks it
        /// before unloading.
        /// </summary>
        private IntPtr _libHandler = IntPtr.Zero;

        #endregion

        /// <summary>
        /// The constructor is private, so the only way to build this class is through Instance. One
        /// construction means one load of the native library and one binding pass. The constructor
        /// can throw ArgumentException from LoadMethodsFromLibrary, and in that case no instance is
        /// stored.
        /// </summary>
        private LibVLC()
        {
            // Any macOS version suffix is already part of this name. The Linux suffix is not
            // appended to it here; it goes to the loader as a separate argument.
            var libName = GetLibName;

            string appendLibSymbols = string.Empty;
            PreloadedSettings settings = PreloadedSettings.Instance;
            // When is required to use external libs, and the platform is Linux,
            // VLC use symlinks to load the paths instead the originals file name,
            // So is required to append this name at the end of filename, to avoid
            // the dynamic loader fail when no found the real file name 
            if (MediaPlayerHelper.IsLinuxPlatform && settings.UseExternalLibs)
            {
                // Worked example: on Linux with UseExternalLibs set, libName stays "libvlc" and
                // the suffix handed to the loader is ".5". In every other case the suffix stays
                // empty.
                appendLibSymbols += ".5";
            }

            // The settings decide whether the helper also looks in the folder given by
            // AdditionalLibsPath. The fourth argument is the suffix worked out above, which is
            // empty unless the Linux branch was taken.
            _libHandler = LibLoaderHelper.Load(libName, settings.UseExternalLibs, settings.AdditionalLibsPath, appendLibSymbols);
            // Binding runs right after loading. A stored instance therefore either has every
            // delegate bound, or the handle was zero and every delegate is null; a partly bound
            // object is never stored.
            LoadMethodsFromLibrary(_libHandler);
        }


       private void LoadMethodsFromLibrary(IntPtr handler)
        {
            // A zero handle means the loader did not open the library. Returning here leaves every
            // delegate field null without throwing, so construction succeeds. The first wrapper
            // call then fails with NullReferenceException, because invoking a null delegate
            // throws.
            if (handler == IntPtr.Zero)
            {
                return;
            }

            // Binding is all or nothing. The first export that GetMethod cannot resolve jumps to
            // the catch, so the fields after it are never assigned and the caller gets an
            // exception instead of a partly usable object.
            try
            {
                // Each string must be the exact exported symbol name. A misspelt name fails here
                // and aborts binding of everything that follows it.
                _libvlc_video_set_aspect_ratio = LibLoaderHelper.GetMethod<libvlc_video_set_aspect_ratio_sign>(handler, "libvlc_video_set_aspect_ratio");
                _libvlc_log_unset = LibLoaderHelper.GetMethod<libvlc_log_unset_sign>(handler, "libvlc_log_unset");
                _libvlc_log_set = LibLoaderHelper.GetMethod<libvlc_log_set_sign>(handler, "libvlc_log_set");
                _libvlc_new = LibLoaderHelper.GetMethod<libvlc_new_sign>(handler, "libvlc_new");
                _libvlc_release = LibLoaderHelper.GetMethod<libvlc_release_sign>(handler, "libvlc_release");
                _libvlc_get_version = LibLoaderHelper.GetMethod<libvlc_get_version_sign>(handler, "libvlc_get_version");
                _libvlc_event_attach = LibLoaderHelper.GetMethod<libvlc_event_attach_sign>(handler, "libvlc_event_attach");
                _libvlc_event_detach = LibLoaderHelper.GetMethod<libvlc_event_detach_sign>(handler, "libvlc_event_detach");
                _libvlc_media_new_location = LibLoaderHelper.GetMethod<libvlc_media_new_location_sign>(handler, "libvlc_media_new_location");
                _libvlc_media_new_path = LibLoaderHelper.GetMethod<libvlc_media_new_path_sign>(handler, "libvlc_media_new_path");
                _libvlc_media_add_option = LibLoaderHelper.GetMethod<libvlc_media_add_option_sign>(handler, "libvlc_media_add_option");
                _libvlc_media_release = LibLoaderHelper.GetMethod<libvlc_media_release_sign>(handler, "libvlc_media_release");
                _libvlc_media_get_mrl = LibLoaderHelper.GetMethod<libvlc_media_get_mrl_sign>(handler, "libvlc_media_get_mrl");
                _libvlc_media_get_meta = LibLoaderHelper.GetMethod<libvlc_media_get_meta_sign>(handler, "libvlc_media_get_meta");
                _libvlc_media_event_manager = LibLoaderHelper.GetMethod<libvlc_media_event_manager_sign>(handler, "libvlc_media_event_manager");
                _libvlc_media_parse = LibLoaderHelper.GetMethod<libvlc_media_parse_sign>(handler, "libvlc_media_parse");
                _libvlc_media_parse_async = LibLoaderHelper.GetMethod<libvlc_media_parse_async_sign>(handler, "libvlc_media_parse_async");
                _libvlc_media_is_parsed = LibLoaderHelper.GetMethod<libvlc_media_is_parsed_sign>(handler, "libvlc_media_is_parsed");
                _libvlc_media_player_new = LibLoaderHelper.GetMethod<libvlc_media_player_new_sign>(handler, "libvlc_media_player_new");
                _libvlc_media_player_release = LibLoaderHelper.GetMethod<libvlc_media_player_release_sign>(handler, "libvlc_media_player_release");
                _libvlc_media_player_set_media = LibLoaderHelper.GetMethod<libvlc_media_player_set_media_sign>(handler, "libvlc_media_player_set_media");
                _libvlc_media_player_event_manager = LibLoaderHelper.GetMethod<libvlc_media_player_event_manager_sign>(handler, "libvlc_media_player_event_manager");
                _libvlc_media_player_is_playing = LibLoaderHelper.GetMethod<libvlc_media_player_is_playing_sign>(handler, "libvlc_media_player_is_playing");
                _libvlc_media_player_play = LibLoaderHelper.GetMethod<libvlc_media_player_play_sign>(handler, "libvlc_media_player_play");
                _libvlc_media_player_set_pause = LibLoaderHelper.GetMethod<libvlc_media_player_set_pause_sign>(handler, "libvlc_media_player_set_pause");
                _libvlc_media_player_pause = LibLoaderHelper.GetMethod<libvlc_media_player_pause_sign>(handler, "libvlc_media_player_pause");
                _libvlc_media_player_stop = LibLoaderHelper.GetMethod<libvlc_media_player_stop_sign>(handler, "libvlc_media_player_stop");
                _libvlc_video_set_callbacks = LibLoaderHelper.GetMethod<libvlc_video_set_callbacks_sign>(handler, "libvlc_video_set_callbacks");
                _libvlc_video_set_format = LibLoaderHelper.GetMethod<libvlc_video_set_format_sign>(handler, "libvlc_video_set_format");
                _libvlc_video_set_format_callbacks = LibLoaderHelper.GetMethod<libvlc_video_set_format_callbacks_sign>(handler, "libvlc_video_set_format_callbacks");
                _libvlc_media_player_get_length = LibLoaderHelper.GetMethod<libvlc_media_player_get_length_sign>(handler, "libvlc_media_player_get_length");
                _libvlc_media_player_get_time = LibLoaderHelper.GetMethod<libvlc_media_player_get_time_sign>(handler, "libvlc_media_player_get_time");
                _libvlc_media_player_set_time = LibLoaderHelper.GetMethod<libvlc_media_player_set_time_sign>(handler, "libvlc_media_player_set_time");
                _libvlc_media_player_get_position = LibLoaderHelper.GetMethod<libvlc_media_player_get_position_sign>(handler, "libvlc_media_player_get_position");
                _libvlc_media_player_set_position = LibLoaderHelper.GetMethod<libvlc_media_player_set_position_sign>(handler, "libvlc_media_player_set_position");
                _libvlc_media_player_will_play = LibLoaderHelper.GetMethod<libvlc_media_player_will_play_sign>(handler, "libvlc_media_player_will_play");
                _libvlc_media_player_get_rate = LibLoaderHelper.GetMethod<libvlc_media_player_get_rate_sign>(handler, "libvlc_media_player_get_rate");
                _libvlc_media_player_set_rate = LibLoaderHelper.GetMethod<libvlc_media_player_set_rate_sign>(handler, "libvlc_media_player_set_rate");
                _libvlc_media_player_get_state = LibLoaderHelper.GetMethod<libvlc_media_player_get_state_sign>(handler, "libvlc_media_player_get_state");
                _libvlc_media_player_get_fps = LibLoaderHelper.GetMethod<libvlc_media_player_get_fps_sign>(handler, "libvlc_media_player_get_fps");
                _libvlc_video_get_size = LibLoaderHelper.GetMethod<libvlc_video_get_size_sign>(handler, "libvlc_video_get_size");
                _libvlc_video_get_scale = LibLoaderHelper.GetMethod<libvlc_video_get_scale_sign>(handler, "libvlc_video_get_scale");
                _libvlc_video_set_scale = LibLoaderHelper.GetMethod<libvlc_video_set_scale_sign>(handler, "libvlc_video_set_scale");
                _libvlc_video_take_snapshot = LibLoaderHelper.GetMethod<libvlc_video_take_snapshot_sign>(handler, "libvlc_video_take_snapshot");
                _libvlc_video_get_spu_count = LibLoaderHelper.GetMethod<libvlc_video_get_spu_count_sign>(handler, "libvlc_video_get_spu_count");
                _libvlc_video_get_spu_description = LibLoaderHelper.GetMethod<libvlc_video_get_spu_description_sign>(handler, "libvlc_video_get_spu_description");
                _libvlc_video_get_spu = LibLoaderHelper.GetMethod<libvlc_video_get_spu_sign>(handler, "libvlc_video_get_spu");
                _libvlc_video_set_spu = LibLoaderHelper.GetMethod<libvlc_video_set_spu_sign>(handler, "libvlc_video_set_spu");
                _libvlc_video_set_subtitle_file = LibLoaderHelper.GetMethod<libvlc_video_set_subtitle_file_sign>(handler, "libvlc_video_set_subtitle_file");
                _libvlc_audio_set_format = LibLoaderHelper.GetMethod<libvlc_audio_set_format_sign>(handler, "libvlc_audio_set_format");
                _libvlc_audio_set_callbacks = LibLoaderHelper.GetMethod<libvlc_audio_set_callbacks_sign>(handler, "libvlc_audio_set_callbacks");
                _libvlc_audio_set_format_callbacks = LibLoaderHelper.GetMethod<libvlc_audio_set_format_callbacks_sign>(handler, "libvlc_audio_set_format_callbacks");
                _libvlc_audio_get_track_count = LibLoaderHelper.GetMethod<libvlc_audio_get_track_count_sign>(handler, "libvlc_audio_get_track_count");
                _libvlc_audio_get_track_description = LibLoaderHelper.GetMethod<libvlc_audio_get_track_description_sign>(handler, "libvlc_audio_get_track_description");
                _libvlc_track_description_release = LibLoaderHelper.GetMethod<libvlc_track_description_release_sign>(handler, "libvlc_track_description_release");
                _libvlc_audio_get_track = LibLoaderHelper.GetMethod<libvlc_audio_get_track_sign>(handler, "libvlc_audio_get_track");
                _libvlc_audio_set_track = LibLoaderHelper.GetMethod<libvlc_audio_set_track_sign>(handler, "libvlc_audio_set_track");
                _libvlc_audio_get_volume = LibLoaderHelper.GetMethod<libvlc_audio_get_volume_sign>(handler, "libvlc_audio_get_volume");
                _libvlc_audio_set_volume = LibLoaderHelper.GetMethod<libvlc_audio_set_volume_sign>(handler, "libvlc_audio_set_volume");
                _libvlc_audio_set_mute = LibLoaderHelper.GetMethod<libvlc_audio_set_mute_sign>(handler, "libvlc_audio_set_mute");
                _libvlc_audio_get_mute = LibLoaderHelper.GetMethod<libvlc_audio_get_mute_sign>(handler, "libvlc_audio_get_mute");
                _libvlc_audio_output_list_get = LibLoaderHelper.GetMethod<libvlc_audio_output_list_get_sign>(handler, "libvlc_audio_output_list_get");
                _libvlc_audio_output_list_release = LibLoaderHelper.GetMethod<libvlc_audio_output_list_release_sign>(handler, "libvlc_audio_output_list_release");
                _libvlc_audio_output_set = LibLoaderHelper.GetMethod<libvlc_audio_output_set_sign>(handler, "libvlc_audio_output_set");
                _libvlc_audio_output_device_set = LibLoaderHelper.GetMethod<libvlc_audio_output_device_set_sign>(handler, "libvlc_audio_output_device_set");
                _libvlc_audio_output_device_list_get = LibLoaderHelper.GetMethod<libvlc_audio_output_device_list_get_sign>(handler, "libvlc_audio_output_device_list_get");
                _libvlc_audio_output_device_list_release = LibLoaderHelper.GetMethod<libvlc_audio_output_device_list_release_sign>(handler, "libvlc_audio_output_device_list_release");
            }
            catch (Exception ex)
            {
                // The handle is unloaded before throwing, so a failed bind does not leave the
                // library mapped in the process. The exception then leaves the constructor, so no
                // instance is stored that Release could later be called on.
                LibLoaderHelper.Unload(_libHandler);
                // The original exception is kept as InnerException and its message is copied into
                // this one, so whoever catches this can still see the missing symbol or load
                // error.
                throw new ArgumentException(
                    string.Format("No suitable libvlc could be found in the provided path: {0}", ex.Message),
                    "libvlcDirectory",
                    ex);
            }
        }

        #region public methods

        /// <summary>
        /// Set visoualization aspec ration in the image
        /// </summary>
        /// <param name="p_mi">media player</param>
        /// <param name="psz_aspect">The aspect of the media image</param>
        public void VideoSetAspectRatio(IntPtr p_mi, string psz_aspect)
        {
            // Each wrapper below forwards straight to its delegate with no argument checks and no
            // null check. If the library failed to load, the delegate is null and the call throws
            // NullReferenceException. Handle arguments must be live objects created through this
            // library and not yet released.
            _libvlc_video_set_aspect_ratio(p_mi, psz_aspect);
        }

        /// <summary>
        /// Unsets LibVLC's internal logging system if it was set before.
        /// </summary>
        /// <param name="p_instance">The libvlc instance</param>
        public void LogUnset(IntPtr p_instance)
        { 
            _libvlc_log_unset(p_instance);
        }

        /// <summary>
        /// Sets up LibVLC's internal logging system.
        /// </summary>
        /// <param name="p_instance">The libvlc instance</param>
        /// <param name="callback">Logging function</param>
        /// <param name="data">Opaque data pointer for the callback function</param>
        public void LogSet(IntPtr p_instance, IntPtr callback, IntPtr data)
        { 
            // The logging callback stays registered until LogUnset is called or the instance is
            // released. If it came from a managed delegate, keep that delegate referenced for the
            // whole time. Call LogUnset before freeing whatever data points to.
            _libvlc_log_set(p_instance, callback, data);
        }

        /// <summary>
        /// Create and initialize a libvlc instance.
        /// </summary>
        /// <param name="argc">the number of arguments</param>
        /// <param name="argv">command-line-type arguments</param>
        /// <returns>the libvlc instance or NULL in case of error</returns>
        public IntPtr New(int argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] argv)
        { 
            // A zero result means creation failed. Check it before passing it to MediaPlayerNew,
            // the media constructors or LogSet.
            return _libvlc_new(argc, argv);
        }

        /// <summary>
        /// Decrement the reference count of a libvlc instance, and destroy it
        /// if it reaches zero.
        /// </summary>
        /// <param name="libvlc_instance_t">the instance to destroy</param>
        public void Release(IntPtr libvlc_instance_t)
        {
            // This overload frees one libvlc instance handle. The parameterless Release at the end
            // of the class unloads the whole native library instead.
            _libvlc_release(libvlc_instance_t);
        }

        /// <summary>
        /// Retrieve libvlc version
        /// </summary>
        /// <returns>a string containing the libvlc version</returns>
        public IntPtr GetVersion()
        { 
            // The version comes back as a pointer to a native string, not a managed string. The
            // caller converts it, for example with Marshal.PtrToStringAnsi.
            return _libvlc_get_version();
        }

        /// <summary>
        /// Register for an event notification.
        /// </summary>
        /// <param name="p_event_manager">the event manager to which you want to attach to. Generally it is obtained by vlc_my_object_event_manager() where my_object is the object you want to listen to.</param>
        /// <param name="i_event_type">the desired event to which we want to listen</param>
        /// <param name="f_callback">the function to call when i_event_type occurs</param>
        /// <param name="user_data">user provided data to carry with the event</param>
        /// <returns>0 on success, ENOMEM on error</returns>
        public int EventAttach(IntPtr p_event_manager, lib_event i_event_type, IntPtr f_callback, IntPtr user_data)
        {
            // A later EventDetach must pass the same event manager, event type, callback pointer
            // and user data to remove this registration. The callback must stay callable until
            // then.
            return _libvlc_event_attach(p_event_manager, i_event_type, f_callback, user_data);
        }

        /// <summary>
        /// Unregister an event notification.
        /// </summary>
        /// <param name="p_event_manager">the event manager</param>
        /// <param name="i_event_type">the desired event to which we want to unregister</param>
        /// <param name="f_callback">the function to call when i_event_type occurs</param>
        /// <param name="user_data">user provided data to carry with the event</param>
        public void EventDetach(IntPtr p_event_manager, lib_event i_event_type, IntPtr f_callback, IntPtr user_data)
        {
            // Pass exactly the four values that were used with EventAttach. A registration that
            // does not match is not the one removed.
            _libvlc_event_detach(p_event_manager, i_event_type, f_callback, user_data);
        }

        /// <summary>
        /// Create a media with a certain given media resource location,
        /// for instance a valid URL.
        /// </summary>
        /// <remarks>To refer to a local file with this function,
        /// the file:// URI scheme must be used(e.g. "file:///home/user/video.mpg"),
        /// not a naked filename like /home/user/video.mpg;
        /// however, even a naked filename can be used for this function
        /// if the filename points to a file in the current directory.
        /// using a URL created from a full path name via vlc_path2uri() is preferred.
        /// See libvlc_media_new_path.</remarks>
        /// <param name="p_instance">the instance</param>
        /// <param name="path">the media location</param>
        /// <returns>the newly created media or NULL on error</returns>
        public IntPtr MediaNewLocation(IntPtr p_instance, string path)
        {
            return _libvlc_media_new_location(p_instance, path);
        }

        /// <summary>
        /// Create a media for a certain file path.
        /// </summary>
        /// <param name="p_instance">the instance</param>
        /// <param name="path">local filesystem path</param>
        /// <returns>the newly created media or NULL on error</returns>
        public IntPtr MediaNewPath(IntPtr p_instance, string path)
        {
            return _libvlc_media_new_path(p_instance, path);
        }

        /// <summary>
        /// Add an option to the media.
        /// </summary>
        /// <param name="p_md">the media descriptor</param>
        /// <param name="options">the options, each one a string that libvlc takes on its own</param>
        public void MediaAddOption(IntPtr p_md, string[] options)
        {
            foreach (string option in options)
                _libvlc_media_add_option(p_md, option);
        }

        /// <summary>
        /// Decrement the reference count of a media descriptor object. If the reference count is 0, then, the media descriptor is released.
        /// </summary>
        /// <param name="libvlc_media_inst">the media descriptor</param>
        public void MediaRelease(IntPtr libvlc_media_inst)
        {
            _libvlc_media_release(libvlc_media_inst);
        }

        /// <summary>
        /// Get the media resource locator of the media.
        /// </summary>
        /// <param name="p_md">the media descriptor</param>
        /// <returns>the media's resource identifier</returns>
        public IntPtr MediaGetMrl(IntPtr p_md)
        {
            return _libvlc_media_get_mrl(p_md);
        }

        /// <summary>
        /// Read the meta of the media.
        /// </summary>
        /// <param name="p_md">the media descriptor</param>
        /// <param name="e_meta">the meta to read</param>
        /// <returns>the media's meta</returns>
        public IntPtr MediaGetMeta(IntPtr p_md, lib_meta e_meta)
        {
            return _libvlc_media_get_meta(p_md, e_meta);
        }

        /// <summary>
        /// Get event manager from media descriptor object.
        /// </summary>
        /// <param name="p_md">the media</param>
        /// <returns>event manager object</returns>
        public IntPtr MediaEventManager(IntPtr p_md)
        {
            return _libvlc_media_event_manager(p_md);
        }

        /// <summary>
        /// Parse a media.
        /// </summary>
        /// <param name="media">media descriptor object</param>
        public void MediaParse(IntPtr media)
        {
            _libvlc_media_parse(media);
        }

        /// <summary>
        /// Parse a media.
        /// </summary>
        /// <param name="media">media descriptor object</param>
        public void MediaParseAsync(IntPtr media)
        {
            _libvlc_media_parse_async(media);
        }

        /// <summary>
        /// Return true is the media descriptor object is parsed
        /// </summary>
        /// <param name="p_md">media descriptor object</param>
        /// <returns>true if media object has been parsed otherwise it returns false</returns>
        public bool MediaIsParsed(IntPtr p_md)
        {
            return _libvlc_media_is_parsed(p_md);
        }

        /// <summary>
        /// Create an empty media player object
        /// </summary>
        /// <param name="p_libvlc_instance">the libvlc instance in which the media player should be created.</param>
        /// <returns></returns>
        public IntPtr MediaPlayerNew(IntPtr p_libvlc_instance)
        {
            return _libvlc_media_player_new(p_libvlc_instance);
        }

        /// <summary>
        /// Release a media_player after use Decrement the reference count of a
        /// media player object. If the reference count is 0, then
        /// libvlc_media_player_release() will release the media player object. If
        /// the media player object has been released, then it should not be used
        /// again.
        /// </summary>
        /// <param name="libvlc_mediaplayer">the Media Player to free</param>
        public void MediaPlayerRelease(IntPtr libvlc_mediaplayer)
        {
            _libvlc_media_player_release(libvlc_mediaplayer);
        }

        /// <summary>
        /// Set the media that will be used by the media_player.If any,
        /// previous md will be released.
        /// </summary>
        /// <param name="libvlc_media_player_t">the media player</param>
        /// <param name="libvlc_media_t">the Media to set</param>
        public void MediaPlayerSetMedia(IntPtr libvlc_media_player_t, IntPtr libvlc_media_t)
        {
            // The player keeps its own reference to the media. The caller may therefore call
            // MediaRelease on its own handle after this without the player losing the media.
            _libvlc_media_player_set_media(libvlc_media_player_t, libvlc_media_t);
        }

        /// <summary>
        /// either valid event manager (from libvlc_media_player_event_manager()) or NULL if there was an error.
        /// </summary>
        /// <param name="libvlc_media_player_t">the Media Player</param>
        /// <returns>either valid event manager (from libvlc_media_player_event_manager()) or NULL if there was an error.</returns>
        public IntPtr MediaPlayerEventManager(IntPtr libvlc_media_player_t)
        { 
            return _libvlc_media_player_event_manager(libvlc_media_player_t);
        }

        /// <summary>
        /// Is this player currently playing?
        /// </summary>
        /// <param name="p_mi">the Media Player</param>
        /// <returns>1 if playing, 0 if paused, -1 if there's an error</returns>
        public int MediaPlayerIsPlaying(IntPtr p_mi)
        {
            return _libvlc_media_player_is_playing(p_mi);
        }

        /// <summary>
        /// Play
        /// </summary>
        /// <param name="libvlc_mediaplayer">media player</param>
        public int MediaPlayerPlay(IntPtr libvlc_mediaplayer)
        {
            // The result is 0 when playback was started and -1 on error. Starting is asynchronous,
            // so the state may not read as playing straight after this returns.
            return _libvlc_media_player_play(libvlc_mediaplayer);
        }


        /// <summary>
        /// Pause or resume (no effect if there is no media)
        /// </summary>
        /// <param name="mp">the Media Player</param>
        /// <param name="do_pause">play/resume if zero, pause if non-zero </param>
        public void MediaPlayerSetPause(IntPtr mp, int do_pause)
        {
            // do_pause is passed as an int flag rather than a bool because the native parameter is
            // an int.
            _libvlc_media_player_set_pause(mp, do_pause);
        }

        /// <summary>
        /// Toggle pause (no effect if there is no media)
        /// </summary>
        /// <param name="libvlc_mediaplayer">the Media Player</param>
        public void MediaPlayerPause(IntPtr libvlc_mediaplayer)
        {
            _libvlc_media_player_pause(libvlc_mediaplayer);
        }

        /// <summary>
        /// Stop (no effect if there is no media)
        /// </summary>
        /// <param name="libvlc_mediaplayer">the Media Player</param>
        public void MediaPlayerStop(IntPtr libvlc_mediaplayer)
        {
            _libvlc_media_player_stop(libvlc_mediaplayer);
        }

        /// <summary>
        /// Set callbacks and private data to render decoded video to a custom area
        /// in memory.
        /// </summary>
        /// <param name="mp">the media player</param>
        /// <param name="lock">callback to lock video memory (must not be NULL)</param>
        /// <param name="unlock">callback to unlock video memory (or NULL if not needed)</param>
        /// <param name="display">callback to display video (or NULL if not needed)</param>
        /// <param name="opaque">private pointer for the three callbacks(as first parameter)</param>
        public void VideoSetCallbacks(IntPtr mp, IntPtr @lock, IntPtr unlock, IntPtr display, IntPtr opaque)
        {
            _libvlc_video_set_callbacks(mp, @lock, unlock, display, opaque);
        }

        /// <summary>
        /// Set decoded video pixel format.
        /// </summary>
        /// <param name="mp">the media player</param>
        /// <param name="chroma">a four-characters string identifying the chroma (e.g. "RV32" or "YUYV")</param>
        /// <param name="width">pixel width</param>
        /// <param name="height">pixel height</param>
        /// <param name="pitch">line pitch (in bytes)</param>
        public void VideoSetFormat(IntPtr mp, string chroma, uint width, uint height, uint pitch)
        {
            _libvlc_video_set_format(mp, chroma, width, height, pitch);
        }

        /// <summary>
        /// Set decoded video chroma and dimensions. This only works in combination with libvlc_video_set_callbacks(), and is mutually exclusive with libvlc_video_set_format().
        /// </summary>
        /// <param name="mp">the media player</param>
        /// <param name="setup">callback to select the video format (cannot be NULL)</param>
        /// <param name="cleanup">callback to release any allocated resources (or NULL)</param>
        public void VideoSetFormatCallbacks(IntPtr mp, IntPtr setup, IntPtr cleanup)
        {
            _libvlc_video_set_format_callbacks(mp, setup, cleanup);
        }

        /// <summary>
        /// Get current video length in ms (-1 if it is not set)
        /// </summary>
        /// <param name="libvlc_mediaplayer">the Media Player</param>
        /// <returns> the video length (in ms), or -1 if there is no media.</returns>
        public long MediaPlayerGetLength(IntPtr libvlc_mediaplayer)
        {
            return _libvlc_media_player_get_length(libvlc_mediaplayer);
        }

        /// <summary>
        /// Get the current movie time (in ms).
        /// </summary>
        /// <param name="libvlc_mediaplayer">the Media Player</param>
        /// <returns> the movie time (in ms), or -1 if there is no media. The movie time has an undefined orign.</returns>
        public long MediaPlayerGetTime(IntPtr libvlc_mediaplayer)
        {
            return _libvlc_media_player_get_time(libvlc_mediaplayer);
        }

        /// <summary>
        /// Set the movie time (in ms). This has no effect if no media is being played.
        /// </summary>
        /// <param name="libvlc_mediaplayer">the Media Player</param>
        /// <param name="time">the movie time (in ms).</param>
        public void MediaPlayerSetTime(IntPtr libvlc_mediaplayer, long time)
        {
            _libvlc_media_player_set_time(libvlc_mediaplayer, time);
        }

        /// <summary>
        /// Get movie position.
        /// </summary>
        /// <param name="p_mi">the Media Player</param>
        /// <returns>movie position</returns>
        public float MediaPlayerGetPosition(IntPtr p_mi)
        {
            return _libvlc_media_player_get_position(p_mi);
        }

        /// <summary>
        /// Set movie position
        /// </summary>
        /// <param name="p_mi">the Media Player</param>
        /// <param name="f_pos">the position </param>
        public void MediaPlayerSetPosition(IntPtr p_mi, float f_pos)
        {
            _libvlc_media_player_set_position(p_mi, f_pos);
        }

        /// <summary>
        /// Reports whether the player is able to play, with the native int result turned into a
        /// bool as described for the delegates.
        /// </summary>
        public bool MediaPlayerWillPlay(IntPtr p_mi)
        {
            return _libvlc_media_player_will_play(p_mi);
        }

        /// <summary>
        /// Get the requested movie play rate.
        /// </summary>
        /// <param name="p_mi">the Media Player</param>
        /// <returns>movie play rate</returns>
        public float MediaPlayerGetRate(IntPtr p_mi)
        {
            return _libvlc_media_player_get_rate(p_mi);
        }

        /// <summary>
        /// Set the requested movie play rate.This has no effect if no media is being played. Not all formats and protocols support this.
        /// </summary>
        /// <param name="p_mi">the Media Player</param>
        /// <param name="rate">movie play rate to set</param>
        /// <returns>-1 if an error was detected, 0 otherwise (but even then, it might not actually work depending on the underlying media protocol)</returns>
        public int MediaPlayerSetRate(IntPtr p_mi, float rate)
        {
            return _libvlc_media_player_set_rate(p_mi, rate);
        }

        /// <summary>
        /// Get current movie state
        /// </summary>
        /// <param name="p_mi">the Media Player</param>
        /// <returns>the current state of the media player (playing, paused, ...) See libvlc_state_t</returns>
        public lib_state MediaPlayerGetState(IntPtr p_mi)
        {
            return _libvlc_media_player_get_state(p_mi);
        }

        /// <summary>
        /// Get movie fps rate
        /// </summary>
        /// <param name="p_mi">the Media Player</param>
        /// <returns>frames per second (fps) for this playing movie, or 0 if unspecified</returns>
        public float MediaPlayerGetFps(IntPtr p_mi)
        {
            return _libvlc_media_player_get_fps(p_mi);
        }

        /// <summary>
        /// Get the pixel dimensions of a video.
        /// </summary>
        /// <param name="p_mi">media player</param>
        /// <param name="num">number of the video (starting from, and most commonly 0)</param>
        /// <param name="px">pointer to get the pixel width [OUT]</param>
        /// <param name="py">pointer to get the pixel height [OUT]</param>
        /// <returns>0 on success, -1 if the specified video does not exist</returns>
        public int VideoGetSize(IntPtr p_mi, uint num, out uint px, out uint py)
        {
            // px and py hold the size only when the result is 0. Index 0 is the first video
            // stream.
            return _libvlc_video_get_size(p_mi, num, out px, out py);
        }

        /// <summary>
        /// Get the current video scaling factor.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <returns>the currently configured zoom factor, or 0.0 if the video is set to fit to the output window/drawable automatically.</returns>
        public float VideoGetScale(IntPtr p_mi)
        {
            return _libvlc_video_get_scale(p_mi);
        }

        /// <summary>
        /// Set the video scaling factor. That is the ratio of the number of pixels on
        /// screen to the number of pixels in the original decoded video in each
        /// dimension. Zero is a special value; it will adjust the video to the output
        /// window/drawable (in windowed mode) or the entire screen.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <param name="f_factor">the scaling factor, or zero</param>
        public void VideoSetScale(IntPtr p_mi, float f_factor)
        {
            _libvlc_video_set_scale(p_mi, f_factor);
        }

        /// <summary>
        /// Take a snapshot of the current video window.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <param name="stream">selects which video stream to take a snapshot of, starting at 0</param>
        /// <param name="filePath">the path where to save the screenshot to</param>
        /// <param name="i_width">the snapshot's width</param>
        /// <param name="i_height">the snapshot's height</param>    
        public void VideoTakeSnapshot(IntPtr p_mi, uint stream, string filePath, uint i_width, uint i_height)
        {
            _libvlc_video_take_snapshot(p_mi, stream, filePath, i_width, i_height);
        }

        /// <summary>
        /// Get the number of available video subtitles.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <returns>the number of available video subtitles</returns>
        public int VideoGetSpuCount(IntPtr p_mi)
        {
            return _libvlc_video_get_spu_count(p_mi);
        }

        /// <summary>
        ///Get the description of available video subtitles.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <returns>list containing description of available video subtitles</returns>
        public IntPtr VideoGetSpuDescription(IntPtr p_mi)
        {
            // The returned list is native memory owned by the caller and must be freed with
            // TrackDescriptionRelease once read. It can be zero when there are no subtitle tracks.
            return _libvlc_video_get_spu_description(p_mi);
        }

        /// <summary>
        /// Get current video subtitle.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <returns>the video subtitle selected, or -1 if none</returns>
        public int VideoGetSpu(IntPtr p_mi)
        {
            return _libvlc_video_get_spu(p_mi);
        }

        /// <summary>
        /// Set new video subtitle.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <param name="i_spu">new video subtitle to select</param>
        /// <returns>0 on success, -1 if out of range</returns>
        public int VideoSetSpu(IntPtr p_mi, int i_spu)
        {
            return _libvlc_video_set_spu(p_mi, i_spu);
        }

        /// <summary>
        /// Set new video subtitle file.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <param name="path">subtitle file path</param>
        /// <returns>0 on success, -1 on error</returns>
        public int VideoSetSubtitleFile(IntPtr p_mi, string path)
        {
            return _libvlc_video_set_subtitle_file(p_mi, path);
        }

        /// <summary>
        /// Set decoded audio format. This only works in combination with
        /// libvlc_audio_set_callbacks(), and is mutually exclusive with
        /// libvlc_audio_set_format_callbacks().
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <param name="format">a four-characters string identifying the sample format (e.g. "S16N" or "f32l")</param>
        /// <param name="rate">sample rate (expressed in Hz)</param>
        /// <param name="channels">channels count</param>
        public void AudioSetFormat(IntPtr p_mi, string format, int rate, int channels)
        {
            _libvlc_audio_set_format(p_mi, format, rate, channels);
        }

        /// <summary>
        /// Set callbacks and private data for decoded audio. This only works in
        /// combination with libvlc_audio_set_format_callbacks().
        /// Use libvlc_audio_set_format() or libvlc_audio_set_format_callbacks()
        /// to configure the decoded audio format.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <param name="play">callback to play audio samples (must not be NULL)</param>
        /// <param name="pause">callback to pause playback (or NULL to ignore)</param>
        /// <param name="resume">callback to resume playback (or NULL to ignore)</param>
        /// <param name="flush">callback to flush audio buffers (or NULL to ignore)</param>
        /// <param name="drain">callback to drain audio buffers (or NULL to ignore)</param>
        /// <param name="opaque">private pointer for the audio callbacks (as first parameter)</param>
        public void AudioSetCallbacks(IntPtr p_mi, IntPtr play, IntPtr pause, IntPtr resume, IntPtr flush, IntPtr drain, IntPtr opaque)
        {
            _libvlc_audio_set_callbacks(p_mi, play, pause, resume, flush, drain, opaque);
        }

        /// <summary>
        /// Set decoded audio format via callbacks. This only works in combination
        /// with libvlc_audio_set_callbacks().
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <param name="setup">callback to select the audio format (cannot be NULL)</param>
        /// <param name="cleanup">callback to release any allocated resources (or NULL)</param>
        public void AudioSetFormatCallbacks(IntPtr p_mi, IntPtr setup, IntPtr cleanup)
        {
            _libvlc_audio_set_format_callbacks(p_mi, setup, cleanup);
        }

        /// <summary>
        /// Get the number of available audio tracks.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <returns>the number of available audio tracks </returns>
        public int AudioGetTrackCount(IntPtr p_mi)
        {
            return _libvlc_audio_get_track_count(p_mi);
        }

        /// <summary>
        /// Get the description of available audio tracks.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <returns>list containing description of available audio tracks </returns>
        public IntPtr AudioGetTrackDescription(IntPtr p_mi)
        {
            // The returned list has the same ownership as the subtitle list. Free it with
            // TrackDescriptionRelease once it has been read, and expect zero when there are no
            // tracks.
            return _libvlc_audio_get_track_description(p_mi);
        }

        /// <summary>
        /// Release (free) libvlc_track_description_t
        /// </summary>
        /// <param name="p_track_description">the structure to release</param>
        public void TrackDescriptionRelease(IntPtr p_track_description)
        {
            _libvlc_track_description_release(p_track_description);
        }

        /// <summary>
        /// Get current audio track.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <returns>the audio track ID or -1 if no active input</returns>
        public int AudioGetTrack(IntPtr p_mi)
        {
            return _libvlc_audio_get_track(p_mi);
        }

        /// <summary>
        /// Set current audio track.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <param name="i_track">the track ID (as per libvlc_audio_get_track_description)</param>
        /// <returns>0 on success, -1 on error</returns>
        public int AudioSetTrack(IntPtr p_mi, int i_track)
        {
            return _libvlc_audio_set_track(p_mi, i_track);
        }

        /// <summary>
        /// Get current audio level.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <returns>the audio volume (0..100 or -1 on error)</returns>
        public int AudioGetVolume(IntPtr p_mi)
        {
            return _libvlc_audio_get_volume(p_mi);
        }

        /// <summary>
        /// Set current software audio volume.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <param name="volume">the volume in percents (0 = mute, 100 = 0dB)</param>
        /// <returns>0 if the volume was set, -1 if it was out of range</returns>
        public int AudioSetVolume(IntPtr p_mi, int volume)
        {
            return _libvlc_audio_set_volume(p_mi, volume);
        }

        /// <summary>
        /// Set mute status.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <param name="mute">status of mute</param>
        public void AudioSetMute(IntPtr p_mi, bool mute)
        {
            _libvlc_audio_set_mute(p_mi, mute);
        }

        /// <summary>
        /// Get current mute status.
        /// </summary>
        /// <param name="p_mi">the media player</param>
        /// <returns>the mute status (true if muted, false if unmuted)</returns>
        public bool AudioGetMute(IntPtr p_mi)
        {
            return _libvlc_audio_get_mute(p_mi);
        }

        /// <summary>
        /// Get the list of available audio output modules.
        /// </summary>
        /// <param name="p_mi">libvlc instance</param>
        /// <returns>list of available audio outputs. It must be freed with AudioOutputListRelease. In case of error, NULL is returned.</returns>
        public IntPtr AudioOutputListGet(IntPtr p_mi)
        {
            // Check the result for zero before walking it, and free it with AudioOutputListRelease
            // afterwards.
            return _libvlc_audio_output_list_get(p_mi);
        }

        /// <summary>
        /// Free the list of available audio output modules.
        /// </summary>
        /// <param name="p_list">list with audio outputs for release</param>
        public void AudioOutputListRelease(IntPtr p_list)
        {
            _libvlc_audio_output_list_release(p_list);
        }

        /// <summary>
        /// Selects an audio output module.
        /// </summary>      
        /// <param name="p_mi">the media player</param>
        /// <param name="psz_name">name of audio output, use psz_name of libvlc_audio_output_t </param>
        /// <returns>0 if function succeded, -1 on error</returns>
        public int AudioOutputSet(IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] string psz_name)
        {
            return _libvlc_audio_output_set(p_mi, psz_name);
        }

        /// <summary>
        /// Configures an explicit audio output device for a given audio output
        /// module. 
        /// </summary>
        /// <remarks>A list of module-specific device identifiers
        /// can be obtained via libvlc_audio_output_device_list_get().
        /// This function does not select the specified audio output module.
        /// It has no effect until the next call to libvlc_audio_output_set() or
        /// equivalent.
        /// If no device identifier string is provided, or if the requested device is
        /// not available, the device will be configured as the module's default
        /// device.</remarks>
        /// <param name="p_mi">the media player</param>
        /// <param name="psz_audio_output">the audio output nodule</param>
        /// <param name="psz_device_id">device identifier string</param>
        public void AudioOutputDeviceSet(IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] string psz_audio_output, [MarshalAs(UnmanagedType.LPStr)] string psz_device_id)
        {
            _libvlc_audio_output_device_set(p_mi, psz_audio_output, psz_device_id);
        }

        /// <summary>
        /// list of device ids
        /// </summary>
        /// <param name="p_mi">media object</param>
        /// <param name="aout">audio output name </param>
        public IntPtr AudioOutputDeviceListGet(IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] string aout)
        {
            // Free the returned list with AudioOutputDeviceListRelease, not
            // AudioOutputListRelease, because the two lists have different element types. It can
            // be zero when the module reports no devices.
            return _libvlc_audio_output_device_list_get(p_mi, aout);
        }

        /// <summary>
        /// Frees the list of available audio output device objects.
        /// </summary>
        /// <param name="p_list">media object</param>
        public void AudioOutputDeviceListRelease(IntPtr p_list)
        {
            _libvlc_audio_output_device_list_release(p_list);
        }

        /// <summary>
        /// Unload libVLC from the process
        /// </summary>
        public void Release()
        {
            // Release every player, media and libvlc instance through the wrappers above before
            // this point. Once the library is unloaded, none of the wrappers may be called again.
            if (_libHandler != IntPtr.Zero)
            {
                LibLoaderHelper.Unload(_libHandler);
            }
        }
        #endregion
    }
}

// Stand-in for UnityEngine.Animator, AudioSource and AudioClip (Unity is the host and is not rebuilt): the animator
// keeps the states and parameters it is told; a source "plays" its clip for the clip's length in stand-in Time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;

        /// <summary>
        /// Never advances in this stub: it stays at the value given to Play, and speed is not
        /// applied, whereas Unity's grows as the state plays.
        /// </summary>
        public float normalizedTime { get; internal set; }

        /// <summary>
        /// Only an exact match with the stored name counts, whereas Unity also accepts the full
        /// path with the layer name in front.
        /// </summary>
        public bool IsName(string stateName) => stateName == name;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, object> parameters;
        [NonSerialized] Dictionary<int, AnimatorStateInfo> states;
        public float speed = 1f;

        /// <summary>
        /// Always 1 in this stub, even after Play stores states on higher layers, whereas Unity
        /// reports the controller's number of layers.
        /// </summary>
        public int layerCount { get; } = 1;

        Dictionary<string, object> Params => parameters ??= new Dictionary<string, object>();
        Dictionary<int, AnimatorStateInfo> States => states ??= new Dictionary<int, AnimatorStateInfo>();

        // layer -1 means the first layer; without a time a state already playing goes on, another starts at 0.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int l = Math.Max(layer, 0);
            AnimatorStateInfo cur = GetCurrentAnimatorStateInfo(l);
            if (float.IsNegativeInfinity(normalizedTime))
            {
                normalizedTime = cur.IsName(stateName) ? cur.normalizedTime : 0f;
            }
            States[l] = new AnimatorStateInfo { name = stateName, normalizedTime = normalizedTime };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            States.TryGetValue(layerIndex, out AnimatorStateInfo s) ? s : default;

        T Get<T>(string name) => Params.TryGetValue(name, out object v) && v is T t ? t : default;

        public void SetBool(string name, bool value) => Params[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
    }

    public class AudioClip : Object
    {
        AudioClip()
        {
        }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        // A blank placeholder clip of the given length.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float start;
        [NonSerialized] float pausedAt = -1f;
        [NonSerialized] float oneShotEnd = float.NegativeInfinity;

        float Elapsed => pausedAt >= 0f ? pausedAt : Time.time - start;

        public bool isPlaying => Time.time < oneShotEnd
            || (playing && pausedAt < 0f && clip != null && (loop ? clip.length > 0f : Elapsed < clip.length));

        // As in Unity: playOnAwake starts the clip whenever the source becomes enabled; disabling stops it.
        void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        void OnDisable() => Stop();

        public float time
        {
            get => !playing || clip == null ? 0f : loop && clip.length > 0f ? Elapsed % clip.length : Math.Min(Elapsed, clip.length);
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
            pausedAt = -1f;
            start = Time.time;
        }

        public void Stop()
        {
            playing = false;
            pausedAt = -1f;
            oneShotEnd = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null && isActiveAndEnabled)
            {
                oneShotEnd = Math.Max(oneShotEnd, Time.time + oneShot.length);
            }
        }

        // Placeholder clips hold silence.
        public void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
    }
}

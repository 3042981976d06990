// Stand-in for Unity's audio (not the real engine): no sound is made. An AudioSource keeps its settings and
// its play state: Play starts the clip from the beginning, time runs on in real time (times the pitch) while it
// plays, a looping clip wraps, and any other stops at its end with time back at 0, as Unity reports it. PlayOneShot
// clips run alongside (PlayingOneShots lists them) until their length has passed. Stop ends everything.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public class AudioSource : Behaviour
    {
        [Serializable]
        private struct OneShot
        {
            public AudioClip clip;
            public float left;
        }

        private float volumeValue = 1f;
        private bool playing;
        private readonly List<OneShot> oneShots = new List<OneShot>();

        public AudioClip clip { get; set; }

        public float volume
        {
            get => volumeValue;
            set => volumeValue = Mathf.Clamp01(value);
        }

        public float pitch { get; set; } = 1f;

        public bool mute { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public float spatialBlend { get; set; }

        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

        public float minDistance { get; set; } = 1f;

        public float maxDistance { get; set; } = 500f;

        /// <summary>Seconds into the clip.</summary>
        public float time { get; set; }

        public bool isPlaying => playing || oneShots.Count > 0;

        /// <summary>The stand-in's view of the one-shot clips still sounding, oldest first.</summary>
        public IReadOnlyList<AudioClip> PlayingOneShots => oneShots.Select(s => s.clip).ToList();

        /// <summary>Unity does not play a disabled source or one on an inactive object.</summary>
        private bool CanPlay => enabled && gameObject.activeInHierarchy;

        public void Play()
        {
            time = 0;
            playing = clip != null && CanPlay;
        }

        public void Stop()
        {
            playing = false;
            time = 0;
            oneShots.Clear();
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && CanPlay)
                oneShots.Add(new OneShot { clip = clip, left = clip.length });
        }

        private void OnEnable()
        {
            if (playOnAwake) Play();
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Update()
        {
            float step = Time.unscaledDeltaTime * Math.Abs(pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                OneShot s = oneShots[i];
                s.left -= step;
                if (s.left <= 0) oneShots.RemoveAt(i);
                else oneShots[i] = s;
            }

            if (!playing) return;
            if (clip == null)
            {
                playing = false;
                return;
            }
            time += step;
            if (time < clip.length) return;
            if (loop && clip.length > 0)
            {
                time %= clip.length;
            }
            else
            {
                time = 0;
                playing = false;
            }
        }
    }

    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        /// <summary>Seconds: samples divided by frequency.</summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>A clip of lengthSamples samples per channel at frequency samples a second (no sound data is kept).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioListener : Behaviour
    {
    }
}

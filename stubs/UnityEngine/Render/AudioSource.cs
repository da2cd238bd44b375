// Stand-in for Unity's AudioSource: no sound device; a played clip counts as playing until its length has passed on unscaled time.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip source;
        bool playing;
        bool paused;
        float offset;
        float startedAt;

        public AudioClip clip
        {
            get => source;
            set
            {
                source = value;
                Stop();
            }
        }

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying => playing && source != null && !Ended && enabled && gameObject.activeInHierarchy;

        public float time
        {
            get => source == null || Ended ? 0f : loop && source.length > 0f ? Position % source.length : Position;
            set
            {
                offset = value;
                startedAt = Time.unscaledTime;
            }
        }

        float Position => playing ? offset + (Time.unscaledTime - startedAt) * Math.Abs(pitch) : offset;

        bool Ended => !loop && source != null && Position >= source.length;

        public void Play()
        {
            if (playing || paused)
            {
                offset = 0f;
            }
            playing = true;
            paused = false;
            startedAt = Time.unscaledTime;
        }

        /// <summary>
        /// Does nothing here and leaves isPlaying and time unchanged, unlike Unity, which plays the
        /// given clip once, scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            playing = paused = false;
            offset = 0f;
        }

        public void Pause()
        {
            if (playing && !Ended)
            {
                offset = Position;
                playing = false;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                playing = true;
                startedAt = Time.unscaledTime;
            }
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }
}

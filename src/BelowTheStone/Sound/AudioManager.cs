/*
 * Plays sound clips through a fixed ring of 100 AudioSource objects created once in Awake, so
 * playing a clip never creates an object. PlaySound is static and takes the next source in turn.
 * The hundred-and-first call reuses the first source and restarts it with the new clip, cutting
 * off whatever it was playing.
 */
using BelowTheStone.LevelSystem;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.Sound
{
    public class AudioManager: MonoBehaviour
    {
        static List<AudioSource> audioSources = new List<AudioSource>(100);
        static int nextAudioIndex = 0;
        public GameObject audioObjectPrefab;
        static AudioManager current;

        void Awake()
        {
            // The list is static and outlives any one instance, so clearing it drops sources from
            // an earlier instance before the list is refilled.
            audioSources.Clear();
            current = this;
            for (int i = 0; i < 100; i++)
            {
                // audioObjectPrefab must carry an AudioSource; otherwise a null entry is stored
                // here.
                var obj = Instantiate(audioObjectPrefab);
                obj.hideFlags = HideFlags.HideInHierarchy;

                audioSources.Add(obj.GetComponent<AudioSource>());
            }


        }

        /// <summary>
        /// Plays an audio clip at the specified position.
        /// </summary>
        /// <param name="clip">Aduio clip instance</param>
        /// <param name="position">The position to play the audio instance at</param>
        /// <param name="volume">Volume of the audio instance</param>
        public static void PlaySound(AudioClip clip, Vector2 position, float volume = 1, float pitch = 1)
        {
            var source = audioSources[nextAudioIndex];
            source.transform.position = position;

            source.clip = clip;
            source.volume = volume;
            source.pitch = pitch;
            source.Play();

            // Wraps the index, so 99 becomes 100 % 100 = 0. Awake must have run first, or the list
            // is empty and indexing throws.
            nextAudioIndex = ++nextAudioIndex % audioSources.Count;
        }
    }
}

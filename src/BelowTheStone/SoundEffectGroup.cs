/*
 * Builds randomized sound effects from a set of audio clips configured as an asset.
 * GenerateSoundEffect pairs a random clip from PickRandomSound with a random pitch from GetPitch
 * and the fixed volume.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone
{
    [CreateAssetMenu(fileName = "Sound Effect Group", menuName = "Below The Stone/Sound Effect Group", order = 1)]
    public class SoundEffectGroup : ScriptableObject
    {
        [SerializeField] Vector2 pitchRange = Vector2.one;
        [SerializeField] float volume = 1;
        [SerializeField] float loudness = 1;
        [SerializeField] List<AudioClip> audioClips;

        public IReadOnlyList<AudioClip> SoundList => audioClips;
        public AudioClip this[int index] => audioClips[index];

        public SoundEffect GenerateSoundEffect()
        {
            return new SoundEffect
            {
                clip = PickRandomSound(),
                pitch = GetPitch(),
                volume = this.volume
            };
        }

        public AudioClip PickRandomSound()
        {
            // The integer Random.Range excludes its upper bound, so with three clips the index is
            // 0, 1 or 2.
            return audioClips[Random.Range(0, audioClips.Count)];
        }
        
        public float GetPitch()
        {
            // The float Random.Range includes both ends, so the default range (1, 1) gives a pitch
            // of 1.
            return Random.Range(pitchRange.x, pitchRange.y);
        }

        public float GetVolume()
        {
            return volume;
        }

        public float GetLoudness()
        {
            return loudness;
        }
    }
}

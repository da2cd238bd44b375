/*
 * Plays a sound when a collider whose GameObject name contains "barrel" enters this trigger; the
 * check is case-sensitive.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class KingdomEasterEgg : MonoBehaviour
    {
        public SoundEffectPlayer snd;
        public AudioClip sound;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if(collision.transform.name.Contains("barrel"))
                snd.PlayAudioClip(sound, 1.0f, 1.0f);
        }
    }
}

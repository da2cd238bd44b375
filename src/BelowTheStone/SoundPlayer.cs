/*
 * Static entry point for playing sounds through the current GameState's two sound effect players,
 * one for effects and one for UI. Each overload picks the player by channel and returns without
 * playing when that player or its input is null. The point variant plays on the effect channel and
 * then moves the returned source.
 */
using UnityEngine;

namespace BelowTheStone
{
    /// <summary>
    /// Main object for playing sound.
    /// </summary>
    public static class SoundPlayer
    {
        public enum ChannelType
        {
            effect,
            ui
        }

        public static SoundBank SoundBank
        {
            get
            {
                // Without a current GameState the bank comes from SoundBank.GetBank.
                if (!GameState.current) return SoundBank.GetBank();
                return GameState.current.soundBank;
            }

            private set { }
        }

        public static void PlaySound(SoundEffectGroup soundGroup, AudioSource source)
        {
            if (soundGroup == null)
                return;

            // Draws one sound effect from the group and copies its clip, pitch and volume onto the
            // given source, replacing whatever it held.
            var sound = soundGroup.GenerateSoundEffect();
            source.clip = sound.clip;
            source.pitch = sound.pitch;
            source.volume = sound.volume;
            source.Play();
        }

        public static AudioSource PlaySound(AudioClip clip, ChannelType channel, float volume = 1f, float pitch = 1f)
        {
            if (clip == null)
                return null;

            // The effect player is the default; only the ui channel switches to the UI player.
            SoundEffectPlayer player = GameState.current.soundPlayerEffects;

            if (channel == ChannelType.ui)
                player = GameState.current.soundPlayerUI;

            if (player == null)
                return null;

            return player.PlayAudioClip(clip, volume, pitch);
        }

        public static void PlaySound(SoundEffect sound, ChannelType channel)
        {
            SoundEffectPlayer player = GameState.current.soundPlayerEffects;

            if (channel == ChannelType.ui)
                player = GameState.current.soundPlayerUI;

            if (player == null)
                return;

            player.PlaySoundEffect(sound);
        }

        public static AudioSource PlaySound(SoundEffectGroup soundGroup, ChannelType channel = ChannelType.ui)
        {
            if (soundGroup == null)
                return null;

            if (GameState.current == null)
                return null;

            SoundEffectPlayer player = GameState.current.soundPlayerEffects;

            if (channel == ChannelType.ui)
                player = GameState.current.soundPlayerUI;

            if (player == null)
                return null;

            return player.PlaySoundEffect(soundGroup);
        }

        public static void PlaySoundEffectAtPoint(SoundEffectGroup soundGroup, Vector2 worldPosition)
        {
            var source = PlaySound(soundGroup, ChannelType.effect);

            if (source != null)
                source.transform.position = worldPosition;
        }
    }
}

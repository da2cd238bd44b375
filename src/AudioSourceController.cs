/*
 * Plays sound effects on the required audio source, either at once or after a delay that Update
 * checks every frame.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceController : MonoBehaviour
{
    private AudioSource audioSource;
    public AudioSource AudioSource => audioSource;

    private SoundEffect nextSoundEffect;

    private InlineTimer soundDelayTimer = new InlineTimer();

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (soundDelayTimer.Update())
        {
            PlaySoundEffect(nextSoundEffect);
        }
    }

    public void PlaySoundEffect(SoundEffect soundEffect)
    {
        // Copying clip, volume and pitch onto the source replaces whatever it was playing.
        audioSource.clip = soundEffect.clip;
        audioSource.volume = soundEffect.volume;
        audioSource.pitch = soundEffect.pitch;
        audioSource.Play();
    }

    public void PlaySoundEffectDelayed(SoundEffect soundEffect, float delay)
    {
        // Only one delayed effect is held, so a second call made before the first one plays
        // replaces it.
        nextSoundEffect = soundEffect;
        soundDelayTimer.Restart(delay);
    }
}

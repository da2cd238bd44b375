/*
 * Plays a sound effect group when the task starts. It uses a sound effect player if one is
 * assigned or found, otherwise the agent's own audio source, and otherwise the shared effect
 * channel. OnUpdate can then hold the task Running until the tracked source finishes.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone;

public class PlayCharacterSound : Action
{
    AudioSource source;
    SoundEffectPlayer soundPlayer;

    [SerializeField]
    private SharedBehaviour soundEffectPlayerComponent;

    [SerializeField]
    private bool stopLastSound = false;

    private AudioSource lastPlayedAudioSourceFromPlayer;

    public SharedSoundEffectGroup sound;
    public bool loop;
    public bool waitUntilDone;

    public override void OnAwake()
    {
        if (soundEffectPlayerComponent.Value != null)
        {
            soundPlayer = (SoundEffectPlayer)soundEffectPlayerComponent.Value;
        }
        else
        {
            soundPlayer = gameObject.GetComponentInChildren<SoundEffectPlayer>();
            source = GetComponent<AudioSource>();
        }
    }

    public override void OnStart()
    {
        if (sound.Value == null)
        {
            Debug.LogWarning("BehaviorTree Trying to play sound, but there is none!", gameObject);
            return;
        }

        if (soundPlayer)
        {
            // Stopping uses the source returned by the previous play, which persists across runs
            // of this task.
            if (stopLastSound)
            {
                if (lastPlayedAudioSourceFromPlayer)
                {
                    lastPlayedAudioSourceFromPlayer.Stop();
                }
            }

            AudioSource source = soundPlayer.PlaySoundEffect(sound.Value);
            lastPlayedAudioSourceFromPlayer = source;
            source.loop = loop;
        }
        else if (source)
        {
            source.loop = loop;
            SoundPlayer.PlaySound(sound.Value, source);
        }
        else if (sound.Value)
        {
            // No audio source is tracked on this path, so OnUpdate finishes at once even when
            // waitUntilDone is set.
            SoundPlayer.PlaySound(sound.Value.GenerateSoundEffect(), SoundPlayer.ChannelType.effect);
        }
    }

    public override TaskStatus OnUpdate()
    {
        // When choosing what to wait on, the player's last source takes priority over the agent's
        // own source.
        AudioSource s = lastPlayedAudioSourceFromPlayer != null ? lastPlayedAudioSourceFromPlayer : source;

        if (waitUntilDone && s && s.isPlaying)
        {
            return TaskStatus.Running;
        }

        return TaskStatus.Success;
    }
}

/*
 * Plays sound effects through a small pool of hidden child AudioSources, created in Awake and used
 * round-robin so overlapping sounds don't cut each other off until the pool wraps. The group
 * overload turns a SoundEffectGroup into a concrete sound and adjusts its range. The SoundEffect
 * overload unpacks clip, volume and pitch, and PlayAudioClip assigns them to the next source.
 * DetachAndDestroyAfterSoundEnd lets remaining sounds finish after the owner goes away.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;
using BelowTheStone;

public class SoundEffectPlayer : MonoBehaviour {

    [SerializeField]
    private AudioMixerGroup output;
    [SerializeField, Range(2, 10)]
    private int pooledAudioSources = 1;
    [SerializeField]
    private GameObject audioSourcePrefab;

    private AudioSource templateAudioSource;
    /// <summary>
    /// Used to determine which pooled audiosource to play the next sound effect on
    /// </summary>
    private int currentAudioSource = 0;
    private List<AudioSource> personalAudioSources;

    void Awake()
    {
        templateAudioSource = GetComponent<AudioSource>();
        personalAudioSources = new List<AudioSource>(pooledAudioSources);
        // A list built with a capacity argument reports that capacity, so the loop creates exactly
        // pooledAudioSources sources.
        for (int i = 0; i < personalAudioSources.Capacity; i++)
        {
            personalAudioSources.Add(CreateAudioSource());
        }
    }

    public AudioSource PlaySoundEffect(SoundEffectGroup soundEffect)
    {
        SoundEffect sound = soundEffect.GenerateSoundEffect();
        AudioSource source = PlaySoundEffect(sound);
        if (source.rolloffMode == AudioRolloffMode.Logarithmic)
        {
            // For logarithmic rolloff the group's loudness becomes the distance at which
            // attenuation begins.
            source.minDistance = soundEffect.GetLoudness();
        }
        return source;
    }

    public AudioSource PlaySoundEffect(SoundEffect sound)
    {
        return PlayAudioClip(sound.clip, sound.volume, sound.pitch);
    }

    public AudioSource PlayAudioClip(AudioClip clip, float volume, float pitch)
    {
        AudioSource source = personalAudioSources[currentAudioSource];
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.gameObject.SetActive(true);
        source.Play();
        // The index wraps, so the sixth sound in a pool of five reuses the first source even if it
        // is still playing.
        currentAudioSource = (currentAudioSource + 1) % personalAudioSources.Count;
        return source;
    }

    public void StopAllSounds()
    {
        for (int i = 0; i < personalAudioSources.Count; i++)
        {
            personalAudioSources[i].Stop();
        }
    }

    public void DetachAndDestroyAfterSoundEnd()
    {
        float lastSoundEndTime = 0;
        foreach (AudioSource source in personalAudioSources)
        {
            if (source.isPlaying)
            {
                // Remaining time is scaled by pitch, e.g. a 3 s clip at 1 s played at pitch 2 ends
                // in 1 s; with nothing playing the delay stays 0.
                float soundFinishTime = (source.clip.length - source.time) / source.pitch;
                lastSoundEndTime = Mathf.Max(lastSoundEndTime, soundFinishTime);
            }
        }

        // Detaching keeps the pooled children alive if the former parent is destroyed first.
        transform.parent = null;
        Destroy(gameObject, lastSoundEndTime);
    }

    AudioSource CreateAudioSource()
    {
        GameObject audioSource;
        AudioSource source;
        if (audioSourcePrefab)
        {
            audioSource = Instantiate(audioSourcePrefab);

            source = audioSource.GetComponent<AudioSource>();
            if (output != null)
            {
                source.outputAudioMixerGroup = output;
            }

            if (source == null)
            {
                Debug.LogError("Sound Effect Player doesn't have a proper SoundSource Prefab", this);
            }

        }
        else
        {
            audioSource = new GameObject("audio source");
            source = audioSource.AddComponent<AudioSource>();
            source.outputAudioMixerGroup = output;

            if (templateAudioSource != null)
            {
                // When a template AudioSource exists, its mixer group overrides the serialized
                // output.
                source.outputAudioMixerGroup = templateAudioSource.outputAudioMixerGroup;
                source.spatialBlend = templateAudioSource.spatialBlend;
                source.maxDistance = templateAudioSource.maxDistance;
                source.minDistance = templateAudioSource.minDistance;
            }
        }

        // Sources stay hidden and inactive until PlayAudioClip activates one, and sit at the
        // owner's origin so sounds come from its position.
        audioSource.hideFlags = HideFlags.HideInHierarchy;
        audioSource.SetActive(false);
        audioSource.transform.parent = transform;
        audioSource.transform.localPosition = Vector3.zero;

        return source;
    }
}

/*
 * Wraps the required audio source with stop, play, pause-toggle and restart methods. ExecuteAlways
 * lets Awake fetch the source in edit mode too.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[ExecuteAlways]
public class AudioEditorPlayer : MonoBehaviour
{
    private AudioSource audioSource;
    public AudioSource AudioSource { get { return audioSource; } }

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void StopAudio()
    {
        audioSource.Stop();
    }

    private void PlayAudio()
    {
        audioSource.Play();
    }

    private void PauseAudio()
    {
        // This toggles: a paused source is not playing, so a second call resumes it.
        if (audioSource.isPlaying)
        {
            audioSource.Pause();
        }
        else
        {
            audioSource.UnPause();
        }
    }

    private void RestartAudio()
    {
        audioSource.Stop();
        audioSource.Play();
    }
}

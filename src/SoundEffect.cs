// One sound ready to play: the clip picked from a SoundEffectGroup with its pitch and volume.
using UnityEngine;

public struct SoundEffect
{
    public AudioClip clip;
    public float pitch;
    public float volume;
}

/*
 * Stops the audio source on the agent's own game object and reports Success in the same update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class StopCharacterSound : Action
{
    AudioSource source;

    public bool loop;

    public override void OnAwake()
    {
        source = GetComponent<AudioSource>();
    }

    public override TaskStatus OnUpdate()
    {
        source.Stop();
        return TaskStatus.Success;
    }
}

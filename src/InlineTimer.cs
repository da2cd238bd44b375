// A timer advanced by hand each frame: Update() returns true when a period completes, and again every period when looping.
using UnityEngine;

public class InlineTimer
{
    private float duration;
    private float time;
    private bool loop;
    private bool unscaledTime;

    public bool Running { get; set; }
    public bool Stopped => !Running;
    public bool TimesUp => time >= duration;
    public float NormalizedTime => duration > 0 ? Mathf.Clamp01(time / duration) : 1f;
    public float TimeRemaining => duration - time;

    public InlineTimer() { }

    public InlineTimer(float duration, bool loop = false, bool unscaledTime = false)
    {
        this.duration = duration;
        this.loop = loop;
        this.unscaledTime = unscaledTime;
    }

    public void Start()
    {
        Running = true;
    }

    public void Stop()
    {
        Running = false;
    }

    public void Reset()
    {
        Running = false;
        time = 0;
    }

    public void Restart()
    {
        time = 0;
        Running = true;
    }

    public void Restart(float duration)
    {
        this.duration = duration;
        Restart();
    }

    public bool Update()
    {
        if (!Running)
            return false;

        time += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (time < duration)
            return false;

        if (loop)
            time -= duration;
        else
        {
            time = duration;
            Running = false;
        }
        return true;
    }
}

// A timer ticked each frame that calls its callback when the period has passed, then stops or starts the next period.
using System;

public class Timer
{
    private readonly InlineTimer timer;
    private readonly Action callback;

    public bool Running { get => timer.Running; set => timer.Running = value; }
    public bool Stopped => timer.Stopped;
    public float TimeRemaining => timer.TimeRemaining;

    public Timer(float timePeriod, bool loop, Action callback)
    {
        timer = new InlineTimer(timePeriod, loop);
        this.callback = callback;
    }

    public void StartTimer()
    {
        timer.Start();
    }

    public void ResetTimer(float timePeriod)
    {
        timer.Restart(timePeriod);
    }

    public void TickTimer()
    {
        if (timer.Update())
            callback?.Invoke();
    }
}

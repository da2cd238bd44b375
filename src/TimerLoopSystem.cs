/*
 * Hooks a callback into Unity's player loop that advances every UnityTimer once per frame and
 * drops expired ones. The static constructor installs the hook when TimerLoopSystem is first
 * touched, so timers created earlier only start counting after that. Each timer adds scaled frame
 * time and marks itself for removal once it reaches its delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.LowLevel;

public class TimerLoopSystem
{
    static TimerLoopSystem() 
    {
        PlayerLoopSystem currentPlayerLoop = PlayerLoop.GetCurrentPlayerLoop();
        // PlayerLoopSystem is a struct, so this is a copy. The modified copy must be written back
        // into the array and passed to SetPlayerLoop for the change to take effect.
        PlayerLoopSystem updateSystem = currentPlayerLoop.subSystemList[3];

        bool alreadySubscribed = false;
        foreach (PlayerLoopSystem system in updateSystem.subSystemList)
        {
            if (system.type == typeof(TimerLoopSubSystem))
            {
                alreadySubscribed = true;
                break;
            }
        }

        if (!alreadySubscribed)
        {
            List<PlayerLoopSystem> subsystemList = new List<PlayerLoopSystem>(updateSystem.subSystemList.Length + 1);
            subsystemList.AddRange(updateSystem.subSystemList);

            PlayerLoopSystem loopSubsystem = new PlayerLoopSystem()
            {
                type = typeof(TimerLoopSubSystem),
                updateDelegate = UpdateFunction
            };

            subsystemList.Add(loopSubsystem);
            updateSystem.subSystemList = subsystemList.ToArray();
            currentPlayerLoop.subSystemList[3] = updateSystem;

            PlayerLoop.SetPlayerLoop(currentPlayerLoop);
        }
    }

    static Predicate<UnityTimer> isTimerDead = (UnityTimer timer) => timer.remove;
    private static void UpdateFunction()
    {
        if (Application.isPlaying)
        {
            for (int i = 0; i < UnityTimer.allTimers.Count; i++)
            {
                UnityTimer.allTimers[i].UpdateTimer();
            }
            // Expired timers are removed after the loop, so the list is not changed while it is
            // being indexed.
            UnityTimer.allTimers.RemoveAll(isTimerDead);
            
        }
    }
}

class UnityTimer
{
    public bool Running { get; set; }
    public bool remove;
    private float totalTime;
    private float delay;

    public UnityTimer(float delay)
    {
        this.delay = delay;
    }

    public void UpdateTimer()
    {
        totalTime += Time.deltaTime;
        // For a 0.5 second delay at 60 frames per second, this is reached on about the 30th
        // update. A zero delay expires on the first update.
        if (totalTime >= delay)
        {
            Running = false;
            remove = true;
        }
    }

    public static List<UnityTimer> allTimers = new List<UnityTimer>(100);

    public static UnityTimer Create(float delay)
    {
        UnityTimer timer = new UnityTimer(delay);
        allTimers.Add(timer);
        return timer;
    }
}

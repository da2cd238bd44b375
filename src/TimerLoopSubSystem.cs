// Marks the entry that TimerLoopSystem adds to the player loop, so it is added only once.
public struct TimerLoopSubSystem
{
}

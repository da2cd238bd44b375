/*
 * Lets animation events trigger inspector-set UnityEvents by name, through a lookup that Awake
 * builds once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AnimatorEventRelay : MonoBehaviour
{
    [System.Serializable]
    public struct EventPair
    {
        public string eventName;
        public UnityEvent fireEvent;
    }
    public List<EventPair> eventList;

    private Dictionary<string, UnityEvent> animationEvents;

    public void Awake()
    {
        animationEvents = new Dictionary<string, UnityEvent>(8);
        foreach (EventPair set in eventList)
        {
            // Dictionary.Add throws on a repeated event name, so each name must appear only once
            // in the list.
            animationEvents.Add(set.eventName, set.fireEvent);
        }
    }

    public void FireEvent(string eventName)
    {
        // A name that is not in the list throws KeyNotFoundException.
        animationEvents[eventName].Invoke();
    }
}

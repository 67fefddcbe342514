/*
 * Keeps one multicast delegate per event name: StartListening appends to it, so a listener added
 * twice runs twice, and TriggerEvent calls the listeners in the order added, doing nothing for an
 * unknown name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventParam
{
    public string type;
    public string data;
}

public class EventManager : MonoBehaviour
{
    private Dictionary<string, Action<EventParam>> eventDictionary = new Dictionary<string, Action<EventParam>>();

    public void StartListening(string eventName, Action<EventParam> listener)
    {
        Action<EventParam> thisEvent;
        eventDictionary.TryGetValue(eventName, out thisEvent);
        eventDictionary[eventName] = thisEvent + listener;
    }

    public void TriggerEvent(string eventName, EventParam eventParam)
    {
        Action<EventParam> thisEvent;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent(eventParam);
        }
    }
}

/*
 * An EventTrigger subclass that adds a public IsMouseOver flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ExtendedEventTrigger : EventTrigger
{
    public bool IsMouseOver;

    void Start()
    {
    }

    void Update()
    {
    }
}

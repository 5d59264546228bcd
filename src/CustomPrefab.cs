/*
 * Wraps any MonoBehaviour as a UI prefab; event data and styling pass through only when it
 * implements ICustomUIPrefab, and otherwise yield null or do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CustomPrefab : UIPrefab
{
    public MonoBehaviour prefab;

    public override Type GetPrefabType() => prefab.GetType();

    public override List<EventsData> GetEventsData()
    {
        return (prefab as ICustomUIPrefab)?.GetEventsData();
    }

    public override void ApplyStyle()
    {
        (prefab as ICustomUIPrefab)?.ApplyStyle();
    }

    public override void Validate()
    {
        if (prefab == null || prefab is ICustomUIPrefab)
        {
            return;
        }

        // A component without the interface is dropped, so later calls see null.
        prefab = null;
        Debug.LogError($"Custom prefab must implement the interface 'ICustomPrefab'");
    }

    protected override void Init()
    {
    }
}

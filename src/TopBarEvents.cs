/*
 * Callbacks the top bar raises for its notifications and options toggles and for search text
 * edits.
 */
using System;
using UnityEngine;

public class TopBarEvents
{
    public Action<RectTransform> OnNotificationsToggleValueChanged;
    public Action<bool, RectTransform> OnOptionsToggleValueChanged;
    public Action<string> OnSearchInputfieldValueChanged;
}

/*
 * Puts the nearest parent Canvas on the UI layer at start, if one exists.
 */
using UnityEngine;

public class ContextMenuDropdownPanel : MonoBehaviour
{
    void Start()
    {
        var canvas = GetComponentInParent<Canvas>();

        if (!canvas) return;
        
        canvas.gameObject.layer = LayerMask.NameToLayer("UI");
    }
}

/*
 * Run from the context menu, sets raycastTarget on each assigned text element to IsRaycast,
 * skipping empty slots, so it can turn raycasts on as well as off.
 */
using TMPro;
using UnityEngine;

public class TempTool : MonoBehaviour
{
    public TextMeshProUGUI[] List;
    public bool IsRaycast = false;
    [ContextMenu("SetRaycast State")]
    public void RemoveRaycast()
    {
        foreach (var item in List)
        {
            if (item)
            {
                item.raycastTarget = IsRaycast;
            }
        }
    }
}

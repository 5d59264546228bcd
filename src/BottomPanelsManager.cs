using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Tools;
using UnityEngine;

public class BottomPanelsManager : MonoBehaviour
{
    [SerializeField]
    private List<RectTransform> bottomPanels;

    void Start()
    {
        //delay just to make sure the panels are ready to be moved
        Functions.instance.CallInXFrames(() => MovePanelsToBottomPanel(), 1);
    }


    void MovePanelsToBottomPanel()
    {
        // Null entries are skipped, so empty slots in the serialized list are allowed.
        foreach (RectTransform bottomPanel in bottomPanels.Where(bottomPanel => bottomPanel != null))
        {
            bottomPanel.parent = transform;
        }
    }
}

/*
 * Detects a pull-down gesture on a scroll list: once ListContent is dragged below
 * -contentScrollHeight, the spinner shows, and when the list springs back near the top, Reload is
 * called.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class TaskListReloadController : MonoBehaviour
{
    public float contentScrollHeight = 200f;

    private bool isReloadNeedReset;

    public RectTransform ListContent;

    public GameObject ReloadSpinner;

    void Update()
    {
        if (isReloadNeedReset == false)
        {
            if (ListContent.anchoredPosition.y < -contentScrollHeight)
            {
                isReloadNeedReset = true;
                
                ReloadSpinner.SetActive(true);
            }
        }

        if (isReloadNeedReset)
        {
            // The 0.1 tolerance lets the content count as back at the top without landing exactly
            // on 0.
            if (ListContent.anchoredPosition.y > -0.1f)
            {
                isReloadNeedReset = false;
                
                Reload();
            }
        }
    }

    private void Reload()
    {
    }
}

/*
 * Tracks whether this UI element sits within the vertical range of a ScrollRect viewport, and
 * fires IsVisableEvent only when that state changes. OnEnable starts a coroutine that rechecks
 * once per second until OnDisable stops it. Start runs one extra check 0.6 seconds after it sets
 * Self.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheckMaskListItem : MonoBehaviour
{
    public bool IsVisable=true;
    public UnityEventBool IsVisableEvent;
    private bool DoCheck = true;
    private Coroutine checkMaskingRoutine;

    public ScrollRect ContentHolder;
    public RectTransform Self;

    public IEnumerator CheckMasking()
    {
        while (DoCheck)
        {
            yield return new WaitForSeconds(1);
            CheckMaskFunction();
        }
    }
    
    private Vector3 LastPos = Vector3.zero;
    [ContextMenu("Check")]
    public void Test()
    {
        CheckMaskFunction(true);
    }
    public void CheckMaskFunction(bool force = false)
    {
        Vector3 posInScrollView = ContentHolder.viewport.InverseTransformPoint(this.transform.position);
        
        // The position is in viewport-local space. The item counts as hidden above half its own
        // height or below minus the viewport height. For example, with item height 50 and viewport
        // height 400, y = 30 is hidden, y = -200 is visible and y = -410 is hidden.
        bool inSight = !(((posInScrollView.y > Self.rect.height / 2) || (posInScrollView.y < -ContentHolder.viewport.rect.height)));

        // The event fires only on a change, so steady frames stay silent.
        if (IsVisable != inSight)
        {
            IsVisable = inSight; 
            IsVisableEvent.Invoke(IsVisable);
        }


        LastPos = ContentHolder.content.localPosition;
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        // This overwrites any Self set in the inspector. The OnEnable coroutine waits a second
        // before its first check, so Self is set by then.
        Self = GetComponent<RectTransform>();
        yield return new WaitForSeconds(0.6f);
        CheckMaskFunction(true);
    }

    public void OnDisable()
    {
        if (checkMaskingRoutine != null)
        {
            StopCoroutine(checkMaskingRoutine);
            checkMaskingRoutine = null;
        }
    }

    public void OnEnable()
    {
        checkMaskingRoutine = StartCoroutine(CheckMasking());
    }
   
}

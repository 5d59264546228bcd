/*
 * Each LateUpdate, casts a ray along RaycastCam's forward axis, moves the RaycastedEndpoint cursor
 * to what it hits, and turns the hits into input events. 3D objects receive
 * OnMouseEnter/Over/Exit/Down/Up through SendMessage. UI elements found by EventSystem.RaycastAll
 * at the cursor's screen position receive pointer enter, exit, down, click and up events through
 * ExecuteEvents. Presses come from the mouse when UseMouseEvents is set, or from outside calls to
 * OnPointerDown, OnPointerUp or OnTap, and these queue their work through the Dispatcher.
 * LastUiGameObject, LastPressedUiGameObject, Raycast3dObject and IsTriggerPressed carry state
 * between the hover, press and release phases. The Manipulated* methods forward drag gestures to a
 * ManipulationManager found above the hovered UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SELVEVIK_Battlehub.Dispatcher;


public class ControllerRaycaster : MonoBehaviour
{

    public float MaxDistance = 10;

    public EventSystem EventSystemRef;
    /// <summary>
    /// Index into LayerMaskOptions picking the physics mask used for the ray. ActivateLM does not
    /// range-check it, so an index outside the array makes ProcessRaycast throw.
    /// </summary>
    public int ActiveLm;
    public LayerMask[] LayerMaskOptions;

    public Camera RaycastCam;
    /// <summary>
    /// Reused every frame. EventSystem.RaycastAll clears it and sorts it front-most first, so
    /// element [0] is the top UI hit.
    /// </summary>
    List<RaycastResult> raycastResultList = new List<RaycastResult>();
    public GameObject LastUiGameObject;
	public GameObject LastPressedUiGameObject;
    /// <summary>
    /// Unscaled time of the first press in the current multi-click series. Only OnPointerDown
    /// updates it, when it starts a new series.
    /// </summary>
    float lastPointerDownEven;
	public Vector2 PointerPos;
	public bool RaycastUI = true;
	public bool ProcessUIEvents = true;
    public GameObject RaycastCamPrefab;
    public bool IsPressed;
    public GameObject RaycastedEndpoint;
    public float MaxSize = 1;
    public bool UseMouseEvents;
    public bool IsTriggerPressed = false;

    public GameObject OnTriggerUpListner;
    public GameObject LazerPointer;
    public GameObject Raycast3dObject;
    GameObject LastMouseOverGO;
    int PointerClickCount;
    public float LastClickTime;
    /// <summary>
    /// DoubleClickThreshold drives the press counting in OnPointerDown. DoubleClickDelta is
    /// compared against LastClickTime in CreatePointerEventData.
    /// </summary>
    public float DoubleClickThreshold = 0.4f;
    public float DoubleClickDelta = 0.5f;
	public bool ForceRaycastUI = true;
	/// <summary>
	/// The EventSystem is looked up only if RaycastUI is true at start. Turning RaycastUI on later
	/// without EventSystemRef still skips UI raycasting.
	/// </summary>
	void Start()
    {
        if (RaycastUI)
        {
            EventSystemRef = FindObjectOfType<EventSystem>();
        }
    }

    public Vector3 CursurDefaultAngle;
    public void ActivateLM(int lm)
    {
        ActiveLm = lm;
    }


    /// <summary>
    /// Searches the whole scene on every call and points each world-space canvas at RaycastCam, so
    /// UI raycasts line up with this ray.
    /// </summary>
    public void ChangeAllCanvases()
    {
        Canvas[] canvases = (Canvas[])FindObjectsOfType<Canvas>();

        foreach (Canvas c in canvases)
        {
            if (c.renderMode == RenderMode.WorldSpace)
                c.worldCamera = RaycastCam;
        }
    }
    /// <summary>
    /// If the mouse goes down and up in the same frame, only the down is handled, because of the
    /// else-if. The press handlers only queue work, so their effects may land after this frame's
    /// raycast.
    /// </summary>
    void LateUpdate()
    {
        if (UseMouseEvents)
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnPointerDown();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                OnPointerUp();
            }
        }

        ProcessRaycast();
    }
    public void ProcessRaycast()
    {
        ChangeAllCanvases();//setting camera to all canvases in scene

        if (!RaycastCam)
        {
            RaycastCam = Camera.main;
            if (!RaycastCam)
                return;
        }

        // The ray starts at the camera position and runs along the camera's forward axis.
        Vector3 forward = RaycastCam.transform.position;
        Vector3 direction = RaycastCam.transform.forward;
        RaycastHit hit;
        if (Physics.Raycast(forward, direction, out hit, MaxDistance, LayerMaskOptions[ActiveLm]))
        {
            RaycastedEndpoint.transform.position = hit.point;
            // Turns the cursor so its up axis follows the surface normal.
            RaycastedEndpoint.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

            // When the hit object changes, the previous one gets OnMouseExit and the new one
            // OnMouseEnter. The same object gets OnMouseOver every frame. DontRequireReceiver lets
            // objects without these handlers be hit silently.
            if (hit.transform.gameObject != Raycast3dObject)
            {
                if (Raycast3dObject)
                    Raycast3dObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                Raycast3dObject = hit.transform.gameObject;
                if (Raycast3dObject)
                    LastMouseOverGO = Raycast3dObject;
                Raycast3dObject.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                Raycast3dObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            // On a miss the hit is reset with distance MaxDistance, so the UI comparison and
            // cursor scaling below treat it as MaxDistance away. The cursor is parked MaxDistance
            // along its parent's local z axis, facing the camera.
            hit = new RaycastHit();
            hit.distance = MaxDistance;
            RaycastedEndpoint.transform.localPosition = new Vector3(0, 0, MaxDistance);
            RaycastedEndpoint.transform.LookAt(RaycastCam.transform);
            if (Raycast3dObject)
            {
                Raycast3dObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                Raycast3dObject = null;
            }
        }

        // Press and release are handled after Raycast3dObject is updated, so a press latches this
        // frame's target. distance starts as the 3D hit distance, and a UI hit may replace it.
        ProcessMouseClickEvents(); float distance = hit.distance;
        if (RaycastUI && EventSystemRef)
        {
            // addCount is false so hover queries leave the click count alone. The call still
            // advances PointerPos, which moves the delta baseline for later calls.
            PointerEventData pointerEventData = CreatePointerEventData(false);
            bool inside = true;
            // If the cursor projects outside the screen, for example behind the camera, the UI
            // raycast is skipped and an error is logged.
            if (pointerEventData.position.x < 0 || pointerEventData.position.x > Screen.width || pointerEventData.position.y < 0 || pointerEventData.position.y > Screen.height)
            {
                inside = false;
            }
            if (inside)
            {

                EventSystemRef.RaycastAll(pointerEventData, raycastResultList);

                Debug.DrawLine(transform.position, hit.point, Color.green);//this is to see the raycast clearly
                if (raycastResultList.Count > 0)
                {
                    PointerEventData eventData = new PointerEventData(EventSystem.current);
                    RaycastResult res = raycastResultList[0];

                    // The UI hit wins if it is nearer than the 3D hit or ForceRaycastUI is set,
                    // which is the default. With Force off, a UI hit at 5 against a 3D hit at 4
                    // loses, and the previously hovered UI element gets its exit.
                    if (res.distance < hit.distance || ForceRaycastUI)
                    {
                        // Clamps the distance, so a UI hit reported at 12 with MaxDistance 10
                        // places the cursor at 10. nearClipPlane is added so the depth counts from
                        // the camera rather than from the clip plane.
                        distance = Mathf.Clamp(res.distance, 0, MaxDistance);
                        Vector3 val = RaycastCam.ScreenToWorldPoint(new Vector3(res.screenPosition.x, res.screenPosition.y, distance + RaycastCam.nearClipPlane));
                        RaycastedEndpoint.transform.position = val;
                        RaycastedEndpoint.transform.rotation = Quaternion.FromToRotation(Vector3.forward, -res.gameObject.transform.forward);
                        // Enter and exit fire only when the top element changes. ExecuteHierarchy
                        // sends each event up the parent chain to the first object that handles
                        // it.
                        if (LastUiGameObject != raycastResultList[0].gameObject && ProcessUIEvents)
                        {//Checking for entering the ribbon button from last ui element
                            if (LastUiGameObject)
                                ExecuteEvents.ExecuteHierarchy(LastUiGameObject.gameObject, eventData, ExecuteEvents.pointerExitHandler);

                            LastUiGameObject = raycastResultList[0].gameObject;
                            ExecuteEvents.ExecuteHierarchy(raycastResultList[0].gameObject, eventData, ExecuteEvents.pointerEnterHandler);
                        }
                    }
                    else if (LastUiGameObject && ProcessUIEvents)
                    {
                        ExecuteEvents.ExecuteHierarchy(LastUiGameObject.gameObject, eventData, ExecuteEvents.pointerExitHandler);
                        LastUiGameObject = null;
                    }

                }
                else if (LastUiGameObject && ProcessUIEvents)//Reset for exiting the button
                {

                    ExecuteEvents.ExecuteHierarchy(LastUiGameObject.gameObject, new PointerEventData(EventSystem.current),
                    ExecuteEvents.pointerExitHandler);
                    LastUiGameObject = null;
                }
            }
            else
            {
                Debug.LogError("Issue with Pointer " + pointerEventData.position);
            }
        }

        // The cursor scales linearly with distance. At distance 5 with MaxDistance 10 and MaxSize
        // 1, the scale is 0.5.
        RaycastedEndpoint.transform.localScale = (Vector3.one * (distance / MaxDistance) * MaxSize);
        if (LazerPointer)
        {
            // The laser is 0.001 thick on x and y, and its z scale is set to the current distance.
            Vector3 scale = Vector3.one * 0.001f;
            scale.z = distance;
            LazerPointer.transform.localScale = scale;
        }
    }
    /// <summary>
    /// At press, the hovered 3D object is latched into OnTriggerUpListner and gets
    /// SetActiveControllerRaycaster(this) then OnMouseDown. At release, the same object gets
    /// OnMouseUp and SetActiveControllerRaycaster(null), even if the ray has moved. The release is
    /// checked first, so a single call never both releases and presses.
    /// </summary>
    void ProcessMouseClickEvents()
    {
        if (!IsTriggerPressed && OnTriggerUpListner)
        {
            OnTriggerUpListner.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            OnTriggerUpListner.SendMessage("SetActiveControllerRaycaster", (GameObject)null, SendMessageOptions.DontRequireReceiver);
            OnTriggerUpListner = null;
        }
        if (IsTriggerPressed && !OnTriggerUpListner && Raycast3dObject)
        {
            OnTriggerUpListner = Raycast3dObject;
            OnTriggerUpListner.SendMessage("SetActiveControllerRaycaster", gameObject, SendMessageOptions.DontRequireReceiver);
            OnTriggerUpListner.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// Projects the cursor into screen space. The delta is measured from the previous call of any
    /// kind, because every call overwrites PointerPos. The pointer callers below then overwrite
    /// clickCount with their own count.
    /// </summary>
    public PointerEventData CreatePointerEventData(bool addCount = true)
    {
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		pointerEventData.position = RaycastCam.WorldToScreenPoint(RaycastedEndpoint.transform.position);
		pointerEventData.delta = pointerEventData.position - PointerPos;
		pointerEventData.pointerEnter = LastUiGameObject;
		PointerPos = pointerEventData.position;

		if (addCount)
		    {
		        if ((Time.time - LastClickTime) < DoubleClickDelta)
		            pointerEventData.clickCount = 2;
		        else
		            pointerEventData.clickCount = 1;
		    }
		return pointerEventData;
	}

    /// <summary>
    /// Presses now and releases 0.02 s later through Invoke by method name.
    /// </summary>
    public void OnTap()
    {
        Dispatcher.Current.BeginInvoke(() =>
        {
            OnPointerDown();
            Invoke("OnPointerUp", 0.02f);
        });
    }
    /// <summary>
    /// Press counting: with a threshold of 0.4, presses at 0.0 and 0.3 give count 2. A third press
    /// at 0.6 starts over at 1, because the window is measured from the first press of the series
    /// (0.6 - 0.0 &gt; 0.4).
    /// </summary>
    public void OnPointerDown()
    {
        Dispatcher.Current.BeginInvoke(() => {
            IsTriggerPressed = true;
            //double click detection
            if (Time.unscaledTime - lastPointerDownEven > DoubleClickThreshold)
            {
                lastPointerDownEven = Time.unscaledTime;
                PointerClickCount = 0;
            }
            PointerClickCount++;

            // IsTriggerPressed is already set at this point, so a 3D press still happens when no
            // UI element is hovered.
            if (!LastUiGameObject)
                return;

            PointerEventData pointerEventData = CreatePointerEventData();
            pointerEventData.clickCount = PointerClickCount;
            ExecuteEvents.ExecuteHierarchy(LastUiGameObject.gameObject, pointerEventData, ExecuteEvents.pointerDownHandler);

            // Latches the pressed element so the release goes to it even if the pointer has moved
            // away.
            LastPressedUiGameObject = LastUiGameObject;
            IsPressed = true;
        });
    }

    public void OnPointerUp()
    {
        // Click is sent before up, both to the pressed element. The EventSystem selection is then
        // cleared.
        Dispatcher.Current.BeginInvoke(() => {
            IsTriggerPressed = false;

            if (!LastPressedUiGameObject)
                return;

            PointerEventData d = CreatePointerEventData();
            d.clickCount = PointerClickCount;
            d.clickTime = Time.unscaledTime;

            ExecuteEvents.ExecuteHierarchy(LastPressedUiGameObject.gameObject, d, ExecuteEvents.pointerClickHandler);
            ExecuteEvents.ExecuteHierarchy(LastPressedUiGameObject.gameObject, d, ExecuteEvents.pointerUpHandler);
            EventSystem.current.SetSelectedGameObject(null);
            LastPressedUiGameObject = null;
            IsPressed = false;
        });
    }

    public ManipulationManager ManipulatedGO;
    public void OnManipulatedStarted(Vector3 manipulation)
    {
        // Requires a ManipulateTool above the hovered UI element. The ManipulationManager is
        // looked up separately, so it may sit on a different ancestor, or be missing.
        if (!LastUiGameObject || !LastUiGameObject.GetComponentInParent<ManipulateTool>())
            return;

        ManipulatedGO = LastUiGameObject.GetComponentInParent<ManipulationManager>();
        if (ManipulatedGO)
        {
            ManipulatedGO.ManipulateStarted();
        }
    }
    public void OnManipulatedUpdated(Vector3 manipulation)
    {
        if (ManipulatedGO)
        {
            ManipulatedGO.ManipulationUpdated(manipulation);
        }
    }

    /// <summary>
    /// Ends the gesture and forgets the manager, so later update calls do nothing until a new
    /// start.
    /// </summary>
    public void OnManipulatedEnded()
    {
        if (ManipulatedGO)
            ManipulatedGO.ManipulateEnded();
        ManipulatedGO = null;
    }
}

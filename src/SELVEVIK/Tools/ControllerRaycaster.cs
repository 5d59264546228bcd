/*
 * Turns a hand controller's pose into a pointer each frame. A helper camera is moved onto the
 * controller, a physics ray and then an EventSystem UI raycast are cast from it, and an endpoint
 * marker is placed, turned and scaled at whichever hit wins. Hovered 3D objects get OnMouseEnter,
 * OnMouseOver and OnMouseExit messages, and UI targets get pointer enter and exit events through
 * ExecuteEvents. OnPointerDown and OnPointerUp are called in pairs by the trigger input: they set
 * IsTriggerPressed, which the next LateUpdate turns into mouse down and up messages for 3D
 * objects, and they send UI down, up and click events directly. The final endpoint position is
 * written to the VRSystem for the left or right hand.
 */
using SELVEVIK.ExtensionFuncs;
using SELVEVIK.RuntimeManagment.Managers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELVEVIK.Tools
{
    public class ControllerRaycaster : MonoBehaviour
    {
        /// <summary>
        /// Receives this hand's endpoint position every frame and the click calls for 3D objects;
        /// it is used without a null check, so it must be assigned.
        /// </summary>
        public VRSystem vrSys;
        public bool isLeftHand;

        /// <summary>
        /// Instantiated in Start only when RaycastCam has not been assigned.
        /// </summary>
        public GameObject RaycastCamPrefab;
        /// <summary>
        /// Marker placed at the ray's end; while it is null, ProcessRaycast returns at once. Its
        /// local z also sets the laser length.
        /// </summary>
        public GameObject RaycastedEndpoint;
        public GameObject LazerPointer;

        public EventSystem EventSystemRef;
        public Camera RaycastCam;
        /// <summary>
        /// Local rotation given to the marker when the physics ray hits nothing.
        /// </summary>
        public Vector3 CursurDefaultAngle;

        /// <summary>
        /// True only between a UI pointer down that found a target and the matching pointer up.
        /// </summary>
        public bool IsPressed;
        public bool IsTriggerPressed;
        public GameObject LastUiGameObject;
        /// <summary>
        /// UI element that received pointer down; pointer up and click go to it even if the ray has
        /// since moved off it.
        /// </summary>
        public GameObject LastPressedUiGameObject;

        public bool RaycastUI = true;
        /// <summary>
        /// When true, any UI hit takes the endpoint, even if a 3D surface is nearer along the ray.
        /// </summary>
        public bool ForceRaycastUI = true;
        public float MaxDistance = 10;
        /// <summary>
        /// Marker scale at MaxDistance; the scale grows in proportion to the hit distance.
        /// </summary>
        public float MaxSize = 1;
        public float DoubleClickDelta = 0.5f;
        /// <summary>
        /// Window in unscaled seconds, counted from the first press of a series, within which
        /// further presses keep raising PointerClickCount.
        /// </summary>
        public float DoubleClickThreshold = 0.4f;

        /// <summary>
        /// 3D object that got OnMouseDown and waits for OnMouseUp when the trigger is released.
        /// </summary>
        public GameObject OnTriggerUpListner;
        /// <summary>
        /// 3D object now under the ray; compared each frame to choose enter, over or exit messages.
        /// </summary>
        public GameObject Raycast3dObject;

        /// <summary>
        /// Filled once in Start, so canvases created later are not given the ray camera.
        /// </summary>
        private Canvas[] allCanvases;

        void Start()
        {
            if (RaycastUI)
            {
                // UI raycasting is switched off for the object's life if no EventSystem exists at
                // start.
                EventSystemRef = FindObjectOfType<EventSystem>();
                if(EventSystemRef == null)
                    RaycastUI = false;
            }
            if (!RaycastCam)
            {
                RaycastCam = Instantiate(RaycastCamPrefab).GetComponent<Camera>();
            }
            allCanvases=gameObject.scene.FindObjectsOfType<Canvas>().ToArray();
        }
        /// <summary>
        /// Runs after every Update of the frame.
        /// </summary>
        void LateUpdate()
        {
            ProcessRaycast();
        }
        public void ProcessRaycast()
        {
            if (RaycastedEndpoint == null)
                return;
            // The camera copies the controller's pose, so its forward axis is the pointer ray and
            // its screen space is what the UI raycast uses.
            RaycastCam.transform.position=transform.position;
            RaycastCam.transform.eulerAngles = transform.eulerAngles;
            // World-space canvases test UI hits against their worldCamera, so each one is pointed
            // at the ray camera.
            foreach (var c in allCanvases)
                if(c != null && c.renderMode == RenderMode.WorldSpace)
                    c.worldCamera = RaycastCam;
            if (Physics.Raycast(RaycastCam.transform.position, RaycastCam.transform.forward,out var hit,MaxDistance,(int)RuntimeSceneManager.Instance.ActiveCameraLayerMask))
            {


                RaycastedEndpoint.transform.position = hit.point;
                // Turns the marker's up axis to the surface normal so it lies on the hit surface.
                RaycastedEndpoint.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
                // Enter and exit fire only when the hit object changes; the same object on later
                // frames gets OnMouseOver.
                if (hit.transform.gameObject !=Raycast3dObject)
                {
                    if (Raycast3dObject)
                        Raycast3dObject.SendMessage("OnMouseExit",SendMessageOptions.DontRequireReceiver);
                    Raycast3dObject = hit.transform.gameObject;
                    Raycast3dObject.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    if (Raycast3dObject)
                        Raycast3dObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                // A miss still yields a distance of MaxDistance, so UI hits compare against full
                // range and the marker scale becomes MaxSize.
                hit = new RaycastHit() {distance= MaxDistance};
                // Parks the marker straight ahead at full range in local space.
                RaycastedEndpoint.transform.localPosition = new Vector3(0, 0, MaxDistance);
                RaycastedEndpoint.transform.localEulerAngles = CursurDefaultAngle;
                if (Raycast3dObject)
                {
                    Raycast3dObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);

                    Raycast3dObject = null;
                }
            }
            // Runs after Raycast3dObject is updated, so a new press goes to the object now under
            // the ray, or to none after a miss.
            SendMouseUpDownEvents(Raycast3dObject);
            var targetDistance = hit.distance;
            if (RaycastUI)
            {
                List<RaycastResult> results = new List<RaycastResult>();

                // The marker lies on the camera's forward axis, so its screen position is the
                // camera centre and the UI raycast follows the same ray.
                EventSystemRef.RaycastAll(CreatePointerEventData(), results);
                if (results.Count > 0)
                {
                    PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);

                    var ui_hit = results[0];
                    // Example: a UI panel at 3 with a wall at 2 in front of it wins only if
                    // ForceRaycastUI is true; otherwise the wall keeps the marker and the hovered
                    // UI element gets pointer exit.
                    if (ui_hit.distance < hit.distance || ForceRaycastUI)
                    {
                        // Keeps the scale below MaxSize even when the UI hit lies past
                        // MaxDistance.
                        targetDistance = Mathf.Clamp(ui_hit.distance,0,MaxDistance);
                        RaycastedEndpoint.transform.position=ui_hit.worldPosition;
                        // The marker's up axis is set to the element's negative forward axis.
                        RaycastedEndpoint.transform.rotation = Quaternion.FromToRotation(Vector3.up, -ui_hit.gameObject.transform.forward);
                        if (LastUiGameObject != results[0].gameObject)
                        {
                            if (LastUiGameObject)
                                ExecuteEvents.ExecuteHierarchy(LastUiGameObject, eventDataCurrentPosition,
                                    ExecuteEvents.pointerExitHandler);
                            LastUiGameObject = results[0].gameObject;
                            ExecuteEvents.ExecuteHierarchy(LastUiGameObject, eventDataCurrentPosition,
                                ExecuteEvents.pointerEnterHandler);

                        }
                    }
                    else if (LastUiGameObject)
                    {
                        ExecuteEvents.ExecuteHierarchy(LastUiGameObject, eventDataCurrentPosition,
                            ExecuteEvents.pointerExitHandler);
                        LastUiGameObject = null;
                    }
                }
                else
                {
                    if (LastUiGameObject)
                    {
                        ExecuteEvents.ExecuteHierarchy(LastUiGameObject.gameObject, new PointerEventData(EventSystem.current),
                            ExecuteEvents.pointerExitHandler);
                        LastUiGameObject = null;

                    }
                }
            }

            // Example: MaxDistance 10, MaxSize 1 and a hit at 4 give scale 0.4; a miss gives 1.
            RaycastedEndpoint.transform.localScale = Vector3.one*(targetDistance/MaxDistance)* MaxSize;
            if (LazerPointer)
            {
                // The laser stays thin in x and y and is stretched along z to the marker's local
                // z, which after a miss is MaxDistance.
                LazerPointer.transform.localScale = new Vector3(.001f, .001f, RaycastedEndpoint.transform.localPosition.z);

            }
            // Written after all placement, so vrSys gets the UI point whenever UI won.
            if (isLeftHand)
                vrSys.leftHandPoint = RaycastedEndpoint.transform.position;
            else
                vrSys.rightHandPoint = RaycastedEndpoint.transform.position;

        }
        /// <summary>
        /// Release sends OnMouseUp to the object that got the press, even if the ray has left it. A
        /// press is latched to the object under the ray once, and held frames send nothing more.
        /// </summary>
        void SendMouseUpDownEvents(GameObject raycastHit)
        {

            if (!IsTriggerPressed && OnTriggerUpListner)
            {
                OnTriggerUpListner.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                OnTriggerUpListner.SendMessage("UnSetActiveControllerRaycaster", SendMessageOptions.DontRequireReceiver);
                OnTriggerUpListner = null;
            }
            // A press that starts over nothing still fires OnMouseDown on the first object the ray
            // reaches while the trigger is held.
            if (IsTriggerPressed && !OnTriggerUpListner && raycastHit)
            {
                OnTriggerUpListner = raycastHit;
                // Passes this controller's GameObject so the target knows which raycaster holds
                // it.
                OnTriggerUpListner.SendMessage("SetActiveControllerRaycaster", gameObject, SendMessageOptions.DontRequireReceiver);
                OnTriggerUpListner.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                if (isLeftHand)
                    vrSys.TriggerLeftHandClick(raycastHit);
                else
                    vrSys.TriggerRightHandClick(raycastHit);
            }
        }

        /// <summary>
        /// Builds pointer data at the marker's screen position with the current hover target.
        /// clickCount is 2 when less than DoubleClickDelta has passed since LastClickTime, else 1;
        /// press handlers overwrite it with PointerClickCount.
        /// </summary>
        public PointerEventData CreatePointerEventData()
        {
            var eventDataCurrentPosition = new PointerEventData(EventSystem.current)
            {
                position = RaycastCam.WorldToScreenPoint(RaycastedEndpoint.transform.position),
                pointerEnter = LastUiGameObject,
                clickCount = Time.time- LastClickTime < DoubleClickDelta?2:1
            };
            return eventDataCurrentPosition;

        }

        private int PointerClickCount=0;
        private float LastClickTime=0;
        private float lastPointerDownEven = 0;
        public void OnPointerDown()
        {
            IsTriggerPressed = true;
            // Example with 0.4: presses at 5.0, 5.3 and 5.6 give counts 1, 2, 1, since 5.6 is over
            // 0.4 after the series start at 5.0.
            if (Time.unscaledTime - lastPointerDownEven > DoubleClickThreshold)
            {
                lastPointerDownEven = Time.unscaledTime;
                PointerClickCount = 0;
            }
            PointerClickCount++;
            // The trigger flag and count change even with no UI target, so 3D presses still
            // register.
            if (!LastUiGameObject)
                return;
            var eventDataCurrentPosition = CreatePointerEventData();
            eventDataCurrentPosition.clickCount = PointerClickCount;
            ExecuteEvents.ExecuteHierarchy(LastUiGameObject.gameObject, eventDataCurrentPosition,
                ExecuteEvents.pointerDownHandler);
            // Remembered so that the release goes to the same element.
            LastPressedUiGameObject = LastUiGameObject;
            IsPressed = true;
        }

        public void OnPointerUp()
        {
            IsTriggerPressed = false;
            // With no UI press pending, only the trigger flag is cleared; the 3D OnMouseUp follows
            // in the next ProcessRaycast.
            if (!LastPressedUiGameObject)
                return;
            var eventDataCurrentPosition = CreatePointerEventData();
            eventDataCurrentPosition.clickCount = PointerClickCount;
            eventDataCurrentPosition.clickTime = Time.unscaledTime;
            ExecuteEvents.ExecuteHierarchy(LastPressedUiGameObject.gameObject, eventDataCurrentPosition,
                ExecuteEvents.pointerUpHandler);
            // Click follows up, and both carry the press series count and the release time.
            ExecuteEvents.ExecuteHierarchy(LastPressedUiGameObject.gameObject, eventDataCurrentPosition,
                ExecuteEvents.pointerClickHandler);
            LastPressedUiGameObject = null;
            IsPressed = false;

        }
    }
}

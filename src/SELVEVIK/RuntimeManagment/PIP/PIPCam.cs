/*
 * Makes a UI rectangle that shows a scene camera's image act as an interactive window into that
 * scene. Each frame, Update resizes the collider so Unity's mouse messages reach this object and
 * matches the scene camera's aspect to the rectangle. While CanInteract is set and the cursor is
 * over the window, Update also turns pinch and scroll into zoom and sends the right button to
 * RelatedCam. It then remaps the cursor through SetRenderTextureSize into mpos for a raycast that
 * forwards OnMouseEnter, Over, Exit, Down and Up to scene objects. MoveCamExternal,
 * RotateCamExternal and DragCam start coroutines that follow the held left button until it is
 * released.
 */
namespace SELVEVIK.RuntimeManagment.PIP
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;

    public class PIPCam : MonoBehaviour
    {
        /// <summary>
        /// Gates all input handling in Update and in OnMouseDown and OnMouseUp; Activate is the
        /// only shown method that sets it.
        /// </summary>
        public bool CanInteract;
        /// <summary>
        /// Camera through which the window itself is seen on screen; it turns mouse positions into
        /// world points for the cursor remap and for dragging.
        /// </summary>
        public Camera CalcCam;
        public camera RelatedCam;
        public bool IsMouseOver; //Is mouse over screen
        public Transform PIPParent; //Parent Object


        /// <summary>
        /// Converts a change in pinch distance, in pixels, to zoom input; the negative sign gives
        /// spreading fingers the same sign as a forward scroll, which Update also negates.
        /// </summary>
        float CamPinchMulti = -.01f;
        float RmouseTouches = -.01f;

        public RenderTexture RenderT;
        public Vector2 InitSizeDelta;
        public RectTransform PIPRect;
        public bool MouseOverObject;
        public GameObject MouseOverGO;
        public RectTransform[] Controls;

        /// <summary>
        /// Cursor position in RelatedCam.MainCamera pixel coordinates, rewritten by
        /// SetRenderTextureSize and used as the origin of the scene raycast.
        /// </summary>
        public Vector3 mpos; // Variables

        public UnityEvent OnMouseDownEvents;
        public UnityEvent OnMouseUpEvents;

        public UnityEvent OnMouseEnterEvents;
        public UnityEvent OnMouseExitEvents;

        public bool IsMouseEnter;

        public bool isFullScreen;
        public bool isDragging;
        // Start is called before the first frame update
        void Start()
        {
            PIPRect = gameObject.GetComponent<RectTransform>();
            InitSizeDelta = PIPRect.sizeDelta;
            SetRenderTextureSize();
            if (!MouseOverGO)
            {
                MouseOverGO = gameObject;
            }
        }
        public void SetActiveState(bool state)
        {
            RelatedCam.gameObject.SetActive(state);
            // Shows or hides the whole window by toggling its parent together with the camera that
            // feeds it.
            transform.parent.gameObject.SetActive(state);
        }
        public void SetFullScreenl(bool state)
        {
            // Only records the flag; no layout or camera changes here.
            isFullScreen = state;
        }
        // Update is called once per frame
        void Update()
        {
            // Keeps the BoxCollider the size of the parent rect so Unity's OnMouse messages for
            // this component cover the whole visible window as it is resized.
            gameObject.GetComponent<BoxCollider>().size = new Vector3(transform.parent.GetComponent<RectTransform>().rect.width, transform.parent.GetComponent<RectTransform>().rect.height, 1);

            // Example: a 400 by 300 rect gives 1.333, so the scene image is not stretched in the
            // rect; a zero height would give an infinite or NaN aspect.
            float aspect = PIPRect.sizeDelta.x / (float)PIPRect.sizeDelta.y;

            RelatedCam.MainCamera.GetComponent<PipCamSettings>().SetAspectRatio(aspect);


            if (CanInteract)
            {
                if (IsMouseOver)
                {
                    // Covers frames where OnMouseOver set IsMouseOver without an enter, so the
                    // enter events still fire once.
                    if (!IsMouseEnter)
                    {
                        OnMouseEnter();
                    }

                    //TouchController
                    #region TouchControll
                    if (Input.touchCount == 2)
                    {
                        // Store both touches.
                        Touch touchZero = Input.GetTouch(0);
                        Touch touchOne = Input.GetTouch(1);

                        // Find the position in the previous frame of each touch.
                        Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                        Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                        // Find the magnitude of the vector (the distance) between the touches in each frame.
                        float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                        float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                        // Find the difference in the distances between each frame.
                        float deltaMagnitudeDiff = (touchDeltaMag - prevTouchDeltaMag) * CamPinchMulti;

                        // Otherwise change the field of view based on the change in distance between the touches.
                        RelatedCam.OuterZoomInput(deltaMagnitudeDiff);
                    }
                    else if (Input.touchCount > 2)
                    {
                        Vector2 p = new Vector2(0, 0);
                        foreach (Touch touch in Input.touches)
                        {
                            p.x += touch.deltaPosition.x;
                            p.y += touch.deltaPosition.y;
                        }
                        p = p / (float)Input.touchCount;
                    }
                    #endregion

                    if (IsMouseOver)
                    {
                        if (Input.GetMouseButton(1))
                        {
                            RelatedCam.OuterRmouseclick();
                        }

                    }
                    if (Input.GetAxis("Mouse ScrollWheel") != 0 && IsMouseOver)
                    {
                        float value = Input.GetAxis("Mouse ScrollWheel");
                        // Negated so that a forward scroll, a positive axis value, and spreading
                        // two fingers both send a negative value to OuterZoomInput.
                        RelatedCam.OuterZoomInput(-value);
                    }


                    // Refreshes mpos from this frame's mouse position before it becomes the ray
                    // origin.
                    SetRenderTextureSize();
                    // The ray starts from the scene camera, not the UI camera, so hits are objects
                    // inside the picture shown in the window.
                    var mouseRay = RelatedCam.MainCamera.ScreenPointToRay(mpos);
                    RaycastHit hit;
                    if (Physics.Raycast(mouseRay, out hit, Mathf.Infinity, RelatedCam.lm))
                    {
                        Debug.DrawLine(mouseRay.origin, hit.point);

                        // A new target sends OnMouseExit to the old one and OnMouseEnter to
                        // itself. Over and button messages go out only on later frames while the
                        // same object stays hit, so a click on the frame the target changes is not
                        // forwarded.
                        if (hit.transform.gameObject != MouseOverGO)
                        {
                            if (MouseOverGO)
                            {
                                // DontRequireReceiver lets the message go to any object, whether
                                // or not it has a handler.
                                MouseOverGO.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                            }
                            MouseOverGO = hit.transform.gameObject;
                            MouseOverGO.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
                        }
                        else
                        {
                            MouseOverGO.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
                            if (Input.GetMouseButtonDown(0))
                            {
                                MouseOverGO.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                            }
                            if (Input.GetMouseButtonUp(0))
                            {
                                MouseOverGO.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                            }
                        }
                    }
                    else
                    {
                        // The ray missed everything, so the last hovered object is closed out once
                        // and cleared; the next hit then counts as a fresh enter.
                        if (MouseOverGO)
                        {
                            MouseOverGO.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                            MouseOverGO = null;
                        }
                        Debug.DrawLine(mouseRay.origin, mouseRay.GetPoint(100f));
                    }


                }
            }

        }
        public void MoveCamExternal()
        {
            StartCoroutine(MoveCamIe());
        }
        IEnumerator MoveCamIe()
        {
            // Polls every 0.01 s, at most once per frame, while the left button is held, and sends
            // the reversed mouse movement since the last poll: a move from x 100 to 110 gives
            // dir.x = -10.
            Vector3 initMousePos = Input.mousePosition;
            Vector2 dir = Input.mousePosition;
            while (Input.GetMouseButton(0))
            {
                // Movement is applied only on desktop devices; elsewhere the loop just waits for
                // the release.
                if (SystemInfo.deviceType == DeviceType.Desktop)
                {
                    dir.x = (initMousePos.x - Input.mousePosition.x);
                    dir.y = (initMousePos.y - Input.mousePosition.y);

                    initMousePos = Input.mousePosition;
                    RelatedCam.movecamY(dir);
                }

                yield return new WaitForSeconds(0.01f);
            }
        }
        public void RotateCamExternal()
        {
            StartCoroutine(RotateCamIe());
        }
        IEnumerator RotateCamIe()
        {
            Vector3 initMousePos = Input.mousePosition;
            Vector2 dir = Input.mousePosition;
            while (Input.GetMouseButton(0))
            {
                // Skipped while two or more touches are down, which leaves those gestures to the
                // touch code in Update.
                if (Input.touchCount < 2)
                {
                    dir.x = (initMousePos.x - Input.mousePosition.x);
                    dir.y = (initMousePos.y - Input.mousePosition.y);

                    initMousePos = Input.mousePosition;
                    // RotatecamY returns a coroutine, so each poll starts a new one on this
                    // component.
                    StartCoroutine(RelatedCam.RotatecamY(dir));
                }

                yield return new WaitForSeconds(0.01f);
            }

            Debug.Log("done");
        }
        public void SetRenderTextureSize()
        {
            // Gives the screen point a depth equal to the z distance from CalcCam to the window,
            // so ScreenToWorldPoint lands on the window's plane.
            Vector3 mouseOrgPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.transform.position.z - CalcCam.transform.position.z);
            mouseOrgPos = CalcCam.ScreenToWorldPoint(mouseOrgPos);
            // In the window's local space, the formula below treats -width/2 to +width/2 as the
            // rect's span, which matches the rect only when its pivot is centred.
            mouseOrgPos = transform.InverseTransformPoint(mouseOrgPos);
            // Example: width 400 and local x -100 give (-100 + 200) / 400 = 0.25, which times a
            // 1920 pixel wide scene camera gives 480.
            mpos.x = (mouseOrgPos.x + (PIPRect.sizeDelta.x / 2)) / PIPRect.sizeDelta.x * RelatedCam.MainCamera.pixelWidth;
            mpos.y = (mouseOrgPos.y + (PIPRect.sizeDelta.y / 2)) / PIPRect.sizeDelta.y * RelatedCam.MainCamera.pixelHeight;
        }

        public void OnMouseDown()
        {
            if (CanInteract)
            {
                OnMouseDownEvents.Invoke();
                // Listeners run before RelatedCam is told about the press.
                RelatedCam.OuterControlRotationAndDouble();
            }
        }
        public void OnMouseUp()
        {
            if (CanInteract)
            {
                OnMouseUpEvents.Invoke();
            }
        }
        public void OnMouseOver()
        {
            // Unity calls this every frame the cursor is over this object's collider.
            IsMouseOver = true;
        }
        public void OnMouseEnter()
        {
            IsMouseEnter = true;
            OnMouseEnterEvents.Invoke();
            // Also sets IsMouseOver so that Update's input branch runs on the entering frame.
            IsMouseOver = true;
        }
        public void OnMouseExit()
        {
            IsMouseEnter = false;
            OnMouseExitEvents.Invoke();
            // Clearing both flags stops all scene input in Update until the cursor comes back.
            IsMouseOver = false;
        }
        public void DragCam()
        {
            // Prevents a second drag coroutine from starting while one still follows the button.
            if (!isDragging)
            {
                isDragging = true;
                StartCoroutine(DragCamIe());
            }
        }
        public void Activate()
        {
            CanInteract = true;
        }
        IEnumerator DragCamIe()
        {
            // Offset between the grab point and the parent's position, kept so the window moves
            // with the cursor instead of jumping its origin onto it.
            Vector3 Diff = CalcCam.ScreenToWorldPoint(Input.mousePosition) - PIPParent.transform.position;
            while (Input.GetMouseButton(0))
            {
                // Only x and y follow the cursor; z is kept so the window stays at its depth.
                PIPParent.transform.position = new Vector3((CalcCam.ScreenToWorldPoint(Input.mousePosition) - Diff).x, (CalcCam.ScreenToWorldPoint(Input.mousePosition) - Diff).y, PIPParent.transform.position.z);

                yield return new WaitForSeconds(0.01f);
            }

            // Cleared only once the button is released, so DragCam calls made during a drag do
            // nothing.
            isDragging = false;
        }
    }

}

/*
 * Drives an orbit camera: this component's transform is a pivot, and MainCamera sits at a negative
 * local z whose magnitude is the viewing distance. Each frame Update checks the block flag, outer
 * control, canmove and whether the pointer is over the viewport. Only if all pass does it run
 * pinch zoom, multi-finger pan, scroll zoom, the interpolated zoom step, rotation and the click
 * handlers, in that order. The drag coroutine movecam writes CurrentRotationMovePower, which
 * HandleRotation turns into rotation. SetLerpiZoom sets a zoom target that ChangeLerpiZoomPosition
 * approaches over a short interval. MoveToLocation saves canmove in originalCanMove and restores
 * it when its tween completes, and a static set of UI objects blocks input for every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Object = System.Object;

namespace SELVEVIK.RuntimeManagment
{
    public class camera : MonoBehaviour
    {
        [Header("Layers Data")]
        public Camera MainCamera;
        /// <summary>
        /// Raycast mask in normal mode; GetActiveLayerMask picks LmOperation when isOperation is
        /// set, otherwise LmIso when IsIso is set, otherwise this one.
        /// </summary>
        public LayerMask lm;
        public LayerMask LmIso;
        public LayerMask LmOperation;
        /// <summary>
        /// Start overwrites index 0 with the camera's culling mask at startup, so SetLayerMask(0)
        /// restores the original mask.
        /// </summary>
        public LayerMask[] LayerMaskOptions;
        /// <summary>
        /// Index 0 is likewise replaced in Start with the camera's startup clear flags, for
        /// SetClearFlags(0).
        /// </summary>
        public CameraClearFlags[] ClearFlagsOption;
        /// <summary>
        /// Viewport rect that SetScreenMode(false) applies; SetScreenMode(true) uses the full
        /// viewport instead.
        /// </summary>
        public Rect DivideCamSize;

        /// <summary>
        /// Start replaces this with modelSize * 100, so a model with bounds volume 8 gives 800; it
        /// normalises the distance fed to ZoomGraph and is the far clamp in OuterControlZoom.
        /// </summary>
        public float max_distance { get; private set; } = 1500;
        public float min_distance { get; private set; } = 0.1f;
        /// <summary>
        /// Seconds for the CenterAroundPoint tweens, multiplied by Time.timeScale before use.
        /// </summary>
        public float FocusObjectTime = 2;

        /// <summary>
        /// Pinch zoom scale; SetTouchMulti maps 0..1 to 0.01..10.
        /// </summary>
        public float CamPinchMulti = 0.01f;
        float MobilePanSensitivity = 0.01f;
        float PanSensitivity = 0.5f;
        /// <summary>
        /// Pixel radius within which a second click still counts as a double click; SetTouchMulti
        /// and SetTouchRotateMulti also use it as the upper end of their ranges.
        /// </summary>
        const float MaxAllowedMovement = 10;
        /// <summary>
        /// Multiplier applied to the rotation power once per rendered frame, not scaled by
        /// deltaTime. From 4 it falls to the 0.2 cutoff after about 11 frames.
        /// </summary>
        public float CamDeceleration = 0.75f;

        private float cameraRotateTime = 0.5f;
        /// <summary>
        /// Duration of the rotation and move tweens in FocusCameraOnHitPoint.
        /// </summary>
        const float CameraRotateTime = 0.5f;
        [Header("Zoom behavior")] [SerializeField]
        private float zoomBaseMultiplier=5;

        /// <summary>
        /// Scales scroll and outer zoom speed; SetUserSettingsZoomSensitivity keeps it in 0.5..1,
        /// while SetStartNormalValues sets 15.
        /// </summary>
        float userSettingsZoomSensitivity = 0.5f;
        const float maxZoomSensitivity = 1f;
        const float minZoomSensitivity = 0.5f;

        /// <summary>
        /// Interpolated zoom runs only while timeZooming &lt; timeToZoom; starting at 1 against 0.5
        /// means nothing moves until SetLerpiZoom resets it.
        /// </summary>
        float timeZooming = 1;
        float timeToZoom = 0.5f;
        [Header("Pip")]
        public Vector2 OuterMovePower;
        public Vector2 OuterRotatePower;
        public float MobileMulti;


        /// <summary>
        /// Scale for three-or-more-finger panning; SetTouchRmouseMulti maps 0..1 to 600..1100.
        /// </summary>
        public float RmouseTouches = 0.01f;

        /// <summary>
        /// Maximum seconds between two presses for CheckDoubleClick to treat them as a double
        /// click.
        /// </summary>
        const float DoubleClickThreshold = 0.3f;
        private float doubleClickTimeWindow = 0.3f;
        private float maxAllowedMovement = 10f;
        private float doubleClickThreshold = 0.4f;

        /// <summary>
        /// Pinch scale factor, also reused in MoveToLocation as the 0.01 threshold below which a
        /// move or distance change is treated as already done.
        /// </summary>
        const float MobileZoomSensitivityMultiplier=0.01f;
        
        [Header("Camera movement")] 
        public float turnspeed;
        public float yawspeed;
        public float yawmax;
        public float yawmin;
        public float rightMouseMoveLimit;

        /// <summary>
        /// Shared scratch value holding the latest ZoomGraph sample; each zoom or pan method
        /// overwrites it before using it.
        /// </summary>
        public float Multi;
        public AnimationCurve ZoomGraph;
        public float zoom_speed;
        public float Updatezoom_speed;
        /// <summary>
        /// Zoom bookkeeping in abstract units: zoomTarget accumulates requested zoom, zoomCurrently
        /// tracks how far it has been applied, and StartZoom is the value at the start of the
        /// current interval. None of them is the camera's z.
        /// </summary>
        private float StartZoom;
        private float zoomCurrently;
        private float zoomTarget;


        /// <summary>
        /// Bounds for zoom_speed in SetTouchMulti, derived from model size in
        /// CalculateZoomSpeedByModelSize.
        /// </summary>
        private float minZoomSpeed = 1f;
        private float maxZoomSpeed = 5f;
        Vector2 LastTouchPos = Vector2.zero;
        [Header("Indicators")]
        public int click_count;

        /// <summary>
        /// Master movement switch; the drag coroutines end as soon as it turns false. Only
        /// SetCanMove writes it inside this class.
        /// </summary>
        public bool canmove;
        public bool IsIso;
        public bool isOperation;
        /// <summary>
        /// When true, Update ignores direct input so the Outer* methods drive the camera.
        /// </summary>
        public bool IsOuterControl = false;

        /// <summary>
        /// True only while movecam's drag loop runs; HandleRotation does nothing otherwise.
        /// </summary>
        public bool IsCamMoving = false;

        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isCameraZooming;
        [SerializeField] private ScriptableVariable<Transform> cachedCameraTransform;
        /// <summary>
        /// Updated every frame from IsMouseInRightPosition and read by Update and the click
        /// handlers.
        /// </summary>
        [SerializeField] private ScriptableVariable<bool> isCameraInRightPosition;
        /// <summary>
        /// Not serialized; Awake resolves it by name from GlobalScriptableData.
        /// </summary>
        private ScriptableVariable<bool> blockCameraMovement;
        [SerializeField] private ScriptableVariable<bool> checkCameraCollision;

        [Header("Other")]
        public bool IgnoreUI = false;
        private float modelSize;
        /// <summary>
        /// Static, so all instances share it; any raycast hit on one of these objects stops camera
        /// input.
        /// </summary>
        static HashSet<GameObject> UIObjectToIgnore=new HashSet<GameObject>();
        GameObject lastClickedObject;
        Vector3 firstClickPosition;
        float lastClickTime;
        int clickCount;
        private float zoomVelocity;
        /// <summary>
        /// x is pitch and y is yaw in degrees per frame, written by movecam and consumed and damped
        /// by HandleRotation.
        /// </summary>
        private Vector2 CurrentRotationMovePower;
        private Vector3 lastMouseSpeed;
        Tween moveTween;
        Tween currentRotationTween;
        Tweener currentZoomTween;
        /// <summary>
        /// Created in Awake with SetCanMove passed as its callback.
        /// </summary>
        public MultiCondition canMoveController;

        /// <summary>
        /// Single bit of the layer named "Water".
        /// </summary>
        int collisionLayerMask;
        /// <summary>
        /// Last listener that was enabled when HandleMultipleListeners disabled all of them;
        /// OnDestroy re-enables it.
        /// </summary>
        private AudioListener previousAudioListener;
        /// <summary>
        /// canmove as it was before MoveToLocation locked the camera; a held value means a move is
        /// pending restoration.
        /// </summary>
        Option<bool> originalCanMove;

        private void Awake()
        {
            // If no layer is named "Water", NameToLayer returns -1, and C# masks the shift count
            // to 31, giving the top bit.
            collisionLayerMask = 1 << LayerMask.NameToLayer("Water");
            canMoveController=new MultiCondition(true,false,SetCanMove);
            GlobalScriptableData.GetScriptableVariable<bool>("Block Camera Movement").Match(variable =>
            {
                blockCameraMovement=variable;
            },()=>Debug.LogError("Block Camera Movement variable not found in 'Global Scriptable Data'"));
            // Starts every session with camera movement unblocked.
            blockCameraMovement.Value=false;
            
            // Publishes the camera transform so other code can read it through the shared
            // variable.
            if (cachedCameraTransform) cachedCameraTransform.Value = MainCamera.transform;
            
        }

        private void OnDestroy()
        {
            // Hands audio back to the listener that was disabled when this camera took over.
            if(!previousAudioListener.IsNull())previousAudioListener.enabled=true;
        }

        // Use this for initialization
        void Start()
        {
            // The model's bounds volume sets the scale for zoom speed and maximum distance;
            // without a model it falls back to 1.
            if (UIData.Instance && UIData.Instance.SceneData.MainModel)
            {
                modelSize=UIData.Instance.SceneData.MainModel.GetMaxBounds().Volume();
            }
            else
            {
                //at least 1;
                modelSize=1;
            }

            // Must run after modelSize is set, since both the zoom speed bounds and max_distance
            // derive from it.
            CalculateZoomSpeedByModelSize();
            max_distance = modelSize*100;
            // Makes sure index 0 exists before the camera's current mask is stored there.
            if (LayerMaskOptions.Length == 0)
            {
                LayerMaskOptions = new LayerMask[1];
            }
            LayerMaskOptions[0]=(LayerMask)MainCamera.cullingMask;
            
            if (ClearFlagsOption.Length == 0)
            {
                ClearFlagsOption = new CameraClearFlags[1];
            }

            ClearFlagsOption[0]=MainCamera.clearFlags;
            
            // Lets the section box query this camera's pointer test as a delegate.
            WorldSpaceTransitions.CappedSectionBox.isNotOverUI=IsMouseInRightPosition;

            HandleMultipleListeners();
        }

        private void CalculateZoomSpeedByModelSize()
        {
            // The cube root of the volume approximates one edge of the model: a volume of 1000
            // gives about 9.98, and maxZoomSpeed is then about 160.
            minZoomSpeed = Mathf.Pow(modelSize, 0.333f);
            maxZoomSpeed = minZoomSpeed * 16f;
        }

        void Update()
        {
            // Runs before the early returns, so the shared flag stays current even while the
            // camera is blocked.
            isCameraInRightPosition.SetWithoutNotify(IsMouseInRightPosition());
            
            if(blockCameraMovement.Value) return;
            if(IsOuterControl||!canmove||!isCameraInRightPosition.Value) return;

            Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            // Cleared every frame; HandleTwoFingerTouch sets it again only while a pinch changes
            // the finger spread.
            if(isCameraZooming)isCameraZooming.SetWithoutNotify(false);
            // Input first adjusts the zoom target, then ChangeLerpiZoomPosition applies it in the
            // same frame, before rotation and clicks.
            HandleTwoFingerTouch(screenSize);
            HandleMoreThanTwoFingerTouch(screenSize);
            HandleZoom();
            ChangeLerpiZoomPosition();
            HandleRotation();
            HandleSingleClick(screenSize);
            HandleRightClick(screenSize);
        }

        void HandleMultipleListeners()
        {
            //Ensures that there will be only 1 audio listener (if there are more disables them and turns on only on camera)
            AudioListener[] listeners=FindObjectsOfType<AudioListener>();
            if (listeners.Length>1&&MainCamera!=null&&MainCamera.gameObject!=null)
            {
                Debug.Log("Multiple audio listeners found - setting only 1 as active");
                
                listeners.ForEach(x =>
                {
                    // Records whichever enabled listener comes last in array order.
                    if(x.enabled)previousAudioListener =x;
                    x.enabled=false;
                    
                });   
                // The camera's own listener, if it has one, is the one left enabled.
                if(MainCamera.gameObject.TryGetComponent(out AudioListener listener))listener.enabled=true;

            }
        }

        public void SetCanMove(bool action)
        {
            canmove = action;
        }

        public void SetUserSettingsZoomSensitivity(float value)
        {
            // Maps a 0..1 setting onto 0.5..1, so 0.5 gives 0.75; Mathf.Lerp clamps values outside
            // 0..1.
            userSettingsZoomSensitivity = Mathf.Lerp(0.5f,1f, value);
        }

        public void SetMinimumDistance(float distance)
        {
            min_distance = distance;
        }

        public void SetMaximumDistance(float distance)
        {
            max_distance = distance;
        }

        public void SetTouchMulti(float percent)
        {
            CamPinchMulti = Mathf.Lerp(MobileZoomSensitivityMultiplier, MaxAllowedMovement, percent);
            // Zoom speed spans the model-size bounds, so at 0.5 with a volume of 1000 it is about
            // 84.
            zoom_speed = Mathf.Lerp(minZoomSpeed, maxZoomSpeed, percent);
        }

        public void SetTouchRmouseMulti(float percent)
        {
            //a little bit more highly customised than the camera speed
            RmouseTouches = Mathf.Lerp(600, 1100, percent);
            // Mobile and mouse pan sensitivities scale with the same percent but over different
            // ranges.
            MobilePanSensitivity = Mathf.Lerp(0.5f, 2.5f, percent);
            PanSensitivity = Mathf.Lerp(0.2f, 1f, percent);
        }

        public void SetTouchRotateMulti(float percent)
        {
            MobileMulti = Mathf.Lerp(0.05f, 0.35f, percent);
            // Yaw speed shares its upper end with the double-click radius.
            turnspeed=Mathf.Lerp(0.5f,MaxAllowedMovement,percent);
        }

        private void HandleTwoFingerTouch(Vector2 screenSize)
        {
            if (Input.touchCount != 2) return;

            // Dividing by screen size makes finger positions fractions of the screen, so pinch
            // strength does not depend on resolution.
            Vector2 touch1Pos = Input.GetTouch(0).position / screenSize;
            Vector2 touch2Pos = Input.GetTouch(1).position / screenSize;
            // Each touch's position last frame is its current position minus deltaPosition.
            Vector2 oldTouch1Pos = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) / screenSize;
            Vector2 oldTouch2Pos = (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition) / screenSize;

            // This is new spread minus old spread. It is positive when the fingers move apart.
            var zoom = (touch1Pos - touch2Pos).magnitude - (oldTouch1Pos - oldTouch2Pos).magnitude;
            isCameraZooming.SetWithoutNotify(Mathf.Abs(zoom) > 0);
            // A spread change of 0.1 screen widths with CamPinchMulti 1 adds 0.001 times the last
            // computed Updatezoom_speed to the zoom target.
            SetLerpiZoom(zoom * MobileZoomSensitivityMultiplier * CamPinchMulti);
        }

        private void HandleMoreThanTwoFingerTouch(Vector2 screenSize)
        {
            if (Input.touchCount <= 2) return;

            Vector2 delta = Vector2.zero;
            foreach (Touch touch in Input.touches)
            {
                // Sums each finger's movement as a fraction of the screen; dividing by touchCount
                // averages it.
                delta += ((touch.deltaPosition) / screenSize);
            }

            delta /= Input.touchCount;
            // Pan strength follows ZoomGraph at the normalised distance, then movecamY applies its
            // own multipliers on top.
            movecamY(delta *
                     ((RmouseTouches * ZoomGraph.Evaluate(Mathf.Abs(MainCamera.transform.localPosition.z / max_distance)))));
        }

        private void HandleZoom()
        {
            float ScrollInput = Input.GetAxis("Mouse ScrollWheel");
            // With no scroll input, neither the zoom speed nor the min-distance check runs this
            // frame.
            if(ScrollInput==0) return;
            
            float newDistance = Mathf.Abs(MainCamera.transform.localPosition.z);
            Multi = -ZoomGraph.Evaluate(newDistance / Mathf.Abs(max_distance));
            // Speed scales with the current distance: zoom_speed 2, sensitivity 0.75 and distance
            // 10 give 15, so far cameras zoom in larger steps.
            Updatezoom_speed = zoom_speed*userSettingsZoomSensitivity * newDistance;
            // Scroll values of 0.05 or less do not change the zoom target.
            if (Mathf.Abs(ScrollInput) > 0.05)
            {
                if (isCameraInRightPosition.Value)
                {
                    SetLerpiZoom(ScrollInput);
                }
            }
            // If the camera's local z has gone past min_distance on the positive side, its local
            // position is reset to a vector of length min_distance built from the pivot rotation
            // and local -z.
            if (MainCamera.transform.localPosition.z > min_distance)
            {
                Vector3 direction = transform.rotation * new Vector3(0,0,-1) * Mathf.Abs(min_distance);
                float slowdown = GetObstacleSlowdownFactor(direction);
                MainCamera.transform.localPosition = slowdown * (direction);
            }
        }

        private void SetLerpiZoom(float zoom)
        {
            // Requests accumulate, so several scroll ticks before the interval ends add up.
            zoomTarget += zoom * Updatezoom_speed;
            // Restarts the interval from the current applied amount, so the remaining gap is
            // covered in 0.1 s.
            timeZooming = 0;
            StartZoom = zoomCurrently;
            if (zoomTarget - StartZoom != 0)
            {
                timeToZoom = 0.1f;
            }
            else
            {
                // A zero gap disables interpolation, since timeZooming (0) is not below 0 either.
                timeToZoom = 0;
            }
        }

        private void ChangeLerpiZoomPosition()
        {
            if (!(timeZooming < timeToZoom)) return;

            // Per-frame share of the gap, so the whole gap is covered over timeToZoom: a 3-unit
            // gap over 0.1 s at 60 fps moves about 0.5 per frame.
            float toAdd = Time.deltaTime * (zoomTarget - StartZoom) / timeToZoom;
            zoomCurrently += toAdd;
            var disToObstecle = CheckObstacleAheadDis();
            // Stops when an obstacle on the centre ray is closer than min_distance while zooming
            // in, or when a forward step would bring the camera within 0.05 of the pivot.
            if ((disToObstecle < min_distance && zoomTarget > zoomCurrently)
                || (MainCamera.transform.localPosition.z > -0.05f && toAdd > 0))
            {
                // Dropping the remaining target and pushing timeZooming past the interval ends
                // this zoom.
                zoomTarget = zoomCurrently;
                
                timeZooming = timeToZoom + 1;
            }
            else
            {
                // Positive steps move the camera along the pivot's forward axis, towards the
                // pivot.
                Vector3 direction = transform.rotation * new Vector3(0,0,toAdd);
                float slowdown = GetObstacleSlowdownFactor(direction);
                MainCamera.transform.position +=(slowdown * (direction));
                timeZooming += Time.deltaTime;
               
            }
        }

        private void HandleSingleClick(Vector2 screenSize)
        {
            // Requires a fresh left press over the viewport with fewer than two touches.
            if (!Input.GetMouseButtonDown(0) || !isCameraInRightPosition.Value || Input.touchCount >= 2) return;

            // The same press starts the rotation drag and counts towards a double click.
            StartCoroutine(movecam());
            CheckDoubleClick();
        }

        private void HandleRightClick(Vector2 screenSize)
        {
            if (!Input.GetMouseButtonDown(1) || !isCameraInRightPosition.Value || Input.touchCount >= 2) return;

            StartCoroutine(movecamY());
        }

        private void HandleRotation()
        {
            // Rotation applies only during a drag and above a power of 0.2, so small jitters are
            // ignored.
            if (!IsCamMoving || CurrentRotationMovePower.magnitude <= 0.2f) return;
            // While the pan or zoom hotkey is held, rotation is suspended.
            if (HotkeyManager.IsKey(HotKey.Pan) || HotkeyManager.IsKey(HotKey.Zoom)) return;
              

            CurrentRotationMovePower *= CamDeceleration;

            // Pitch turns about the pivot's right axis and yaw about world up.
            Quaternion rot = Quaternion.AngleAxis(CurrentRotationMovePower.x, transform.right);
            Quaternion rot2 = Quaternion.Euler(0, CurrentRotationMovePower.y, 0);
            // The predicted camera position feeds GetObstacleSlowdownFactor; the factor is
            // squared, and since it returns 1 the rotation is not changed.
            var newPosition = MainCamera.transform.position.RotateAround(transform.position, rot2 * rot);
            var slowdown = GetObstacleSlowdownFactor(newPosition-MainCamera.transform.position);
            slowdown *= slowdown;
            // Pitch is in local space and yaw in world space, so yawing never adds roll.
            transform.Rotate(CurrentRotationMovePower.x * slowdown, 0, 0);
            transform.Rotate(0, CurrentRotationMovePower.y * slowdown, 0, Space.World);
        }


        public static void AddUIElementsToIgnore(List<GameObject> uiElement, bool includeChildren = false)
        {
            uiElement.ForEach(element => AddUIElementToIgnore(element, includeChildren));
        }

        public static void AddUIElementToIgnore(GameObject uiElement, bool includeChildren = false)
        {
            // HashSet semantics make adding an object twice harmless.
            UIObjectToIgnore.Add(uiElement);

            if (!includeChildren) return;

            // GetComponentsInChildren also returns a Selectable on the root itself, so this covers
            // selectable descendants and the root.
            foreach (var child in uiElement.GetComponentsInChildren<Selectable>())
                UIObjectToIgnore.Add(child.gameObject);
        }

        public static void RemoveIgnoredUIElement(GameObject UIElement, bool includeChildren = false)
        {
            UIObjectToIgnore.Remove(UIElement);

            if (!includeChildren) return;

            // Mirrors the add: removes the element and, optionally, every Selectable below it.
            foreach (var child in UIElement.GetComponentsInChildren<Selectable>())
            {
                UIObjectToIgnore.Remove(child.gameObject);
            }
        }

        public static void ClearEmptyUIElementsToIgnore()
        {
            // Deferred three frames, then destroyed entries are removed; Unity's overloaded null
            // check catches destroyed objects.
            SELVEVIK.Tools.Functions.instance.CallInXFrames(() =>
            {
                UIObjectToIgnore.RemoveWhere(obj =>
                    obj == null || obj.IsNull());
            }, 3);
        }

        public bool IsMouseInRightPosition()
        {
            // IgnoreUI skips both the viewport and UI checks.
            if (IgnoreUI) return true;
            
            // Strict inequalities mean a pointer exactly on the viewport edge counts as outside.
            var pixelRectInPosition = Input.mousePosition.x > MainCamera.pixelRect.x &&
                                      Input.mousePosition.x < (MainCamera.pixelRect.x + MainCamera.pixelRect.width) && 
                                      Input.mousePosition.y > MainCamera.pixelRect.y &&
                                      Input.mousePosition.y < (MainCamera.pixelRect.y + MainCamera.pixelRect.height);
            if (!pixelRectInPosition) return false;
                                  
            //Prevent camera movement if pointer is over specific UI
            var val = IsPointerOverGameObjectMultiPlatform();
            if (val.HasValue && UIObjectToIgnore != null)
            {
                // pointerId is the -1 that IsPointerOverGameObjectMultiPlatform returns.
                var currentEventData =
                    new PointerEventData(EventSystem.current) {pointerId = val.Value, position = Input.mousePosition};
                var results = new List<RaycastResult>();

                EventSystem.current.RaycastAll(currentEventData, results);

                foreach (var o in results)
                {
                    // Input is blocked only by registered objects or one named "SceneWindow".
                    if (UIObjectToIgnore.Contains(o.gameObject) || o.gameObject.name == "SceneWindow")
                        return false;
                }
            }

            // Any other UI under the pointer does not stop camera input.
            return true;
        }

        /// <summary>
        /// Returns null with no EventSystem or when the pointer is not over UI, otherwise -1.
        /// </summary>
        int? IsPointerOverGameObjectMultiPlatform()
        {
            if (EventSystem.current == null)
                return null;

            if (!EventSystem.current.IsPointerOverGameObject())
                return null;

            return -1;
        }

        /// <summary>
        /// Pans the pivot each frame while the right button is held and canmove stays true.
        /// </summary>
        IEnumerator movecamY()
        {
            Vector3 lastMousePosition = Input.mousePosition;
            Vector3 currentMoveDirection = Vector3.zero;
            float smoothFactor = 0.1f;

            while (Input.GetMouseButton(1) && canmove)
            {
                // Stops any iTween move so user panning takes over at once.
                StopMoveToLocation();
                // Local z is negative, so multi is negative and cancels the -1 factors below. With
                // z -10, limit 0.1 and sensitivity 0.5, multi is -0.025, and a 20 px move gives
                // 0.5 units.
                float multi = rightMouseMoveLimit * MainCamera.transform.localPosition.z*PanSensitivity*0.05f;
                Vector3 deltaPosition = Input.mousePosition - lastMousePosition;
                lastMousePosition = Input.mousePosition;

                Vector3 moveRight = MainCamera.transform.right * (-1 * deltaPosition.x);
                Vector3 moveUp = MainCamera.transform.up * (-1 * deltaPosition.y);

                Vector3 rawMoveDirection = (moveRight + moveUp)*multi;
                // Each frame covers 10% of the gap to the raw step, so panning ramps up and eases
                // out over several frames.
                currentMoveDirection = Vector3.Lerp(currentMoveDirection, rawMoveDirection, smoothFactor);


                float slowdown = GetObstacleSlowdownFactor(currentMoveDirection);
                transform.position += (slowdown * currentMoveDirection);
                yield return null;
            }
        }

        /// <summary>
        /// Returns 1 for any direction, so callers' movements are applied at full size.
        /// </summary>
        private float GetObstacleSlowdownFactor(Vector3 direction)
        {
            var slowdown=1f;
            return slowdown;
        }

        private void CheckDoubleClick()
        {
            float currentTime = Time.time;
            float elapsedTime = currentTime - lastClickTime;

            // A first click, or a gap of more than 0.3 s, starts a new sequence.
            if (clickCount == 0 || elapsedTime > DoubleClickThreshold)
            {
                RegisterFirstClick();
            }
            else if (clickCount == 1 && IsDoubleClickValid())
            {
                ExecuteDoubleClickAction();
                ResetClickCount();
            }
            else
            {
                // Any other case clears the count, so the next press registers as a first click
                // again.
                ResetClickCount();
            }

            // Timestamp updates on every call, including the one that completes a double click.
            lastClickTime = Time.time;
        }

        private void RegisterFirstClick()
        {
            firstClickPosition = Input.mousePosition;
            clickCount = 1;
        }

        private bool IsDoubleClickValid()
        {
            // Distance is in screen pixels between the first press and the current pointer.
            float distance = Vector3.Distance(firstClickPosition, Input.mousePosition);
            if (distance > MaxAllowedMovement)
            {
                ResetClickCount();
                return false;
            }

            return distance <= MaxAllowedMovement;
        }

        private void ExecuteDoubleClickAction()
        {
            // Uses an unlimited-range ray under the pointer with the active mode's mask; a miss
            // leaves the camera unchanged.
            if (Physics.Raycast(MainCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit,
                float.PositiveInfinity, GetActiveLayerMask()))
            {
                FocusCameraOnHitPoint(hit.point);
            }
        }

        private LayerMask GetActiveLayerMask()
        {
            return isOperation ? LmOperation : (!IsIso ? lm : LmIso);
        }

        private void FocusCameraOnHitPoint(Vector3 hitPoint)
        {
            // Kill(false) stops an earlier focus rotation without jumping to its end.
            if (currentRotationTween != null && currentRotationTween.IsActive())
            {
                currentRotationTween.Kill(false);
            }
            
            // Detaching the camera first lets the pivot move to the hit point without carrying the
            // camera along.
            MainCamera.transform.parent = transform.parent;
            transform.position = hitPoint;
            // LookAt points the pivot at the camera, and the 180-degree turn makes its forward run
            // from the camera towards the hit.
            transform.LookAt(MainCamera.transform);
            transform.Rotate(Vector3.up, 180);
            // Reparenting keeps the camera's world pose, leaving a local rotation that the tween
            // below removes.
            MainCamera.transform.parent = transform;
            CursorUtils.SetCursorToSelection();
            // SetUpdate(true) keeps the tween running regardless of timeScale; the selection
            // cursor shows until it completes.
            currentRotationTween =
                MainCamera.transform.DOLocalRotate(Vector3.zero, CameraRotateTime)
                    .SetEase(Ease.InOutCubic).SetUpdate(true)
                    .OnComplete(CursorUtils.SetCursorToNormal);
            // Only cameras more than 1 unit from the hit move, to local (0,0,-1), which also
            // zeroes local x and y.
            if (Vector3.Distance(MainCamera.transform.position, hitPoint) > 1)
            {
                MainCamera.transform.DOLocalMove(new Vector3(0, 0, -1), CameraRotateTime).SetEase(Ease.InOutCubic);
            }

        }

        private void ResetClickCount()
        {
            clickCount = 0;
            // Clearing the count and stored position lets the next press start a fresh
            // double-click sequence.
            firstClickPosition = Vector3.zero;
        }

        /// <summary>
        /// Only samples input; HandleRotation applies the power each frame while IsCamMoving is
        /// true.
        /// </summary>
        public IEnumerator movecam()
        {
            if (canmove)
            {
                IsCamMoving = true;
                
                Vector3 CurrentRotation = new Vector3(0, 0, 0);

                //rotate with a mouse
                if (Input.touchCount == 0)
                {
                    while (Input.GetMouseButton(0) && Input.touchCount == 0 && canmove)
                    {
                        // Cancels any iTween move so user rotation takes over.
                        StopMoveToLocation();
                        CurrentRotation.y = transform.localEulerAngles.x +
                                            (-1 * yawspeed * Input.GetAxis("Mouse Y"));
                        if ((CurrentRotation.y > yawmax) && (CurrentRotation.y < 180))
                            CurrentRotation.y = yawmax;
                        else if ((CurrentRotation.y < yawmin) && (CurrentRotation.y > 180))
                            CurrentRotation.y = yawmin;

                        // Power is recomputed each iteration from the latest mouse axes, so a
                        // still mouse yields zero power.
                        CurrentRotationMovePower.x =  (-1 * yawspeed * Input.GetAxis("Mouse Y"));
                        CurrentRotationMovePower.y =  turnspeed * Input.GetAxis("Mouse X");

                        // A very short wait, so the loop resumes about once per frame.
                        yield return new WaitForSeconds(0.001f*Time.timeScale);
                    }
                }
                //rotate with 1 finger
                else if (Input.touchCount < 2)
                {
                    // Touch deltas are measured from the previous sample, starting at the first
                    // touch position.
                    LastTouchPos = Input.touches[0].position;
                    while (Input.touchCount == 1 && canmove)
                    {
                        StopMoveToLocation();
                        Vector2 delta = Input.touches[0].position - LastTouchPos;
                        // Touch rotation adds OuterRotatePower, MobileMulti and
                        // MobilePanSensitivity as further scales on top of the pixel delta.
                        CurrentRotationMovePower.x = (-1 * yawspeed * delta.y * OuterRotatePower.y * MobileMulti*MobilePanSensitivity);
                        CurrentRotationMovePower.y =  (turnspeed * delta.x * OuterRotatePower.x * MobileMulti*MobilePanSensitivity);
                        LastTouchPos = Input.touches[0].position;
                        yield return new WaitForSeconds(0.001f*Time.timeScale);
                    }
                }
            }

            // Cleared when the button or touch ends, or when canmove turns false, which stops
            // HandleRotation.
            IsCamMoving = false;
        }

        public float GetCameraDistance()
        {
            // Negates the negative local z, giving a positive distance.
            return -MainCamera.transform.localPosition.z;
        }

        public void CenterAroundPoint(Vector3 point, float? z = null)
        {
            // Without z, the new distance is |(current - 0.1 × pivot-to-point distance) × 2/3|:
            // current 30 and a point 50 away give about 16.67.
            if (!z.HasValue)
            {
                var curDistance = -1 * MainCamera.transform.localPosition.z;
                float myDistance = Vector3.Distance(transform.position,
                    point) * 0.1f; //in this version, we choose arbitrary this distance (near to the pilar)
                float newDistance = Mathf.Abs((curDistance - myDistance) * 2 / 3);
                z = newDistance;
            }

            Hashtable arg = new Hashtable();
            arg.Add("position", point);
            arg.Add("time", FocusObjectTime * Time.timeScale);
            arg.Add("islocal", false);
            arg.Add("ignoretimescale", true);
            // iTween moves the pivot in world space; ignoretimescale is set while the time is
            // multiplied by timeScale.
            iTween.MoveTo(this.gameObject, arg);

            // The camera distance tween runs only when the new distance exceeds min_distance.
            if (z > min_distance)
            {
                Hashtable arg2 = new Hashtable();
                arg2.Add("z", -z);
                arg2.Add("time", FocusObjectTime * Time.timeScale);
                arg2.Add("islocal", true);
                arg2.Add("ignoretimescale", true);
                iTween.MoveTo(MainCamera.gameObject, arg2);
            }
        }

        public void MoveToLocation(GameObject pos, float camDistance = 0.3f, float moveTime = 1.3f,
            bool rotation = true, System.Action onComplete = null)
        {
            // A missing target still invokes onComplete, so callers waiting on it are not left
            // hanging.
            if (!pos)
            {
                onComplete?.Invoke();
                return;
            }
            MoveToLocation(pos.transform.position,pos.transform.eulerAngles,camDistance,moveTime,rotation,onComplete);
        }
        
        public void MoveToLocation(Vector3 pos,Vector3 euler, float camDistance = 0.3f, float moveTime = 1.3f,
            bool rotation = true, System.Action onComplete = null,System.Action onKill=null)
        {
            // Restores canmove from an unfinished earlier move first, so the value saved next is
            // the real original.
            originalCanMove.Do(SetCanMove);

            CancelMovement();
            // Local rotation is zeroed before moving so the camera looks straight down the pivot's
            // forward axis.
            MainCamera.transform.localRotation = Quaternion.identity;
            originalCanMove = canmove;
            
            // Any sign is accepted, but the camera always ends behind the pivot.
            camDistance = -Mathf.Abs(camDistance);

            var animated = false;
            // Pivot moves under 0.01 units, or with no time, snap instead of animating.
            if (moveTime > 0 && Vector3.Distance(gameObject.transform.position, pos) > MobileZoomSensitivityMultiplier)
            {
                gameObject.transform.DOMove(pos, moveTime * Time.timeScale);
                animated = true;
            }
            else
            {
                transform.position = pos;       
            }

            if (rotation)
            {
                // Compares Euler angles component by component; beyond 0.01 the rotation is
                // tweened.
                if (moveTime > 0 && Vector3.Distance(gameObject.transform.eulerAngles, euler) > MobileZoomSensitivityMultiplier)
                {
                    gameObject.transform.DORotateQuaternion(Quaternion.Euler(euler), moveTime * Time.timeScale);
                    animated = true;
                }
                else
                {
                    transform.eulerAngles = euler;
                }
            }

            if (moveTime > 0)
            {
                // The camera stays locked until the distance tween completes and restores the
                // saved value.
                SetCanMove(false);
                // If the camera is already at the distance and nothing is animating, canmove is
                // restored and onComplete runs immediately.
                if (Mathf.Abs(MainCamera.transform.localPosition.z - camDistance) < MobileZoomSensitivityMultiplier && !animated)
                {
                    originalCanMove.Do(SetCanMove);
                    originalCanMove = Option.None;
                    onComplete?.Invoke();
                }
                else
                    MainCamera.transform
                        .DOLocalMove(new Vector3(0, 0, camDistance), moveTime * Time.timeScale)
                        .SetEase(Ease.InOutQuad)
                        .OnComplete(() =>
                        {
                            originalCanMove.Do(SetCanMove);
                            originalCanMove = Option.None;
                            onComplete?.Invoke();
                        }).OnKill(()=>onKill?.Invoke());
            }
            else
            {
                // The instant path leaves canmove and originalCanMove untouched; a saved value is
                // restored at the next MoveToLocation.
                MainCamera.transform.localPosition = new Vector3(0, 0, camDistance);
                onComplete?.Invoke();
            }
        }

        public void StopMoveToLocation()
        {
            // Stops only iTween motion from CenterAroundPoint or MoveCamDis; DOTween moves are
            // stopped by CancelMovement.
            iTween.Stop(this.gameObject);
            iTween.Stop(MainCamera.gameObject);
        }

        public (Vector3 position, Vector3 rotation, float distance) GetState()
        {
            // Distance is the signed local z, normally negative, ready for RestoreState.
            return (transform.position, transform.eulerAngles, MainCamera.transform.localPosition.z);
        }

        public void RestoreState((Vector3 position, Vector3 rotation, float distance) data)
        {
            transform.position = data.position;
            transform.eulerAngles = data.rotation;
            // Only local z is restored; the camera's local x and y are kept.
            MainCamera.transform.localPosition = new Vector3(MainCamera.transform.localPosition.x,
                MainCamera.transform.localPosition.y, data.distance);
        }

        public void SetLayerMask(int maskid = 0)
        {
            // maskid must index LayerMaskOptions; the same mask also becomes lm, so raycasts
            // follow what is rendered.
            MainCamera.cullingMask = (int) LayerMaskOptions[maskid];
            lm = LayerMaskOptions[maskid];
        }

        public void SetClearFlags(int ClearFlagId = 0)
        {
            MainCamera.clearFlags = ClearFlagsOption[ClearFlagId];
        }

        public void MoveCamDis(float distance)
        {
            Hashtable arg = new Hashtable();
            // The value becomes local z directly, so callers pass a negative number to stay behind
            // the pivot.
            arg.Add("z", distance);
            arg.Add("time", 2 * Time.timeScale);
            arg.Add("islocal", true);
            arg.Add("ignoretimescale", true);
            iTween.MoveTo(MainCamera.gameObject, arg);
        }


        /// <summary>
        /// Returns true when the way is clear, meaning nothing is hit or the hit is at least dist
        /// away; the ray always passes through the screen centre.
        /// </summary>
        public bool CheckObstacleAhead(Vector3 screenPoint, float dist)
        {
            LayerMask layerMask;
            if (!IsIso)
            {
                layerMask = lm;
            }
            else
            {
                layerMask = LmIso;
            }

            if (isOperation == true)
                layerMask = LmOperation;

            var ray = MainCamera.ScreenPointToRay((Vector2)new Vector2(Screen.width / 2, Screen.height / 2));
            RaycastHit hits = new RaycastHit();
            if (Physics.Raycast(ray, out hits, float.PositiveInfinity, layerMask))
            {
                Debug.DrawLine(ray.origin, hits.point);
                if (hits.distance < dist)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        public float CheckObstacleAheadDis()
        {
            // The viewport-centre point passed here is not read; the overload raycasts through the
            // screen centre.
            return CheckObstacleAheadDis(new Vector3(MainCamera.rect.x + 0.5f * MainCamera.rect.width,
                MainCamera.rect.y + 0.5f * MainCamera.rect.height, 0), min_distance);
        }

        public float CheckObstacleAheadDis(Vector3 screenPoint, float dist)
        {
            var ray = MainCamera.ScreenPointToRay((Vector2)new Vector2(Screen.width / 2, Screen.height / 2));
            RaycastHit result = new RaycastHit();
            LayerMask layerMask;
            if (!IsIso)
            {
                layerMask = lm;
            }
            else
            {
                layerMask = LmIso;
            }

            int ignoreLayer = 1 << LayerMask.NameToLayer("Water");
            // Water is always excluded, and isOperation is not considered here.
            layerMask &= ~ignoreLayer;

            if (Physics.Raycast(ray, out result, float.PositiveInfinity, layerMask))
            {
                return result.distance;
            }
            else
            {
                // 200 stands for "no obstacle hit".
                return 200;
            }
        }

        public void SetScreenMode(bool FullPart)
        {
            if (FullPart)
            {
                MainCamera.rect = new Rect(0, 0, 1, 1);
            }
            else
            {
                // DivideCamSize is in viewport coordinates, as Camera.rect uses.
                MainCamera.rect = DivideCamSize;
            }
        }

        public void OuterRmouseclick()
        {
            if (canmove)
            {
                StartCoroutine(movecamY());
            }
        }

        public void OuterControlRotationAndDouble()
        {
            if (canmove)
            {
                //also a double click check:
                StartCoroutine(movecam());
                CheckDoubleClick();
                // Counts outer clicks separately from the double-click state.
                click_count ++;
            }
        }

        public void SetStartNormalValues()
        {
            turnspeed = 1;
            yawspeed = 1;
            yawmax = 1;
            yawmin = 1;
            rightMouseMoveLimit = 0.1f;
            max_distance = 1500;
            min_distance = 0.1f;
            zoom_speed = 25;
            // Fixed defaults; this sensitivity lies outside the 0.5..1 range that
            // SetUserSettingsZoomSensitivity produces.
            userSettingsZoomSensitivity = 15;
            Updatezoom_speed = 0;
        }

        public void SetMode(string Action)
        {
            // Unrecognised strings leave both mode flags unchanged.
            if (Action == "Iso")
            {
                IsIso = true;
                isOperation = false;
            }

            if (Action == "InteractionModule")
            {
                IsIso = false;
                isOperation = true;
            }

            if (Action == "Normal")
            {
                IsIso = false;
                isOperation = false;
            }
        }

        public void OuterZoomInput(float ZoomPower)
        {
            if (canmove)
            {
                OuterControlZoom(ZoomPower);
            }
        }

        public void OuterControlZoom(float zoom)
        {
            Multi = ZoomGraph.Evaluate(Mathf.Abs(MainCamera.transform.localPosition.z / max_distance));
            // Outer zoom speed uses ZoomGraph at the normalised distance, not the distance itself
            // as scroll zoom does.
            Updatezoom_speed = userSettingsZoomSensitivity * zoom_speed * Multi * 0.5f;
            float dis = CheckObstacleAheadDis(new Vector3(MainCamera.rect.x + 0.5f * MainCamera.rect.width,
                MainCamera.rect.y + 0.5f * MainCamera.rect.height, 0), min_distance);
            if (zoom > 0)
            {
                // Zooming in needs a clear centre ray beyond min_distance and the camera farther
                // out than min_distance.
                if (CheckObstacleAhead(new Vector3(MainCamera.rect.x + 0.5f * MainCamera.rect.width,
                        MainCamera.rect.y + 0.5f * MainCamera.rect.height, 0), min_distance) &&
                    MainCamera.transform.localPosition.z < -min_distance)
                {
                    if (dis < Updatezoom_speed)
                    {
                        // If the obstacle is nearer than the speed, the speed is capped at 0.05
                        // short of the obstacle distance.
                        Updatezoom_speed =
                            Mathf.Clamp(Updatezoom_speed, 0, dis - 0.05f);
                    }

                    // Translate moves along the camera's own forward axis, so positive zoom moves
                    // towards the pivot.
                    MainCamera.transform.Translate(0, 0, (zoom * Updatezoom_speed * Multi));
                }

                // After any zoom, local z is clamped to [-max_distance, -min_distance].
                MainCamera.transform.localPosition = new Vector3(MainCamera.transform.localPosition.x,
                    MainCamera.transform.localPosition.y,
                    Mathf.Clamp(MainCamera.transform.localPosition.z, -max_distance, -min_distance));
            }

            else
            {
                // Zooming out skips the obstacle checks and relies only on the clamp.
                MainCamera.transform.Translate(0, 0, (zoom * Updatezoom_speed * Multi));
                MainCamera.transform.localPosition = new Vector3(MainCamera.transform.localPosition.x,
                    MainCamera.transform.localPosition.y,
                    Mathf.Clamp(MainCamera.transform.localPosition.z, -max_distance, -min_distance));
            }
        }

        public void movecamY(Vector2 outerpower)
        {
            Multi = ZoomGraph.Evaluate(Mathf.Abs(MainCamera.transform.localPosition.z / max_distance));
            // Pans in the pivot's own space, scaled by OuterMovePower, rightMouseMoveLimit,
            // MobileMulti and ZoomGraph at the normalised distance.
            transform.Translate(Vector3.up * (1 * outerpower.y * OuterMovePower.y * rightMouseMoveLimit *
                                             MobileMulti * Multi), Space.Self);
            transform.Translate(Vector3.right * (1 * outerpower.x * OuterMovePower.x * rightMouseMoveLimit *
                                                 MobileMulti * Multi), Space.Self);
        }

        public IEnumerator RotatecamY(Vector2 outerpower)
        {
            Vector3 CurrentRotation = new Vector3(0, 0, 0);
            // Resets the outer click counter before the one-shot rotation.
            click_count = 0;

            if (Input.touchCount < 2)
            {
                CurrentRotation.y = transform.localEulerAngles.x + (-1 * yawspeed * Input.GetAxis("Mouse Y"));
                if ((CurrentRotation.y > yawmax) && (CurrentRotation.y < 180))
                    CurrentRotation.y = yawmax;
                else if ((CurrentRotation.y < yawmin) && (CurrentRotation.y > 180))
                    CurrentRotation.y = yawmin;
                Debug.Log("doneY" + outerpower.y + " : " + (-1 * yawspeed * outerpower.y * OuterRotatePower.y *
                                                            MobileMulti));
                // Pitch is applied in local space and yaw in world space, as in HandleRotation.
                transform.Rotate(-1 * yawspeed * outerpower.y * OuterRotatePower.y * MobileMulti, 0, 0);
                transform.Rotate(0, turnspeed * outerpower.x * OuterRotatePower.x * MobileMulti, 0, Space.World);

                yield return
                    new WaitForSeconds(0.001f * Time.timeScale);
            }

            Debug.Log("doneY");
        }

        public Bounds GetObjectFullSize(Transform obj)
        {
            var renderers = obj.GetComponentsInChildren<Renderer>();
            // Needs at least one Renderer under obj; with none, indexing renderers[0] throws.
            var bound = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++)
            {
                // Grows the first renderer's bounds with each other renderer's corners, giving one
                // world-space box.
                bound.Encapsulate(renderers[i].bounds.min);
                bound.Encapsulate(renderers[i].bounds.max);
            }

            return bound;
        }

        public float GetZDistance(Bounds bounds)
        {
            var boundSize = bounds.max - bounds.min;
            float objectSize = Mathf.Max(boundSize.x, boundSize.y, boundSize.z);

            // 2·tan(fov/2) is the visible height per unit of distance, 1.1547 at 60 degrees.
            float calculatedFOV = 2.0f * Mathf.Tan(0.5f * MainCamera.fieldOfView * Mathf.Deg2Rad);
            // With size 2 at 60 degrees this gives 3.46, and the added half size makes 4.46.
            float calculatedDistance = ((2.0f * objectSize) / calculatedFOV);
            calculatedDistance += 0.5f *
                                  objectSize; //There is not an actual object to see every point in detail - > move the camera a bit away!

            return calculatedDistance;
        }

        public void ForceCameraLockState(bool state)
        {
            // Changes the value only when a move has saved one, so the pending restore applies
            // state instead.
            originalCanMove.Do(_ => originalCanMove = state);
        }

        public void CancelMovement()
        {
            // Kill(false) stops the tweens without completing them, so OnComplete callbacks do not
            // run and canmove may stay locked until the next MoveToLocation.
            MainCamera.DOKill(false);
            MainCamera.transform.DOKill(false);
            gameObject.transform.DOKill(false);
        }
    }
}

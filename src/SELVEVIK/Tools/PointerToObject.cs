/*
 * Keeps a canvas marker pointing at a world object, LookAtObject, for the active camera. OnEnable
 * and Start both run SetupDigitalTwinConstraint, which places hotspot targets relative to the main
 * model, finds the nearest InteractableObject within 0.1 units and ties LookAtObject to it with a
 * PositionConstraint. In each Update, the marker finds a live camera if needed and projects the
 * target into viewport or screen coordinates. It then places itself, clamped to the canvas edge
 * when out of view, and turns toward its offset. OnShowStateChanged fires only when the in-view
 * result flips, and ExecuteInEditMode makes Update run in the editor too.
 */
using Frontline;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;
using SELVEVIK.Static;
using DG.Tweening;

namespace SELVEVIK.Tools
{
    [ExecuteInEditMode]
    public class PointerToObject : MonoBehaviour
    {
        [Header("UI")]
        public Image ImageRef;
        public bool ForceIdTextLevel = true;
        public RectTransform descriptionRectTransform;
        public FrontlineText titleText;
        public FrontlineText descriptionTitleText;
        public RectTransform RectTransformRef;
        public bool DoRotateObject = true;
        public FrontlineButton hotspotButton;

        [Header("Data")]
        public int IdRef = 0;
        public TextMeshProUGUI Id;
        public string DeviceRefName;
        /// <summary>
        /// Copied from the root canvas in Start and used as the depth when screen points are turned
        /// back into world points.
        /// </summary>
        private float canvasPlaneDistance;
        public float AngleAdditive = 0;
        /// <summary>
        /// Null until the first Update, so the first comparison always fires OnShowStateChanged.
        /// </summary>
        public bool? ViewState;
        public bool DoUseViewport;
        public bool alwaysShow = false;
        public bool ShowInView;
        public bool ShowOffView = true;
        public bool hideBehindCam;

        public bool ChangeScale;
        public Vector3 InViewSize = new Vector3(3, 3, 3);
        public Vector3 OffViewSize = new Vector3(2, 2, 2);
        /// <summary>
        /// The hotspot target's offset in the main model's local frame, rotated by the model's
        /// rotation before it is added to the model's position.
        /// </summary>
        [NonSerialized, JsonIgnore] public Vector3 OffsetFromMainModel;
        /// <summary>
        /// Viewport coordinates from 0 to 1 when DoUseViewport is set, otherwise screen pixels with
        /// depth in z.
        /// </summary>
        public Vector3 reltivePos;
        private Vector3 center;
        public Vector2 ParentSize;
        [JsonIgnore, HideInInspector] public bool IsHotspot = false;

        [Header("Logics")]
        public PointerToObjectManager ManagerRef;
        public RectTransform ParentRectTransform;
        public Transform LookAtObject;
        public Camera CameraRef;
        public Canvas CanvasRef;
        public Transform CopyRotationFrom;
        public Transform proximateObject;

        public UnityEventBool OnShowStateChanged;
        public UnityEventInt OnClick;

        // The canvas's non null camera if the canvas is set in worldspace render move.
        Camera canvasCamera;
        ScriptableVariable<bool> isProcedureOpen;

        Transform mainModelTransform;
        Vector3 originalCenterPosition;

        public bool ChangeStateOnIsInView = true;

        private void OnEnable()
        {
            // OnEnable runs before Start has set mainModelTransform, so hotspot placement only
            // takes effect on the later call from Start or on a re-enable.
            SetupDigitalTwinConstraint();
        }

        void Start()
        {
            Option.Do(UIData.GetMainModel(), (model) => {
                mainModelTransform = model.transform;
            });

            Canvas canvas = transform.GetRootCanvas();
            canvasPlaneDistance = canvas.planeDistance;
            canvasCamera = canvas.worldCamera;
            ParentRectTransform = transform.parent.GetComponent<RectTransform>();

            if(!CameraRef) { 
                SetcamRef();
            }
            // This will force a non segmented digital twin the need of a procedure.
            // It will make the screen always show, igrnoring the user's destination step.

            if (ApplicationConfig.DigitalTwinProcedure != null)
            {
                alwaysShow = ApplicationConfig.DigitalTwinProcedure.ShowIndicationArrows;
            }

            // Only Screen Space - Camera canvases use the viewport path; other modes go through
            // screen points and canvasCamera.
            DoUseViewport = canvas.renderMode == RenderMode.ScreenSpaceCamera;

            if (hotspotButton)
            {
                InitHotspotEvents();
            }

            if (titleText)
            {
                titleText.text = DeviceRefName;
            }

            SetupDigitalTwinConstraint();
        }

        private void SetupDigitalTwinConstraint()
        {
            // If isProcedureOpen stays null, GetOrAddPositionConstraint treats the procedure as
            // closed and still adds the constraint.
            GlobalScriptableData.TryToGetScriptableVariable("Is Procedure Open Variable", out isProcedureOpen);

            // The target is moved first, so the collider search and the constraint offset both use
            // its corrected position.
            SetLookAtObjectPosition();
            SetCenterPosition();
            FindClosestInteractiveObject();
            GetOrAddPositionConstraint();
        }

        // Check if the position is correct relative to the object,
        // The offset from he center back to the pivot is lost in the massive data.
        void SetLookAtObjectPosition()
        {
            if (IsHotspot && LookAtObject != null && mainModelTransform)
            {
                // Example: a model at the origin turned 90° about Y with offset (1,0,0) puts the
                // target at (0,0,-1).
                LookAtObject.position = mainModelTransform.position + mainModelTransform.rotation * OffsetFromMainModel;
            }
        }

        void SetCenterPosition()
        {
            if (!LookAtObject)
            {
                return;
            }

            center = Functions.GetObjectFullSize(LookAtObject.transform).center;
        }

        void GetOrAddPositionConstraint()
        {
            // No constraint is added while a procedure is open or when no InteractableObject was
            // found near the target.
            if (!proximateObject || (isProcedureOpen != null && isProcedureOpen.Value))
            {
                return;
            }

            PositionConstraint positionConstraint = LookAtObject.gameObject.AddOrGetComponent<PositionConstraint>();

            // The constraint stays off while its source and offset are replaced and is switched
            // back on at the end.
            positionConstraint.constraintActive = false;

            if (positionConstraint.sourceCount > 0)
            {
                // Drops the source left by an earlier setup, such as OnEnable followed by Start,
                // so the constraint follows only the newest proximate object.
                positionConstraint.RemoveSource(0);
            }

            ConstraintSource source = new ConstraintSource
            {
                sourceTransform = proximateObject,
                weight = 1
            };

            positionConstraint.AddSource(source);
            // Keeps the current gap: a target at (1,2,0) and a proximate object at (1,1,0) give
            // offset (0,1,0), so the target stays one unit above as the object moves.
            positionConstraint.translationOffset = LookAtObject.position - proximateObject.position;
            positionConstraint.constraintActive = true;
            positionConstraint.locked = true;
        }

        void Update()
        {
            // Runs before the null check, so a camera that was deactivated is replaced within the
            // same frame.
            ValidateCameraActive();

            if (LookAtObject == null || !CameraRef)
            {
                return;
            }

            // Each step feeds the next: the center, then its projection in reltivePos, then the
            // in-view test that placement, events and scale depend on.
            CalculateCenterIfNeeded();
            CalculateRelativePosition();
            bool isInView = CheckIfInView();
            AdjustPositionBasedOnView(isInView);
            RotateObjectIfNeeded();
            HandleViewStateChange(isInView);
            AdjustIdTextLevelIfNeeded();
            EnsureAlwaysShow();
        }

        void FindClosestInteractiveObject()
        {
            if (LookAtObject == null)
            {
                return;
            }

            // Only colliders within 0.1 world units of the target's pivot count, and the
            // InteractableObject whose pivot is nearest wins.
            float searchRadius = 0.1f;
            Vector3 boundsCenter = LookAtObject.position;
            Collider[] hitColliders = Physics.OverlapSphere(boundsCenter, searchRadius);
            float closestDistance = float.MaxValue;
            Transform closestObject = null;

            foreach (Collider col in hitColliders)
            {
                // Looks only on the collider's own GameObject, not on its parents.
                InteractableObject interactableObj = col.GetComponent<InteractableObject>();
                if (interactableObj != null)
                {
                    float distance = Vector3.Distance(boundsCenter, interactableObj.transform.position);
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestObject = interactableObj.transform;
                    }
                }
            }

            // Null when nothing matched, which skips the constraint setup and the hotspot's center
            // override.
            proximateObject = closestObject;
        }

        void InitHotspotEvents()
        {
            hotspotButton.clicked += OnClickEvent;

            // true for letting the text to be dynamically by the name on the tooltip
            hotspotButton.SetTooltip(DeviceRefName, false);
            // Hovering grows the button to 130% over 0.2 seconds through DOTween, and hovering off
            // tweens it back.
            hotspotButton.onHoverOn.AddListener(() =>
            {
                SetHotspotSize(1.3f);
            });

            hotspotButton.onHoverOff.AddListener(() =>
            {
                SetHotspotSize(1f);
            });
        }

        void SetHotspotSize (float size)
        {
            hotspotButton.transform.DOScale(size, 0.2f);
        }

        void OnClickEvent()
        {
            this.OnClick.Invoke(IdRef);

            // The description panel opens only when both titles have text, while OnClick fires
            // either way.
            if (titleText.text != "" && descriptionTitleText.text != "")
            {
                descriptionRectTransform.gameObject.SetActive(true);
            }
        }

        void SetcamRef()
        {
            // Prefers a camera in the parent chain, then Camera.main; CanvasRef and ParentSize
            // update only when a camera was found.
            CameraRef = GetComponentInParent<Camera>();
            if (!CameraRef)
            {
                CameraRef = Camera.main;
            }

            if (CameraRef != null)
            {
                CanvasRef = GetComponentInParent<Canvas>();
                ParentSize.x = CameraRef.pixelWidth;
                ParentSize.y = CameraRef.pixelHeight;
            }
        }

        [UnityEngine.ContextMenu("clear set")]
        public void SetColorDbg()
        {
            SetColor(Color.red);
        }
        public void SetColor(Color clr)
        {
            if (Id)
            {
                Id.color = clr;
            }
            if (ImageRef)
            {
                ImageRef.color = clr;
            }
        }

        private void ValidateCameraActive()
        {
            // A camera whose GameObject is inactive in the hierarchy is dropped so that SetcamRef
            // picks another, for example after a camera switch.
            if (CameraRef && !CameraRef.gameObject.activeInHierarchy)
            {
                CameraRef = null;
            }

            if (!CameraRef)
            {
                SetcamRef();
            }
        }

        private void CalculateCenterIfNeeded()
        {
            // Hotspots follow the proximate object's pivot, and other markers use the LookAtObject
            // pivot.
            center = LookAtObject.transform.position;

            if (IsHotspot && proximateObject != null)
            {
                center = proximateObject.position;
            }
        }

        private void CalculateRelativePosition()
        {
            if (DoUseViewport)
            {
                reltivePos = CameraRef.WorldToViewportPoint(center);

                // A point behind the camera projects mirrored, so mirroring it around the centre
                // makes the clamped marker stick to the correct edge.
                if (Vector3.Dot(CameraRef.transform.forward, center - CameraRef.transform.position) < 0f)
                {
                    // Example: a point behind the camera that projects to (0.2, 0.7) becomes (0.8,
                    // 0.3).
                    reltivePos = new Vector3(1f - reltivePos.x, 1f - reltivePos.y, -reltivePos.z);
                }
            }
            else
            {
                // Screen pixels, with depth in z, which AdjustPositionInScreenSpace replaces.
                reltivePos = CameraRef.WorldToScreenPoint(center);
            }
        }

        private bool CheckIfInView()
        {
            // This range test is in viewport units; in screen-space mode reltivePos is in pixels,
            // so the camera's pixel size is used as the range.
            float maxX = DoUseViewport ? 1f : CameraRef.pixelWidth;
            float maxY = DoUseViewport ? 1f : CameraRef.pixelHeight;
            bool isInView = reltivePos.x >= 0f && reltivePos.x <= maxX && 
                reltivePos.y >= 0f && reltivePos.y <= maxY;

            // Mirrored points behind the camera can land inside 0 to 1, so with hideBehindCam this
            // dot test marks them out of view.
            if (hideBehindCam && DoUseViewport)
            {
                Vector3 directionToLookAt = center - CameraRef.transform.position;
                isInView &= Vector3.Dot(directionToLookAt, CameraRef.transform.forward) > 0f;
            }

            return isInView;
        }

        private void AdjustPositionBasedOnView(bool isInView)
        {
            if (DoUseViewport)
            {
                AdjustPositionInViewPort(isInView);
            }
            else
            {
                AdjustPositionInScreenSpace(isInView);
            }
        }

        private void AdjustPositionInViewPort(bool isInView)
        {
            // In VR UI with the target visible, the marker sits on the object itself instead of on
            // the canvas.
            if (ManagerRef != null && ManagerRef.IsVRUi & isInView)
            {
                transform.position = LookAtObject.transform.position;
            }
            else
            {
                // Clamping pins an out-of-view marker to the nearest canvas edge.
                reltivePos.x = Mathf.Clamp(reltivePos.x, 0f, 1f);
                reltivePos.y = Mathf.Clamp(reltivePos.y, 0f, 1f);
                // Resets localPosition first, because anchoredPosition below sets only x and y.
                RectTransformRef.transform.localPosition = Vector3.zero;
                // Maps 0..1 to an offset from the parent's centre: width 1000 and x 0.75 give 750
                // - 500 = 250, while x 0 gives -500, the left edge.
                RectTransformRef.anchoredPosition = new Vector2
                    (
                        ParentRectTransform.rect.width * reltivePos.x - (ParentRectTransform.rect.width / 2f),
                        ParentRectTransform.rect.height * reltivePos.y - (ParentRectTransform.rect.height / 2f)
                    );
            }
        }

        private void AdjustPositionInScreenSpace(bool isInView)
        {
            // Without a canvas camera there is no screen-to-world mapping, so the marker falls
            // back to the object's position.
            if (canvasCamera == null || (ManagerRef != null && ManagerRef.IsVRUi & isInView))
            {
                transform.position = LookAtObject.transform.position;
            }
            else
            {
                // Using the canvas plane distance as depth puts the converted point on the canvas
                // plane rather than at the object's depth.
                reltivePos.z = canvasPlaneDistance;
                transform.position = canvasCamera.ScreenToWorldPoint(reltivePos);
            }
        }

        private void RotateObjectIfNeeded()
        {
            if (!DoRotateObject) return;

            // Atan2(x, y) measures the angle from the up axis, clockwise positive. For anchored
            // (250, 0) it is 90°, and the -90° Z rotation plus AngleAdditive turns an up-facing
            // graphic to point right.
            float angle = Mathf.Atan2(RectTransformRef.anchoredPosition.x, RectTransformRef.anchoredPosition.y) * Mathf.Rad2Deg;
            RectTransformRef.transform.localEulerAngles = new Vector3(0f, 0f, -angle + AngleAdditive);
        }

        private void HandleViewStateChange(bool isInView)
        {
            if (ViewState == null || ViewState.Value != isInView)
            {
                ViewState = isInView;
                // Passes ShowInView or ShowOffView rather than isInView, so listeners get the
                // configured visibility for each state.
                OnShowStateChanged.Invoke(isInView ? ShowInView : ShowOffView);

                if (ChangeScale)
                {
                    // The scale changes only when the state flips, not every frame.
                    transform.localScale = isInView ? InViewSize : OffViewSize;
                }
            }
        }

        private void AdjustIdTextLevelIfNeeded()
        {
            if (ForceIdTextLevel && Id != null)
            {
                if (!CopyRotationFrom)
                {
                    // Falls back once to the canvas transform and keeps it for later frames.
                    CopyRotationFrom = CanvasRef.transform;
                }

                // Copying a fixed rotation keeps the ID text upright while the marker itself
                // rotates.
                Id.transform.rotation = CopyRotationFrom.rotation;
            }
        }

        private void EnsureAlwaysShow()
        {
            // While alwaysShow is on, this re-activates the image every frame, overriding anything
            // that hid it.
            if (alwaysShow && !ImageRef.gameObject.activeSelf)
            {
                ImageRef.gameObject.SetActive(true);
            }
        }

    }
}

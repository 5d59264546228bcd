/*
 * Lets the user drag a part (or its whole group parent) in the scene, either with a controller ray
 * while its trigger is held or with the mouse on a sphere around the camera, and manages hover and
 * active highlighting around that drag. Mouse callbacks decide whether a drag may start, and the
 * MovePart coroutine does the moving and announces each step through instance and static events.
 * CanMove gates hovering and dragging, isInUse blocks a second drag while one runs, and Reset
 * restores the group's location and the CanMove value captured in Start. ExtractManager,
 * HighlightManager and RuntimeSceneManager singletons must exist when these paths run.
 */
using System;
using System.Collections;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment.Extract;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK.RuntimeManagment
{
    public class ExtractTool : MonoBehaviour
    {
        public bool CanMove;
        Vector3 diff;
        public GameObject PivotPoint;
        public bool AddToolTip;
        public UnityEventBool OnDragState;

        /// <summary>
        /// Set only while no drag is running; when present, MovePart follows this controller
        /// instead of the mouse.
        /// </summary>
        public ControllerRaycaster ActiveControllerRaycaster;
        public bool IsFreeObject;

        /// <summary>
        /// Copy of CanMove taken at the end of Start; Reset restores CanMove from it.
        /// </summary>
        bool StartingCanMove;
        public bool isInUse;
        public InteractableObject InteractableObjectRef;
        [SerializeField] bool allowOverUI;
        public bool IsMouseOver;

        public static event Action<ExtractTool> OnMoveGlobal;
        public static event Action<ExtractTool> OnResetPartGlobal;

        [Serializable]
        public class UnityEventExtractTool : UnityEvent<ExtractTool>
        {
        }

        public UnityEventExtractTool OnMove = new UnityEventExtractTool();
        public UnityEventExtractTool OnReset = new UnityEventExtractTool();

        public bool IsResetable => resetable;

        public bool isRotatable = true;
        [SerializeField] bool resetable = true;
        /// <summary>
        /// Guards ActivatePart so the active-colour highlight is applied once until DeactivatePart
        /// clears it.
        /// </summary>
        bool IsHighlighted;

        /// <summary>
        /// Free objects keep their CanMove; otherwise a referenced object that forwards its mouse
        /// events always forces CanMove to false, whatever state is passed.
        /// </summary>
        public void SetExtractState(bool state)
        {
            if (IsFreeObject)
            {
                return;
            }

            CanMove = state;

            if (InteractableObjectRef && InteractableObjectRef.DoForwardMouseEvents)
            {
                CanMove = false;
            }
        }

        void Start()
        {
            // This runs before InteractableObjectRef is looked up below, so if that reference is
            // not set in the inspector, PivotPoint falls back to this gameObject.
            SelfReferences();
            if (!IsFreeObject)
            {
                CanMove = ExtractManager.Instance.IsExtractEnabled;
            }

            StartingCanMove = CanMove;

            if (!InteractableObjectRef)
            {
                InteractableObjectRef = GetComponent<InteractableObject>();
            }
        }

        public void OnMouseEnter()
        {
            IsMouseOver = true;

            if (ISOverUI() || !CanMove)
            {
                return;
            }
            // The ObjectManipulator is added on hover and removed on exit, or on mouse-up if the
            // cursor has already left.
            if (!GetComponent<ObjectManipulator>())
            {
                gameObject.AddComponent<ObjectManipulator>();
            }

            ActivatePartHover();
        }

        void OnMouseOver()
        {
            if (ISOverUI() || !CanMove)
            {
                return;
            }
            ActivatePartHover();
        }

        void OnMouseExit()
        {
            IsMouseOver = false;
            // While a drag is running, the highlight and manipulator stay in place when the cursor
            // slips off the part.
            if (!isInUse && CanMove)
            {
                DeactivatePart();
                if (GetComponent<ObjectManipulator>())
                {
                    Destroy(GetComponent<ObjectManipulator>());
                }
            }
        }

        void OnMouseUp()
        {
            isInUse = false;
            if (!IsMouseOver)
            {
                if (GetComponent<ObjectManipulator>())
                {
                    Destroy(GetComponent<ObjectManipulator>());
                }
            }
        }

        void OnMouseDown()
        {
            if (!CanMove)
            {
                return;
            }

            if (ISOverUI() || !CanMove)
            {
                return;
            }

            // isInUse is true from MovePart's first line to its end, so a click during a drag does
            // not start a second coroutine.
            if (!isInUse)
            {
                StartCoroutine(MovePart());
            }
        }

        void OnDrag()
        {
            OnMove?.Invoke(this);
            OnMoveGlobal?.Invoke(this);
        }

        public bool ISOverUI()
        {
            return !allowOverUI && !RuntimeSceneManager.Instance.ActiveCamera.IsMouseInRightPosition();
        }

        public void SelfReferences()
        {
            if (!PivotPoint)
            {
                PivotPoint = InteractableObjectRef == null ? gameObject : InteractableObjectRef.GetMyGroupParent().gameObject;
            }
        }

        /// <summary>
        /// Ignored during a drag so the running drag keeps following the same controller.
        /// </summary>
        public void SetActiveControllerRaycaster(GameObject raycasterRef)
        {
            if (!isInUse)
            {
                ActiveControllerRaycaster = raycasterRef.GetComponent<ControllerRaycaster>();
            }
        }

        /// <summary>
        /// Not guarded by isInUse; clearing it during a controller drag ends MovePart's trigger
        /// loop on its next check.
        /// </summary>
        public void UnSetActiveControllerRaycaster()
        {
            ActiveControllerRaycaster = null;
        }

        /// <summary>
        /// Starts a drag without the CanMove and UI checks that OnMouseDown applies; the forceMove
        /// argument is not read in the body.
        /// </summary>
        public void ForceMovePart()
        {
            StartCoroutine(MovePart(true));
        }

        /// <summary>
        /// The moved object is the group parent when one exists, so the whole group follows even
        /// when only this part was grabbed.
        /// </summary>
        IEnumerator MovePart(bool forceMove = false)
        {
            isInUse = true;

            ExtractManager.Instance.ActivateExtractTool(this);

            var objectToMove = InteractableObjectRef != null
                ? InteractableObjectRef.GetMyGroupParent().gameObject
                : this.gameObject;
            // Offset from this part to the moved object, added back each frame so the grabbed
            // part, not the group origin, tracks the pointer.
            var offset = objectToMove.transform.position - transform.position;

            OnDragState?.Invoke(true);

            if (ActiveControllerRaycaster)
            {
                var oldParent = objectToMove.transform.parent;

                // Parenting to the controller makes the object follow the controller's motion with
                // no per-frame positioning; the old parent is restored once the trigger is
                // released.
                objectToMove.transform.parent = ActiveControllerRaycaster.transform;
                while (ActiveControllerRaycaster != null && ActiveControllerRaycaster.IsTriggerPressed)
                {
                    OnMove?.Invoke(this);
                    OnMoveGlobal?.Invoke(this);
                    ExtractManager.Instance.ManipulateObjectParams.ActiveDragPartPivot =
                        ActiveControllerRaycaster.RaycastedEndpoint.transform.position;
                    ExtractManager.Instance.ManipulateObjectParams.AxisUP =
                        ActiveControllerRaycaster.RaycastedEndpoint.transform.position -
                        ActiveControllerRaycaster.transform.position;

                    yield return new WaitForEndOfFrame();
                }

                objectToMove.transform.parent = oldParent;
            }
            else
            {
                // Camera movement is turned off only on the mouse path, though it is turned back
                // on at the end of both paths.
                RuntimeSceneManager.Instance.SetCamMoveToggle(false);

                var mainCam = RuntimeSceneManager.Instance.ActiveCamera.MainCamera.GetComponent<Camera>();

                if (!mainCam.gameObject.activeInHierarchy)
                {
                    mainCam = Camera.main;
                }

                var ray = mainCam.ScreenPointToRay(Input.mousePosition);
                var playage = new Vector3(0, 0, 0);
                // The drag keeps this fixed distance, so the pointer moves the part over a sphere
                // around the camera rather than a plane.
                var dis = Vector3.Distance(mainCam.transform.position, transform.position);

                yield return new WaitForSeconds(0.01f * Time.timeScale);

                playage = ray.GetPoint(dis);
                // diff holds the grab offset so the part does not jump to the pointer. Example:
                // part at (1,0,0), group parent at (0,0,0), so offset is (-1,0,0); grab point
                // (1.2,0,0) gives diff (0.2,0,0); a later point (2.2,0,0) sets the parent to
                // (2.2-0.2-1,0,0) = (1,0,0), a one-unit shift like the pointer's.
                diff = playage - transform.position;

                while (Input.GetMouseButton(0))
                {
                    OnMove?.Invoke(this);
                    OnMoveGlobal?.Invoke(this);
                    ray = mainCam.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                    playage = ray.GetPoint(dis);
                    objectToMove.transform.position = new Vector3(playage.x, playage.y, playage.z) - diff + offset;

                    yield return new WaitForEndOfFrame();
                }
            }

            isInUse = false;

            OnDragState?.Invoke(false);

            // After a drag the part gets the active-colour highlight only while it may still move.
            if (CanMove)
            {
                ActivatePart();
            }

            RuntimeSceneManager.Instance.SetCamMoveToggle(true);
        }

        /// <summary>
        /// Free objects are never reset. With no InteractableObjectRef the location is not reset,
        /// but the events still fire; a null customTime uses ExtractManager's ReturnPartTime.
        /// </summary>
        public void Reset(bool OnlyResetLocation = false, float? customTime = null)
        {
            if (IsFreeObject)
            {
                return;
            }

            InteractableObjectRef?.GetMyGroupParent().ResetLocation(customTime ?? ExtractManager.Instance.ReturnPartTime);

            if (!OnlyResetLocation)
            {
                CanMove = StartingCanMove;
            }

            OnReset?.Invoke(this);
            // Move listeners are also notified here, so anything tracking part positions updates
            // after a reset too.
            OnMoveGlobal?.Invoke(this);
            OnResetPartGlobal?.Invoke(this);
        }

        /// <summary>
        /// Hover uses the default highlight and skips the part ExtractManager holds as the active
        /// drag part, so its active colour is not replaced.
        /// </summary>
        public void ActivatePartHover()
        {
            if (ExtractManager.Instance.ActiveDragPart != this)
            {
                var objectToHighlight = gameObject;
                if (InteractableObjectRef != null)
                {
                    objectToHighlight = InteractableObjectRef.GetMyGroupParent().gameObject;
                }

                HighlightManager.Instance.HighlightObject(objectToHighlight);
            }
        }

        public void ActivatePart()
        {
            if (IsHighlighted)
            {
                return;
            }

            var objectToHighlight = InteractableObjectRef != null ? InteractableObjectRef.GetMyGroupParent().gameObject : gameObject;

            HighlightManager.Instance.HighlightObject(objectToHighlight, ExtractManager.Instance.ActiveColor);

            IsHighlighted = true;
            SetSyncRepeatState(true);
        }

        /// <summary>
        /// The part held as the active drag part keeps its highlight unless forceOff is set, but
        /// IsHighlighted and the sync repeat state are always cleared.
        /// </summary>
        public void DeactivatePart(bool forceOff = false)
        {
            if (ExtractManager.Instance.ActiveDragPart != this || forceOff)
            {
                var objectToHighlight = gameObject;
                if (InteractableObjectRef != null)
                {
                    objectToHighlight = InteractableObjectRef.GetMyGroupParent().gameObject;
                }

                HighlightManager.Instance?.UnHighlightObject(objectToHighlight);
            }

            IsHighlighted = false;
            SetSyncRepeatState(false);
        }

        public void SetHighlight(bool state)
        {
            if (state)
            {
                ActivatePart();
            }
            else
            {
                DeactivatePart();
            }
        }
        
        public void SetSyncRepeatState(bool state)
        {
            InteractableObjectRef?.SetSyncRepeatState(state);
        }
    }
}

/*
 * Keeps a world-space menu floating in front of the view camera at a fixed camera-space offset.
 * When the menu leaves a screen-space rectangle, it is marked out of place and lerped back each
 * frame until it is close enough; a shared scriptable bool can lock it where it is. Changes of
 * move state pass through SetMoveState to the LookAt component, which is told it is manipulated
 * while the menu moves, so that it tracks the camera every frame. Start schedules SetupControls
 * one second later, and that call computes the pixel bounds that CheckMenuBounds compares against.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace SELVEVIK.Tools
{
    public class MainMenuControl : MonoBehaviour
    {
        /// <summary>
        /// Shared lock flag: while it is true, Update only marks the menu in place and skips all
        /// movement.
        /// </summary>
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isXrMainUiLocked;
        
        
        [Header("Data")] public bool IsMenuOn;

        public bool IsMenuOnPre;

        public float MaxDistance = 3;

        public bool IsMenuInPos;

        public float MenuMoveSpeed = 0.1f;

        public bool DebugScreenPos;

        public bool UseMaxDistance;

        public bool DisableWhenNotInView;

        /// <summary>
        /// Distance in world units at which a returning menu counts as arrived.
        /// </summary>
        public float MenuDistanceThreshold;

        /// <summary>
        /// World position the menu lerps toward, which is the camera-space offset transformed by
        /// the camera.
        /// </summary>
        public Vector3 MenuNewPos;

        public Vector3 MenuPosCamOffset;

        public Vector3 CameraPos;

        /// <summary>
        /// Screen margins as fractions of the camera's pixel size; CalulateBounds turns them into
        /// pixel limits.
        /// </summary>
        public Rect MenuBounds;
        /// <summary>
        /// Static registry joined in Start by every instance that has DoAddToAllMenuControls set.
        /// </summary>
        public static List<MainMenuControl> AllMenuControls = new List<MainMenuControl>();
        [Header("UI Elements")] public Transform MenuSelf;

        public bool DoAddToAllMenuControls = true;
        private LookAt LookAtRef;

        Rect MenuBoundsCalculated = new Rect();

        private bool IsInBounds = true;

        public Camera MainViewCamera;

        /// <summary>
        /// Holds the last value applied by SetDisableState, so repeated calls with the same value
        /// are skipped.
        /// </summary>
        private bool IsMenuDisabled;

        private CanvasGroup DisableRef;

        public GameObject CustomLocationMoveToLocation;

        public bool IsLockedByProcedureLocation;


        void OnEnable()
        {
            if (MenuSelf && MainViewCamera)
            {
                // Places the menu at its offset at once on enable, so it does not animate in from
                // an old position.
                MenuSelf.transform.position = MainViewCamera.transform.TransformPoint(MenuPosCamOffset);
            }
        }

        void Start()
        {
            if (MenuSelf == null)
            {
                MenuSelf = this.transform;
            }

            if (LookAtRef == null)
            {
                LookAtRef = GetComponent<LookAt>();
            }

            Invoke("SetupControls", 1);

            if (DoAddToAllMenuControls)
            {
                AllMenuControls.Add(this);
            }
        }

        void Update()
        {
            if (IsMenuOn && MainViewCamera)
            {
                if (isXrMainUiLocked.Value)
                {
                    SetMoveState(true);
                    return;
                }
                else
                {
                    // With UseMaxDistance on, a settled menu that the camera has moved more than
                    // MaxDistance away from is marked out of place, which starts the return on the
                    // next frame.
                    if (IsMenuInPos && UseMaxDistance && Vector3.Distance(MainViewCamera.transform.position, transform.position) >
                        MaxDistance)
                    {
                        SetMoveState(false);
                        return;
                    }

                    // Arrival check: once the menu is within MenuDistanceThreshold of its target,
                    // it is marked in place, which ends both the lerp and the forced look-at
                    // tracking.
                    if (Vector3.Distance(MenuNewPos, MenuSelf.transform.position) < MenuDistanceThreshold && !IsMenuInPos)
                    {
                        SetMoveState(true);
                    }

                    if (!IsMenuInPos)
                    {
                        MenuNewPos = MainViewCamera.transform.TransformPoint(MenuPosCamOffset);
                        // Lerps by a fixed fraction each frame, so speed depends on frame rate;
                        // with 0.1, a 1 m gap becomes 0.9 m, then 0.81 m.
                        MenuSelf.transform.position = Vector3.Lerp(MenuSelf.transform.position, MenuNewPos, MenuMoveSpeed);
                        // Marks the menu as moving on every lerp frame; SetMoveState returns early
                        // when nothing has changed.
                        SetMoveState(false);
                        LookAtRef?.ForceLookAt();
                    }

                    // When out of bounds, the target is refreshed and the menu is marked out of
                    // place; the CanvasGroup becomes non-interactable until the menu is back in
                    // bounds.
                    if (!CheckMenuBounds())
                    {
                        ResetMenuPos();
                        SetDisableState(false);
                    }
                    else
                    {
                        SetDisableState(true);
                    }
                }
            }

            // Falls back to Camera.main; the menu logic above starts working from the next frame.
            if (!MainViewCamera)
            {
                MainViewCamera = Camera.main;
            }


            CameraPos = MainViewCamera.transform.position;
        }

        public void SetDisableState(bool state)
        {
            // Skipped when unchanged; the value goes straight to the CanvasGroup's interactable
            // flag, so true makes the menu interactable.
            if (state == IsMenuDisabled)
            {
                return;
            }
            
            IsMenuDisabled = state;
            if (DisableRef)
            {
                DisableRef.interactable = state;
            }
        }

        public void SetIsManipulatedState(bool state)
        {
            SetIsManipulatedState(state, false);
        }

        /// <summary>
        /// lockState can only set the shared lock, never clear it.
        /// </summary>
        public void SetIsManipulatedState(bool state, bool lockState = false)
        {
            if (lockState)
            {
                isXrMainUiLocked.Value = true;
            }
            
            if (LookAtRef)
            {
                LookAtRef.SetIsManipulated(state);
            }
        }

        public void SetLockedState(bool state)
        {
            isXrMainUiLocked.Value = state;
        }

        public void SetLockState(bool state)
        {
            SetLockState(state, false);
        }
        /// <summary>
        /// Unlocking, when the scene's XR menu holder has a CustomLocationMoveToLocation, locks
        /// that holder again as procedure-locked and tweens it there at 1.5 units per second; a 3 m
        /// gap takes 2 s.
        /// </summary>
        public void SetLockState(bool state, bool isFromProcedure = false)
        {
            isXrMainUiLocked.Value = state;
            IsLockedByProcedureLocation = isFromProcedure;
            
            if (state is false)
            {
                if(SceneRefs.instance != null && SceneRefs.instance.XRMenuHolder.CustomLocationMoveToLocation)
                {
                    SceneRefs.instance.XRMenuHolder.SetLockState(true, true);
                    var dist = Vector3.Distance(SceneRefs.instance.XRMenuHolder.CustomLocationMoveToLocation.transform.position,
                        SceneRefs.instance.XRMenuHolder.gameObject.transform.position);
                    iTween.MoveTo(SceneRefs.instance.XRMenuHolder.gameObject,
                        SceneRefs.instance.XRMenuHolder.CustomLocationMoveToLocation.transform.position, dist / 1.5f);
                    iTween.RotateTo(SceneRefs.instance.XRMenuHolder.gameObject,
                        SceneRefs.instance.XRMenuHolder.CustomLocationMoveToLocation.transform.eulerAngles, dist / 1.5f);
                }
            }
        }

        /// <summary>
        /// Runs one second after Start: makes sure a camera exists, computes the pixel bounds,
        /// snaps the menu to its offset and starts a return if it is not in place.
        /// </summary>
        void SetupControls()
        {
            if (!MainViewCamera)
            {
                MainViewCamera = Camera.main;
                CameraPos = MainViewCamera.transform.position;
            }

            CalulateBounds();
            SnapMenuPos();
            ResetMenuPos();

            // The menu starts out interactable.
            SetDisableState(true);
            
            if (!IsMenuInPos && LookAtRef)
            {
                LookAtRef.SetIsManipulated(true);
            }

            if (!IsMenuInPos)
            {
                OnMenuMoveStateChanged(true);
            }
        }

        /// <summary>
        /// A moving menu is reported to LookAt as manipulated, which makes it track every frame; a
        /// settled menu releases it.
        /// </summary>
        void OnMenuMoveStateChanged(bool isMoving)
        {
            SetIsManipulatedState(isMoving);
        }

        public void ResetMenuPos()
        {
            if (!MainViewCamera)
            {
                return;
            }
            // Does not move the menu; it refreshes the target and marks the menu out of place, so
            // Update lerps it there.
            MenuNewPos = MainViewCamera.transform.TransformPoint(MenuPosCamOffset);
            SetMoveState(false);
        }

        public void SnapMenuPos()
        {
            MenuNewPos = MainViewCamera.transform.TransformPoint(MenuPosCamOffset);
            MenuSelf.transform.position = MenuNewPos;
            if (LookAtRef)
            {
                LookAtRef.ForceLookAt();
            }

            // After one second the menu is marked out of place, so Update runs its arrival check
            // and settles it.
            Invoke("TurnOffMoveState", 1);
        }

        public void TurnOffMoveState()
        {
            SetMoveState(false);
        }

        /// <summary>
        /// The parameter means "in place", and the look-at state gets its inverse; repeated values
        /// are ignored, so OnMenuMoveStateChanged fires only on transitions.
        /// </summary>
        public void SetMoveState(bool IsInPlace)
        {
            if (IsMenuInPos == IsInPlace)
            {
                return;
            }
            
            IsMenuInPos = IsInPlace;
            OnMenuMoveStateChanged(!IsInPlace);
        }

        [UnityEngine.ContextMenu("CalulateBounds")]
        public void CalulateBounds()
        {
            // x and y are left and bottom margins, while width and height are right and top
            // margins taken off the full size; at 1920x1080 with all four set to 0.1, this gives x
            // 192, y 108, right 1728, top 972.
            MenuBoundsCalculated.x = MainViewCamera.pixelWidth * MenuBounds.x;
            MenuBoundsCalculated.y = MainViewCamera.pixelHeight * MenuBounds.y;
            MenuBoundsCalculated.width = MainViewCamera.pixelWidth -
                                         MainViewCamera.pixelWidth * MenuBounds.width;
            MenuBoundsCalculated.height = MainViewCamera.pixelHeight - MainViewCamera.pixelHeight
                * MenuBounds.height;
        }

        public bool CheckMenuBounds()
        {
            if (!MainViewCamera)
            {
                return false;
            }

            // Screen coordinates in pixels; a point behind the camera (negative z) counts as out
            // of bounds.
            var ScreenPoint = MainViewCamera.WorldToScreenPoint(MenuSelf.position);

            if (DebugScreenPos)
            {
                Debug.Log(ScreenPoint);
            }

            IsInBounds = true;
            // Here width and height hold the right and top pixel limits, not sizes.
            if (ScreenPoint.z < 0 || ScreenPoint.x < MenuBoundsCalculated.x || ScreenPoint.x > MenuBoundsCalculated.width
                                                       || ScreenPoint.y < MenuBoundsCalculated.y ||
                                                       ScreenPoint.y > MenuBoundsCalculated.height)
            {
                IsInBounds = false;
            }

            return IsInBounds;
        }
        
        
        /// <summary>
        /// Turning the menu on snaps it to its offset at once, while turning it off only clears the
        /// flag.
        /// </summary>
        public void SetMenuState(bool state)
        {
            if (state == IsMenuOn)
            {
                return;
            }
            IsMenuOn = state;
            if (state)
            {
                MenuSelf.transform.position = MainViewCamera.transform.TransformPoint(MenuPosCamOffset);
            }
        }
    }
}

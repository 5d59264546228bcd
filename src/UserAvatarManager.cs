/*
 * Drives a remote user's avatar from UserAvatarInfo snapshots. Init picks the scene root, sets the
 * name label and starts loading the avatar model. OnAvatarLoaded parents the model under the head
 * holder, finds its hand bones and builds the arm chains the LimbIK solvers use.
 * UpdateUserAvatarInfo stores a new snapshot; Update then lerps the body and head target toward
 * it, mirrors its talking flag and, for Head avatars, shows and aims the dominant hand's pointer.
 * Hands are hidden by scaling them to zero, and local talking times out 2 seconds after the last
 * SetIsTalking.
 */
using System;
using System.Collections;
using System.Linq;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Tools;
using SELVEVIK.XR;
using RootMotion.FinalIK;
using TMPro;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.XR;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using SELVEVIK.Data.Avatars;

public class UserAvatarManager : MonoBehaviour
{
    /// <summary>
    /// Preferred scene root; when its Value is unset, Init searches the scene for a SceneRoot
    /// component instead.
    /// </summary>
    public ScriptableVariable<Transform> immersiveRoomRootTransform;
    /// <summary>
    /// When true, the snapshot's head target and pointer location are treated as local to sceneRoot
    /// and converted with TransformPoint; when false, they are used as world positions.
    /// </summary>
    public bool transformToRoot = true;
    public SELVEVIK.Data.Avatars.UserAvatarInfo UserAvatarInfo;
    public string avatarModelUrl;
    public bool LeftHandActive;
    public Transform HeadTarget;
    public LimbIK LookAtTargetLeft;
    public GameObject TargetLeft;
    public bool RightHandActive;
    public LimbIK LookAtTargetRight;
    public GameObject TargetRight;
    public TextMeshProUGUI UserName;
    public VirtualRoomPointer LeftHandPointer;
    public VirtualRoomPointer RightHandPointer;
    public GameObject LeftHandLocation;
    public GameObject RightHandLocation;
    public UnityEventBool OnRightPointerEvent;
    public UnityEventBool OnLeftPointerEvent;
    public bool IsPointerOn;
    private Transform sceneRoot;
    public Transform AvatarHeadHodler;
    public Transform AvatarBodyHolder;
    /// <summary>
    /// Used when the requested url is null or empty, and as the one retry after a load yields no
    /// avatar.
    /// </summary>
    private const string defaultAvatarUrl = "https://cdn.example/06943453-eb77-4418-824c-5aded53bcbc9.glb";
    public bool UserInfoUpdated = false;
    public AvatarImporter avatarImporter;
    public bool isAvatarLoaded;
    /// <summary>
    /// The right hand's local scale as captured on load; SetHandVisability restores it to show
    /// either hand.
    /// </summary>
    public Vector3 handsOriginalScale;
    public GameObject boneLCalvisPrefab, boneRCalvisPrefab;
    public Animator avatarAnimator;
    /// <summary>
    /// Lerp factor applied each frame: 1 snaps straight to the target, and 0.5 closes half the
    /// remaining gap per frame.
    /// </summary>
    public float LerpMovePower = 1f;
    private Coroutine loadAvatarCo;
    public AvatarHandsPointState handPointState;
    public bool IsTalking = false;
    public UnityEvent OnTalking;
    public UnityEvent OnStopTalking;
    /// <summary>
    /// Seconds after lastTalkTime before Update clears IsTalking; a SetIsTalking at t=10 is cleared
    /// on the first frame after t=12.
    /// </summary>
    private float TalkTimeCounter = 2f;
    private float lastTalkTime;
    /// <summary>
    /// Set once the default url has been requested, so a failed default load is not retried again.
    /// </summary>
    private bool triedToLoadDefaultAvatar;
    private string prevAnim = "";

    /// <summary>
    /// Combined pointing state of both hands, maintained by SetHandPointState.
    /// </summary>
    public enum AvatarHandsPointState
    {
        RightHand,
        LeftHand,
        Both,
        None
    }

    // Start is called before the first frame update
    void Start()
    {
        avatarImporter.OnAvatarLoaded += OnAvatarLoaded;
        // SetHandVisability ignores every call until OnAvatarLoaded sets this.
        isAvatarLoaded = false;
        handPointState = AvatarHandsPointState.None;
    }

    private void OnDestroy()
    {
        // Unsubscribing ensures the importer no longer calls back into this destroyed component.
        avatarImporter.OnAvatarLoaded -= OnAvatarLoaded;
        if (loadAvatarCo != null)
        {
            StopCoroutine(loadAvatarCo);
        }
    }

    /// <summary>
    /// Each call pushes back the 2-second timeout checked in Update and raises OnTalking again,
    /// even when already talking.
    /// </summary>
    public void SetIsTalking()
    {
        IsTalking = true;
        lastTalkTime = Time.time;
        OnTalking?.Invoke();
    }

    public void SetIsTalkingFalse()
    {
        IsTalking = false;
        OnStopTalking?.Invoke();
    }

    void OnAvatarLoaded(GameObject avatar)
    {
        // A null avatar means loading failed. The first failure retries with the default url; if
        // the default was already requested, the method returns without logging.
        if (avatar == null)
        {
            if (!triedToLoadDefaultAvatar)
            {
                Debug.LogError($"Got null avatar from url {avatarModelUrl}, using default {defaultAvatarUrl}");
                SetAvatarModel(defaultAvatarUrl);
            }
            return;
        }

        // Resetting local position, rotation and scale seats the model exactly on the head holder.
        avatar.transform.SetParent(AvatarHeadHodler);
        avatar.transform.localPosition = Vector3.zero;
        avatar.transform.localEulerAngles = Vector3.zero;
        avatar.transform.localScale = Vector3.one;

        // WaitForSeconds takes seconds, so the FingerPointAnim state plays 50 seconds after load.
        StartCoroutine(PlayFingerPointAnim(50));
        // Hand bones are looked up by a fixed path; if a model lacks it, the previously assigned
        // hand objects stay in place.
        string preHand = "Armature/Hips/Spine/";
        Transform hand = avatar.transform.Find(preHand + "LeftHand");
        if (hand != null)
        {
            LeftHandLocation = hand.gameObject;
        }
        else
        {
            Debug.LogWarning("Left hand object could not be found - this may cause issues");
        }

        hand = avatar.transform.Find(preHand + "RightHand");
        if (hand != null)
        {
            RightHandLocation = hand.gameObject;
        }
        else
        {
            Debug.LogWarning("Right hand object could not be found - this may cause issues");
        }

        // Read before the hands are hidden, so the visible scale is what gets kept.
        handsOriginalScale = RightHandLocation.transform.localScale;
        isAvatarLoaded = true;

        // Both hands start hidden and appear once a snapshot brings hand data or turns the pointer
        // on.
        SetHandVisability(LeftHandLocation, false);
        SetHandVisability(RightHandLocation, false);

        SetBonesForIK(avatar);
    }

    /// <summary>
    /// For each side, builds an arm chain from the prefab under the model's spine and moves the
    /// hand bone onto its forearm at fixed offsets. It then gives upperarm, forearm and hand to the
    /// matching LimbIK solver as bones 1 to 3. It depends on the prefabs holding the named
    /// Upperarm/Forearm paths and on both hand objects being set beforehand.
    /// </summary>
    private void SetBonesForIK(GameObject avatar)
    {
        Transform spineTransform = avatar.transform.Find("Armature/Hips/Spine");
        GameObject boneLCalvis = Instantiate(boneLCalvisPrefab);
        boneLCalvis.transform.SetParent(spineTransform);
        boneLCalvis.transform.localPosition = new Vector3(-0.014f, -0.019f, 0);
        boneLCalvis.transform.localEulerAngles = Vector3.zero;
        Transform forearmTransform = boneLCalvis.transform.Find("Bone L Upperarm/Bone L Forearm");
        Transform upperarmTransform = boneLCalvis.transform.Find("Bone L Upperarm");

        LeftHandLocation.transform.SetParent(forearmTransform);
        LeftHandLocation.transform.localPosition = new Vector3(-0.226f, 0.018f, -0.041f);
        LeftHandLocation.transform.localEulerAngles = new Vector3(80, -83, 35);

        LookAtTargetLeft.solver.bone1.transform = upperarmTransform;
        LookAtTargetLeft.solver.bone2.transform = forearmTransform;
        LookAtTargetLeft.solver.bone3.transform = LeftHandLocation.transform;


        GameObject boneRCalvis = Instantiate(boneRCalvisPrefab);
        boneRCalvis.transform.SetParent(spineTransform);
        boneRCalvis.transform.localPosition = new Vector3(0, -0.018f, 0.02f);
        boneRCalvis.transform.localEulerAngles = Vector3.zero;
        forearmTransform = boneRCalvis.transform.Find("Bone R Upperarm/Bone R Forearm");
        upperarmTransform = boneRCalvis.transform.Find("Bone R Upperarm");

        RightHandLocation.transform.SetParent(forearmTransform);
        RightHandLocation.transform.localPosition = new Vector3(-0.226f, 0.018f, -0.041f);
        RightHandLocation.transform.localEulerAngles = new Vector3(26, -26, 80);
        
        LookAtTargetRight.solver.bone1.transform = upperarmTransform;
        LookAtTargetRight.solver.bone2.transform = forearmTransform;
        LookAtTargetRight.solver.bone3.transform = RightHandLocation.transform;
    }

    /// <summary>
    /// A null transform means no tracked hand on that side. Each tracked hand is placed at the
    /// received world pose, with the received rotation followed by the serialized offset rotation,
    /// and is shown. Its LimbIK is disabled so the solver does not override that pose. An untracked
    /// hand gets IK enabled and is hidden unless the pointer is on.
    /// </summary>
    public void SetHandsTransform_Serialized(SerializedTransform leftHandTransform,
        SerializedTransform rightHandTransform)
    {
        Quaternion controllerOffset = Quaternion.Euler(XOffset,YOffset,ZOffset); 

        if (leftHandTransform != null)
        {
            LeftHandLocation.transform.position = leftHandTransform.position.getVector();
            LeftHandLocation.transform.rotation = Quaternion.Euler(leftHandTransform.euler.getVector()) * controllerOffset;
            SetHandVisability(LeftHandLocation, true);
        }
        else
        {
            // Keeps the hand visible while the pointer is using it.
            if (!IsPointerOn)
                SetHandVisability(LeftHandLocation, false);
        }

        if (rightHandTransform != null)
        {
            RightHandLocation.transform.position = rightHandTransform.position.getVector();
            RightHandLocation.transform.rotation = Quaternion.Euler(rightHandTransform.euler.getVector()) * controllerOffset;
            SetHandVisability(RightHandLocation, true);
        }
        else
        {
            if (!IsPointerOn)
                SetHandVisability(RightHandLocation, false);
        }

        SetLeftLimbIK(leftHandTransform == null);
        SetRightLimbIK(rightHandTransform == null);
    }

    /// <summary>
    /// Runs as a coroutine started from OnAvatarLoaded, so the delay does not block loading.
    /// </summary>
    private IEnumerator PlayFingerPointAnim(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        avatarAnimator.Play("FingerPointAnim");
    }

    /// <summary>
    /// Adding a hand joins it to the state, and removing one takes only that hand out. For example,
    /// Both with LeftHand and false becomes RightHand. Adding a hand that is already on changes
    /// nothing. Passing Both or None as hand leaves the state unchanged but still reapplies the
    /// animation.
    /// </summary>
    public void SetHandPointState(AvatarHandsPointState hand, bool state)
    {
        if (hand == AvatarHandsPointState.LeftHand)
        {
            if (state)
            {
                if (handPointState == AvatarHandsPointState.None)
                    handPointState = AvatarHandsPointState.LeftHand;
                if (handPointState == AvatarHandsPointState.RightHand)
                    handPointState = AvatarHandsPointState.Both;
            }
            else
            {
                if (handPointState == AvatarHandsPointState.LeftHand)
                    handPointState = AvatarHandsPointState.None;
                if (handPointState == AvatarHandsPointState.Both)
                    handPointState = AvatarHandsPointState.RightHand;
            }
        }

        if (hand == AvatarHandsPointState.RightHand)
        {
            if (state)
            {
                if (handPointState == AvatarHandsPointState.None)
                    handPointState = AvatarHandsPointState.RightHand;
                if (handPointState == AvatarHandsPointState.LeftHand)
                    handPointState = AvatarHandsPointState.Both;
            }
            else
            {
                if (handPointState == AvatarHandsPointState.RightHand)
                    handPointState = AvatarHandsPointState.None;
                if (handPointState == AvatarHandsPointState.Both)
                    handPointState = AvatarHandsPointState.LeftHand;
            }
        }

        SetHandAnimation(handPointState);
    }

    /// <summary>
    /// Each state maps onto the two Animator bools, so the animator can blend either arm
    /// independently.
    /// </summary>
    private void SetHandAnimation(AvatarHandsPointState newHandsPointState)
    {
        switch (newHandsPointState)
        {
            case (AvatarHandsPointState.LeftHand):
                avatarAnimator.SetBool("LeftPoint", true);
                avatarAnimator.SetBool("RightPoint", false);
                break;
            case (AvatarHandsPointState.RightHand):
                avatarAnimator.SetBool("LeftPoint", false);
                avatarAnimator.SetBool("RightPoint", true);
                break;
            case (AvatarHandsPointState.Both):
                avatarAnimator.SetBool("LeftPoint", true);
                avatarAnimator.SetBool("RightPoint", true);
                break;
            case (AvatarHandsPointState.None):
                avatarAnimator.SetBool("LeftPoint", false);
                avatarAnimator.SetBool("RightPoint", false);
                break;
        }
    }

    /// <summary>
    /// Scaling to zero leaves the hand object and its IK bone active; calls made before the model
    /// loads are ignored.
    /// </summary>
    private void SetHandVisability(GameObject hand, bool state)
    {
        if (!isAvatarLoaded)
        {
            return;
        }

        if (state)
        {
            hand.transform.localScale = handsOriginalScale;
        }
        else
        {
            hand.transform.localScale = Vector3.zero;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Talking started locally through SetIsTalking ends once the timeout passes.
        if (IsTalking && (lastTalkTime + TalkTimeCounter) < Time.time)
        {
            SetIsTalkingFalse();
        }
        
        // Smoothing runs only while a snapshot is pending; the flag clears once the body and head
        // are both within 0.01 units of their targets.
        if (UserInfoUpdated)
        {
            // AvatarPos is the local position of this transform and never goes through sceneRoot.
            transform.localPosition = Vector3.Lerp(transform.localPosition, UserAvatarInfo.AvatarPos, LerpMovePower);
            HeadTarget.position = Vector3.Lerp(HeadTarget.position, 
                transformToRoot ? sceneRoot.TransformPoint(UserAvatarInfo.HeadTarget) : UserAvatarInfo.HeadTarget, 
                LerpMovePower);

            if (Vector3.Distance(transform.localPosition, UserAvatarInfo.AvatarPos) < 0.01f &&
                Vector3.Distance(HeadTarget.localPosition, UserAvatarInfo.HeadTarget) < 0.01f)
            {
                UserInfoUpdated = false;
            }

            // The snapshot's talking flag overrides the local one, and events fire only when it
            // changes.
            if (IsTalking != UserAvatarInfo.IsTalking)
            {
                IsTalking = UserAvatarInfo.IsTalking;
                if (IsTalking)
                {
                    OnTalking.Invoke();
                }
                else
                {
                    OnStopTalking.Invoke();
                }
            }
        }

        // Runs once per change of the pointer flag. Hands and Vector avatars do nothing here, and
        // any other avatar type throws.
        if (UserAvatarInfo.PointerActive != IsPointerOn)
        {
            IsPointerOn = UserAvatarInfo.PointerActive;
            switch (UserAvatarInfo.avatarType)
            {
                case AvatarType.Hands:
                    break;

                case AvatarType.Vector:
                    break;

                case AvatarType.Head:
                    // Only the dominant hand, chosen by IsRightHanded, gets the pointer; the other
                    // hand is left as it was.
                    if (UserAvatarInfo.IsRightHanded)
                    {
                        RightHandPointer.gameObject.SetActive(IsPointerOn);
                        SetHandVisability(RightHandLocation,  IsPointerOn);
                        OnRightPointerEvent.Invoke(IsPointerOn);
                    }
                    else
                    {
                        LeftHandPointer.gameObject.SetActive(IsPointerOn);
                        SetHandVisability(LeftHandLocation,  IsPointerOn);
                        OnLeftPointerEvent.Invoke(IsPointerOn);
                    }

                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Every frame while the pointer is active, the target is lerped toward PointerLocation and
        // the beam is redrawn.
        if (UserAvatarInfo.PointerActive)
        {
            switch (UserAvatarInfo.avatarType)
            {
                case AvatarType.Hands:
                    break;

                case AvatarType.Vector:
                    break;

                case AvatarType.Head:
                    if (UserAvatarInfo.IsRightHanded)
                    {
                        RightHandPointer.gameObject.SetActive(IsPointerOn);
                        if (RightHandLocation != null)
                        {
                            SetHandVisability(RightHandLocation, IsPointerOn);
                        }

                        TargetRight.transform.position = Vector3.Lerp(TargetRight.transform.position, 
                            transformToRoot ? sceneRoot.TransformPoint(UserAvatarInfo.PointerLocation) : 
                                UserAvatarInfo.PointerLocation,LerpMovePower);
                        // The beam starts at the hand, or at this object's position when there is
                        // no hand, and ends at the target.
                        var points = new List<Vector3>();
                        if(RightHandLocation!=null)
                            points.Add(RightHandLocation.transform.position);
                        else
                            points.Add(transform.position);
                        points.Add(TargetRight.transform.position);
                        var direction = points[1] - points[0];
                        var normalized = direction.normalized;
                        // The start is moved 0.05 units along the beam so it begins just past the
                        // hand; with the hand at the origin and the target at (0,0,2), the beam
                        // runs from (0,0,0.05) to (0,0,2).
                        RightHandPointer.Set(points[0] + normalized * .05f, points[1]);
                    }
                    else
                    {
                        LeftHandPointer.gameObject.SetActive(IsPointerOn);
                        if (LeftHandLocation != null)
                        {
                            SetHandVisability(LeftHandLocation, IsPointerOn);
                        }

                        TargetLeft.transform.position = Vector3.Lerp(TargetLeft.transform.position, 
                            transformToRoot ? sceneRoot.TransformPoint(UserAvatarInfo.PointerLocation) : 
                            UserAvatarInfo.PointerLocation,LerpMovePower);
                        var points = new List<Vector3>();
                        if(LeftHandLocation!=null)
                            points.Add(LeftHandLocation.transform.position);
                        else
                            points.Add(transform.position);
                        points.Add(TargetLeft.transform.position);
                        var direction = points[1] - points[0];
                        var normalized = direction.normalized;
                        LeftHandPointer.Set(points[0] + normalized * .05f, points[1]);
                    }

                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Only stores the snapshot and flags it; Update applies it over the following frames.
    /// </summary>
    public void UpdateUserAvatarInfo(UserAvatarInfo newAvatarInfo)
    {
        UserAvatarInfo = newAvatarInfo;
        UserInfoUpdated = true;
    }

    /// <summary>
    /// sceneRoot comes from the scriptable variable if it is set, else from the first SceneRoot
    /// found, else an error is logged and it stays unset. Init must run before Update converts
    /// positions through sceneRoot.
    /// </summary>
    public void Init(UserAvatarInfo userAvatarInfo)
    {
        if (immersiveRoomRootTransform.Value)
        {
            sceneRoot = immersiveRoomRootTransform.Value;
        }
        else
        {
            var sceneRoots = FindObjectsOfType<SELVEVIK.XR.SceneRoot>();
            if (sceneRoots != null && sceneRoots.Length > 0)
            {
                sceneRoot = sceneRoots[0].transform;
            }
            else
            {
                Debug.LogError("NO SCENE ROOT!!");
            }
        }

        UserAvatarInfo = userAvatarInfo;
        UserName.text = userAvatarInfo.UserName;
        SetAvatarModel(userAvatarInfo.AvatarModelUrl);
    }

    void SetAvatarModel(string newAvatarModelUrl)
    {
        // A null or empty url falls back to the default; requesting the default, directly or as
        // the fallback, marks it as tried so a second failure ends the chain.
        avatarModelUrl = string.IsNullOrEmpty(newAvatarModelUrl) ? defaultAvatarUrl : newAvatarModelUrl;
        if (avatarModelUrl == defaultAvatarUrl)
        {
            triedToLoadDefaultAvatar = true;
        }

        loadAvatarCo = avatarImporter.LoadAvatar(avatarModelUrl);
    }

    void SetLeftLimbIK(bool set)
    {
        LookAtTargetLeft.enabled = set;
    }

    void SetRightLimbIK(bool set)
    {
        LookAtTargetRight.enabled = set;
    }
    
    /// <summary>
    /// Euler angles in degrees, applied after the received hand rotation in
    /// SetHandsTransform_Serialized.
    /// </summary>
    [SerializeField] private float XOffset,YOffset,ZOffset;
}

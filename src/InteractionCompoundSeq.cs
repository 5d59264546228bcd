/*
 * Plays child interactions one after another on a shared timeline and moves the camera to each
 * child's start location before that child plays. Init builds the children, looks up three global
 * scriptable variables by name (camera attach transform, camera lock flag, main camera manager)
 * and reads camMoveTime. ProcessTime maps a global time onto the child whose slot contains it. On
 * entering a new child it may start a camera move, and while that move runs ProcessTime returns
 * without advancing the child. lastVisiteInteractionIndex and wasCameraMoved track which child the
 * camera was handled for; StartInteraction, EndInteraction and ResetAnimation clear them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.RuntimeManagment;
using UnityEngine;

public class InteractionCompoundSeq : SELVEVIK.Interactions.InteractionBase
{
    // ***** public functions ****** //
    public InteractionCompoundSeq(InteractionCompoundSeqData data)
    {
        Init(data);
    }

    /// <summary>
    /// Returns null when there are no children; callers use ?. so an empty sequence does nothing.
    /// </summary>
    private SELVEVIK.Interactions.InteractionBase FirstInteraction()
    {
        if (interactions.Count > 0)
        {
            return interactions[0];
        }

        return null;
    }

    public override (SELVEVIK.Tools.SerializedTransform, float) GetCameraStartLocation()
    {
        // Only the first child counts, since playback starts there; with no children, ?? yields
        // (null, 0).
        return FirstInteraction()?.GetCameraStartLocation() ?? (null, 0);
    }

    public override void Init(SELVEVIK.Interactions.InteractionBaseData baseData)
    {
        base.Init(baseData);
        // These named global variables are read through .Value by the camera methods below.
        GlobalScriptableData.TryToGetScriptableVariable("Procedure Camera Attach Transform", out procedureCameraAttachTransform);
        GlobalScriptableData.TryToGetScriptableVariable("Is Camera Locked", out isCameraLocked);
        GlobalScriptableData.TryToGetScriptableVariable("Main Camera Manager", out mainCameraManager);
        
        InteractionCompoundSeqData data = (InteractionCompoundSeqData)baseData;

        //set current name to show
        foreach (SELVEVIK.Interactions.InteractionBaseData interactionData in data.interactionsData)
        {
            interactionData.interactionName = data.interactionName;

            SELVEVIK.Interactions.InteractionBase newInteraction = interactionData.GetInteraction();
            newInteraction.parent = this;
            interactions.Add(newInteraction);
        }
        
        camMoveTime = data.camMoveTime;
        
        // Camera tracking starts at the first child.
        lastVisiteInteractionIndex = 0;
    }

    public override void StartInteraction()
    {
        base.StartInteraction();
        
        // Only the first child is started here; ProcessTime calls StartInteraction on each child
        // it walks past, on every call.
        FirstInteraction()?.StartInteraction();
        wasCameraMoved = false;
        lastVisiteInteractionIndex = 0;
    }
    
    public override bool IsActivator()
    {
        if (isActivator)
        {
            return true;
        }
        
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            if (interaction.IsActivator())
            {
                return true;
            }
        }

        return false;
    }

    public override HashSet<UnityEngine.GameObject> GetObjects()
    {
        HashSet<UnityEngine.GameObject> objects = new HashSet<UnityEngine.GameObject>();
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            var obj = interaction.GetObjects();
            if (obj != null)
            {
                foreach (var go in obj)
                {
                    if (go != null)
                        objects.Add(go);
                }
            }
        }

        return objects;
    }

    public override IEnumerable<UnityEngine.GameObject> GetMrObjects()
    {
        return interactions.SelectMany(interaction => interaction.GetMrObjects());
    }

    public override void InitActivators()
    {
        base.InitActivators();
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            interaction.InitActivators();
        }
    }

    public override void ForceRender()
    {
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            try
            {
                interaction.ForceRender();
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
            }
        }
    }

    public override void ProcessTime(float t, bool isReset = false)
    {
        // With isReset, all children return to time 0 and camera tracking is cleared before the
        // timeline is walked.
        if(isReset)
            ResetAnimation();
        
        // maxTime accumulates the durations of children already passed, which is the start of the
        // current child's slot.
        float maxTime = 0;
        
        for (int i = 0; i < interactions.Count; i++)
        {
            SELVEVIK.Interactions.InteractionBase interaction = interactions[i];
            
            interaction.StartInteraction();

            float interactionDuration = interaction.GetInteractionTime();
            
            // Entering a child beyond the furthest one seen clears wasCameraMoved, so the camera
            // may move again for it; going back to an earlier child does not clear it.
            if (i > lastVisiteInteractionIndex)
            {
                lastVisiteInteractionIndex = i;
                wasCameraMoved = false;
            }
            
            // Slot test: with children of 3 s and 4 s, t = 5 fails the first (5 > 0 + 3), adds 3,
            // then passes the second (5 <= 3 + 4) and plays it at local time 2. A t exactly on a
            // boundary belongs to the earlier child.
            if (t <= maxTime + interactionDuration)
            {
                // During a reset with t > 0 the camera is snapped and play continues. Otherwise, a
                // move that has just started or is still running returns early and holds the child
                // until the move ends.
                if (MoveCameraIfNeeded(i, isReset && t > 0))
                {
                    return;
                }
                float processTime = t - maxTime;
                interaction.ProcessTime(processTime);
                break;
            }
            else
            {
                // During a reset, children lying wholly before t are driven to their end so their
                // final state is applied; without a reset they are left as they are.
                if (isReset)
                {
                    interaction.ProcessTime(interactionDuration, true);
                }
                // If t exceeds the whole sequence, the loop ends without processing any child at
                // its local time.
                maxTime += interaction.GetInteractionTime();
            }
        }
    }

    public override List<CustomInteractionToolsData> GetInteractionToolsData()
    {
        List<CustomInteractionToolsData> res = new List<CustomInteractionToolsData>();
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            // Unlike InteractionCompound, tools are merged from all children in order.
            res.AddRange(interaction.GetInteractionToolsData());
        }

        return res;
    }
    
    /// <summary>
    /// Sends ProcessTime(0, true) to every child in list order before clearing camera tracking.
    /// </summary>
    private void ResetAnimation()
    {
        for (int i = 0; i < interactions.Count; i++)
        {
            interactions[i].ProcessTime(0, true);
        }

        lastVisiteInteractionIndex = 0;
        wasCameraMoved = false;
    }

    public override void EndInteraction()
    {
        base.EndInteraction();
        // Tracking is cleared before the children end, so the next start checks the camera again.
        wasCameraMoved = false;
        lastVisiteInteractionIndex = 0;
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            try
            {
                interaction.EndInteraction();
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError($"Error ending interaction {interaction} {ex}");
            }
        }
    }

    /// <summary>
    /// Children play back to back, so durations add: 3 s and 4 s give 7 s. Camera move time is not
    /// included.
    /// </summary>
    public override float GetInteractionTime()
    {
        float maxTime = 0;
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            float time = interaction.GetInteractionTime();
            maxTime += time;
        }
        return maxTime;
    }

    public bool CameraIsMoving()
    {
        return movingCamera;
    }

    /// <summary>
    /// Returns true when ProcessTime must stop for now, because a move is running or has just
    /// started. The reset path never stops playback; it only snaps. The location comes from the
    /// child's data, not its runtime object.
    /// </summary>
    private bool MoveCameraIfNeeded(int interactionIndex, bool isReset)
    {
        var(interactionCamLoc, interactionZDistance) = interactions[interactionIndex].data.GetCameraStartLocation();
        if(isReset)
        {
            if (IsCameraNeedToMove(interactionCamLoc, interactionZDistance))
            {
                SnapCameraToPosition(interactionCamLoc, interactionZDistance);
            }
            return false;
        }
        
        // While a move is in progress nothing new starts, and the child stays held.
        if(CameraIsMoving())
            return true;
        
        //return - whether we start moving
        if(IsCameraNeedToMove(interactionCamLoc, interactionZDistance))
        {
            StartMoveCamera(interactionCamLoc, interactionZDistance);
            return true;
        }
        else
        {
            // No move is needed, so the camera counts as handled for this child and later calls
            // skip the position check.
            wasCameraMoved = true;
            return false;
        }
    }

    /// <summary>
    /// Returns true if player camera is not set to start point of the interaction
    /// </summary>
    private bool IsCameraNeedToMove(SELVEVIK.Tools.SerializedTransform interactionCamPos, float zDistance)
    {
        // Once the camera has been handled for the current child, no check is made until a new
        // child is entered or tracking is cleared.
        if (wasCameraMoved)
        {
            return false;
        }
        if (interactionCamPos == null)
        {
            return false;
        }

        // Moves happen only while the "Is Camera Locked" variable is true.
        if (!isCameraLocked.Value)
        {
            return false;
        }

        if (procedureCameraAttachTransform.Value == null)
        {
            return false;
        }
        
        Transform cameraTrans = procedureCameraAttachTransform.Value.transform;

        // Position and Euler angles use Unity's Vector3 !=, which treats vectors within about 1e-5
        // as equal. The z distance is compared against the attach transform's local z.
        if (cameraTrans.position != interactionCamPos.position.getVector()
            || cameraTrans.eulerAngles != interactionCamPos.euler.getVector()
            || !Mathf.Approximately(cameraTrans.localPosition.z, zDistance))
        {
            return true;
        }

        return false;
    }

    private void StartMoveCamera(SELVEVIK.Tools.SerializedTransform location, float zDistance)
    {
        // movingCamera is set before the call so the next ProcessTime holds the child.
        // FinishMoveCamera is passed as both the finish and the kill callback, so an interrupted
        // move also releases the hold.
        movingCamera = true;
        MoveCameraAttachedToSimple(camMoveTime, location.position.getVector(),
            location.euler.getVector(), zDistance,
            FinishMoveCamera, FinishMoveCamera);
    }

    private void FinishMoveCamera()
    {
        movingCamera = false;

        // Marks the current child as handled, so the next ProcessTime plays it instead of moving
        // the camera again.
        wasCameraMoved = true;
    }

    /// <summary>
    /// Jumps the camera to the first child's start without animation; it does nothing when that
    /// child has no start location.
    /// </summary>
    public void SnapToStartPosition()
    {
        var(cameraStartPosition, zDistance) = GetCameraStartLocation();
        if (cameraStartPosition != null)
        {
            SnapCameraToPosition(cameraStartPosition, zDistance);
        }
    }

    private void SnapCameraToPosition(SELVEVIK.Tools.SerializedTransform location, float zDistance)
    {
        // A snap clears the moving flag and marks the child handled, then sends the move with time
        // 0.
        movingCamera = false;
        wasCameraMoved = true;
        MoveCameraAttachedToSimple(0, location.position.getVector(), location.euler.getVector(), zDistance);
    }
    
    public void MoveCameraAttachedToSimple(float moveTime, Vector3 targetPosition, Vector3 targetEuler, float zDistance, Action onFinish = null, Action onKill = null)
    {
        // Delegates to the manager held in the "Main Camera Manager" variable; moveTime is 0 for
        // snaps and camMoveTime for animated moves.
        mainCameraManager.Value.MoveToLocation(targetPosition, targetEuler, zDistance, moveTime, true, onFinish, onKill);
    }
    
    // ***** Private fields ****** //
    private readonly List<SELVEVIK.Interactions.InteractionBase> interactions = new List<SELVEVIK.Interactions.InteractionBase>();

    /// <summary>
    /// True from StartMoveCamera until the move finishes or is killed.
    /// </summary>
    private bool movingCamera = false;
    /// <summary>
    /// Seconds for an animated camera move, copied from the data, where it defaults to 2.
    /// </summary>
    private float camMoveTime;
    private ScriptableVariable<Transform> procedureCameraAttachTransform;
    private ScriptableVariable<bool> isCameraLocked;
    /// <summary>
    /// True once the camera has reached or been snapped to the current child's start, or no move
    /// was needed; it blocks further moves for that child.
    /// </summary>
    private bool wasCameraMoved;
    private ScriptableVariable<camera> mainCameraManager;
    /// <summary>
    /// Index of the furthest child reached; reaching a higher index clears wasCameraMoved.
    /// </summary>
    private int lastVisiteInteractionIndex;
    private TweenerCore<Vector3, Vector3, VectorOptions> moveTween;
    private TweenerCore<Quaternion, Vector3, QuaternionOptions> rotateTween;
    private TweenerCore<Vector3, Vector3, VectorOptions> zDistanceTween;
}

/*
 * Plays a procedure node's animation through shared scriptable variables and events. While
 * isProcedureAnimationPlaying is true, a coroutine advances activeProcedureNodeTime, a 0–1
 * fraction of the node's total animation time, and passes it to ProcessTimeMultiInteraction. That
 * method gives the fraction to a custom interaction if one exists, converts it to seconds and
 * walks the node's interaction items in order. It sets each item's local time, switches the active
 * interaction and camera when a new item is reached, and snaps earlier items to their end.
 * External events can set or reset the fraction or recompute the total time, and when playback
 * finishes the next node may be requested automatically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SELVEVIK.Data;
using UnityEngine;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;
using SELVEVIK.Static;
using SELVEVIK.Tools;


public class ProcedureAnimationController : MonoBehaviour
{

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<bool> isProcedureAnimationPlaying;
    [SerializeField] private ScriptableVariable<bool> isCustomInteractionMovingCamera;
    [SerializeField] private ScriptableVariable<bool> isAnimationRebuildGraphEnabled;
    [SerializeField] private ScriptableVariable<float> activeNodeTotalAnimationTime;
    [SerializeField] private ScriptableVariable<int> activeInteractionIndex;
    [SerializeField] private ScriptableVariable<float> activeProcedureNodeTime;
    [SerializeField] private ScriptableVariable<bool> isAROpen;
    [SerializeField] private ScriptableVariable<bool> isVROpen;
    [SerializeField] private ScriptableVariable<bool> isHidingMesh;
    [SerializeField] private ScriptableVariable<bool> isStepWithAnimation;
    [SerializeField] private ScriptableVariable<float> animationCameraTweenTime;
    [SerializeField] private ScriptableVariable<bool> isActiveNodePlayingInteractionOnly;
    [SerializeField] private ScriptableVariable<bool> isAnimationPausedForCameraTween;
    [SerializeField] private ScriptableVariable<bool> isStepWaitingForTts;
    [SerializeField] private ScriptableVariable<bool> isSDKAnimationPlaying;
    [SerializeField] private ScriptableVariable<bool> isPlacingAr;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker startProcedureNodeAnimationEvent;
    [SerializeField] private ScriptableEventInvoker moveCameraToInteractionEvent;
    [SerializeField] private ScriptableEventInvoker requestNextProcedureNodeEvent;
    [SerializeField] private ScriptableEventListener resetAnimationTimeEvent;
    [SerializeField] private ScriptableEventListener updateActiveNodeAnimationTimeEvent;
    [SerializeField] private ScriptableEventListener<float> setNodeAnimationTimeEvent;
    [SerializeField] private ScriptableEventListener<float> setNodeAnimationTimeManualEvent;

    private int MRPlayCounter = 20;
    /// <summary>
    /// While true, the coroutine keeps yielding each frame without advancing or applying time.
    /// </summary>
    private bool IsSliderPressed;
    private int counter;
    private bool pausePlay = false;
    





    private void Awake()
    {
       
        InitEvents();
        // Clears the flag at start-up without raising its change event.
        isSDKAnimationPlaying.SetWithoutNotify(false);

    }

    private void InitEvents()
    {
        
        updateActiveNodeAnimationTimeEvent += SetActiveNodeAnimationTime;
        activeProcedureNode.OnValueChanged += OnActiveNodeChanged;
        
        
        
       
        
        isProcedureAnimationPlaying.OnValueChanged += OnProcedureAnimationPlayingChanged;
        resetAnimationTimeEvent += ResetAnimationTime;
        setNodeAnimationTimeEvent += SetAnimationTime;
        setNodeAnimationTimeManualEvent += SetAnimationTimeManual;
    }
    

    private void OnDestroy()
    {
        
        updateActiveNodeAnimationTimeEvent -= SetActiveNodeAnimationTime;
        activeProcedureNode.OnValueChanged -= OnActiveNodeChanged;
        
        isProcedureAnimationPlaying.OnValueChanged -= OnProcedureAnimationPlayingChanged;
        resetAnimationTimeEvent -= ResetAnimationTime;
        setNodeAnimationTimeEvent -= SetAnimationTime;
        setNodeAnimationTimeManualEvent -= SetAnimationTimeManual;
    }


    private void OnProcedureAnimationPlayingChanged(bool isPlaying)
    {
        if (isPlaying)
        {
            // Each switch to true starts a new PlayStepSlider. Switching to false stops every
            // coroutine this behaviour runs.
            StartCoroutine(PlayStepSlider());
        }
        else
        {
            StopAllCoroutines();
        }
    }

    private void OnActiveNodeChanged(Node data) {
        // A null node is ignored, so isStepWithAnimation keeps its previous value.
        if (data == null) return;
        
        SetStepHasAnimation();
    }

    private void ResetAnimationTime()
    {
        // A reset counts as manual, so jumping to 0 never switches the active interaction or moves
        // the camera.
        ProcessTimeMultiInteraction(0, true);

      

    }

    private void SetAnimationTime(float percent)
    {
        ProcessTimeMultiInteraction(percent);
    }
    
    private void SetAnimationTimeManual(float percent)
    {
        // Manual seeks skip the interaction-switching block in ProcessTimeMultiInteraction, while
        // SetAnimationTime above can trigger it.
        ProcessTimeMultiInteraction(percent, true);
    }
    

    private void ProcessTimeMultiInteraction(float percent, bool isManual = false)
    {
        // Nothing is applied without an active node, or while AR is open and still being placed.
        if (activeProcedureNode.Value == null || (isAROpen.Value && isPlacingAr.Value)) return;

        // A custom interaction takes the raw fraction. For a compound sequence its camera state is
        // copied to isCustomInteractionMovingCamera, which makes the coroutine hold the fraction
        // still.
        if (isProcedureAnimationPlaying.Value && activeProcedureNode.Value.customInteraction != null)
        {
            activeProcedureNode.Value.customInteraction.ProcessPercent(percent);

            if (activeProcedureNode.Value.customInteraction is InteractionCompoundSeq seq)
            {
                isCustomInteractionMovingCamera.Value = seq.CameraIsMoving();
            }
        }
        else if (isProcedureAnimationPlaying.Value)
        {
            isCustomInteractionMovingCamera.Value = false;
        }
       
        // For example, 0.5 of a 10 s total gives actualTime 5.
        float actualTime = percent * activeNodeTotalAnimationTime.Value;
       
        if (activeProcedureNode.Value?.NodeInteractionItems == null || activeProcedureNode.Value.NodeInteractionItems.Count == 0) return;

        // A single item is driven directly with the rebuild flag's current value, and the loop
        // below still runs for it as well.
        if (activeProcedureNode.Value.NodeInteractionItems.Count == 1)
        {
            activeProcedureNode.Value.NodeInteractionItems[0].ProcessTime(actualTime, isAnimationRebuildGraphEnabled.Value);
        }


        float currentTime = 0;

        // The flag is cleared after its use above and set again only when the loop switches
        // interaction.
        isAnimationRebuildGraphEnabled.Value = false;

      

        // currentTime is the start of item i. For example, with items of 4 s and 6 s and
        // actualTime 5, item 0 is snapped to its end and currentTime becomes 4. Item 1 then gets
        // local time 1.
        for (int i = 0; i < activeProcedureNode.Value.NodeInteractionItems.Count; i++)
        {
            // This case is reached when actualTime is at or before item i's start, such as 0 at
            // the first item. The item is reset to 0 with a rebuild unless its duration is at most
            // 0.002, in which case the loop just stops.
            if (actualTime <= currentTime)
            {
                if (Mathf.Abs(activeProcedureNode.Value.NodeInteractionItems[i].InteractionTime) > 0.002)
                {
                    activeProcedureNode.Value.NodeInteractionItems[i].ProcessTime(0, true);
                    return;
                }

                break;
            }
            else if (actualTime < currentTime + activeProcedureNode.Value.NodeInteractionItems[i].InteractionTime)
            {
                float time = actualTime - currentTime;

                // Switching happens only during automatic playback in interaction-only mode when a
                // different item is reached. Each external call is wrapped, so a failure is logged
                // and the remaining steps of the switch still run.
                if (!isManual && isActiveNodePlayingInteractionOnly.Value && i != activeInteractionIndex.Value)
                {
                    try
                    {
                        activeProcedureNode.Value.NodeInteractionItems[activeInteractionIndex.Value].InteractionIouiRef?.OnDeactivate.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }

                    activeInteractionIndex.Value = i;
                    isAnimationRebuildGraphEnabled.Value = true;

                    if (activeProcedureNode.Value.NodeInteractionItems[i].DoseInteractionRequiresActivation())
                    {
                        // Stopping playback here runs OnProcedureAnimationPlayingChanged, which
                        // stops the coroutines, so the step waits for the interaction to be
                        // activated.
                        isProcedureAnimationPlaying.Value = false;
                    }

                    try
                    {
                        moveCameraToInteractionEvent.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }

                    try
                    {
                        activeProcedureNode.Value.NodeInteractionItems[activeInteractionIndex.Value].InteractionIouiRef?.OnActivate.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                    if (activeProcedureNode.Value.NodeInteractionItems[i].DoseInteractionRequiresActivation())
                    {
                        startProcedureNodeAnimationEvent.Invoke();
                        ApplicationConfig.IsWaitingForInteraction = true;
                    }
                    else
                    {
                        ApplicationConfig.IsWaitingForInteraction = false;
                    }
                }

                // The item is reprocessed only when its local time moved more than 0.001 from its
                // CurrentValue.
                if (Mathf.Abs(activeProcedureNode.Value.NodeInteractionItems[i].CurrentValue - time) > 0.001f)
                {
                    activeProcedureNode.Value.NodeInteractionItems[i].ProcessTime(time, isAnimationRebuildGraphEnabled.Value);
                }

                // This flag is true while time falls inside an item, and the finished-item branch
                // below clears it.
                isSDKAnimationPlaying.Value = true;
                return;
            }
            else
            {
                // An item wholly before actualTime is snapped to 0.99999 of its duration with a
                // rebuild, unless it is already within 0.01 of its end.
                if (Mathf.Abs(activeProcedureNode.Value.NodeInteractionItems[i].CurrentValue - activeProcedureNode.Value.NodeInteractionItems[i].InteractionTime) > 0.01f)
                {
                    activeProcedureNode.Value.NodeInteractionItems[i].ProcessTime(activeProcedureNode.Value.NodeInteractionItems[i].InteractionTime * 0.99999f, true);
                }

                isSDKAnimationPlaying.Value = false;
            }
            currentTime += (float) activeProcedureNode.Value.NodeInteractionItems[i].InteractionTime;
        }
    }


    private void SetActiveNodeAnimationTime()
    {
        activeNodeTotalAnimationTime.Value = GetInteractionTotalTime();
    }


    private float GetInteractionTotalTime()
    {
        // A custom interaction's time wins over the item sum, and the result is 0 when the node
        // has neither.
        float seconds = 0;
        if (activeProcedureNode.Value.customInteraction != null)
        {
            seconds = (float) activeProcedureNode.Value.customInteraction.GetInteractionTime();
        }
        else if (activeProcedureNode.Value.NodeInteractionItems != null)
        {
            foreach (var item in activeProcedureNode.Value.NodeInteractionItems)
            {
                seconds += (float) item.InteractionTime;
            }
        }

        return seconds;
    }
    

    private IEnumerator PlayStepSlider()
    {
        
        isAnimationPausedForCameraTween.Value = false;
        SetStepHasAnimation();

        counter = 0;

        // Starting from zero first primes the custom interaction at 0.
        if (activeProcedureNodeTime.Value == 0 && activeProcedureNode.Value.customInteraction != null)
        {
            activeProcedureNode.Value.customInteraction.ProcessPercent(0, true);
        }

        // The loop ends when playback is switched off or the fraction reaches 0.998.
        while (isProcedureAnimationPlaying.Value && activeProcedureNodeTime.Value < 0.998f)
        {
            
            // During a camera tween the coroutine yields each frame and leaves time unchanged.
            if (isAnimationPausedForCameraTween.Value)
            {
                yield return null;
            }
            else
            {
                if (!IsSliderPressed)
                {
                    // While a custom interaction moves the camera the fraction is held, but it is
                    // still applied each frame so the interaction keeps updating.
                    if (!isCustomInteractionMovingCamera.Value)
                    {
                        // For example, with a 10 s total at 60 fps each frame adds about 0.00167,
                        // so 1 is reached after about 600 frames.
                        float newValue = activeProcedureNodeTime.Value + Time.deltaTime/ activeNodeTotalAnimationTime.Value;
                        activeProcedureNodeTime.Value = Mathf.Clamp(newValue, 0f, 1f);
                    }
                    ProcessTimeMultiInteraction(activeProcedureNodeTime.Value);
                }

                yield return new WaitForEndOfFrame();
            }
        }

        // The loop stops at 0.998, so a custom interaction is pushed to exactly 1 to finish it.
        if (isProcedureAnimationPlaying.Value && activeProcedureNode.Value != null && activeProcedureNode.Value.customInteraction != null)
        {
            activeProcedureNodeTime.Value = 1;
            ProcessTimeMultiInteraction(activeProcedureNodeTime.Value);
        }
        
        isProcedureAnimationPlaying.Value = false;
        SetStepHasAnimation();

        // Auto-advance needs a fraction above 0.99 and a non-null node with ContinueOnComplete
        // that is not an object-target node.
        if (!ShouldAutoNextStep()) yield break;
        
        if (isStepWaitingForTts.Value)
        {
            // The request waits until text-to-speech is no longer pending. OnAutoNextStep captures
            // the node, so nothing is requested if another node became active meanwhile.
            Functions.instance.ExecuteByCondition(() => !isStepWaitingForTts.Value, OnAutoNextStep(activeProcedureNode.Value));
        }
        else
        {
            // Without a pending text-to-speech wait, the next node is requested after a 0.01
            // delay.
            Functions.DelayInvoke(requestNextProcedureNodeEvent.Invoke, 0.01f, this);
        }   
    }

    private bool ShouldAutoNextStep()
    {
        if (activeProcedureNodeTime.Value <= 0.99f) return false;
        
        var node = activeProcedureNode.Value;
        return node is
               {
                   ContinueOnComplete: true,
                   IsObjectTargetOrLegacyObjectTargetNode: false
               };
    }
    
    private Action OnAutoNextStep(Node node)
    {
        return () =>
               {
                   if (activeProcedureNode.Value == node)
                       requestNextProcedureNodeEvent.Invoke();
               };
    }
    
  
    public void RepeatStep()
    {
        // When stopped, this rewinds and restarts playback, which starts the coroutine. When
        // already playing, it only rewinds, and the running coroutine continues from 0.
        if (!isProcedureAnimationPlaying.Value)
        {
            activeProcedureNodeTime.Value = 0;
            isProcedureAnimationPlaying.Value = true;
        }
        else
        {
            activeProcedureNodeTime.Value = 0; 
        }
    }

    private void SetStepHasAnimation()
    {
        // With no active node the step counts as having no animation.
        isStepWithAnimation.Value = activeProcedureNode.Value != null && activeProcedureNode.Value.HasAnimation();
    }
}

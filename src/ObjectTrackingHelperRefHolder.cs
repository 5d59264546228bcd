/*
 * Hands this scene's placement UI objects to the object-tracking code through static fields in
 * Start, and relays that code's static loading and tutorial-done events to per-instance
 * UnityEvents that can be wired in the Inspector. Scriptable event listeners let UI skip the
 * placement tutorial or move it on from phase 1. A scriptable bool is set true while this object
 * is enabled and false when it is disabled.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ObjectTrackingHelperRefHolder : MonoBehaviour
{
    public Image PlacementBackgroundHolder;
    public Image PlacementOverlyHolder;

    public GameObject PlacementTutorial;
    public GameObject PlacementTutorialHand;
    public PointerToObject PointerToObject;

    /// <summary>
    /// Raised with the loading state each time the static loading event fires while this object is
    /// enabled.
    /// </summary>
    public UnityEventBool OnLoadingTrackingStateChanged = new UnityEventBool();
    public UnityEvent OnTotrialDone = new UnityEvent();


    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener skipPlacementTutorialEvent;
    [SerializeField] private ScriptableEventListener continuePlacementTutorialEvent;

    [SerializeField] private ScriptableVariable<bool> isPlacementTutorialPanelOpen;

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the listeners stay active even while
        // this object is disabled.
        skipPlacementTutorialEvent += SkipTutorial;
        continuePlacementTutorialEvent += OnPhase1Complete;
    }

    private void OnDestroy()
    {
        skipPlacementTutorialEvent -= SkipTutorial;
        continuePlacementTutorialEvent -= OnPhase1Complete;
    }

    /// <summary>
    /// Runs after every Awake, so the static fields are set once the scene's objects exist.
    /// </summary>
    private void Start()
    {
        //Pass by refernece in the alternative of static
        ObjectTrackingManager.PlacementBackgroundHolder = PlacementBackgroundHolder;
        ObjectTrackingManager.PlacementOverlyHolder = PlacementOverlyHolder;

        // The optional references are copied only when assigned, so an empty field leaves the
        // existing static value unchanged.
        if (PlacementTutorial)
            ObjectTrackingHelper.PlacementTutorial = PlacementTutorial;

        if (PlacementTutorialHand)
            ObjectTrackingHelper.PlacementTutorialHand = PlacementTutorialHand;

        if (PointerToObject)
        {
            ObjectTrackingHelper.PointerToObject = PointerToObject;
        }
    }

    public void OnLoadingTrackingService(bool state)
    {
        OnLoadingTrackingStateChanged?.Invoke(state);
    }

    public void OnTurotialDoneFn()
    {
        OnTotrialDone?.Invoke();
    }

    public void OnEnable()
    {
        // The static events outlive this object, so the listeners added here must be removed in
        // OnDisable or they would keep calling into a disabled or destroyed component.
        ObjectTrackingHelper.OnLoadingTrackingServiceStatic.AddListener(OnLoadingTrackingService);
        ObjectTrackingHelper.OnTutorialDoneStatic.AddListener(OnTurotialDoneFn);
        // SetWithoutNotify changes the value without raising its change notification.
        isPlacementTutorialPanelOpen.SetWithoutNotify(true); // used for app state
    }
    public void OnDisable()
    {
        ObjectTrackingHelper.OnLoadingTrackingServiceStatic.RemoveListener(OnLoadingTrackingService);
        ObjectTrackingHelper.OnTutorialDoneStatic.RemoveListener(OnTurotialDoneFn);
        isPlacementTutorialPanelOpen.SetWithoutNotify(false); // used for app state
    }

    public void OnPhase1Complete()
    {
        ObjectTrackingHelper.Instance.OnPlacementTutorialPhase1Complete();
    }

    public void SkipTutorial()
    {
        // Unity's bool test treats a missing or destroyed helper as false, so skipping then does
        // nothing.
        if (ObjectTrackingHelper.Instance)
            ObjectTrackingHelper.Instance.OnTutorialDone();
    }

}

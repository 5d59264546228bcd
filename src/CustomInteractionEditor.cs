/*
 * Runs the animation builder: Show opens or closes it, wires the camera, move and highlight
 * editors and the parts selector, then either loads a saved interaction or starts a blank one.
 * Every editor's GetInteractionData result is gathered into a fresh InteractionCompoundData, which
 * UpdateData serializes to JSON and wraps in a CustomInteractionData published through a
 * scriptable variable. Saving checks the name, camera view and busy flag, rebuilds the data,
 * creates a preview and uploads it, then reacts to the returned status code. Loading deserializes
 * the JSON, waits for the tools-loaded event, and rebuilds part selection, pivots, highlights and
 * waypoints a few frames later. A JSON snapshot taken after load or fresh start is compared with a
 * new serialization to detect unsaved changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using _Scripts.Interactions;
using Frontline;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using FusionSDK;
using SELVEVIK;
using SELVEVIK_Battlehub.RTHandles;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Interactions;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Managers;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK.UI;
using SELVEVIK_Battlehub.RTCommon;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine;
using UnityEngine.UI;
using Component = UnityEngine.Component;

/// <summary>
/// Awake deactivates this object, so nothing here runs its builder logic until Show(true) calls
/// InitAnimationBuilder.
/// </summary>
public class CustomInteractionEditor : MonoBehaviour
{
    [Header("Scripts")]
    InteractionsPreviewsCreator previewsCreator;
    public InteractionCameraEditor cameraEditor;
    public InteractionMoveEditor moveEditor;
    public InteractionHighlightEditor HighlightEditor ;
    /// <summary>
    /// Filled lazily by the PivotsManager property from a component on this same GameObject.
    /// </summary>
    private PivotsManager pivotsManager;
    public InteractionPreview preview;
    public InteractionPartsSelectEditor partsSelectEditor;
    public InteractionLocationEditControls locationEditControls;
    /// <summary>
    /// Null until InitAnimationBuilder builds it as camera, move, highlight. UpdateInteractionData
    /// adds editor data in this order, and DoLoadInteraction reads interactionsData[1] as the move
    /// data, so keep the move editor second.
    /// </summary>
    List<InteractionEditorBase> interactionEditors;
    [SerializeField] InteractionCreatedDialog interactionCreatedDialog;
    [SerializeField] InteractionCreatedDialog interactionCancelledPanel;
    [SerializeField] Material xRayMaterial;
    [SerializeField] PopupsService popupsService;

    [Header( "UI" )]
    [SerializeField] GameObject animationCompleteToggle;

    /// <summary>
    /// Static, so other code can query it without a reference. Set true in InitializeAnimationData
    /// and false in DeInitAnimationBuilder and OnDestroy.
    /// </summary>
    public static bool IsAnimationBuilderRunning;
    
    public GameObject recordingOutline;
    /// <summary>
    /// Slash and backslash; a name such as "Open/Close" is rejected by CheckIllegalCharacters.
    /// </summary>
    private char[] illegalCharacters = new char[] { '/', '\\' };
    public SELVEVIK.Tools.PersistentEvent<bool> onEnable = new SELVEVIK.Tools.PersistentEvent<bool>();
    /// <summary>
    /// Blocks a second save while one is in flight. OnSavePressed(false) clears it before the
    /// preview and upload start, and every status-code branch of the upload callback sets it back
    /// to true.
    /// </summary>
    bool canSaveInteraction = true;

    [Header( "Events" )]
    [SerializeField] private ScriptableEventInvoker setEditorStartStateEvent;
    [SerializeField] ScriptableEventInvoker<List<InteractableObjectHolder>> sampleHiddenPartsEvent;
    [SerializeField] ScriptableEventInvoker<List<AnimationGroupData>> sampleGroupsEvent;
    [SerializeField] private ScriptableEventListener<List<AnimationGroupData>> initGroupsEvent;
    [SerializeField] private ScriptableEventInvoker<string> onPartSelectedEvent; // select all interactables
    [SerializeField] private ScriptableEventInvoker<List<string>, string> onMultiPartSelectedEvent; // select all parts and group them
    [SerializeField] private ScriptableEventInvoker resetToolsEvent;
    [SerializeField] private ScriptableEventListener toolsDoneLoadingEvent;
    [SerializeField] private ScriptableEventInvoker<bool> blockUIEvent;
    [SerializeField] private ToolDeletionService toolDeletionService;
    [SerializeField] private ScriptableEventInvoker<Transform, int> onEditPivotEvent;
    [SerializeField] private ScriptableEventListener saveAnimationEvent;
    [SerializeField] ScriptableEventInvoker<bool> goBackToProcedureFromAnimationBuilderEvent;

    [Header("Data")]
    [SerializeField] private ScriptableVariable<CustomInteractionData> currentCustomInteractionData;
    [SerializeField] private ScriptableVariable<InteractionCompoundData> currentInteractionCompoundData;
    [SerializeField] private ScriptableVariable<List<AnimationBuilderSelectionGroup>> selectionGroups;
    [SerializeField] private ScriptableVariable<bool> supportSwitchPartsList;
    [SerializeField] private ScriptableVariable<bool> isAnimationBuilderOpen;
    [SerializeField] ScriptableVariable<Dictionary<string, CustomInteractionToolsData>> customInteractionToolsData;
    [SerializeField] ScriptableVariable<AnimationBuilderMetadata> animationBuilderEditorMetadata;
    [SerializeField] ScriptableVariable<bool> isEditingProcedureAnimation;
    [SerializeField] ScriptableVariable<bool> isCreatingNewAnimation;
    [SerializeField] private ScriptableVariable<bool> isCameraLocked;
    
    [SerializeField] AnimationBuilderProcedureService animationBuilderProcedureService;
    Viewer<AnimationBuilderMainPanelData, AnimationBuilderMainPanelEvents> mainPanelViewer;

    AnimationBuilderMainPanelData mainPanelData;
    string interactionName;

    /// <summary>
    /// Set true at the start of DoLoadInteraction and cleared by toolsDoneLoadingEvent.
    /// WaitForToolsToLoad polls it once per frame.
    /// </summary>
    bool toolNotDoneLoading = false;
    /// <summary>
    /// OR-ed into the change check in ValidateAnimationBuilderChanges, because a rename alone may
    /// not change the serialized JSON. It is cleared after a successful save and on open or close.
    /// </summary>
    bool interactionNameDirty = false;
    
    /// <summary>
    /// JSON taken from UpdateData after a load or a fresh start, and again after a save connected
    /// to a procedure. ValidateAnimationBuilderChanges compares new JSON against it.
    /// </summary>
    string originalData;
    
    /// <summary>
    /// CheckErrors resets and rebuilds it. The status-531 branch of SaveInteraction appends to it.
    /// </summary>
    string errorMessage = "";
    /// <summary>
    /// Parsed interaction data
    /// </summary>
    InteractionCompoundData interactionData;

    /// <summary>
    /// A new GUID from GenInteractionId, or the InteractiveStepID of a loaded interaction. It
    /// becomes InteractiveStepID in UpdateData.
    /// </summary>
    private string interactionId;

    /// <summary>
    /// Rebuilt from interactionData on every UpdateInteraction, so it reflects the editors' state
    /// at the last rebuild.
    /// </summary>
    public SELVEVIK.Interactions.InteractionBase interaction { get; private set; }

    /// <summary>
    /// Raised by OnInteractionChanged after onInteractionPreChange and after the interaction has
    /// been rebuilt.
    /// </summary>
    public event Action onInteractionChange;
    public event Action onInteractionPreChange;


    private ScrollRect mainMenuScrollRect;

    private Action sceneObjectsListManagerCb;

    /// <summary>
    /// Checks the cached field first, then TryGetComponent on this GameObject. If neither finds
    /// one, it logs an error and returns the empty reference, so callers that dereference it will
    /// fail.
    /// </summary>
    public PivotsManager PivotsManager
    {
        get
        {
            if ( !this.pivotsManager && !TryGetComponent( out pivotsManager ) )
                Debug.LogError( "No pivot manager" );
            return this.pivotsManager;
        }
    }

    public int WaypointsCount => moveEditor.waypointEditors.Count;
    /// <summary>
    /// These two subscriptions last for the whole object lifetime, unlike the ones made in
    /// InitAnimationBuilder. OnDestroy removes the tools-loaded one.
    /// </summary>
    void Awake()
    {
        toolsDoneLoadingEvent+= OnToolsDoneLoading;
        saveAnimationEvent.Connect( this, SaveInteraction );
        
        // Looked up before the object deactivates itself below; ScrollDown depends on it.
        mainMenuScrollRect = GetComponentInChildren<ScrollRect>();

        
        InitCallbacks();

        gameObject.SetActive( false );
    }

    /// <summary>
    /// Called last in InitAnimationBuilder, after the editors list and subscriptions exist, because
    /// both branches below end up calling UpdateData or LoadInteraction, which need them.
    /// </summary>
    void InitializeAnimationData()
    {
        SetTransformHandles( true );
        interactionNameDirty = false;
        IsAnimationBuilderRunning = true;
        supportSwitchPartsList.Value = false;
        isAnimationBuilderOpen.Value = true;
        isCameraLocked.Value = true;

        try
        {
            // A failure switching the parts list is only logged, so builder setup continues
            // without it.
            PartsCatalogLists.SetActiveList( false, SingletonMonoBehavior<UIData>.Instance.MainModel,
                                             SceneObjectsListManager.Instance.SceneObjectsLoader, null);
        }
        catch ( Exception e )
        {
            Debug.LogError( e );
        }

        // Edit data present means an existing interaction is being opened. Loading is deferred by
        // one frame with CallInXFrames. The static field is cleared once the load coroutine holds
        // its own reference, so the next Show starts blank.
        if ( ApplicationConfig.interactionEditData != null ) 
        {
            Functions.instance.CallInXFrames( () =>
            {
                LoadInteraction( ApplicationConfig.interactionEditData );
                ApplicationConfig.interactionEditData = null;
                InitMainPanelViewer();
            }, 1 );
        }
        else
        {
            // Fresh start: reset to the start state and show the panel. The snapshot at the end
            // serializes this empty state, so later change checks measure against it.
            setEditorStartStateEvent?.Invoke();
            partsSelectEditor.HideAtEnd = false;
            InitMainPanelViewer();
            originalData = UpdateData(out var data);
        }

        
    }

      /// <summary>
      /// Resets the shared scriptable variables so listeners do not keep seeing this builder's
      /// interaction after destruction.
      /// </summary>
      void OnDestroy()
      {
          IsAnimationBuilderRunning = false;
          currentCustomInteractionData.Value = null;
          isAnimationBuilderOpen.Value = false;
          animationBuilderEditorMetadata.Value = new AnimationBuilderMetadata();
          toolDeletionService?.DeInit();
          initGroupsEvent -= OnGroupsInit;
          toolsDoneLoadingEvent-= OnToolsDoneLoading;
      }

      /// <summary>
      /// Panel data gets two delegates the viewer can call to validate the name and the save
      /// button. Each handler is removed before it is added, so running this on every open leaves
      /// exactly one subscription per handler.
      /// </summary>
      void InitMainPanelViewer()
      {
          mainPanelData = new AnimationBuilderMainPanelData()
              {
                  IsIllegalName = CheckIllegalCharacters,
                  canSaveInteraction = CanSaveInteraction
              };
          mainPanelViewer = ViewersManager.GetViewer<AnimationBuilderMainPanelViewer>();
          var viewerEvents = mainPanelViewer.GetEvents();
          viewerEvents.OnSaveInteraction -= SaveInteraction;
          viewerEvents.OnSaveInteraction += SaveInteraction;

          viewerEvents.OnExit -= CancelEditInteraction;
          viewerEvents.OnExit += CancelEditInteraction;

          viewerEvents.OnInteractionNameChanged -= OnInteractionNameTextChanged;
          viewerEvents.OnInteractionNameChanged += OnInteractionNameTextChanged;
          
          mainPanelViewer.Draw(mainPanelData);
      }

      (bool,string) CanSaveInteraction()
      {
              if ( !cameraEditor.HasPreview )
              {
                  return (false, "Please save camera view");
              }
              if ( !IsInteractionNameFilled( interactionName ) )
              {
                  return  (false, "Please enter animation name");
              }
              if ( CheckIllegalCharacters( interactionName ) )
              {
                  return (false, "Animation name contains illegal characters");
              }
              if ( !canSaveInteraction )
              {
                  return  (false, "Saving another animation");
              }

              return (true, "");
      }

      /// <summary>
      /// A null name keeps the panel's current name, while "" clears it. The four flags are reset
      /// to their defaults on each call, so IsSaving falls back to false unless it is passed again.
      /// </summary>
      void DrawMainPanel( bool isPanelOpen = true, string interactionName = null, bool selectInputField = false, bool isSaving = false, bool isSaveSuccess = false )
      {
          if ( interactionName != null )
          {
              mainPanelData.InteractionName = interactionName;    
          }
          mainPanelData.IsPanelOpen = isPanelOpen;
          mainPanelData.SelectInputField = selectInputField;
          mainPanelData.IsSaving = isSaving;
          mainPanelData.IsSaveSuccess = isSaveSuccess;
          mainPanelViewer.Draw( mainPanelData );
      }

      // Disables Handles UI, so that user cannot interfere with the animationEditor
      void SetTransformHandles( bool state )
      {
          // The flag is mirrored onto SetHandlesMode so the handles' always-on state follows their
          // visibility.
          SceneRefs.instance.TransformHandles.gameObject.SetActive( state );
          SetHandlesMode.instance.transformHandlesAlwaysOn = state;
      }

      /// <summary>
      /// RemoveAllListeners makes each dialog button's only action closing its own dialog.
      /// </summary>
      void InitCallbacks()
      {
          if ( interactionCreatedDialog )
          {
              interactionCreatedDialog.TryGetComponent(out Button dialogButton );
              dialogButton.onClick.RemoveAllListeners();
              dialogButton.onClick.AddListener( () => interactionCreatedDialog.Show( false ) );
          }

          if ( interactionCancelledPanel )
          {
              interactionCancelledPanel.TryGetComponent(out Button cancelledPanelButton );
              cancelledPanelButton.onClick.RemoveAllListeners();
              cancelledPanelButton.onClick.AddListener( () => interactionCancelledPanel.Show( false ) );
          }

          // Old preview events are cleared before subscribing. While a camera preview is shown,
          // the main panel collapses and the preview panel hides; hiding the preview reverses
          // both.
          cameraEditor.ClearPreviewEvents();
          cameraEditor.OnShowPreview += () => DrawMainPanel( false );
          cameraEditor.OnShowPreview += preview.HidePreviewPanel;
          cameraEditor.OnHidePreview += () => DrawMainPanel();
          cameraEditor.OnHidePreview += preview.ShowPreviewPanel;
      }

      public void OnNoSelectedParts()
      {
          moveEditor.Clear( false );
          HighlightEditor.Clear();
          moveEditor.UpdateBlocker();
          HighlightManager.Instance.UnHighlightAll();
      }

      /// <summary>
      /// Rebuilds the selection from saved groups. All part IDs are flattened and deduplicated,
      /// resolved through InteractableObject.Get, and unresolved IDs are dropped before the
      /// GameObjects go to the parts selector.
      /// </summary>
      void OnGroupsInit( List<AnimationGroupData> groups )
      {
          partsSelectEditor.UpdateSelectedParts( groups
                                                 .SelectMany( e => e.Parts )
                                                 .Distinct()
                                                 .Select( InteractableObject.Get )
                                                 .Where( interactable => interactable != null )
                                                 .Select( interactable => interactable.gameObject ).ToList() );

          // A group with one part is re-selected through the single-part event. Groups with more
          // parts use the multi-part event in GroupName order. Groups with no parts match neither
          // list and are ignored. Example: {A:[p1]}, {Z:[p2,p3]}, {B:[p4,p5]} fires single for p1,
          // then multi for B, then Z.
          var singleGroups = groups.Where( group => group.Parts.Count == 1 ).ToList();
          var multiGroups = groups.Where( group => group.Parts.Count > 1 ).OrderBy( group => group.GroupName ).ToList();

          foreach ( var group in singleGroups )
          {
              onPartSelectedEvent.Invoke( group.Parts[0] );
          }

          foreach ( var multiGroup in multiGroups )
          {
              onMultiPartSelectedEvent.Invoke( multiGroup.Parts, multiGroup.GroupName );
          }
      }
      //====================================CANCEL===========================================

      void CancelEditInteraction()
      {
          //Pressing canel also exits animation builder, if we were editing interaction from the procedure
          if ( isEditingProcedureAnimation.Value )
          {
              // The procedure flow decides what to do with the result of the change check, so no
              // cancel panel is shown here.
              ValidateAnimationBuilderChanges();
              return;
          }
          interactionCancelledPanel.Show( true );
      }

      //====================================SAVING===========================================
      void OnInteractionNameTextChanged( string newInteractionName )
      {
          //If false, name is changed during editing of existing animation
          if ( isCreatingNewAnimation.Value )
          {
              // When creating a new animation, any previous non-null value counts, even "". When
              // editing, an empty or null previous value does not count. Either way the comparison
              // is with the value from the previous call, not the loaded name, because
              // interactionName is overwritten below.
              interactionNameDirty = interactionName != null && !interactionName.Equals( newInteractionName );
          }
          else
          {
              interactionNameDirty = !interactionName.IsNullOrEmpty() && !interactionName.Equals( newInteractionName );
          }

          if ( string.IsNullOrWhiteSpace(newInteractionName) )
          {
              DrawMainPanel( true, "" );
              interactionName = "";
          }
          
          // Stored before redrawing so CanSaveInteraction, called through the panel delegate, sees
          // the new name.
          interactionName = newInteractionName;
          DrawMainPanel( true, interactionName );
      }

      /// <summary>
      /// A null name is not illegal here; IsInteractionNameFilled handles that case.
      /// </summary>
      bool CheckIllegalCharacters(string value)
      {
          return (value != null && value.IndexOfAny(illegalCharacters) != -1);
      }

      /// <summary>
      /// A whitespace-only name such as "   " counts as not filled.
      /// </summary>
      bool IsInteractionNameFilled( string value )
      {
          if ( string.IsNullOrWhiteSpace( value ) )
          {
              return false;
          }

          return true;
      }

      void ValidateAnimationBuilderChanges()
      {
          if ( interactionData == null )
          {
              interactionData = new InteractionCompoundData { interactionName = interactionId, EditorMetadata = new AnimationBuilderMetadata() };
          }

          // Compares the full serialized JSON with the snapshot. UpdateData also republishes the
          // current data and consumes the editor metadata. Example: a rename alone leaves the JSON
          // equal but sets the dirty flag, so the event receives true.
          bool hasChangesInEditingData = ! UpdateData( out var customInteractionData ).Equals( originalData ) || interactionNameDirty;
          goBackToProcedureFromAnimationBuilderEvent.Invoke( hasChangesInEditingData );
      }

      /// <summary>
      /// Order matters: validate, block UI, complete missing camera and waypoint data, mark saving,
      /// build and serialize, create the preview, upload in the preview callback, then handle the
      /// status code.
      /// </summary>
      void SaveInteraction()
      {
          if ( CheckErrors() )
          {
              return;
          }

          blockUIEvent.Invoke( true );
          // Item1 of the start-location tuple being null means no start view was stored, so the
          // camera editor's POV edit is completed first. interactionData here comes from the last
          // rebuild.
          if ( interactionData.GetCameraStartLocation().Item1 == null )
          {
              cameraEditor.OnEditPovDone();
          }

          // Until flow is fixed for multiple waypoints
          if ( moveEditor.waypointEditors.Count == 0 )
          {
                // Saving requires at least one waypoint, so one is added when the move editor has
                // none.
                moveEditor.AddWaypoint();
          }
          OnSavePressed( false );
          StopAllEditorsEdit();

          // Uses interactionData from the previous rebuild, before UpdateData below replaces it
          // with a new object.
          SetPartOptions( interactionData );

          var jsonData = UpdateData( out var data );
          canSaveInteraction = false;
          // The upload starts only from this completion callback, so it runs after the preview has
          // been created.
          previewsCreator.CreateCustomInteractionPreview( data.ActionName, data, interaction,
                 () =>
                 {
                     CustomInteractionsNetworkManager.UpdateUserInteraction(data, (statusCode) =>
                     {
                         if (statusCode == 200)
                         {
                             // Stand-alone save: show the created dialog, show the success state,
                             // clear the dirty flag and unblock the UI.
                             if ( ! isEditingProcedureAnimation.Value )
                             {
                                 interactionCreatedDialog.Show( true );
                                 OnSavePressed( true );
                                 interactionNameDirty = false;
                                 canSaveInteraction = true;
                                 blockUIEvent.Invoke( false );
                             }
                             else
                             {
                                 // Procedure save: after linking to the procedure, a new snapshot
                                 // is taken so a later exit check reports no changes. A save
                                 // triggered from the prompt then leaves the builder with false;
                                 // otherwise the UI is unblocked.
                                 animationBuilderProcedureService.ConnectAnimationToProcedure( data, () =>
                                 {
                                     interactionNameDirty = false;
                                     originalData = UpdateData( out var customInteractionData );
                                     canSaveInteraction = true;
                                     OnSavePressed( true );
                                     if ( animationBuilderProcedureService.SavedByPrompt )
                                     {
                                         goBackToProcedureFromAnimationBuilderEvent.Invoke( false );
                                     }
                                     else
                                     {
                                         blockUIEvent.Invoke( false );
                                     }
                                 } );
                             }
                         }
                         else if (statusCode == 531)
                         {
                             // CheckErrors found no errors here, so errorMessage was reset to ""
                             // and the popup shows only this line. The panel redraws with its
                             // input field selected.
                             errorMessage += "- Interaction with the same name already exists";
                             popupsService.ShowMessage( "Saving failed", errorMessage, true );
                             DrawMainPanel( true, null, true );
                             canSaveInteraction = true;
                             blockUIEvent.Invoke( false );
                         }
                         else
                         {
                             // Any status other than 200 or 531 shows a generic failure and
                             // restores the default panel.
                             popupsService.ShowMessage( "Saving failed", "Error while saving interaction", true );
                             DrawMainPanel();
                             canSaveInteraction = true;
                             blockUIEvent.Invoke( false );
                         }
                     });

                     Debug.Log( $"Interaction {interactionId} saved:" );

                     Debug.Log( jsonData );
                 } );
      }

      /// <summary>
      /// Pushes each part's move and highlight options into their editors, skipping a kind whose
      /// data is null.
      /// </summary>
      void SetPartOptions( InteractionCompoundData interactionData )
      {
          if ( interactionData.GetAllMoveData() != null )
          {
              moveEditor.SetPartsOptions( interactionData.GetAllMoveData() );
          }
          if ( interactionData.GetAllHighlightData() != null )
          {
              HighlightEditor.SetPartsOptions( interactionData.GetAllHighlightData() );
          }
      }

      /// <summary>
      /// Rebuilds the interaction, lets the hidden-parts and groups events sample the current
      /// scene, and attaches tools and editor metadata. It then serializes and wraps the result
      /// with the loaded procedure's references. Callers need ApplicationConfig.LoadedProcedure to
      /// be set.
      /// </summary>
      string UpdateData( out CustomInteractionData data )
      {
          StopAllEditorsEdit();

          UpdateInteraction();

          sampleHiddenPartsEvent.Invoke( GetRootHolders() );
          sampleGroupsEvent.Invoke( GetGroups() );
          // Only the dictionary's values are stored; the keys do not enter the interaction data.
          interactionData.customInteractionTools = customInteractionToolsData.Value.Values.ToList();
          interactionData.EditorMetadata = animationBuilderEditorMetadata.Value;
          // The metadata is consumed: interactionData takes the current object, and the variable
          // is left holding a new empty one.
          animationBuilderEditorMetadata.Value = new AnimationBuilderMetadata(); // reset temporary data

          var jsonData = interactionData.Serialize();

          data = new CustomInteractionData
          {
              InteractiveStepID = interactionId,
              ActionName = interactionName,
              InteractionData = jsonData,
              ProcedureRef = ApplicationConfig.LoadedProcedure.ProcedureIdentifier,
              ProjectRef = ApplicationConfig.LoadedProcedure.ProjectRef,
          };
          // Updates the shared variable without notifying listeners.
          currentCustomInteractionData.SetWithoutNotify( data );

          return jsonData;
      }

      /// <summary>
      /// Unlike CanSaveInteraction, this collects every failure on its own line. Example: camera
      /// unset and name "a/b" gives "\n- Camera view is not set\n- Animation name contains illegal
      /// characters". The popup is deferred one frame, and true means the save is aborted.
      /// </summary>
      bool CheckErrors()
      {
          errorMessage = "";
          var hasErrors = false;

          if ( !IsInteractionNameFilled( interactionName ) )
          {
              hasErrors = true;
              errorMessage += "- Animation name not filled";
              DrawMainPanel( true, null, true );
          }
          if ( !cameraEditor.HasPreview )
          {
              hasErrors = true;
              errorMessage += "\n- Camera view is not set";
          }
          if ( CheckIllegalCharacters( interactionName ) )
          {
              hasErrors = true;
              errorMessage += "\n- Animation name contains illegal characters";
          }
          if ( !canSaveInteraction )
          {
              hasErrors = true;
              errorMessage += "\n- Saving another animation";
          }                       
                        
          if ( hasErrors )
          {
              this.In(1.0f).Frames().Call(()=>popupsService.ShowMessage( "Saving failed", errorMessage , true ));
          }
          return hasErrors;
      }

      /// <summary>
      /// Explicit selection groups come first. Each selected movable not in any group then gets its
      /// own unnamed one-part group. Example: group G:[a,b] and movables a, b, c give G plus {"" :
      /// [c]}. Every movable key needs an InteractableObject component.
      /// </summary>
      public List<AnimationGroupData> GetGroups()
      {
          var groups = new List<AnimationGroupData>();

          groups.AddRange( selectionGroups.Value.Select( group => group.GetGroupData() ) );

          var usedParts = new HashSet<string>( groups.SelectMany( data => data.Parts ) );
          foreach ( var part in partsSelectEditor.movables.Keys )
          {
              var id = part.GetComponent<InteractableObject>().Identifier;
              if ( usedParts.Contains( id ) )
                  continue;

              // add a group to the rest

              var soleGroup = new AnimationGroupData { Parts = new List<string>{ id }, GroupName = "" };
              groups.Add( soleGroup );
          }

          return groups;
      }

      public List<InteractableObjectHolder> GetRootHolders()
      {
          return RuntimeSceneManager.Instance.allSceneInteractableObjects;
      }

      /// <summary>
      /// false shows the saving state and blocks further saves; true shows the success state and
      /// allows saving again.
      /// </summary>
      public void OnSavePressed( bool isFinishedSaving )
      {
          if ( !isFinishedSaving )
          {
              canSaveInteraction = false;
              DrawMainPanel( true, null, false, true );
          }
          else
          {
              canSaveInteraction = true;
              DrawMainPanel( true, null, false, false, true );
          }
      }

      /// <summary>
      /// Listeners of currentInteractionCompoundData are notified with the newly built data.
      /// </summary>
      public void UpdateInteraction()
      {
          UpdateInteractionData();
          if ( interactionData != null )
          {
              interaction = interactionData.GetInteraction();
              currentInteractionCompoundData.Value = interactionData;
          }
      }

      /// <summary>
      /// Creates a new compound object on each call, so nothing carries over from earlier data. A
      /// null editor or null data is skipped, which shifts later entries down one index.
      /// </summary>
      void UpdateInteractionData()
      {
          interactionData = new InteractionCompoundData();

          foreach ( var editor in interactionEditors )
          {
              if ( editor != null )
              {
                  var data = editor.GetInteractionData();
                  if ( data != null )
                  {
                      interactionData.interactionsData.Add( data );
                  }
              }
          }
      }

      /// <summary>
      /// Needs InitAnimationBuilder to have run, since interactionEditors is null before that.
      /// </summary>
      public bool IsEditing()
      {
          foreach ( var editor in interactionEditors )
          {
              if ( editor.editing )
                  return true;
          }

          if ( partsSelectEditor.editingParts )
              return true;

          return false;
      }

      /// <summary>
      /// The rebuild comes first so both events see the updated interaction; the completion toggle
      /// is refreshed afterwards.
      /// </summary>
      void OnInteractionChanged()
      {
          UpdateInteraction();
          onInteractionPreChange?.Invoke();
          onInteractionChange?.Invoke();

          UpdateMoveAndHighlightCompleteToggle();
      }

      private void UpdateMoveAndHighlightCompleteToggle()
      {
          // Shown when either the move editor or the highlight editor has something set.
          animationCompleteToggle.gameObject.SetActive( moveEditor.IsSet() || HighlightEditor.IsSet() );
      }

      void OnPartSelectEdit()
      {
          // stop other editors and hide unease of taking screenshot
          StopAllEditorsEdit();
      }

      void OnInteractionEdit( InteractionEditorBase editor )
      {
          // Stop other editors and hide unease of taking screenshot
          StopAllEditorsEdit( editor );
      }

      /// <summary>
      /// Hides every editor's POV preview except the given one, compared by reference; with null,
      /// all are hidden. The parts selector is not touched.
      /// </summary>
      void StopAllEditorsEdit( InteractionEditorBase exceptEditor = null )
      {
          // stop other editors and hide unease of taking screenshot
          foreach ( var editor in interactionEditors )
          {
              if ( editor != exceptEditor )
              {
                  editor.HidePovPreview();
              }
          } 
      }

      void OnPreviewChanged()
      {
          // stop other editors and hide unease of taking screenshot
          StopAllEditorsEdit();
      }

      /// <summary>
      /// Clears pivot editing with (null, 0) and resets the shared data and metadata. copyCurrent
      /// decides whether the scene and pivots are kept as the starting point.
      /// </summary>
      public void CreateNewInteraction( bool copyCurrent )
      {
          onEditPivotEvent.Invoke( null, 0 );
          partsSelectEditor.HideAtEnd = false;
          currentCustomInteractionData.Value = new CustomInteractionData();
          animationBuilderEditorMetadata.Value = new AnimationBuilderMetadata();
          SetLastPositionAndResetEditor( copyCurrent );
      }

      void SetLastPositionAndResetEditor(bool copyCurrent)
      {
          // Three ordered steps go to CallSequence with 5. The first rebuilds the interaction and,
          // when copying, applies ProcessPercent at 1.0 before any editor is reset.
          Functions.instance.CallSequence( 5,
                    () =>{
                        UpdateInteraction();
                        if ( copyCurrent )
                        {
                            interaction.ProcessPercent( 1.0f, false );
                        }
                    },
                    () =>
                    {
                        // New identity and an empty name; editors and the parts selector are
                        // reset. Pivots are cleared only for a blank start.
                        GenInteractionId();
                        DrawMainPanel(true, "");
                        partsSelectEditor.ResetEditor( copyCurrent );
                        partsSelectEditor.SetCanSelectParts(false );
                        resetToolsEvent.Invoke();
                        foreach ( var interactionEditor in interactionEditors )
                        {
                            interactionEditor.ResetEditor();
                        }

                        if ( !copyCurrent )
                        {
                            PivotsManager.ClearAll();
                        }

                        ShowInPartsListManager.Instance.CloseUI( true, false );
                    },
                    () =>
                    {
                        // Last step: waypoints are removed and the start state is restored. The
                        // scene is reset only when not copying.
                        ResetWaypoints(copyCurrent);
                        setEditorStartStateEvent?.Invoke();
                        if ( !copyCurrent )
                        {
                            RuntimeSceneManager.Instance.ResetScene();
                        }
                    } );
      }

      /// <summary>
      /// A new GUID string each time, so every new or copied interaction gets its own ID.
      /// </summary>
      void GenInteractionId() { interactionId = Guid.NewGuid().ToString(); }
      

      void LoadInteraction( CustomInteractionData interactionEditData )
      {
          StartCoroutine( DoLoadInteraction( interactionEditData ) );
          SceneObjectsListManager.onInit -= sceneObjectsListManagerCb;
      }
      
      void OnToolsDoneLoading() => toolNotDoneLoading = false;
      
      /// <summary>
      /// The local interactionData shadows the field until the end of the deferred block, so the
      /// editors keep using the old field while loading.
      /// </summary>
      System.Collections.IEnumerator DoLoadInteraction( CustomInteractionData interactionEditData )
      {
          toolNotDoneLoading = true;
          // TypeNameHandling.All reads the type names embedded in the JSON, resolved through
          // KnownTypesBinder, so the entries of interactionsData come back as their concrete
          // types.
          var interactionData = JsonConvert.DeserializeObject<InteractionCompoundData>(
              interactionEditData.InteractionData,
              new JsonSerializerSettings
              {
                  TypeNameHandling = TypeNameHandling.All,
                  SerializationBinder = SELVEVIK.Data.KnownTypesBinder.Instance
              } );

          // A missing metadata object is replaced by an empty one.
          animationBuilderEditorMetadata.Value = interactionData.EditorMetadata ?? new AnimationBuilderMetadata();
          currentCustomInteractionData.Value = interactionEditData;

          // Nothing below runs until toolsDoneLoadingEvent has fired.
          yield return WaitForToolsToLoad();
                    
          // Identity, activator and reverse flags live on the wrapper record, so they are copied
          // onto the parsed compound data here.
          interactionData.interactionName = interactionEditData.InteractiveStepID;
          interactionData.isActivator = interactionEditData.isActivator;
          interactionData.SetReverse(interactionEditData.isReverse);
          DrawMainPanel( true, interactionEditData.ActionName );
          interactionId = interactionEditData.InteractiveStepID;
          
          var cameraStartLocation = interactionData.GetCameraStartLocation();
          cameraEditor.SetCameraStartLocation( cameraStartLocation );
          interactionData.GetSelected();

          var selectedPartsAndPivotPositions = new List<(GameObject, SerializedTransform)>();
         this.In( 2f ).Frames().Call( () =>
              {
                  setEditorStartStateEvent?.Invoke();
                  // With at least two entries, entry 1 is cast to InteractionCompoundData as the
                  // move data; an entry of another type throws InvalidCastException.
                  var moveData = interactionData.interactionsData.Count > 1 ?
                          (InteractionCompoundData)interactionData.interactionsData[1] : null;
                  if(moveData!=null)
                  {
                      var rawMoveData = moveData.GetAllMoveData();
                      if( rawMoveData!=null)
                          selectedPartsAndPivotPositions.AddRange( rawMoveData
                                                                  .Where( data => data != null && data.target != null )
                                                                  .Select( data => (data.target.GetGameObject(), data.pivotRelativeTransform) )
                                                                  .Where( data => data.pivotRelativeTransform != null)
                                                                  .Where( dataItems => dataItems.Item1 != null ) );
                              
                  }

                  partsSelectEditor.UpdateSelectedPartsWithPivots( selectedPartsAndPivotPositions, true );
                  
                  partsSelectEditor.HideAtEnd = interactionData.GetHideAtEnd();
                  LoadHighlightsInteractions( interactionData );
                  LoadWaypoints( interactionData );

                  // The field is replaced only after selection, highlights and waypoints are
                  // restored from the parsed data.
                  this.interactionData = interactionData;
                  // Rewinds the interaction built by the last UpdateInteraction to time 0, if
                  // there is one, before the snapshot below.
                  interaction?.ProcessTime( 0f, false );
                  
                  // Becomes the baseline for detecting unsaved changes to the loaded interaction.
                  originalData = UpdateData( out var data );
              } );
      }

      /// <summary>
      /// Type, start time and end time come only from the first highlight entry and apply to all
      /// targets. ToDictionary throws if two entries resolve to the same GameObject or to null.
      /// </summary>
      void LoadHighlightsInteractions(InteractionCompoundData interactionData)
      {
          var highlightsData = interactionData.GetAllHighlightData();
          
          if ( highlightsData != null && highlightsData.Any() )
          {
              var highlightedObjects = highlightsData.ToDictionary( h => h.target.GetGameObject(), h => h.highlightColorOverride );
              HighlightEditor.SetHighlightData(highlightsData.First().type, highlightsData.First().startTime , highlightsData.First().endTime, highlightedObjects );
          }
      }

      /// <summary>
      /// Polls once per frame. If the tools-loaded event never fires, the load never moves past
      /// this point.
      /// </summary>
      System.Collections.IEnumerator WaitForToolsToLoad()
      {
          while (toolNotDoneLoading)
          {
              yield return null;
          }
      }

      /// <summary>
      /// Turns per-part segments into per-waypoint data: segment i of every part goes into waypoint
      /// i, whose name and duration come from the first part that had an i-th segment. Example:
      /// A[s0,s1] and B[t0] give waypoint0 {A:s0, B:t0} and waypoint1 {A:s1}.
      /// </summary>
      private void LoadWaypoints( InteractionCompoundData interactionDataToLoad )
      {
          Dictionary<GameObject, SerializedTransform> pivotPositions = new Dictionary<GameObject, SerializedTransform>();
          var waypointCreationDatas = new List<WaypointCreationData>();
          
          var moveData = interactionDataToLoad.GetAllMoveData();
          var cameraData = interactionDataToLoad.GetCameraData();
          foreach ( var data in moveData )
          {
              if ( data.target != null )
              {
                  GameObject target = data.target.GetGameObject();
                  if ( target == null )
                      continue;

                  if ( data.pivotRelativeTransform != null )
                  {
                      pivotPositions[target] = data.pivotRelativeTransform;
                  }

                  for ( int i = 0; i < data.moveSegments.Count; i++ )
                  {
                      var segmentData = data.moveSegments[i];
                      if ( i < waypointCreationDatas.Count )
                      {
                          // Dictionary.Add throws if the same target appears twice in the move
                          // data.
                          waypointCreationDatas[i].objectLocation.Add( target, segmentData.targetLocation );
                          // Stored visibility is the inverse of the segment's isHidden flag.
                          waypointCreationDatas[i].objectVisibility.Add( target, !segmentData.isHidden );
                      }
                      else
                      {
                          waypointCreationDatas.Add( new WaypointCreationData
                          {
                              name = segmentData.name,
                              duration = segmentData.animationTime,
                              objectLocation = new Dictionary<GameObject, SerializedTransform>
                              {
                                  { target, segmentData.targetLocation }
                              },
                              objectVisibility = new Dictionary<GameObject, bool>
                              {
                                  { target, !segmentData.isHidden }
                              },
                          } );
                      }
                  }
              }
          }
          
          // Pivot positions are set before any waypoint is created.
          moveEditor.SetPivotsRelativePositions(pivotPositions);
          
          SetPartOptions( interactionDataToLoad );
          
          // Camera segments are attached only when their count equals the waypoint count. A null
          // cameraData makes the left side null, which never equals a count. Example: 3 waypoints
          // and 3 camera segments pair by index; 3 and 2 attach none.
          if ( cameraData?.CameraDataSegments.Count != waypointCreationDatas.Count )
          {
              waypointCreationDatas.ForEach(AddWaypointFromData);
          }
          else
          {
              for ( int i = 0; i < waypointCreationDatas.Count; i++ )
              {
                  var nextWaypointCreationData = waypointCreationDatas[i];
                  var nextWaypointEditor = moveEditor.AddWaypoint();
                  nextWaypointEditor.SetFromData( nextWaypointCreationData.name, nextWaypointCreationData.duration, nextWaypointCreationData.objectLocation,
                                                  nextWaypointCreationData.objectVisibility, cameraData.CameraDataSegments[i] );
                  // Each waypoint is marked done right after it is filled, as in
                  // AddWaypointFromData.
                  moveEditor.OnEditWaypointDone( nextWaypointEditor );
              }
          }
      }
      /// <summary>
      /// Creates a waypoint without camera data, fills it and marks it done.
      /// </summary>
      void AddWaypointFromData( WaypointCreationData data )
      {
          var waypointEditor = moveEditor.AddWaypoint();
          waypointEditor.SetFromData( data.name, data.duration, data.objectLocation, data.objectVisibility );
          moveEditor.OnEditWaypointDone( waypointEditor );
      }
      public void SetPivotEditingState(bool isEditingPivot) =>
               SetPivotEditingState( isEditingPivot
                                         ? InteractionLocationEditControls.LocationEditMode.EditingPivot
                                         : InteractionLocationEditControls.LocationEditMode.EditingTool );
      /// <summary>
      /// Entering pivot mode with a pivot selected goes through the prePivotChange handler, which
      /// receives the selected movable and a callback that applies the mode. Other cases apply the
      /// mode at once.
      /// </summary>
      public void SetPivotEditingState(InteractionLocationEditControls.LocationEditMode editMode)
      {
          if ( PivotsManager.SelectedPivot && editMode == InteractionLocationEditControls.LocationEditMode.EditingPivot )
              PivotsManager.prePivotChange?.Invoke( new List<MovedByPivot>() { PivotsManager.SelectedPivot.movable },
                                                    DoSetPivotEditingState );
              else
                  DoSetPivotEditingState( editMode );
      }

      void DoSetPivotEditingState(bool isEditingPivot) => DoSetPivotEditingState( isEditingPivot
                                                           ? InteractionLocationEditControls.LocationEditMode.EditingPivot
                                                           : InteractionLocationEditControls.LocationEditMode.EditingTool );

      /// <summary>
      /// The toggle is on for any mode other than EditingTool. Every selected object's pivot
      /// switches edit mode, the runtime selection is replaced with the pivots' GameObjects,
      /// listeners are told, and the undo history is cleared.
      /// </summary>
      void DoSetPivotEditingState(InteractionLocationEditControls.LocationEditMode editMode)
      {
          var isEditingPivot = editMode == InteractionLocationEditControls.LocationEditMode.EditingPivot;
          locationEditControls.SetEditPivotsToggle( editMode != InteractionLocationEditControls.LocationEditMode.EditingTool );
          foreach ( var movedByPivot in PivotsManager.SelectedObjects )
          {
              movedByPivot.Pivot.SetPivotEditMode( isEditingPivot );
          }

          IRuntimeSelectionInternal selector = SceneRefs.instance.RteBase.Selection;
          selector.Select( null, PivotsManager.SelectedObjects.Select( x => x.Pivot.gameObject ).ToArray() );
          PivotsManager.onPivotEditModeChanged?.Invoke( editMode != InteractionLocationEditControls.LocationEditMode.EditingTool );
          UndoRedoManager.TryToClear();
      }

      /// <summary>
      /// The local handler unsubscribes itself, so it runs once per subscription. Hiding always
      /// deinitializes.
      /// </summary>
      public void Show(bool show)
      {
          void SceneObjectsListManagerCb()
          {
              InitAnimationBuilder();
              SceneObjectsListManager.onInit -= SceneObjectsListManagerCb;
          }

          if ( !show )
          {
              DeInitAnimationBuilder();
              return;
          }

          // Opening a saved interaction waits for SceneObjectsListManager if it has no instance
          // yet; otherwise initialization runs at once.
          if ( ApplicationConfig.interactionEditData != null )
          {
              if ( SceneObjectsListManager.Instance != null )
              {
                  SceneObjectsListManagerCb();
                  return;
              }
              SceneObjectsListManager.onInit += SceneObjectsListManagerCb;
              return;
          }

          SceneObjectsListManagerCb();
      }

      /// <summary>
      /// Editor subscriptions use -= then +=. The parts selector, preview and groups subscriptions
      /// are plain += and are removed in DeInitAnimationBuilder, so calls must alternate with it.
      /// </summary>
      private void InitAnimationBuilder()
      {
          gameObject.SetActive( true );
          onEnable?.Invoke(true);
          GenInteractionId();
          animationBuilderProcedureService.SavedByPrompt = false;
          MovedByPivot.ClearAllPivots();
          previewsCreator = gameObject.GetOrAddComponent<InteractionsPreviewsCreator>();
          interactionEditors = new List<InteractionEditorBase>
          {
              cameraEditor,
              moveEditor,
              HighlightEditor,
          };

          foreach ( var editor in interactionEditors )
          {
              editor.manager = this;
              editor.onChange -= OnInteractionChanged;
              editor.onChange += OnInteractionChanged;
              editor.onEditStarted -= OnInteractionEdit;
              editor.onEditStarted += OnInteractionEdit;
          }
          partsSelectEditor.onEditStarted += OnPartSelectEdit;
          preview.onPreviewChange += OnPreviewChanged;
          initGroupsEvent += OnGroupsInit;
          previewsCreator.XRayMaterial = xRayMaterial;
          partsSelectEditor.manager = this;
          interactionCreatedDialog.manager = this;
          interactionCancelledPanel.manager = this;
          partsSelectEditor.SetCanSelectParts( false );
          toolDeletionService?.Init(moveEditor.WasPartAnimated);

          // Runs last because it needs the editors list and subscriptions built above.
          InitializeAnimationData();
      }

      /// <summary>
      /// Reverses InitAnimationBuilder: resets the editors and shared variables and removes
      /// listeners before the preview creator is destroyed and the object deactivates.
      /// </summary>
      private void DeInitAnimationBuilder()
      {
          SetTransformHandles( false );
          interactionNameDirty = false;
          interactionName = "";
          originalData = string.Empty;
          if ( partsSelectEditor != null )
          {
              partsSelectEditor.ResetEditor( false, false );
          }

          if ( interactionEditors != null )
          {
              foreach ( var interactionEditor in interactionEditors
                  .Where( interactionEditor => interactionEditor != null ) )
              {
                  interactionEditor.ResetEditor();
              }
          }
          currentCustomInteractionData.SetWithoutNotify( new CustomInteractionData() );
          animationBuilderEditorMetadata.Value = new AnimationBuilderMetadata();
          customInteractionToolsData.Value = new Dictionary<string, CustomInteractionToolsData>();
          // Whether the parts list can be switched again follows the user's catalog edit
          // permission.
          supportSwitchPartsList.Value = PermissionsManager.CanEditPartsCatalog();

          partsSelectEditor.onEditStarted -= OnPartSelectEdit;
          preview.onPreviewChange -= OnPreviewChanged;
          initGroupsEvent -= OnGroupsInit;
          toolDeletionService?.DeInit();

          Destroy( previewsCreator );
          XRHighlight.ClearAllData();
          IsAnimationBuilderRunning = false;

          // The open flag is cleared two frames later, while the UI is unblocked at once.
          Functions.instance.In( 2.0f ).Frames().Call( () => isAnimationBuilderOpen.Value = false );
          blockUIEvent.Invoke( false );
          
          gameObject.SetActive( false );
      }

      /// <summary>
      /// Registers a one-shot listener: the next change of the vertical scrollbar value sets it to
      /// 0, then the listener removes itself.
      /// </summary>
      public void ScrollDown()
      {
          void callOnce( float value )
          {
              mainMenuScrollRect.verticalScrollbar.value = 0f;
              mainMenuScrollRect.verticalScrollbar.onValueChanged.RemoveListener( callOnce );
          }

          mainMenuScrollRect.verticalScrollbar.onValueChanged.AddListener( callOnce );
      }

      public void SetPivotStartRotation(GameObject key, Quaternion rotation)
      {
          moveEditor.SetInteractionMoveDataRotation(key, rotation);
      }

      /// <summary>
      /// Returns null for a null editor, an editor not in the list, or the last one. Example: with
      /// three waypoints, index 0 gives index 1, and index 2 gives null.
      /// </summary>
      public InteractionMoveWaypointEditor GetNextWaypointEditor( InteractionMoveWaypointEditor currentWaypointEditor )
      {
          if ( currentWaypointEditor == null )
          {
              return null;
          }

          var currentIndex = moveEditor.waypointEditors.IndexOf( currentWaypointEditor );
          if ( currentIndex < 0 || currentIndex + 1 >= moveEditor.waypointEditors.Count )
          {
              return null;
          }

          return moveEditor.waypointEditors[currentIndex + 1];
      }


      /// <summary>
      /// Original part positions are restored only when not copying. The current waypoint editor is
      /// wrapped in Option.Some and passed to DeleteAllWaypoints, then pivot groups are reset.
      /// </summary>
      public void ResetWaypoints( bool copyCurrent )
      {
          if ( !copyCurrent )
          {
              partsSelectEditor.RestoreCurrentEditOriginalPositions();
          }
          Option.Do( Option.Some( locationEditControls.currentWaypointEditor ), moveEditor.DeleteAllWaypoints );
          PivotsManager.ResetGroups();
      }

      public bool WasPartAnimated(MovedByPivot movable)
      {
          return moveEditor.WasPartAnimated(movable);
      }

      /// <summary>
      /// True only if no part in the selection has been animated; an empty selection gives true,
      /// since All is true for no elements.
      /// </summary>
      public bool CanCreateGroup(IEnumerable<GameObject> selection)
      {
          return selection.All( CanChangePartPivot );
      }
      private bool CanChangePartPivot( GameObject part )
      {
          return !moveEditor.WasPartAnimated( part );
      }

      public void UpdateInitAnimation(IEnumerable<MovedByPivot> selection)
      {
          foreach ( var movable in selection )
              this.moveEditor.UpdateInitAnimation( movable );
      }

      /// <summary>
      /// Pivots and positions are reset first, then the parts' move and highlight data are removed.
      /// </summary>
      public void RemoveParts( List<GameObject> parts )
      {
          partsSelectEditor.RemovePivotsAndResetPosition( parts );
          moveEditor.RemoveParts( parts );
          HighlightEditor.RemoveParts( parts );
      }

      void RemoveAllParts()
      {
          partsSelectEditor.RemoveAllPivotsAndMovables();
      }

      /// <summary>
      /// Collects one waypoint's data while LoadWaypoints walks the segments, keyed by part
      /// GameObject.
      /// </summary>
      private record WaypointCreationData
      {
          public string name;
          public float duration;
          public Dictionary<GameObject, SerializedTransform> objectLocation;
          public Dictionary<GameObject, bool> objectVisibility;
      }
}

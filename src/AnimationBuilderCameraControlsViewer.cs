/*
 * Shows, hides and enables the record and remove camera waypoint buttons from shared scriptable
 * variables, and turns their clicks into one request event. Awake first subscribes the handlers to
 * the variables, then replays the current values through those same handlers so the buttons match
 * the state before any change fires. Several handlers write the same button's active state, so
 * whichever runs last decides. The pivot-editing handler hides both buttons, while the waypoint
 * handlers can show them again.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.UI;

public class AnimationBuilderCameraControlsViewer : MonoBehaviour
{
    [Header("Variables")]
    [SerializeField] private ScriptableVariable<bool> isEditingPivotVariable;
    [SerializeField] private ScriptableVariable<bool> hasCameraDefaultLocationVariable;
    [SerializeField] private ScriptableVariable<InteractionMoveWaypointEditor> currentWaypointEditorsVariable;
    [SerializeField] private ScriptableVariable<List<InteractionMoveWaypointEditor>> waypointEditorsVariableList;
    [SerializeField] private ScriptableEventListener<Transform, int> onEditPivotEvent;
    [SerializeField] private ScriptableVariable<bool> isEditingWaypoint;


    [Header("Events")]
    [SerializeField] private ScriptableEventInvoker<bool> requestSetCameraWayPointDataEvent;

    [Header("UI")]
    [SerializeField] private FrontlineButton recordWayPointViewButton;
    [SerializeField] private FrontlineButton removeWayPointViewButton;


    private void Awake()
    {
        InitEvents();
        InitUI();
    }

    private void InitUI()
    {
        OnHasCameraDefaultLocationVariableChanged(hasCameraDefaultLocationVariable.Value);
        OnCurrentWaypointEditorsVariableChanged(currentWaypointEditorsVariable.Value);

        recordWayPointViewButton.clicked += OnRecordWayPointViewButtonClicked;
        removeWayPointViewButton.clicked += OnRemoveWayPointViewButtonClicked;

        OnCurrentWaypointEditorsListChanged(waypointEditorsVariableList.Value);
        ScriptableDataUtils.Connect(onEditPivotEvent, this, OnGroupEditPivotEvent);
    }

    private void InitEvents()
    {
        ScriptableDataUtils.Connect(isEditingPivotVariable, this, OnIsEditingPivotVariableChanged);
        ScriptableDataUtils.Connect(hasCameraDefaultLocationVariable, this, OnHasCameraDefaultLocationVariableChanged);
        ScriptableDataUtils.Connect(currentWaypointEditorsVariable, this, OnCurrentWaypointEditorsVariableChanged);
        ScriptableDataUtils.Connect(waypointEditorsVariableList, this, OnCurrentWaypointEditorsListChanged);
    }

    private void OnGroupEditPivotEvent(Transform transform, int index)
    {
        // Any other index is ignored, so the record button keeps its last state.
        if (index == 1)
        {
            OnCurrentWaypointEditorsListChanged(waypointEditorsVariableList.Value);
        }
    }

    private void OnCurrentWaypointEditorsListChanged(List<InteractionMoveWaypointEditor> waypoints)
    {
        // The record button is shown only for a non-empty list whose first entry is not the
        // current editor, and only while editing a waypoint or when the current editor converts to
        // true; for a list [A, B], current A hides it and current B shows it.
        var shouldBeDisplayed = (isEditingWaypoint.Value || currentWaypointEditorsVariable.Value) && waypoints != null && waypoints.Count > 0 && currentWaypointEditorsVariable.Value != waypoints.First();
        recordWayPointViewButton.gameObject.SetActive(shouldBeDisplayed);
    }

    private void OnCurrentWaypointEditorsVariableChanged(InteractionMoveWaypointEditor waypointEditor)
    {
        // A null anywhere along the chain yields false, so with no editor or no camera segment the
        // remove button is hidden.
        var isRemoveButtonVisible = waypointEditor?.CameraDataSegment?.IsCameraMove ?? false ;
        removeWayPointViewButton.gameObject.SetActive(isRemoveButtonVisible);

        // The record button's visibility depends on which editor is current, so it is recomputed
        // here.
        OnCurrentWaypointEditorsListChanged(waypointEditorsVariableList.Value);
    }

    private void OnIsEditingPivotVariableChanged(bool isEditingPivot)
    {
        recordWayPointViewButton.gameObject.SetActive(!isEditingPivot);
        removeWayPointViewButton.gameObject.SetActive(!isEditingPivot);
    }

    private void OnHasCameraDefaultLocationVariableChanged(bool hasCameraDefaultLocation)
    {
        // This only toggles whether the button can be clicked; whether it is visible is decided by
        // the other handlers.
        recordWayPointViewButton.interactable = hasCameraDefaultLocation;
    }

    private void OnRecordWayPointViewButtonClicked()
    {
        // Both buttons raise the same event, so this flag is the only thing telling the receiver
        // which button was clicked.
        requestSetCameraWayPointDataEvent.Invoke(true);
    }

    private void OnRemoveWayPointViewButtonClicked()
    {
        requestSetCameraWayPointDataEvent.Invoke(false);
    }
}

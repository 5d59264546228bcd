/*
 * Defines a waypoint row view and its data and callback holders. Draw pushes WaypointData into the
 * controls without notification, so redrawing never raises events. InitEvents forwards user
 * changes to the WaypointEvents callbacks, and each callback is null-checked. Deleting takes two
 * steps: the delete toggle reveals an animated confirmation button, and only clicking that button
 * raises OnDeleteWaypoint.
 */
using System;
using DG.Tweening;
using Frontline.Data;
using SELVEVIK.Static;
using UnityEngine;

public class WaypointData
{
    public string Name;
    public string PlaceholderName;
    public float duration;
    public bool isEditing;
    public Transform movementPanel;
    /// <summary>
    /// Defaults to true, so the duration controls show unless a caller turns them off.
    /// </summary>
    public bool showDurationSetArea = true;
}

public class WaypointEvents
{
    public Action<bool> OnEditWaypoint;
    public Action OnDeleteWaypoint;
    public Action OnDuplicateWaypoint;
    public Action<string> OnNameChanged;
    public Action<float> OnDurationChanged;
}

public class WaypointViewer: Viewer<WaypointData, WaypointEvents>
{
    
    [SerializeField] 
    private FrontlineButton editButton;
    [SerializeField]
    private FrontlineButton deleteButton;
    [SerializeField]
    private FrontlineButton deleteConfirmationButton;
    [SerializeField]
    private FrontlineButton duplicateButton;
    [SerializeField] 
    private GameObject durationSetArea;
    [SerializeField]
    private FrontlineInputField nameInputField;
    [SerializeField]
    private NumberTicker numberTicker;

    [SerializeField]
    private Transform movementPanelHolder;

    protected override void OnAwake()
    {
        deleteButton.onValueChanged += OnDeleteClicked;
        // The confirmation button stays hidden until the delete toggle is first switched on.
        deleteConfirmationButton.gameObject.SetActive(false);
    }

    public override void Draw(WaypointData data)
    {
        nameInputField.SetTextWithoutNotify(data.Name);
        ((FrontlineText)nameInputField.placeholder).text = data.PlaceholderName;
        numberTicker.SetValueWithoutNotify(data.duration);
        editButton.SetIsOnWithoutNotify(data.isEditing);
        durationSetArea.SetActive(data.showDurationSetArea);

        if (data.movementPanel != null)
        {
            // Moves the caller's panel under this row's holder. The Transform.parent setter keeps
            // its world position.
            data.movementPanel.parent = movementPanelHolder;
        }
    }

    protected override void InitEvents()
    {
        editButton.onValueChanged += (val) => events.OnEditWaypoint?.Invoke(val);
        deleteConfirmationButton.clicked += () => events.OnDeleteWaypoint?.Invoke();
        duplicateButton.clicked += () => events.OnDuplicateWaypoint?.Invoke();
        nameInputField.onValueChanged += (val) => events.OnNameChanged?.Invoke(val);
        numberTicker.onValueChanged += (val) => events.OnDurationChanged?.Invoke(val);
    }

    private void OnDeleteClicked(bool isDelete)
    {
        if (isDelete)
        {
            // Running tweens are killed so a quick on-off-on sequence does not leave a hide
            // callback pending. The confirmation then grows from zero width to full over 0.2s, and
            // the delete button pulses to 1.2 and back in two 0.1s yoyo loops.
            deleteConfirmationButton.transform.DOKill();
            deleteConfirmationButton.gameObject.SetActive(deleteButton.isOn);
            deleteConfirmationButton.transform.DOScale(Vector3.one, 0.2f).From(new Vector3(0, 1f, 1f));
            deleteButton.transform.DOScale(1.2f, 0.1f).SetLoops(2, LoopType.Yoyo);
        }
        else
        {
            // The confirmation shrinks to zero width, and is hidden only after the tween ends,
            // because by then deleteButton.isOn is false.
            deleteConfirmationButton.transform.DOScale(new Vector3(0, 1f, 1f), 0.2f).From(Vector3.one).OnComplete(() =>
            {
                deleteConfirmationButton.gameObject.SetActive(deleteButton.isOn);
            });
        }
    }
}

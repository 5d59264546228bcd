/*
 * Builds and removes hand-menu buttons under a grid collection in response to requests from
 * XRHandMenuService. Left-hand requests are ignored when the solver tracks the right hand, and
 * right-hand requests when it tracks the left, so any other handedness accepts both. Each button's
 * GameObject name is its ButtonName, which removal and update use to find it. Adding and removing
 * buttons schedules a deferred relayout of the grid.
 */
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class XRHandButtonsController : MonoBehaviour
{
    [SerializeField]
    private GridObjectCollection gridObjectCollection;
    [SerializeField]
    private XRHandMenuService xrHandMenuService;
    [SerializeField]
    private SolverHandler solverHandler;
    [SerializeField] 
    private GameObject buttonPrefab;

    private void Awake()
    {
        xrHandMenuService.ConnectToLeftHandEvents(this, AddLeftHandButton, RemoveButtonFromLeftHandButton, RemoveAllButtonsFromLeftHand);
        xrHandMenuService.ConnectToRightHandEvents(this, AddRightHandButton, RemoveButtonFromRightHandButton, RemoveAllButtonsFromRightHand);
        xrHandMenuService.ConnectToGeneralEvents(this, UpdateButtonByName);
    }

    private void AddRightHandButton(HandMenuButtonInfo obj)
    {
        if (solverHandler.TrackedHandedness == Handedness.Left)
        {
            return;
        }

        AddButton(obj);
    }

    private void RemoveButtonFromRightHandButton(string buttonName)
    {
        if (solverHandler.TrackedHandedness == Handedness.Left)
        {
            return;
        }

        RemoveButton(buttonName);
    }

    private void RemoveButtonFromLeftHandButton(string buttonName)
    {
        if (solverHandler.TrackedHandedness == Handedness.Right)
        {
            return;
        }

        RemoveButton(buttonName);
    }
    
    private void RemoveButton(string buttonName)
    {
        // Transform.Find matches a direct child by name, so with duplicate names only the first is
        // removed.
        Transform child = gridObjectCollection.transform.Find(buttonName);
        if (child)
        {
            // Destroy takes effect at the end of the frame, so the child is still counted until
            // then; this is why the relayout is deferred.
            Destroy(child.gameObject);
        }

        UpdateGridCollection();
    }

    private void AddLeftHandButton(HandMenuButtonInfo obj)
    {
        if (solverHandler.TrackedHandedness == Handedness.Right)
        {
            return;
        }

        AddButton(obj);
    }

    private void AddButton(HandMenuButtonInfo handMenuButtonInfo)
    {
        // instantiate new button
        GameObject newButton = Instantiate(buttonPrefab, gridObjectCollection.transform);

        // set button name + click action + label text
        newButton.name = handMenuButtonInfo.ButtonName;
        // The click reads ButtonOnClickAction at click time and does nothing if it is null.
        newButton.GetComponent<Interactable>().OnClick.AddListener(() => {handMenuButtonInfo.ButtonOnClickAction?.Invoke();});
        ButtonConfigHelper buttonConfigHelper = newButton.GetComponent<ButtonConfigHelper>();
        buttonConfigHelper.SetQuadIcon(handMenuButtonInfo.ButtonQuadIcon);
        buttonConfigHelper.MainLabelText = handMenuButtonInfo.ButtonName;
        // The label text is also written to the first TextMeshPro found in the children.
        newButton.GetComponentInChildren<TextMeshPro>().text = handMenuButtonInfo.ButtonName;

        // update grid collection
        UpdateGridCollection();
    }

    private void RemoveAllButtonsFromRightHand()
    {
        if (solverHandler.TrackedHandedness == Handedness.Left)
        {
            return;
        }
        
        RemoveAllButtons();
    }

    private void RemoveAllButtonsFromLeftHand()
    {
        if (solverHandler.TrackedHandedness == Handedness.Right)
        {
            return;
        }
        
        RemoveAllButtons();
    }

    private void RemoveAllButtons()
    {
        // Destroying children while iterating them works because Destroy removes them only later
        // in the frame.
        foreach (Transform buttonTransform in gridObjectCollection.transform)
        {
            Destroy(buttonTransform.gameObject);
        }

        UpdateGridCollection();
    }

    private void UpdateGridCollection()
    {
        // sanity action in case a problem happened due to race conditions of updating the collection
        Functions.instance.In(2f).Frames().Call(() =>
        {
            if (gridObjectCollection == null)
            {
                return;
            }

            gridObjectCollection.UpdateCollection();
        });
    }

    // primarily used when the main control panel voice commands are activated, since it has some custom behaviour
    private void UpdateButtonByName(string buttonName, HandMenuButtonInfo handMenuButtonInfo)
    {
        Transform child = gridObjectCollection.transform.Find(buttonName);
        if (child)
        {
            // set button name + click action + label text
            child.gameObject.name = handMenuButtonInfo.ButtonName;
            child.GetComponentInChildren<TextMeshPro>().text = handMenuButtonInfo.ButtonName;
            
            ButtonConfigHelper buttonConfigHelper = child.GetComponent<ButtonConfigHelper>();
            buttonConfigHelper.SetQuadIcon(handMenuButtonInfo.ButtonQuadIcon);
            buttonConfigHelper.MainLabelText = handMenuButtonInfo.ButtonName;
            
            Interactable interactable = child.GetComponent<Interactable>();
            // Clears every click listener, including any added elsewhere, so only the new action
            // runs.
            interactable.OnClick.RemoveAllListeners();
            interactable.OnClick.AddListener(() => {handMenuButtonInfo.ButtonOnClickAction?.Invoke();});
        }
        
        // Lays out immediately rather than deferred, since nothing is destroyed here. No
        // handedness check applies to updates.
        gridObjectCollection.UpdateCollection();
    }
}

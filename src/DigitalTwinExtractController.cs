/*
 * Lets the user drag parts of a 3D model while extract mode is on, moving each part on a plane
 * that faces the camera and recording each finished move that changes its position as an undoable
 * command. Update polls mouse and first-touch input every frame. A press calls OnDraggingStart,
 * which picks the part and stores selectedPart, initialPosition and dragOffset. DragSelectedPart
 * then moves the part on every held frame, and OnDraggingEnd clears the drag state and builds the
 * command. blockCameraMovement is raised for the length of a drag and lowered when the drag ends,
 * when extract mode turns off, or when the component is destroyed.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;

public class DigitalTwinExtractController : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<int> currentTool;
    [SerializeField] private ScriptableVariable<bool> isExtractModeActive;
    [SerializeField] private ScriptableVariable<bool> blockCameraMovement;
    [SerializeField] private ScriptableVariable<bool> isPartsMoved;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> supportExtractMode;
    
    private bool isDraggingPart = false;
    /// <summary>
    /// Set by OnDraggingStart and cleared by OnDraggingEnd. It holds the group's holder, not the
    /// collider that was hit.
    /// </summary>
    private InteractableObjectHolder selectedPart = null;
    /// <summary>
    /// Part position minus the point where the press ray met the drag plane. It is added back to
    /// each later hit, so the part keeps its distance from the pointer instead of snapping its
    /// centre onto it.
    /// </summary>
    private Vector3 dragOffset;
    private Vector3 initialClickPosition;
    private bool isDragging = false;
    private const float DragThreshold = 5f;
    /// <summary>
    /// Part position when the drag began, used as the undo target.
    /// </summary>
    private Vector3 initialPosition;
    
    private void Awake()
    {
        isExtractModeActive.Connect(this, OnExtractModeActiveChanged);
        isProcedureOpen.Connect(this, OnProcedureOpenChanged);
        // Extract mode always starts off when this component wakes.
        isExtractModeActive.Value = false;
    }

    private void OnProcedureOpenChanged(bool state)
    {
        // Opening a procedure forces extract mode off, which also releases the camera through the
        // handler connected in Awake.
        if (state)
        {
            isExtractModeActive.Value = false;
        }
    }

    private void OnDestroy()
    {
        // Releases the camera in case the component is destroyed in the middle of a drag.
        blockCameraMovement.Value = false;
    }

    private void OnExtractModeActiveChanged(bool state)
    {
        if (state)
        {
            if (SELVEVIK.Static.ApplicationConfig.IsDesktop() || SELVEVIK.Static.ApplicationConfig.IsWebGl())
            {
                ToastManager.ShowInstantly("Hold and drag parts to extract them");
            }
        }

        // Leaving extract mode during a drag frees the camera.
        if (!state)
        {
            blockCameraMovement.Value = false;
        }
    }

    private void Update()
    {
        HandlePartDraggingDesktop();
        HandlePartDraggingMobile();
        
        // The hotkey can only switch the mode on, and only where supportExtractMode allows it. It
        // never turns the mode off.
        if (HotkeyManager.IsKey(HotKey.ExtractTool) &&
            supportExtractMode.Value && 
            !isExtractModeActive.Value)
        {
            isExtractModeActive.Value = true;
        }
    }

    private void HandlePartDraggingDesktop()
    {
        // The press is forwarded even outside extract mode, because OnDraggingStart checks the
        // mode itself.
        if (Input.GetMouseButtonDown(0))
        {
            OnDraggingStart(Input.mousePosition);
        }

        if (isDraggingPart && Input.GetMouseButton(0) && isExtractModeActive.Value)
        {
            DragSelectedPart(selectedPart, Input.mousePosition);
        }

        // A mouse release ends the drag only while extract mode is on.
        if (Input.GetMouseButtonUp(0) && isExtractModeActive.Value)
        {
            OnDraggingEnd();
        }
    }

    private void HandlePartDraggingMobile()
    {
        // Only the first touch is followed, and any other fingers are ignored.
        if (Input.touchCount <= 0)
            return;
        
        var touch = Input.GetTouch(0);
            
        switch (touch.phase)
        {
            case TouchPhase.Began:
                OnDraggingStart(touch.position);
                break;
                
            case TouchPhase.Moved:
                if (isDraggingPart && isExtractModeActive.Value)
                {
                    DragSelectedPart(selectedPart, touch.position);
                }
                break;
                
            // Ended and Canceled both finish the drag, without the extract-mode check that the
            // mouse path uses.
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                OnDraggingEnd();
                break;
        }
    }

    private void OnDraggingStart(Vector3 inputPosition)
    {
        if (!isExtractModeActive.Value)
            return;
        
        var selectedPart = GetClickedPartUnderMouse(inputPosition);

        if (selectedPart != null)
        {
            blockCameraMovement.Value = true;
            this.selectedPart = selectedPart;
            isDraggingPart = true;
            initialPosition = this.selectedPart.GameObjectRef.transform.position;
            Ray ray = Camera.main.ScreenPointToRay(inputPosition);

            var cameraForward = Camera.main.transform.forward;
            
            // The plane's normal is the camera forward and the plane passes through the part.
            // Dragging therefore moves the part across the view while keeping its depth along the
            // camera axis.
            Plane movementPlane = new Plane(cameraForward, this.selectedPart.GameObjectRef.transform.position);

            if (movementPlane.Raycast(ray, out var enter))
            {
                Vector3 initialHitPoint = ray.GetPoint(enter);

                // Example: a part at (0,0,10) and a hit at (0.5,0,10) give an offset of
                // (-0.5,0,0). A later hit at (2,1,10) then puts the part at (1.5,1,10). If the
                // plane raycast misses, dragOffset keeps its value from the previous drag.
                dragOffset = this.selectedPart.GameObjectRef.transform.position - initialHitPoint;
            }
        }
    }

    private void OnDraggingEnd()
    {
        // The camera and the drag flag are reset before the null check, so a release with no
        // selected part still unlocks them.
        blockCameraMovement.Value = false;
        isDraggingPart = false;

        if (selectedPart == null)
            return;
            
        Vector3 startPosition = initialPosition;
        Vector3 endPosition = selectedPart.GameObjectRef.transform.position;
            
        // Locals are captured because selectedPart is cleared below, and the command's actions
        // must keep pointing at this part and these positions.
        var currentSelectedPart = selectedPart;
        var wasPartMoved = isPartsMoved.Value;
            
        selectedPart = null; 

        // Unity's Vector3 equality is approximate, so a tap, or a drag back to the start, creates
        // no command.
        if (startPosition == endPosition) return;
            
        new GenericActionCommand()
            .OnDo(() =>
            {
                // Do reapplies endPosition rather than a delta, so it gives the same position
                // however often it runs.
                currentSelectedPart.GameObjectRef.transform.position = endPosition;
                
                var interactableObject = currentSelectedPart.interactable;
                interactableObject.SyncTransform();
                if (!isPartsMoved.Value)
                {
                    isPartsMoved.Value = true;
                }
            })
            .OnUndo(() =>
            {
                currentSelectedPart.GameObjectRef.transform.position = startPosition;

                // Undo restores the isPartsMoved value seen when this drag ended, so undoing the
                // first move clears the flag again.
                if (isPartsMoved.Value != wasPartMoved)
                {
                    isPartsMoved.Value = wasPartMoved;
                }
                
                var interactableObject = currentSelectedPart.interactable;
                interactableObject.SyncTransform();
            })
            .Execute();
    }

    private InteractableObjectHolder GetClickedPartUnderMouse(Vector3 inputPosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(inputPosition);
        // Only the nearest hit counts. A hit object without an InteractableObject yields null.
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            var clickedPart = hit.transform.GetComponent<InteractableObject>();
            // The holder of the group parent is returned, so a click on any child drags its whole
            // group.
            return clickedPart?.GetMyGroupParent().HolderRef;
        }
        return null;
    }

    private void DragSelectedPart(InteractableObjectHolder part, Vector3 inputPosition)
    {
        if (part == null) return;
        
        Ray ray = Camera.main.ScreenPointToRay(inputPosition);

        var cameraForward = Camera.main.transform.forward;
        
        // The plane is rebuilt through the part's current position every frame. Because the part
        // stays on that plane, it only shifts when the camera turns.
        Plane movementPlane = new Plane(cameraForward, part.GameObjectRef.transform.position);

        if (movementPlane.Raycast(ray, out var enter))
        {
            Vector3 newHitPoint = ray.GetPoint(enter);

            Vector3 newPartPosition = newHitPoint + dragOffset;
            
            part.GameObjectRef.transform.position = newPartPosition;
        }
        
        // Sets the current tool to 0 on every drag frame, even when the plane raycast misses.
        currentTool.Value = 0;

        var interactableObject = part.interactable;
        interactableObject.SyncTransform();
    }
}

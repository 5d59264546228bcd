/*
 * Shows a three-action context menu for a waypoint. Open activates it, places menuHolder at the
 * given position and rebinds each button to run its callback and then close. outsideBtn closes the
 * menu without acting, and each enable sets the holder's vertical pivot from which half of the
 * screen the mouse is in.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractionWaypointMenu : MonoBehaviour
{
    [SerializeField] private Button outsideBtn;
    [SerializeField] private GameObject menuHolder;
    [SerializeField] private Button duplicateBtn;
    [SerializeField] private Button renameBtn;
    [SerializeField] private Button deleteBtn;

    private RectTransform rectTransform;

    private void Awake()
    {
        outsideBtn.onClick.AddListener(Close);
    }

    private void OnEnable()
    {
        if (rectTransform == null)
        {
            rectTransform = (RectTransform)menuHolder.transform;
        }

        CalculatePivotBasedOnMousePosition();
    }

    public void Open(System.Action onDuplicate, System.Action onRename, System.Action onDelete, Vector3 position)
    {
        gameObject.SetActive(true);
        menuHolder.transform.position = position;

        // Listeners are cleared first so repeated Open calls do not stack earlier callbacks.
        duplicateBtn.onClick.RemoveAllListeners();
        duplicateBtn.onClick.AddListener(() =>
        {
            onDuplicate?.Invoke();
            Close();
        });

        renameBtn.onClick.RemoveAllListeners();
        renameBtn.onClick.AddListener(() =>
        {
            onRename?.Invoke();
            Close();
        });

        deleteBtn.onClick.RemoveAllListeners();
        deleteBtn.onClick.AddListener(() =>
        {
            onDelete?.Invoke();
            Close();
        });
    }

    private void CalculatePivotBasedOnMousePosition()
    {
        // The ratio rounds to 0 in the lower half and 1 in the upper. With height 1080, y 800
        // gives 0.74, so the pivot is (0,1) and the menu hangs down from its position, while y 540
        // gives 0.5, which rounds to 0.
        var normalizedYPos = Mathf.RoundToInt(Input.mousePosition.y / Screen.height);
        rectTransform.pivot = normalizedYPos * Vector2.up;
        rectTransform.anchoredPosition = Vector2.zero;
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }
}

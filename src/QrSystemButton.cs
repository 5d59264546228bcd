using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class contains data associated with QR service button.
/// </summary>
public class QrSystemButton : MonoBehaviour
{
    #region Private fields
    /// <summary>
    /// Found lazily, because Awake may run before any assignment.
    /// </summary>
    private Microsoft.MixedReality.Toolkit.UI.Interactable _myButton;
    private Microsoft.MixedReality.Toolkit.UI.Interactable myButton
    {
        get
        {
            if (_myButton == null)
            {
                _myButton = GetComponent<Microsoft.MixedReality.Toolkit.UI.Interactable>();
            }
            return _myButton;
        }
        set
        {
            _myButton = value;
        }
    }
    #endregion

    #region MonoBehaviours Lifecycle
    /// <summary>
    /// Awake is called right when a script instance is being loaded (before the Start function).
    /// </summary>
    private void Awake()
    {
        AutoLinkToButton();
    }

    /// <summary>
    /// OnEnable is called when the object becomes enabled and active
    /// </summary>
    void OnEnable()
    {
        // Each enable starts the button untoggled.
        myButton.IsToggled = false;
    }

    /// <summary>
    /// OnDisable is called when the behaviour becomes disabled or inactive.
    /// </summary>
    void OnDisable()
    {
    }

    /// <summary>
    /// Links the click event of the attached button to the QR toggle method.
    /// </summary>
    private void AutoLinkToButton()
    {
        // Listener is added once, in Awake, so enabling again doesn't add duplicates.
        myButton.OnClick.AddListener(ToggleQrSystem);
    }
    #endregion

    #region Core Logic

    public void ToggleQrSystem()
    {
    }

    private bool ValidService()
    {
        return false;
    }
    #endregion
}

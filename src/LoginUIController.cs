/*
 * Shows or hides the login canvas from a shared boolean, and switches it between following the
 * user and facing the user from a second boolean, the lock. Visibility is wired in Awake through a
 * canvas group. The lock handling is wired in Start, after the Follow and Billboard components are
 * fetched from this object. Start also resets the shared lock to false, so the panel begins in
 * follow mode.
 */
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using Microsoft.MixedReality.Toolkit.UI;
using Frontline.ScriptableData;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using UnityEngine;

public class LoginUIController : MonoBehaviour
{
    #region Inspector Variables
    [Header("Shared data")] 
    [SerializeField] private ScriptableVariable<bool> isXrMainUiLocked;
    [SerializeField] private ScriptableVariable<bool>  isXrLoginUiVisible;
 
    [SerializeField] private Follow _LoginUIFollow;
    [SerializeField] private Billboard _LoginBillboard;
    #endregion
    
    #region Variables
    private CanvasGroup canvasGroup;
    #endregion

    void Awake()
    {
        canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();

        ScriptableDataUtils.Connect(isXrLoginUiVisible, this, SetVisibility);
        // Applies the current value once, so the panel matches the variable before any change
        // arrives.
        SetVisibility(isXrLoginUiVisible.Value);
    }

    private void SetVisibility(bool isVisible)
    {
        // Alpha alone would leave a hidden panel clickable, so interactable and raycast blocking
        // are toggled along with it.
        canvasGroup.alpha = isVisible ? 1 : 0;
        canvasGroup.interactable = isVisible;
        canvasGroup.blocksRaycasts = isVisible;
    }

    // Start is called before the first frame update
    void Start()
    {        
        ControllerSetup();
    }

    void ControllerSetup()
    {
        // TryGetComponent overwrites any reference assigned in the Inspector; when the component
        // is missing, the field ends up null and only an error is logged.
        if (!TryGetComponent(out _LoginUIFollow))
        {
            Debug.LogError("LoginUIController: No Follow component found");
        }

        if (!TryGetComponent(out _LoginBillboard))
        {
            Debug.LogError("LoginUIController: No Billboard component found");
        }

        isXrMainUiLocked.Value = false;

        InitEvents();
    }

    void InitEvents()
    {
        isXrMainUiLocked.OnValueChanged += OnLockChanged;
        OnLockChanged(isXrMainUiLocked.Value);
    }

    public void OnDestroy()
    {
        isXrMainUiLocked.OnValueChanged -= OnLockChanged;
    }

    /// <summary>
    /// When unlocked, the panel follows the user; when locked, it stays in place and only turns to
    /// face the user.
    /// </summary>
    void OnLockChanged(bool isLocked)
    {
        _LoginUIFollow.enabled = !isLocked;
        _LoginBillboard.enabled = isLocked;
    }

    void SetLockState(bool state)
    {
        isXrMainUiLocked.Value = state;
    }
}

/*
 * Shows a helpdesk button only while the manual show flag is on and neither the procedure nor the
 * remote-support panel is open. It picks the small or big button by isMobile. A single instance
 * survives scene loads and listens to both scriptable flags, re-evaluating on every change. A
 * click opens the helpdesk page in the browser.
 */
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.UI;

public class HelpdeskManager : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;

    public static HelpdeskManager instance;
    
    [SerializeField] private Button bigBtn;
    [SerializeField] private Button smallBtn;

    
    private bool manualShowState = true;
    private bool isMobile = true;
    
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            isProcedureOpen.OnValueChanged += OnProcedureOpenChanged;
            isRemoteSupportOpen.OnValueChanged += OnRemoteSupportOpenChanged;

            UpdateShowState();
        }
        else
        {
            Debug.LogError("Duplicate singleton");
            // The duplicate never subscribed, and removing an absent handler in OnDestroy is a
            // no-op, so the first instance keeps its subscriptions.
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        isProcedureOpen.OnValueChanged -= OnProcedureOpenChanged;
        isRemoteSupportOpen.OnValueChanged -= OnRemoteSupportOpenChanged;
    }
    
    /// <summary>
    /// Refreshes on open and on close, so closing brings the button back.
    /// </summary>
    private void OnRemoteSupportOpenChanged(bool state)
    {
        UpdateShowState();
    }

    private void OnProcedureOpenChanged(bool state)
    {
        UpdateShowState();
    }
    
    public void OnHelpdeskClicked() // button
    {
        ShowHelpdesk(true);
    }
    
    public void ShowBtn(bool state)
    {
        // The manual choice is stored so that later panel changes respect it.
        manualShowState = state;
        UpdateShowState();
    }

    private void UpdateShowState()
    {
        // For example, with manualShowState true and a procedure open, displayState is false and
        // both buttons are hidden until the procedure closes.
        bool displayState = manualShowState && !isProcedureOpen.Value && !isRemoteSupportOpen.Value;
        
        bigBtn.gameObject.SetActive(displayState && !isMobile);
        smallBtn.gameObject.SetActive(displayState && isMobile);
    }

    public static void ShowHelpdesk(bool state)
    {
        Application.OpenURL("https://helpdesk.example");
    }
}

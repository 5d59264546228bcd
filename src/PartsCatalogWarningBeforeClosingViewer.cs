/*
 * A warning panel that opens when the close-editor event fires and offers three choices: save,
 * close without saving, and close. The first two buttons only raise their scriptable events and
 * leave the panel open, while the close button hides it. Awake connects everything before hiding
 * the panel.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;
using Frontline.ScriptableData.Utils;

public class PartsCatalogWarningBeforeClosingViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private FrontlineButton saveBtn;
    [SerializeField] private FrontlineButton closeWithoutSavingBtn;
    [SerializeField] private FrontlineButton closeBtn;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker onSaveBeforeClosingEventInvoker;
    [SerializeField] private ScriptableEventInvoker onCloseWithoutSavingEventInvoker;
    
    [SerializeField] private ScriptableEventListener onCloseEditorPressedEvent;

    private void Awake()
    {
        InitButtons();
        InitEvents();
        ClosePanel();
    }

    private void InitEvents()
    {
        onCloseEditorPressedEvent.Connect(this, OpenPanel);
    }

    private void InitButtons()
    {
        saveBtn.clicked += () => onSaveBeforeClosingEventInvoker.Invoke();
        closeWithoutSavingBtn.clicked += () => onCloseWithoutSavingEventInvoker.Invoke();
        closeBtn.clicked += ClosePanel;
    }

    public void OpenPanel()
    {
        // Checking activeSelf first makes repeated open or close calls do nothing.
        if (!gameObject.activeSelf){
            gameObject.SetActive(true);
        }
    }

    public void ClosePanel()
    {
        if (gameObject.activeSelf){
            gameObject.SetActive(false);
        }
    }
}

/*
 * UI drop-down that switches the parts list between the parts catalog and the CAD assembly, and
 * keeps that choice in step with AR, the animation builder and the digital twin editor. Each
 * switch opens the parts list, resets the scene, relabels the selector and calls
 * PartsCatalogLists.SetActiveList; when hosting a virtual room, it then sends the CAD flag. The
 * object hides itself for users who cannot see CAD unless switching is supported, and it follows
 * later changes to supportSwitchPartsList. On destroy it unsubscribes and restores that variable
 * to the value captured in Awake.
 */
using Frontline.ScriptableData;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.VirtualRooms;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PartsCatalogListsSwitch : MonoBehaviour
{
    [SerializeField] private FrontlineText selectedListText;

    [SerializeField] private FrontlineButton partsCatalogButton;

    [SerializeField] private FrontlineButton cadListButton;

    [SerializeField] private RectTransform dropDownPanel;

    [SerializeField] private GameObject arrow;
    /// <summary>
    /// Found under arrow in Start; turned 180 degrees about Z while the panel is open.
    /// </summary>
    private Image arrowImage;

    private enum PartsListType
    {
        PartsCatalog, CadList
    }

    [SerializeField] private FrontlineButton dropDownToggle;

    [SerializeField] private ScriptableVariable<bool> isPartsListOpen;
    [SerializeField] private ScriptableVariable<bool> supportSwitchPartsList;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isAROpen;
    [SerializeField] private ScriptableVariable<bool> isAnimationBuilderOpen;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinEditorOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    /// <summary>
    /// Captured in Awake, before Start subscribes to changes, and written back in OnDestroy.
    /// </summary>
    bool supportSwitchListsInitialValue;

    /// <summary>
    /// Passed as SetActiveList's callback, so it reads IsCADList after that call has updated it.
    /// </summary>
    private void SendPartsListState()
    {
        if (!VirtualRoomManager.IsVirtualRoomRunning()) return;

        if (!VirtualRoomManager.Instance.isHost) return;

        VirtualRoomManager.Instance.SendPartsListState(PartsCatalogLists.IsCADList);
    }

    void Awake()
    {
        supportSwitchListsInitialValue = supportSwitchPartsList.Value;
    }

    private IEnumerator Start()
    {
        PartsListAndSubsystemsMenu.OnMenuOpen += CheckIfNeedToDestroy;
        // Checked once now and again each time the menu opens.
        CheckIfNeedToDestroy();

        arrowImage = arrow.GetComponentInChildren<Image>();
        
        SetDropDownPanelState(false);
        
        InitButtonsEvents();
        
        supportSwitchPartsList.OnValueChanged += OnSupportSwitchListState;

        isAROpen.Connect(this, onARStateChange);
        isAnimationBuilderOpen.Connect(this, OnAnimationBuilderStateChange);
        // The CAD list is forced while the editor is open and the catalog is restored on close;
        // the parts list is opened only when entering.
        isDigitalTwinEditorOpen.Connect(this, state =>
        {
            SwitchPartsList(state ? PartsListType.CadList : PartsListType.PartsCatalog, state);
        });

        yield break;
    }
    private void InitButtonsEvents()
    {
        dropDownToggle.onValueChanged += SetDropDownPanelState;
        partsCatalogButton.clicked += () => SwitchPartsList(PartsListType.PartsCatalog);
        cadListButton.clicked += () => SwitchPartsList(PartsListType.CadList);
    }

    /// <summary>
    /// Returns before any change when the scene references are missing. With openPartsCatalog
    /// false, the list switches without setting isPartsListOpen.
    /// </summary>
    private void SwitchPartsList(PartsListType partsListType, bool openPartsCatalog = true)
    {
        if (!SceneRefs.instance || !SceneRefs.instance.partsListAndSubsystems) return;

        SceneRefs.instance.partsListAndSubsystems.OpenPartsList();
        
        bool showCadList = (partsListType == PartsListType.CadList);
        ResetScene(showCadList);

        switch (partsListType)
        {
            case PartsListType.PartsCatalog:
                selectedListText.text = "Parts Catalog";
                break;
            case PartsListType.CadList:

                SceneRefs.instance.partsListAndSubsystems.OpenPanel();

                selectedListText.text = "CAD Assembly";
                break;

        }
        SetActiveList(showCadList);

        CloseDropDownPanel();
        if (openPartsCatalog)
            isPartsListOpen.Value = true;
    }

    private void SetActiveList(bool showCadList)
    {
        // showCadList is negated because the callee takes isItFPC.
        PartsCatalogLists.SetActiveList(!showCadList, SingletonMonoBehavior<SELVEVIK.UIData>.Instance.SceneData.MainModel,
                                   SELVEVIK.Lists.SceneObjects.SceneObjectsListManager.Instance
                                                        .SceneObjectsLoader,
                                   SendPartsListState);
    }

    private void ResetScene(bool ForceCadList = false)
    {
        // The camera is reset except while the immersive room is open.
        SELVEVIK.Data.ResetSceneConfig resetSceneConfig = new SELVEVIK.Data.ResetSceneConfig()
        {
            ResetCamera = !isImmersiveRoomOpen.Value,
            ForceCadList = ForceCadList
        };
        RuntimeSceneManager.Instance.ResetScene(resetSceneConfig);
    }

    /// <summary>
    /// Users with canSeeCad always keep the switch. Other users have it deactivated, not destroyed,
    /// when switching is unsupported.
    /// </summary>
    private void CheckIfNeedToDestroy()
    {
        if (SELVEVIK.Static.ApplicationConfig.ActiveUser.canSeeCad)
            return;

        if (!supportSwitchPartsList.Value)
            ToggleList(false);
    }

    private void ToggleList(bool state)
    {
        gameObject.SetActive(state);
    }

    public void SetDropDownButtonState(bool state)
    {
        dropDownToggle.isOn = state;
    }

    public void SetDropDownPanelState(bool state)
    {
        if (dropDownPanel == null) return;

        dropDownPanel.gameObject.SetActive(state);
        if (arrowImage)
        {
            arrowImage.transform.localEulerAngles = state ? 180f * Vector3.forward : Vector3.zero;
        }
    }

    private void OnSupportSwitchListState(bool supportSwitchLists)
    {
        ToggleList(supportSwitchLists);
    }

    public void CloseDropDownPanel()
    {
        // The panel is hidden later through CallInXFrames, while the toggle is cleared
        // immediately.
        SELVEVIK.Tools.Functions.instance.CallInXFrames(() => SetDropDownPanelState(false));
        dropDownToggle.isOn = false;

    }

    private void OnDestroy()
    {
        PartsListAndSubsystemsMenu.OnMenuOpen -= CheckIfNeedToDestroy;
        supportSwitchPartsList.OnValueChanged -= OnSupportSwitchListState;
        supportSwitchPartsList.Value = supportSwitchListsInitialValue;
    }

    private void onARStateChange(bool state)
    {
        // Waits one second, then shows the CAD list while AR is on and the catalog when it is off.
        SELVEVIK.Tools.Functions.instance.In(1).Seconds().Call(() =>
        {
            SetActiveList(state);
        });
    }

    private void OnAnimationBuilderStateChange(bool state)
    {
        // Ignored while a procedure is open.
        if (isProcedureOpen.Value) return;

        SwitchPartsList(state ? PartsListType.CadList : PartsListType.PartsCatalog, false);
    }
}

/*
 * Shows a floating panel with a part's name, catalog number, spare-part flag and extra notes,
 * created from a prefab by one of two static methods. Each new panel registers itself as Instance
 * in Awake and destroys the panel that held it before, so one panel is open at a time. A panel
 * closes on Escape, when a procedure is selected or from its close button. Each close raises the
 * closed event before destroying the object. On small mobile screens the panel fills its area,
 * with no rounding and no drag icon.
 */
using System;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using static SELVEVIK.Tools.InteractableObject;
using TMPro;
using UnityEngine;

public class MetaDataViewer : MonoBehaviour
{
    [SerializeField]    private TMP_Text            assemblyName;
    [SerializeField]    private TMP_Text            catalogNumber;
    [SerializeField]    private TMP_Text            isItSparePart;
    [SerializeField]    private TMP_Text            additionalInformation;
    
    [SerializeField]    private FrontlineButton     closeMetadataButton;
    
    [SerializeField]    private GameObject          metadataPanel;
    [SerializeField]    private GameObject          dragIcon;
    
    [SerializeField]    private ScriptableEventListener<Procedure> procedureSelectedEvent;

    /// <summary>
    /// Raised with the data and true when the interactable-object overload opens a panel.
    /// </summary>
    public static Action<InteractibleObjectData, bool>  onPanelOpen;

    [SerializeField]    private ScriptableEventInvoker      onMetadataPanelClosed;
    
    [SerializeField]    private CopyRectSize                copyFromRectTransform;
    
    private const float                                 screenWidthPercentForAdditionalInformation = 0.2f;
    
    public static MetaDataViewer    Instance;

    private UIRadiuses.Type         originalRounding;

    private void Awake()
    {
        // A freshly instantiated panel runs its Awake here, so an older open panel is removed as
        // the new one appears.
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }

        Instance = this;
        procedureSelectedEvent += OnProcedureSelected;

        // Read before ToggleMobileView, which may set the radius to 0, so that larger screens can
        // restore it.
        originalRounding = metadataPanel.GetComponent<FrontlineImage>().Radius;
        
        ToggleMobileView();
    }
    
    private void Update()
    {
        if (HotkeyManager.IsKeyDown(HotKey.Escape))
        {
            Close();
        }
    }

    private void OnProcedureSelected(Procedure procedure)
    {
        Close();
    }

    private void OnDestroy()
    {
        // Clears the static only if it still points here, so destroying an old panel after a newer
        // one took over leaves the newer reference in place.
        if (Instance == this)
            Instance = null;
        procedureSelectedEvent -= OnProcedureSelected;
    }

    public static void ShowMetaDataViewer(PartsCatalogItemData data)
    {
        if (data == null)
        {
            Debug.LogError("Cannot open Metadata Viewer with null data.");
            return;
        }

        PartsCatalogMetaData metaData = data.MetaData;
        if (metaData == null)
        {
            Debug.LogError("Cannot open Metadata Viewer with null metadata.");
            return;
        }

        // The catalog overload always wires the close button and falls back to empty strings for
        // missing text.
        MetaDataViewer panel = Instantiate(SceneRefs.instance.MetaDataViewerPrefab, SceneRefs.instance.floatingPanelsTransform.transform);

        panel.closeMetadataButton.clicked += panel.Close;
             
        panel.assemblyName.text = metaData.AssemblyName ?? "";
        panel.catalogNumber.text = metaData.CatalogID ?? "";
        panel.isItSparePart.text = metaData.IsItSparePart ? "Yes" : "No";
        panel.additionalInformation.text = metaData.AdditionalInformation ?? "";
    }
    
    public static void ShowMetaDataViewer(InteractibleObjectData data, bool givePermissionToClosePanel = true)
    {
        if (data == null)
        {
            Debug.LogError("Cannot open Metadata Viewer with null data.");
            return;
        }

        MetaDataViewer panel = Instantiate(SceneRefs.instance.MetaDataViewerPrefab, SceneRefs.instance.floatingPanelsTransform.transform);

        // If givePermissionToClosePanel is false, then the close button will remain disabled and player can close the panel
        // only by performing some actions, such as finishing the procedure, etc.
        if (givePermissionToClosePanel)
            panel.closeMetadataButton.clicked += panel.Close;
             
        // This overload shows "-" for a missing name or number and an empty string for missing
        // notes.
        panel.assemblyName.text = data.Name ?? "-";
        panel.catalogNumber.text = data.Number ?? "-";
        panel.isItSparePart.text = data.IsSparePart ? "Yes" : "No";
        panel.additionalInformation.text = data.AdditionalInformation ?? "";
        
        onPanelOpen?.Invoke(data, true);
    }
    
    public void Close()
    {
        // Listeners hear of the close before the object is destroyed.
        onMetadataPanelClosed.Invoke();
        
        Destroy(gameObject);
    }

    public override string ToString()
    {
        // Returns the four shown values as labelled lines, each ending in a newline.
        string m = "";

        m += "Assembly Name: " + assemblyName.text + "\n";
        m += "Catalog ID: " + catalogNumber.text + "\n";
        m += "Spare Part: " + isItSparePart.text + "\n";
        m += "Additional Info: " + additionalInformation.text + "\n";

        return m;
    }

    private void ToggleMobileView()
    {
        if (ApplicationConfig.IsSmallMobile())
        {
            // Disabling the size-copy component keeps it from overriding the expanded rect.
            copyFromRectTransform.enabled = false;
            Functions.ExpandRectTransform(metadataPanel.GetComponent<RectTransform>(), false);
            metadataPanel.GetComponent<FrontlineImage>().Radius = 0;
            dragIcon.gameObject.SetActive(false);
        }
        else
        {
            copyFromRectTransform.enabled = true;
            metadataPanel.GetComponent<FrontlineImage>().Radius = originalRounding;
            dragIcon.gameObject.SetActive(true);
        }
    }
}

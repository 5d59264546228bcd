/*
 * Shows one category's materials as thumbnail items under a content holder made from a prefab,
 * with an optional category button that shows or hides that holder. SetCategoryInterface is the
 * entry point: it stores the data, sets the title, creates the holder once, replaces all items and
 * requests their thumbnails. The category type sets flags on each material: TearOff marks it as
 * workspace and editable, and Base marks it as editable. Subclasses may override Start, OnDestroy,
 * SetCategoryInterface and AddMaterialItem.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK;
using SELVEVIK.Data.MaterialEditor;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Viewer for showing the materials of a category
/// </summary>
public class MaterialsCategoryViewer : MonoBehaviour
{
    [Header("UI")]

    [SerializeField] protected FrontlineText categoryTitleText; 
    [SerializeField] protected GameObject categoryIcon;
    [SerializeField] protected GameObject categoryContentParent;
    [SerializeField] protected GameObject categoryContentPrefab;
    [SerializeField] protected MaterialItemThumbnailViewer materialItemThumbnailViewer;
    [SerializeField] protected ToggleGroup toggleGroup;
    [SerializeField] protected FrontlineButton categoryButton;

    [Header("Scriptable Events")]

    [SerializeField] protected ScriptableEventInvoker<List<Material>> requestMaterialThumbnailsEvent; // Request Event

    /// <summary>
    /// Set by SetCategoryInterface and read by InstantiateCategoryMaterial and AddMaterialItem, so
    /// it must be set before they run.
    /// </summary>
    protected LocalUICategoryData categoryData;
    /// <summary>
    /// Null until the first SetCategoryInterface and reused afterwards; while null,
    /// ToggleCategoryState only updates the button.
    /// </summary>
    protected GameObject categoryContentHolder;
    protected List<MaterialItemThumbnailViewer> materialItemThumbnailViewers = new List<MaterialItemThumbnailViewer>();

    /// <summary>
    /// Without a button there is no toggle wiring; with one, it joins the shared toggle group and
    /// drives the holder's visibility.
    /// </summary>
    void Awake()
    {
        if (!categoryButton)
        {
            return;
        }

        categoryButton.group = toggleGroup;

        categoryButton.onValueChanged += ToggleCategoryState;
    }

    protected virtual void Start() { }

    protected virtual void OnDestroy()
    {
        if (categoryButton)
        {
            categoryButton.onValueChanged -= ToggleCategoryState;
        }
    }

    /// <summary>
    /// isOn is only assigned when it differs, so a call that comes from the button's own change
    /// does not set it again.
    /// </summary>
    protected void ToggleCategoryState(bool state)
    {
        if (categoryButton.isOn != state)
        {
            categoryButton.isOn = state;
        }

        if (categoryContentHolder)
        {
            categoryContentHolder.SetActive(state);
        }
    }

    /// <summary>
    /// Returns early if the holder already exists, so repeated calls keep the first holder and its
    /// name.
    /// </summary>
    protected void CreateCategoryContentParent(LocalUICategoryData newCategoryData)
    {
        if (categoryContentHolder != null)
        {
            return;
        }

        categoryContentHolder = Instantiate(categoryContentPrefab, categoryContentParent.transform);
        categoryContentHolder.name = newCategoryData.name + " Content";
    }

    protected void InstantiateCategoryMaterial()
    {
        foreach (MaterialItemThumbnailViewer oldThumbnail in materialItemThumbnailViewers)
        {
            // Skips items already destroyed elsewhere.
            if (oldThumbnail)
            {
                Destroy(oldThumbnail.gameObject);
            }
        }

        materialItemThumbnailViewers.Clear();

        //Adds all items to the holder
        foreach (LocalUIMaterialData localuiMaterialData in categoryData.materials)
        {
            AddMaterialItem(localuiMaterialData);
        }

        //After adding all items, get thumbnail for all the materials
        List<Material> materialsList = categoryData.materials.Select(material => material.material).ToList();

        requestMaterialThumbnailsEvent.Invoke(materialsList);
    }

    public virtual void SetCategoryInterface(LocalUICategoryData newCategoryData)
    {
        categoryData = newCategoryData;

        SetCategoryTitle(newCategoryData.name);

        CreateCategoryContentParent(newCategoryData);

        InstantiateCategoryMaterial();

        // For Custom and TearOff categories, the holder's visibility is set to match the button's
        // current state.
        if (categoryButton &&
            (newCategoryData.categoryType == LocalUICategoryData.CATEGORY_TYPE.Custom ||
            categoryData.categoryType == LocalUICategoryData.CATEGORY_TYPE.TearOff))
        {
            ToggleCategoryState(categoryButton.isOn);
        }
    }

    /// <summary>
    /// Flags are set on the shared data before the item is built, so SetThumbnailInterface sees
    /// them; they are only ever set to true, never cleared.
    /// </summary>
    protected virtual void AddMaterialItem(LocalUIMaterialData data)
    {        
        // If this category will be marked as a Workspace
        if (categoryData.categoryType == LocalUICategoryData.CATEGORY_TYPE.TearOff)
        {
            data.isWorkspace = true;
        }

        // If this category can be edited
        if ((categoryData.categoryType == LocalUICategoryData.CATEGORY_TYPE.TearOff) || (categoryData.categoryType == LocalUICategoryData.CATEGORY_TYPE.Base))
        {
            data.isEditable = true;
        }

        MaterialItemThumbnailViewer materialThumbnail = Instantiate(materialItemThumbnailViewer, categoryContentHolder.transform);

        materialThumbnail.SetThumbnailInterface(data);

        materialItemThumbnailViewers.Add(materialThumbnail);
    }

    protected void SetCategoryTitle(string title)
    {
        categoryTitleText.text = title;
    }
}

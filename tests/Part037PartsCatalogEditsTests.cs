using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: the parts catalog's property widgets, built as the info panel holds them: the spare
/// part toggle, the visibility options, and the metadata copied on a double click.
/// </summary>
public class Part037PartsCatalogEditsTests
{
    [Fact]
    public void Properties_TheSparePartToggleAndTheOptionChosenAreReported_AndAMixedSelectionShowsNeither()
    {
        Player.Reset();
        NewThemeManager();
        var spareObject = new GameObject("Spare Part", typeof(RectTransform));
        spareObject.SetActive(false);
        var spare = spareObject.AddComponent<BoolPropertyViewer>();
        var toggleObject = new GameObject("Toggle", typeof(RectTransform));
        toggleObject.transform.SetParent(spareObject.transform);
        var toggle = toggleObject.AddComponent<FrontlineButton>();
        toggle.isToggle = true;
        SetField(spare, "sparePartToggle", toggle);
        SetField(spare, "propertyName", new GameObject("Name", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
        spareObject.SetActive(true);
        Player.Step();
        var reported = new List<bool>();
        spare.OnValueChanged += reported.Add;

        toggle.Click();
        Assert.Equal(new[] { true }, reported);
        spare.DrawAmbiguous();
        Assert.False(toggle.isOn);
        spare.SetProperty("Spare part", true);
        Assert.True(toggle.isOn);

        // The visibility options: one toggle and on-icon per option, in one group.
        var optionRoot = new GameObject("Option", typeof(RectTransform));
        var option = optionRoot.AddComponent<EnumOptionViewer>();
        SetField(option, "toggle", optionRoot.AddComponent<Toggle>());
        SetField(option, "optionName", new GameObject("Label", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
        SetField(option, "isOnIcon", new GameObject("On Icon", typeof(RectTransform)));
        Get<TextMeshProUGUI>(option, "optionName").transform.SetParent(optionRoot.transform);
        Get<GameObject>(option, "isOnIcon").transform.SetParent(optionRoot.transform);
        Player.AsPrefab(optionRoot);
        var visibilityObject = new GameObject("Visibility", typeof(RectTransform), typeof(ToggleGroup));
        var visibility = visibilityObject.AddComponent<EnumPropertyViewer>();
        SetField(visibility, "prefab", option);
        SetField(visibility, "propertyInputTransform", visibilityObject.GetComponent<RectTransform>());
        visibility.optionsList = new List<EnumOptionViewer>();
        var chosen = new List<string>();
        foreach (string name in new[] { "Visible", "Hidden", "Transparent" })
        {
            visibility.AddOption(name, name, () => chosen.Add(name));
        }
        Player.Step();

        visibility.optionsList[1].Toggle.isOn = true;
        Assert.Equal(new[] { "Hidden" }, chosen);
        visibility.DrawSelection("Transparent");
        Assert.Equal(new[] { false, false, true }, visibility.optionsList.Select(viewer => viewer.Toggle.isOn));
        visibility.DrawAmbiguous();
        Assert.All(visibility.optionsList, viewer => Assert.False(viewer.OnIcon.activeSelf));
    }

    [Fact]
    public void Metadata_ADoubleClickCopiesThePartsMetadata_ASingleClickDoesNot()
    {
        Player.Reset();
        var panel = new GameObject("Metadata", typeof(RectTransform));
        panel.SetActive(false);
        var viewer = panel.AddComponent<MetaDataViewer>();
        foreach ((string field, string text) in new[] { ("assemblyName", "Seal"), ("catalogNumber", "SN-4411"), ("isItSparePart", "Yes"), ("additionalInformation", "Viton") })
        {
            var label = new GameObject(field, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            label.text = text;
            SetField(viewer, field, label);
        }
        var copy = panel.AddComponent<CopyMetaData>();
        SetField(copy, "viewer", viewer);
        GUIUtility.systemCopyBuffer = "";
        var press = new PointerEventData(null);

        copy.OnPointerDown(press);
        Assert.Equal("", GUIUtility.systemCopyBuffer);
        copy.OnPointerDown(press);
        Assert.Equal("Assembly Name: Seal\nCatalog ID: SN-4411\nSpare Part: Yes\nAdditional Info: Viton\n", GUIUtility.systemCopyBuffer);
    }
}

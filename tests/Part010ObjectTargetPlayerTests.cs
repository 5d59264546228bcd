using System.Collections.Generic;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.ObjectTarget;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 010: the object target picker of the player, listing the targets, requesting the one picked
/// and hiding while a procedure is open.
/// </summary>
public class Part010ObjectTargetPlayerTests
{
    [Fact]
    public void ObjectTargetPicker_ListsTheTargets_APickRequestsThatTarget_AndAnOpenProcedureHidesIt()
    {
        Player.Reset();
        var pump = new ObjectTargetItem { ObjectTargetName = "Pump" };
        var valve = new ObjectTargetItem { ObjectTargetName = "Valve" };
        var targets = ScriptableObject.CreateInstance<ScriptableListObjectTargetItemVariable>();
        targets.Value = new List<ObjectTargetItem> { pump, valve };
        var activeTarget = ScriptableObject.CreateInstance<ScriptableObjectTargetItemVariable>();
        var isEditorMode = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        var selectRequest = ScriptableObject.CreateInstance<ScriptableEvent<ObjectTargetItemPropertyChangeData>>();
        var requested = new List<ObjectTargetItem>();
        selectRequest.Event += data => requested.Add(data.DataToChange);

        // The scene leaves the procedure flag empty: the viewer takes the global one by name.
        var pickerObject = new GameObject("Object Target Picker");
        pickerObject.SetActive(false);
        var dropdown = new GameObject("Dropdown", typeof(RectTransform)).AddComponent<TMP_Dropdown>();
        var viewer = pickerObject.AddComponent<PlayerObjectTargetViewer>();
        SetField(viewer, "objectTargetListDropdown", dropdown);
        SetField(viewer, "objectTargetItemList", targets);
        SetField(viewer, "activeObjectTargetItem", activeTarget);
        SetField(viewer, "isEditorMode", isEditorMode);
        SetField(viewer, "requestSelectObjectTargetItemEvent", new ScriptableEventInvoker<ObjectTargetItemPropertyChangeData>(selectRequest));
        pickerObject.SetActive(true);

        Assert.Equal(new[] { "Select Object Target", "Pump", "Valve" }, dropdown.options.ConvertAll(option => option.text));
        dropdown.value = 2;
        dropdown.value = 0;
        Assert.Equal(new[] { valve, null }, requested);

        // The chosen target comes back through the shared variable: shown, not requested again.
        activeTarget.Value = pump;
        Assert.Equal(1, dropdown.value);
        Assert.Equal(2, requested.Count);

        Assert.True(GlobalScriptableData.TryToGetScriptableVariable<bool>("Is Procedure Open Variable", out var isProcedureOpen));
        isProcedureOpen.Value = true;
        Assert.False(dropdown.gameObject.activeSelf);
        isProcedureOpen.Value = false;
        Assert.True(dropdown.gameObject.activeSelf);
    }
}

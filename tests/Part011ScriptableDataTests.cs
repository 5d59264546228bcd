using System;
using System.Collections.Generic;
using System.Reflection;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Services;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 011: the scriptable variables, events, their invokers and listeners, Connect, the global
/// lookup by asset name, the active-state controller and the queued invoker, the test doing what
/// a scene does (assets, components, serialized fields, frames).
/// </summary>
public class Part011ScriptableDataTests
{
    #region Host

    /// <summary>A scene's script that subscribes through Connect, as the project's components do.</summary>
    private sealed class Subscriber : MonoBehaviour
    {
    }

    private static List<string> CaptureErrors()
    {
        var errors = new List<string>();
        Application.logMessageReceived += (message, stack, type) =>
        {
            if (type == LogType.Error)
            {
                errors.Add(message);
            }
        };
        return errors;
    }

    #endregion

    [Fact]
    public void Variable_SetValueTellsEveryListener_AndNotifyTellsAChangeMadeInPlace()
    {
        Player.Reset();
        var names = ScriptableObject.CreateInstance<ScriptableListStringVariable>();
        names.Value = new List<string>();
        var heard = new List<int>();
        names.OnValueChanged += list => heard.Add(list.Count);

        names.Value = new List<string> { "a" };
        names.Value.Add("b");
        names.Notify();

        Assert.Equal(new[] { 1, 2 }, heard);
        Assert.True(names.HasListeners);
    }

    [Fact]
    public void Variable_ValidationSkipsAnEqualValue_AndAThrowingListenerIsLoggedNotThrown()
    {
        Player.Reset();
        var errors = CaptureErrors();
        var count = ScriptableObject.CreateInstance<ScriptableIntVariable>();
        var heard = new List<int>();
        count.OnValueChanged += heard.Add;

        count.SetValueWithValidation(0);
        count.SetValueWithValidation(3);
        count.Value = 3;
        count.SetWithoutNotify(4);
        Assert.Equal(new[] { 3, 3 }, heard);

        count.OnValueChanged += value => throw new InvalidOperationException("listener");
        count.Value = 5;
        Assert.Single(errors);
        Assert.Equal(5, count.Value);
    }

    [Fact]
    public void Event_InvokerReachesTheListenersOfItsAsset_AndMinusRemovesOne()
    {
        Player.Reset();
        var plain = ScriptableObject.CreateInstance<ScriptableEvent>();
        var typed = ScriptableObject.CreateInstance<ScriptableIntBoolEvent>();
        var six = ScriptableObject.CreateInstance<ScriptableEvent<int, int, int, int, int, int>>();
        var heard = new List<string>();
        Action onPlain = () => heard.Add("plain");

        var plainListener = new ScriptableEventListener(plain);
        plainListener += onPlain;
        var typedListener = new ScriptableEventListener<int, bool>(typed);
        typedListener += (number, flag) => heard.Add($"{number} {flag}");
        var sixListener = new ScriptableEventListener<int, int, int, int, int, int>(six);
        sixListener += (a, b, c, d, e, f) => heard.Add($"sum {a + b + c + d + e + f}");

        new ScriptableEventInvoker(plain).Invoke();
        new ScriptableEventInvoker<int, bool>(typed).Invoke(7, true);
        new ScriptableEventInvoker<int, int, int, int, int, int>(six).Invoke(1, 2, 3, 4, 5, 6);
        plainListener -= onPlain;
        new ScriptableEventInvoker(plain).Invoke();

        Assert.Equal(new[] { "plain", "7 True", "sum 21" }, heard);
    }

    [Fact]
    public void Event_MakeUniqueGivesTheHolderItsOwnCopy_AndACopiedListenerClearsTheSharedAsset()
    {
        Player.Reset();
        var shared = ScriptableObject.CreateInstance<ScriptableStringEvent>();
        var heardShared = new List<string>();
        var heardUnique = new List<string>();
        var sharedListener = new ScriptableEventListener<string>(shared);
        sharedListener += heardShared.Add;

        var invoker = new ScriptableEventInvoker<string>(shared);
        invoker.MakeUnique();
        var uniqueListener = new ScriptableEventListener<string>(invoker);
        uniqueListener += heardUnique.Add;
        invoker.Invoke("unique");
        new ScriptableEventInvoker<string>(shared).Invoke("shared");

        Assert.Equal(new[] { "shared" }, heardShared);
        Assert.Equal(new[] { "unique" }, heardUnique);

        // An invoker copied from another keeps the asset's listeners.
        new ScriptableEventInvoker<string>(new ScriptableEventInvoker<string>(shared)).Invoke("copied");
        Assert.Equal(new[] { "shared", "copied" }, heardShared);

        new ScriptableEventListener<string>(sharedListener);
        new ScriptableEventInvoker<string>(shared).Invoke("after copy");
        Assert.Equal(new[] { "shared", "copied" }, heardShared);
    }

    [Fact]
    public void Connect_EndsWhenItsOwnerIsDestroyed_AndConnectOnceRunsOnce()
    {
        Player.Reset();
        var isOpen = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        var closed = ScriptableObject.CreateInstance<ScriptableEvent>();
        var owner = new GameObject("Owner").AddComponent<Subscriber>();
        var heard = new List<string>();

        isOpen.Connect(owner, value => heard.Add("open " + value));
        new ScriptableEventListener(closed).Connect(owner, () => heard.Add("closed"));
        new ScriptableEventListener(closed).ConnectOnce(owner, () => heard.Add("closed once"));

        isOpen.Value = true;
        new ScriptableEventInvoker(closed).Invoke();
        new ScriptableEventInvoker(closed).Invoke();
        Assert.Equal(new[] { "open True", "closed", "closed once", "closed" }, heard);

        UnityEngine.Object.Destroy(owner.gameObject);
        Player.Step();
        isOpen.Value = false;
        new ScriptableEventInvoker(closed).Invoke();
        Assert.Equal(4, heard.Count);
        Assert.False(isOpen.HasListeners);
        Assert.Null(closed.Event);
    }

    [Fact]
    public void GlobalScriptableData_LoadsFromSettingsAndFindsAssetsByName()
    {
        Player.Reset();

        Assert.True(GlobalScriptableData.TryToGetScriptableVariable<bool>("Is Procedure Open Variable", out var isProcedureOpen));
        Assert.IsType<ScriptableBoolVariable>(isProcedureOpen);
        isProcedureOpen.Value = true;
        Assert.True(GlobalScriptableData.GetScriptableVariable<bool>("Is Procedure Open Variable")
            .Match(variable => variable.Value, () => false));

        bool sent = false;
        var requestSendLogsListener = GlobalScriptableData.GetScriptableEventListener("Request Send Logs Event").Reduce(() => null);
        requestSendLogsListener += () => sent = true;
        Assert.True(GlobalScriptableData.TryToGetScriptableEventInvoker("Request Send Logs Event", out var requestSendLogs));
        requestSendLogs.Invoke();
        Assert.True(sent);

        // Disabled and enabled again, as on a script reload, the settings still hold their assets.
        GlobalScriptableData settings = GlobalScriptableData.LoadSettings();
        foreach (string message in new[] { "OnDisable", "OnEnable" })
        {
            typeof(GlobalScriptableData).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(settings, null);
        }
        Assert.True(GlobalScriptableData.TryToGetScriptableVariable<bool>("Is Procedure Open Variable", out var again));
        Assert.Same(isProcedureOpen, again);
        Assert.True(GlobalScriptableData.IsGlobal(again));
    }

    [Fact]
    public void GlobalScriptableData_AMissingNameOrAnotherTypeFindsNothing()
    {
        Player.Reset();
        var errors = CaptureErrors();

        Assert.False(GlobalScriptableData.TryToGetScriptableVariable<bool>("No Such Variable", out var missing));
        Assert.Null(missing);
        Assert.Contains(errors, e => e.Contains("'No Such Variable' variable not found"));
        Assert.Equal(Option<ScriptableVariable<int>>.None, GlobalScriptableData.GetScriptableVariable<int>("Is Procedure Open Variable"));
        Assert.False(GlobalScriptableData.TryToGetScriptableEventInvoker<int>("Request Send Logs Event", out _));
    }

    [Fact]
    public void ActiveStateController_FollowsItsVariable_InvertedOrForItsChildren()
    {
        Player.Reset();
        var isArOpen = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        var panel = new GameObject("Panel");
        var self = panel.AddComponent<GameObjectActiveStateController>();
        self.isActive = isArOpen;
        self.invertActiveState = true;
        var holder = new GameObject("Holder");
        var child = new GameObject("Child");
        var forChildren = holder.AddComponent<GameObjectActiveStateController>();
        forChildren.Mode = GameObjectActiveStateController.ActiveMode.ActivateChildren;
        forChildren.isActive = isArOpen;
        forChildren.ChildrenToActivate = new List<GameObject> { child, null };

        Player.Step();
        Assert.True(panel.activeSelf);
        Assert.False(child.activeSelf);

        isArOpen.Value = true;
        Assert.False(panel.activeSelf);
        Assert.True(child.activeSelf);
        Assert.True(holder.activeSelf);

        isArOpen.Value = false;
        Assert.True(panel.activeSelf);
    }

    [Fact]
    public void QueuedInvoker_InvokesItsEventsInOrder_ThenReportsAnEmptyQueue()
    {
        Player.Reset();
        var errors = CaptureErrors();
        var first = ScriptableObject.CreateInstance<ScriptableEvent>();
        var second = ScriptableObject.CreateInstance<ScriptableEvent>();
        var heard = new List<string>();
        var firstListener = new ScriptableEventListener(first);
        firstListener += () => heard.Add("first");
        var secondListener = new ScriptableEventListener(second);
        secondListener += () => heard.Add("second");
        var queue = ScriptableObject.CreateInstance<QueuedInvokerService>();
        SetField(queue, "InvokersList", new List<ScriptableEventInvoker> { new ScriptableEventInvoker(first), new ScriptableEventInvoker(second) });

        queue.InvokeNext();
        queue.InvokeNext();
        Assert.True(queue.IsEmpty());
        queue.InvokeNext();
        queue.ResetQueueToDefault();
        queue.InvokeNext();

        Assert.Equal(new[] { "first", "second", "first" }, heard);
        Assert.Equal(new[] { "Failed To Invoke Next, Queue is Empty" }, errors);
    }
}

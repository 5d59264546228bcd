using System.Collections.Generic;
using Crosstales.OnlineCheck;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Teldazo.NetworkSignal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 028: the connection-quality monitor of a call, reporting the general status of the
/// network through its event (part 035's asset) while the periodic check runs. The internet answer
/// is the online check's setting; the speed test's download goes to this machine, where nothing
/// serves it.
/// </summary>
public class Part028NetworkSignalTests
{
    [Fact]
    public void TheMonitorReportsOkOnConnecting_NotConnectedWhenOffline_AndWeakWhenBackWithAFailingSpeedTest()
    {
        Player.Reset();
        OnlineCheck.Online = true;
        var mediaServer = ScriptableObject.CreateInstance<ScriptableStringVariable>();
        mediaServer.Value = "http://localhost:8080/socket.io/";
        var reportEvent = ScriptableObject.CreateInstance<ScriptableNetworkGeneralStatusEvent>();
        var reports = new List<NetworkGeneralStatus>();
        reportEvent.Event += reports.Add;

        var host = new GameObject("Network Signal");
        host.SetActive(false);
        var controller = host.AddComponent<NetworkSignalController>();
        SetField(controller, "mediaSocketServerUrl", mediaServer);
        SetField(controller, "checkInterval", 1f);
        SetField(controller, "networkAvailabilityCheckInterval", 0.5f);
        SetField(controller, "networkGeneralStatusReportEvent", new Frontline.ScriptableData.Events.ScriptableEventInvoker<NetworkGeneralStatus>(reportEvent));
        var events = WireEvents(controller);
        host.SetActive(true);
        Player.Step();

        // The call starts the periodic check: the first online answer reports Ok at once.
        Raise(events["startNetworkPeriodicCheckEvent"]);
        Assert.True(Player.RunUntil(() => reports.Count > 0, 3000));
        Assert.Equal(NetworkGeneralStatus.Ok, reports[0]);

        // The internet goes away: the next availability check reports it.
        OnlineCheck.Online = false;
        Assert.True(Player.RunUntil(() => reports[reports.Count - 1] == NetworkGeneralStatus.NotConnected, 3000));

        // Back online, Ok needs the speed and ping checks to pass; the speed test's download finds
        // nothing on this machine, so the signal is reported weak.
        OnlineCheck.Online = true;
        Assert.True(Player.RunUntil(() => reports[reports.Count - 1] == NetworkGeneralStatus.WeakSignal, 3000));

        // Once the call stops the check, no more reports come.
        Raise(events["stopNetworkPeriodicCheckEvent"]);
        int count = reports.Count;
        Player.RunFrames(120);
        Assert.Equal(count, reports.Count);
        OnlineCheck.Online = true;
    }
}

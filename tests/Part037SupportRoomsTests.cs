using System;
using System.Collections.Generic;
using System.Linq;
using Backend;
using BestHTTP;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using SELVEVIK.Static;
using uPromise;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037's support and virtual rooms on the backend stand-in (SupportRoomNetworkManager), signed
/// in as the login page does, with the session handed on by the start's UI core layer: the host
/// schedules a room, a guest finds it by "workspace@room" with its password, the host changes and
/// deletes it.
/// </summary>
public class Part037SupportRoomsTests : IDisposable
{
    private readonly BackendHost backend = TestHost.StartBackend();

    public Part037SupportRoomsTests()
    {
        Player.Reset();
        TestHost.FreshDataFolder();
        new GameObject("UI Core Integration Layer").AddComponent<UICoreIntegrationLayer>();
        new GameObject("Functions").AddComponent<SELVEVIK.Tools.Functions>();
        ApplicationConfig.ServerEndPoint = backend.Address;
    }

    public void Dispose()
    {
        backend.Dispose();
        TestHost.UnwireGenericNetwork();
        Player.Reset();
    }

    private static void SignIn(string email, string password)
    {
        ApplicationConfig.ActiveDomain = "acme";
        ApplicationConfig.RuntimeWorkspace = new Workspace("acme");
        Assert.True(Await(LoginNetworkManager.Login(email, password, false)).Item1);
    }

    /// <summary>Runs frames until the promise settles: its value, or the server's answer when it was rejected.</summary>
    private static (T, HTTPResponse) Await<T>(Promise<T> promise)
    {
        bool settled = false;
        T value = default;
        object error = null;
        promise.Then(result => value = result).Fail(reason => error = reason ?? "no answer").Finally(() => settled = true);
        Assert.True(Player.RunUntil(() => settled, 3000));
        Assert.True(error == null || error is HTTPResponse, "failed: " + error);
        return (value, error as HTTPResponse);
    }

    [Fact]
    public void AScheduledRoom_IsJoinedByWorkspaceAndIdWithItsPassword_ThenChangedAndDeletedByItsHost()
    {
        SignIn("ana@acme.test", "ana-pass-1");
        var room = new SupportRoomData("Pump 4 support", "r-pump4", "valve-7") { ProcedureRef = "p-seal" };
        (SupportRoomData created, _) = Await(SupportRoomNetworkManager.CreateSupportRoom(room));
        Assert.Equal("u-ana", created.CreatedBy.id);
        Await(SupportRoomNetworkManager.CreateVirtualRoom(new SupportRoomData("Training", "v-train")));

        SignIn("ben@acme.test", "ben-pass-1");
        (SupportRoomResponseData joined, _) = Await(SupportRoomNetworkManager.GetRoom("acme@r-pump4", "valve-7"));
        Assert.Equal(("r-pump4", "Pump 4 support", "acme"), (joined.room.RoomIdentifier, joined.room.RoomName, joined.room.workspace));
        Assert.Equal("acme@r-pump4", joined.room.RoomIdWithWorkspace);
        (_, HTTPResponse wrongPassword) = Await(SupportRoomNetworkManager.GetRoom("acme@r-pump4", "guess"));
        Assert.Equal(533, wrongPassword.StatusCode);
        (_, HTTPResponse notThere) = Await(SupportRoomNetworkManager.GetRoom("acme@v-train", ""));
        Assert.Equal(532, notThere.StatusCode);

        SignIn("ana@acme.test", "ana-pass-1");
        joined.room.AllowVideo = true;
        Await(SupportRoomNetworkManager.UpdateSupportRoom(joined.room));
        Assert.True(Await(SupportRoomNetworkManager.GetRoom("acme@r-pump4", "valve-7")).Item1.room.AllowVideo);
        List<SupportRoomData> virtualRooms = Await(SupportRoomNetworkManager.GetVirtualRoomByDate(DateTime.Now.AddHours(-1))).Item1;
        Assert.Equal(new[] { "v-train" }, virtualRooms.Select(r => r.RoomIdentifier));

        Await(SupportRoomNetworkManager.DeleteSupportRoom("r-pump4"));
        Assert.Empty(Await(SupportRoomNetworkManager.GetSupportRoomByDate(DateTime.Now.AddHours(-1))).Item1);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK.Tools;
using SocketServer;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 037: the room socket (room events with sender and target ids, and calls by name over it)
/// against the socket server's stand-in run in this process; the internet check; a part's
/// transform sent to the other users of a room.
/// </summary>
public class Part037RoomSocketTests
{
    private static SocketServerHost StartSocketServer()
    {
        var server = new SocketServerHost();
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server.Start(port);
        ApplicationConfig.SocketServerEndPoint = server.Address + "socket.io/";
        return server;
    }

    private static List<string> Logs()
    {
        var logs = new List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) => logs.Add(condition);
        return logs;
    }

    [Fact]
    public void RoomEvents_GoToEveryoneInTheRoomOrToTheTargetsNamed_NeverBackToTheSender()
    {
        Player.Reset();
        using var server = StartSocketServer();
        var got = new Dictionary<string, List<JObject>> { ["a"] = new List<JObject>(), ["b"] = new List<JObject>(), ["c"] = new List<JObject>(), ["other"] = new List<JObject>() };
        var a = new GenericSocket("room-7", data => got["a"].Add((JObject)data));
        var b = new GenericSocket("room-7", data => got["b"].Add((JObject)data));
        var c = new GenericSocket("room-7", data => got["c"].Add((JObject)data));
        var other = new GenericSocket("room-8", data => got["other"].Add((JObject)data));
        Assert.True(Player.RunUntil(() => server.MembersOf("room-7").Count == 3 && server.MembersOf("room-8").Count == 1, 3000));

        a.SendEvent(new { text = "to b" }, new List<string> { b.socketManager.Socket.Id });
        a.SendEvent(new { text = "to all" });

        Assert.True(Player.RunUntil(() => got["c"].Count == 1 && got["b"].Count == 2, 3000));
        Player.RunFrames(5);
        Assert.Equal(new[] { "to b", "to all" }, got["b"].Select(data => (string)data["text"]));
        Assert.Equal("to all", (string)got["c"].Single()["text"]);
        Assert.Empty(got["a"]);
        Assert.Empty(got["other"]);
    }

    [Fact]
    public void RoomRpc_TheTestersCallRunsItsFunctionByName_WithTheArgumentsInTheirTypes()
    {
        Player.Reset();
        using var server = StartSocketServer();
        List<string> logs = Logs();
        var tester = new GameObject("Generic Socket Tester").AddComponent<GenericSocketTester>();
        Assert.True(Player.RunUntil(() => server.MembersOf("testtest").Count == 1, 3000));

        // The inspector's "TESTFunc" menu entry.
        tester.Test();

        Assert.True(Player.RunUntil(() => logs.Contains("TESTFUNC CALLED!!"), 3000));
        int called = logs.IndexOf("TESTFUNC CALLED!!");
        Assert.Equal(new[] { "1", "AAA", typeof(float[]).ToString() }, logs.Skip(called + 1).Take(3));
    }

    private sealed class Lamp : MonoBehaviour
    {
        public readonly List<string> Calls = new List<string>();

        [RPCFunc]
        public void Switch(string room, int level) => Calls.Add(room + " " + level);
    }

    [Fact]
    public void RoomRpc_AnUnknownNameOrTooFewArgumentsIsDropped()
    {
        Player.Reset();
        using var server = StartSocketServer();
        List<string> logs = Logs();
        var lamp = new GameObject("Lamp").AddComponent<Lamp>();
        var rpc = new GenericSocketRPC("hall", true);
        rpc.RegisterFunctions(lamp);
        Assert.True(Player.RunUntil(() => server.MembersOf("hall").Count == 1, 3000));

        rpc.CallFunc("Dim", 3);
        rpc.CallFunc("Switch", "hall");
        rpc.CallFunc("Switch", "hall", 2);

        Assert.True(Player.RunUntil(() => lamp.Calls.Count == 1, 3000));
        Assert.Equal("hall 2", lamp.Calls.Single());
        Assert.Contains("Unknown RPC function: Dim", logs);
        Assert.Contains("Invalid arguments for RPC function: Switch", logs);
    }

    [Fact]
    public void APartsTransform_GoesToTheRoomAsItsGuidAndLocalPose_AndIsAppliedToThePartOfThatGuid()
    {
        Player.Reset();
        var part = new GameObject("Impeller").AddComponent<InteractableObject>();
        part.ObjectData.GameobjectGUID = "g-impeller";
        InteractableObject.Set(part);
        var sent = new List<SELVEVIK.Data.ISyncData>();
        var listener = Frontline.ScriptableData.GlobalScriptableData.GetScriptableEventListener<SELVEVIK.Data.ISyncData>("Sync Local Data Event").Reduce(() => null);
        listener += sent.Add;

        part.transform.localPosition = new Vector3(1, 2, 3);
        part.transform.localEulerAngles = new Vector3(0, 90, 0);
        part.SyncTransform();
        string message = SELVEVIK.Data.ISyncDataExt.ToJson(Assert.Single(sent));
        Assert.False(((InteractableObjectSyncData)sent[0]).IsDeleted);

        // Another user's copy of the part, where the message arrives.
        part.transform.localPosition = Vector3.zero;
        part.transform.localEulerAngles = Vector3.zero;
        SELVEVIK.Data.ISyncDataExt.LoadSyncData(message);

        Assert.Equal(new Vector3(1, 2, 3), part.transform.localPosition);
        Assert.Equal(90f, part.transform.localEulerAngles.y, 3);
        // A part this user does not have is left alone.
        SELVEVIK.Data.ISyncDataExt.LoadSyncData(message.Replace("g-impeller", "g-other"));
        Assert.Equal(new Vector3(1, 2, 3), part.transform.localPosition);
    }

    private sealed class PartsCommand
    {
        [JsonConverter(typeof(InteractableObjectHolderListConverter))] public List<SELVEVIK.InteractableObjectHolder> Hidden;
        [JsonConverter(typeof(InteractableObjectHolderDictionaryConverter<bool>))] public Dictionary<SELVEVIK.InteractableObjectHolder, bool> Visible;
        [JsonConverter(typeof(InteractableObjectDictionaryConverter<SerializedTransform>))] public Dictionary<InteractableObject, SerializedTransform> Moved;
    }

    [Fact]
    public void ARoomsCommand_NamesItsPartsByGuid_AndOnTheOtherSideFindsThePartsOfThoseGuids_LeavingOutOnesItLacks()
    {
        Player.Reset();
        InteractableObject Part(string guid)
        {
            var part = new GameObject(guid).AddComponent<InteractableObject>();
            part.ObjectData.GameobjectGUID = guid;
            InteractableObject.Set(part);
            SELVEVIK.InteractableObjectHolder.CreateHolderFromInteractableObject(part.transform);
            return part;
        }
        InteractableObject seal = Part("g-seal"), cover = Part("g-cover"), gone = Part("g-gone");
        var moved = new SerializedTransform();
        moved.position.setVector(new Vector3(1, 2, 3));
        string json = JsonConvert.SerializeObject(new PartsCommand
        {
            Hidden = new List<SELVEVIK.InteractableObjectHolder> { seal.HolderRef, gone.HolderRef },
            Visible = new Dictionary<SELVEVIK.InteractableObjectHolder, bool> { [cover.HolderRef] = true, [gone.HolderRef] = false },
            Moved = new Dictionary<InteractableObject, SerializedTransform> { [seal] = moved }
        });
        Assert.Contains("\"g-seal\"", json);
        // The other user has no such part.
        InteractableObject.RemoveGuidFromInteractableObjectDictionary("g-gone");

        var received = JsonConvert.DeserializeObject<PartsCommand>(json);

        Assert.Equal(new[] { seal.HolderRef }, received.Hidden);
        Assert.Equal(new[] { (cover.HolderRef, true) }, received.Visible.Select(pair => (pair.Key, pair.Value)));
        Assert.Equal(new Vector3(1, 2, 3), received.Moved[seal].position.getVector());
    }
}

using System.Collections.Generic;
using System.Linq;
using BestHTTP.SocketIO;
using Frontline.ScriptableData.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK.Static;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The app's sockets against the socket server on this machine: the static Socket.IO connection
/// (token in its query, Emit) and the scene's socket manager, which joins rooms and hands each
/// room message on to the scriptable events.
/// </summary>
public class Part029SocketsTests
{
    [Fact]
    public void TheAppSocketConnectsToTheSocketServerAndEmitReachesIt()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            var received = new List<(string Name, JArray Args)>();
            host.Sockets.EventReceived += (client, name, args) => { lock (received) received.Add((name, args)); };
            var manager = host.Add<SocketIONetworkManager>("Socket IO");

            // The scene's login event starts the socket.
            manager.InitiateSocket();
            Assert.True(Player.RunUntil(() => SocketIONetworkManager.SocketManager.Socket.IsOpen, 3000));
            SocketIONetworkManager.Emit("toServer/AddMessage", "{\"text\":\"hello\"}");

            Assert.True(Player.RunUntil(() => { lock (received) return received.Any(e => e.Name == "toServer/AddMessage"); }, 3000));
            Assert.Equal("{\"text\":\"hello\"}", (string)received.Single(e => e.Name == "toServer/AddMessage").Args[0]);
        }
    }

    [Fact]
    public void TheSocketManagerJoinsTheUsersRoomAndHandsRoomMessagesOn()
    {
        using (var host = new Part029Host())
        {
            var ana = host.SignIn("ana@acme.test");
            var emitted = new List<string>();
            host.Sockets.EventReceived += (client, name, args) => { lock (emitted) emitted.Add(name + ":" + args[0]); };
            var manager = host.Add<SocketNetworkManager>("Socket Network Manager", m => m.InitiateSocketOnStart = true);
            var heard = new List<string>();
            ((ScriptableEvent<Socket, string>)host.Assets["onSocketMessageReceived"]).Event += (socket, message) => heard.Add(message);

            Assert.True(Player.RunUntil(() => manager.isConnected && host.Sockets.MembersOf(ana.id).Count == 1, 3000));

            // Another device renames the user through the user's room.
            var rename = new SocketMessage { roomId = ana.id, data = "Anna", MessageIdRef = MessageId.ChangeUserName, SenderSocketId = "other" };
            host.Sockets.Emit(ana.id, "RoomMessage", JsonConvert.SerializeObject(rename));
            Assert.True(Player.RunUntil(() => heard.Count == 1, 3000));
            Assert.Equal("Anna", ApplicationConfig.ActiveUser.Name);

            // What the scene asks to send to every socket goes out on this one.
            ((ScriptableEvent<string, object[]>)host.Assets["socketEmitAll"]).Event("Ping", new object[] { "p1" });
            Assert.True(Player.RunUntil(() => { lock (emitted) return emitted.Contains("Ping:p1"); }, 3000));
            Assert.Contains("initiate user:" + ana.id, emitted);
        }
    }
}

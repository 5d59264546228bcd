using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using BestHTTP;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The runtime pieces every part calls: the singleton bases and their lifecycles, the Functions
/// helper's deferred calls, and GenericNetwork's REST calls, each through the project's classes with
/// the test doing the host's part.
/// </summary>
public class SharedRuntimeTests : IDisposable
{
    public SharedRuntimeTests()
    {
        Player.Reset();
    }

    public void Dispose()
    {
        GenericNetwork.RunCoroutine = null;
        GenericNetwork.GetServerEndPoint = null;
        GenericNetwork.GetApplicationToken = null;
        GenericNetwork.GetDeviceID = null;
        GenericNetwork.GetActiveWorkspace = null;
        GenericNetwork.GetActiveProjectIdentifier = null;
        Player.Reset();
    }

    #region Helpers the host writes

    /// <summary>
    /// Sets a serialized field as the scene file would.
    /// </summary>
    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    private static UIResolutionFixer AddResolutionFixer(string name)
    {
        var fixer = new GameObject(name).AddComponent<UIResolutionFixer>();
        SetField(fixer, "screenData", ScriptableObject.CreateInstance<ScreenData>());
        return fixer;
    }

    /// <summary>
    /// The company server for one test: a listener on 127.0.0.1 that records each request and
    /// answers with the status and body the test gives.
    /// </summary>
    private sealed class ServerStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<HttpListenerRequest, (int status, string body)> answer;

        public readonly List<(string Method, string Path, System.Collections.Specialized.NameValueCollection Headers, string Body)> Requests =
            new List<(string, string, System.Collections.Specialized.NameValueCollection, string)>();

        public ServerStandIn(Func<HttpListenerRequest, (int status, string body)> answer)
        {
            this.answer = answer;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            Task.Run(Serve);
        }

        public int Port { get; }

        public string EndPoint => $"http://127.0.0.1:{Port}";

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                lock (Requests)
                {
                    Requests.Add((context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.Headers, body));
                }
                (int status, string text) = answer(context.Request);
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// What UICoreIntegrationLayer hands GenericNetwork at start, with this machine's server.
    /// </summary>
    private static void WireGenericNetwork(string endPoint)
    {
        GenericNetwork.RunCoroutine = enumerator => Functions.instance.StartCoroutine(enumerator);
        GenericNetwork.GetServerEndPoint = () => endPoint;
        GenericNetwork.GetApplicationToken = () => "session-token";
        GenericNetwork.GetDeviceID = () => "device-7";
        GenericNetwork.GetActiveWorkspace = () => "acme";
        GenericNetwork.GetActiveProjectIdentifier = () => null;
    }

    public class OnlineUsersRequest
    {
        public List<string> ids;
    }

    #endregion

    #region Singletons

    [Fact]
    public void SingletonKeepsTheFirstInstanceAndDropsASecond()
    {
        UIResolutionFixer first = null;
        UIResolutionFixer second = null;
        Player.RegisterScene("Login", () => first = AddResolutionFixer("Resolution Fixer"));
        Player.RegisterScene("Main", () => second = AddResolutionFixer("Resolution Fixer (scene copy)"));

        SceneManager.LoadScene("Login");
        Player.Step();
        Assert.Same(first, UIResolutionFixer.Instance);

        // The next scene holds its own copy of the application-wide fixer.
        SceneManager.LoadScene("Main");
        Player.RunFrames(2);

        Assert.True(first != null, "the first instance survives the scene load");
        Assert.Equal("DontDestroyOnLoad", first.gameObject.scene.name);
        Assert.True(second == null, "the second instance destroys itself");
        Assert.Same(first, UIResolutionFixer.Instance);
    }

    [Fact]
    public void ApplicationSingletonIsMadeOnFirstUseAndOutlivesItsScene()
    {
        Player.RegisterScene("Main", () => new GameObject("Main Camera"));

        // Nothing in the scene holds the screen size manager: first use makes it.
        ScreenSizeManager manager = ScreenSizeManager.Instance;
        Assert.NotNull(manager);
        Assert.True(ScreenSizeManager.HasInstance);

        SceneManager.LoadScene("Main");
        Player.RunFrames(2);

        Assert.True(manager != null, "an application-lifetime singleton survives a scene load");
        Assert.Same(manager, ScreenSizeManager.Instance);
    }

    [Fact]
    public void OptionalSceneSingletonGoesWithItsSceneAndIsNotMadeAgain()
    {
        HeadsetAppUpdateHandler handler = null;
        Player.RegisterScene("Login", () => handler = new GameObject("Headset Updates").AddComponent<HeadsetAppUpdateHandler>());
        Player.RegisterScene("Main", () => new GameObject("Main Camera"));

        SceneManager.LoadScene("Login");
        Player.Step();
        Assert.True(HeadsetAppUpdateHandler.HasInstance);
        Assert.Same(handler, HeadsetAppUpdateHandler.Instance);

        SceneManager.LoadScene("Main");
        Player.RunFrames(2);

        Assert.True(handler == null, "a singleton without application lifetime goes with its scene");
        Assert.False(HeadsetAppUpdateHandler.HasInstance);
        Assert.True(HeadsetAppUpdateHandler.Instance == null, "an optional singleton is not made on use");
    }

    #endregion

    #region Functions

    [Fact]
    public void CallInXFramesRunsAfterThatManyFrames()
    {
        var manager = new GameObject("Bottom Panels", typeof(RectTransform));
        var panel = new GameObject("Parts List Panel", typeof(RectTransform)).GetComponent<RectTransform>();
        manager.SetActive(false);
        var bottomPanels = manager.AddComponent<BottomPanelsManager>();
        SetField(bottomPanels, "bottomPanels", new List<RectTransform> { panel });
        manager.SetActive(true);

        // Start asks Functions to move the panels one frame later.
        Player.Step();
        Assert.Null(panel.parent);

        Player.Step();
        Assert.Same(manager.transform, panel.parent);
    }

    #endregion

    #region GenericNetwork

    [Fact]
    public void GenericNetworkSendsTheSessionHeadersToTheEndPointAndReadsTheAnswer()
    {
        using (var server = new ServerStandIn(request => (200, "{\"u1\":\"2024-05-01T10:00:00Z\"}")))
        {
            WireGenericNetwork(server.EndPoint);
            Dictionary<string, DateTime> online = null;
            HTTPResponse failure = null;

            GenericNetwork<Dictionary<string, DateTime>>.Post(result => online = result, response => failure = response,
                "users/get-online-users", new OnlineUsersRequest { ids = new List<string> { "u1" } });

            Assert.True(Player.RunUntil(() => online != null || failure != null, 2000));
            Assert.Null(failure);
            Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc), online["u1"].ToUniversalTime());

            var sent = server.Requests.Single();
            Assert.Equal("POST", sent.Method);
            Assert.Equal("/users/get-online-users", sent.Path);
            Assert.Equal("session-token", sent.Headers["token"]);
            Assert.Equal("device-7", sent.Headers["deviceId"]);
            Assert.False(string.IsNullOrEmpty(sent.Headers["platform"]));
            Assert.Equal("{\"ids\":[\"u1\"]}", sent.Body);
        }
    }

    [Fact]
    public void GenericNetworkFailsOnAnErrorStatusAndOnABodyThatDoesNotRead()
    {
        using (var server = new ServerStandIn(request => request.Url.AbsolutePath.EndsWith("/missing")
                   ? (532, "{\"message\":\"no such model\"}")
                   : (200, "not json")))
        {
            WireGenericNetwork(server.EndPoint);
            var failures = new List<HTTPResponse>();
            int successes = 0;

            GenericNetwork<Dictionary<string, string>>.Get(result => successes++, failures.Add, "ProcedureManagment/acme/get-cad-data/missing");
            GenericNetwork<Dictionary<string, string>>.Get(result => successes++, failures.Add, "ProcedureManagment/acme/get-cad-data/garbled");

            Assert.True(Player.RunUntil(() => failures.Count + successes == 2, 2000));
            Assert.Equal(0, successes);
            Assert.Equal(new[] { 200, 532 }, failures.Select(response => response.StatusCode).OrderBy(code => code));
        }
    }

    #endregion
}

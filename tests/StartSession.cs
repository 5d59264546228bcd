using System;
using System.Linq;
using Backend;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The program as a user meets it: the start's scenes registered, the backend's and the socket
/// server's stand-ins run in this process on free ports of this machine (the login scene's server
/// choice pointed at them by the settings the start reads), and the login scene loaded. <see
/// cref="SignIn"/> plays the user through the login page into the main menu.
/// </summary>
internal sealed class StartSession : IDisposable
{
    /// <param name="seed">What the backend holds before the program asks it anything (the login
    /// scene asks for the config and an update at once).</param>
    public StartSession(bool withSocketServer = true, Action<Store> seed = null)
    {
        Player.Reset();
        TestHost.FreshDataFolder();
        Backend = TestHost.StartBackend();
        if (seed != null)
        {
            lock (Backend.Store)
            {
                seed(Backend.Store);
            }
        }
        Environment.SetEnvironmentVariable(Program.BackendUrlSetting, Backend.Address);
        if (withSocketServer)
        {
            Sockets = new SocketServer.SocketServerHost();
            Sockets.Start(TestHost.FreePort());
            Environment.SetEnvironmentVariable(Program.SocketUrlSetting, Sockets.Address + "socket.io/");
            Environment.SetEnvironmentVariable("FRONTLINE_MEDIA_SOCKET_URL", Sockets.Address + "socket.io/");
        }
        Program.RegisterScenes();
        SceneManager.LoadScene(Program.LoginSceneName);
        Player.Step();
    }

    public BackendHost Backend { get; }

    public SocketServer.SocketServerHost Sockets { get; }

    /// <summary>Waits for the login page (the server chosen, the update check over).</summary>
    public LoginManager WaitForLoginPage()
    {
        LoginManager login = LoginManager.Instance;
        bool started = false;
        login.RunIfFinishedCheckForUpdates(() => started = true);
        Assert.True(Player.RunUntil(() => started && GameObject.Find("Login UI").GetComponent<CanvasGroup>().interactable, 3000));
        return login;
    }

    /// <summary>Clicks the control as the input module does: press, release, click.</summary>
    public static void Click(Component target)
    {
        var pointer = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        // The input module drops the selection when the press is on another control or none.
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != target.GetComponentInParent<UnityEngine.UI.Selectable>()?.gameObject)
        {
            EventSystem.current.SetSelectedGameObject(null, pointer);
        }
        ExecuteEvents.Execute(target.gameObject, pointer, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target.gameObject, pointer, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(target.gameObject, pointer, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>Selects the field with a click and types the text into it, as the user.</summary>
    public static void Type(TMPro.TMP_InputField field, string text)
    {
        Click(field);
        field.TypeKeys(text);
        Player.RunFrames(2);
    }

    /// <summary>
    /// The user types the e-mail and the password into the login page, launches the workspace from
    /// the choice, and waits for the main menu.
    /// </summary>
    public void SignIn(string email = "ana@acme.test", string password = "ana-pass-1", string workspace = "acme")
    {
        LoginManager login = WaitForLoginPage();
        var choose = Object.FindObjectOfType<DomainChooseScreen>(true);
        foreach (string typed in new[] { email, password })
        {
            Type(TestHost.Get<FrontlineInputField>(Object.FindObjectOfType<LoginInputViewer>(), "inputField"), typed);
            Click(login.LoginButton);
            Assert.True(Player.RunUntil(() => InMainMenu() || login.LoginButton.textRef.text == "Log In" || choose.gameObject.activeInHierarchy, 3000));
        }
        // A user of one workspace is signed in to it without the choice.
        Assert.True(Player.RunUntil(() => InMainMenu() || choose.gameObject.activeInHierarchy, 3000));
        if (!InMainMenu())
        {
            Click(choose.domainLinesContainer.GetComponentsInChildren<DomainLine>().Single(line => line.domain.Name == workspace).button);
        }
        Assert.True(Player.RunUntil(InMainMenu, 3000));
        Player.RunFrames(3);
    }

    private static bool InMainMenu() => SceneManager.GetActiveScene().name == ApplicationConfig.MainMenuSceneName && PostLoginManager.Instance != null;

    public void Dispose()
    {
        Player.Reset();
        Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        Environment.SetEnvironmentVariable(Program.SocketUrlSetting, null);
        Sockets?.Dispose();
        Backend.Dispose();
    }
}

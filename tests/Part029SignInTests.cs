using System;
using System.Linq;
using Backend;
using MaterialUI;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029: a user of the backend's seed file signs in from the start's login scene, the server
/// choice pointing at the backend's stand-in run in this process: e-mail and password typed into
/// the login page, the workspace chosen from the user's list, the main menu loaded; a wrong password
/// is refused and the login page stays.
/// </summary>
public class Part029SignInTests : IDisposable
{
    private readonly BackendHost backend = StartBackend();

    public Part029SignInTests()
    {
        FreshDataFolder();
        Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Player.Reset();
        Player.RegisterScene(Program.LoginSceneName, Program.BuildLoginScene);
        Player.RegisterScene(ApplicationConfig.MainMenuSceneName, () => new GameObject("Main Menu"));
        SceneManager.LoadScene(Program.LoginSceneName);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        backend.Dispose();
        Player.Reset();
    }

    private static void Click(Component target)
    {
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    /// <summary>Types into the login page's one input field and clicks its button, as the user.</summary>
    private static void TypeAndGoOn(LoginManager login, string text)
    {
        var field = Get<FrontlineInputField>(UnityEngine.Object.FindObjectOfType<LoginInputViewer>(), "inputField");
        Click(field);
        field.TypeKeys(text);
        Player.RunFrames(2);
        Assert.True(login.LoginButton.interactable);
        Click(login.LoginButton);
    }

    private LoginManager SignIn(string email, string password)
    {
        // The user waits for the login page: the server chosen and the update check over.
        Player.Step();
        bool started = false;
        LoginManager login = LoginManager.Instance;
        login.RunIfFinishedCheckForUpdates(() => started = true);
        Assert.True(Player.RunUntil(() => started && ApplicationConfig.ServerEndPoint == backend.Address, 3000));
        Assert.True(Player.RunUntil(() => GameObject.Find("Login UI").GetComponent<CanvasGroup>().interactable, 3000));
        TypeAndGoOn(login, email);
        Assert.True(Player.RunUntil(() => login.LoginButton.textRef.text == "Log In", 3000));
        TypeAndGoOn(login, password);
        return login;
    }

    [Fact]
    public void SignedInWithEmailAndPassword_TheUserChoosesOneOfTheirWorkspacesAndTheMainMenuLoads()
    {
        SignIn("ana@acme.test", "ana-pass-1");

        var choose = UnityEngine.Object.FindObjectOfType<DomainChooseScreen>(true);
        Assert.True(Player.RunUntil(() => choose.gameObject.activeInHierarchy, 3000));
        DomainLine[] lines = choose.domainLinesContainer.GetComponentsInChildren<DomainLine>();
        Assert.Equal(new[] { "Acme Field Service", "Demo" }, lines.Select(line => line.domainText.text).OrderBy(name => name));

        Click(lines.Single(line => line.domain.Name == "acme").button);

        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == ApplicationConfig.MainMenuSceneName, 3000));
        Assert.Equal("u-ana", ApplicationConfig.ActiveUser.id);
        Assert.Equal("acme", ApplicationConfig.ActiveDomain);
        Assert.Equal("acme", (string)backend.Store.Session(ApplicationConfig.ApplicationToken)["Workspace"]);
    }

    [Fact]
    public void AWrongPasswordIsRefused_TheLoginPageSaysSoAndStays()
    {
        LoginManager login = SignIn("ana@acme.test", "not-her-password");

        Assert.True(Player.RunUntil(() => ToastManager.Toasts.Any(toast => toast.content == "Wrong login credentials"), 3000));
        Player.RunFrames(30);
        Assert.Equal(Program.LoginSceneName, SceneManager.GetActiveScene().name);
        Assert.True(UnityEngine.Object.FindObjectOfType<LoginInputViewer>().gameObject.activeInHierarchy);
        Assert.Empty(backend.Store.All("sessions"));
    }
}

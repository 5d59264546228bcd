using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 037's permissions: a sign-in's user carries the workspace's permission strings, which the
/// shipped permissions manager turns into its feature flags and static checks.
/// </summary>
public class Part037PermissionsTests
{
    private static void SignIn(Backend.BackendHost backend, string email, string password)
    {
        ApplicationConfig.ServerEndPoint = backend.Address;
        ApplicationConfig.ActiveDomain = "acme";
        bool? signedIn = null;
        LoginNetworkManager.Login(email, password).Then(ok => signedIn = ok).Fail(_ => signedIn = false);
        Assert.True(Player.RunUntil(() => signedIn != null, 3000) && signedIn == true);
    }

    private static bool Flag(string field) => Get<ScriptableVariable<bool>>(ScriptableSettings<PermissionsManager>.LoadSettings(), field).Value;

    [Fact]
    public void ASignedInUsersPermissionsTurnOnTheFeaturesAndChecks_AnotherUsersTurnThemOff()
    {
        Player.Reset();
        using var backend = StartBackend();

        SignIn(backend, "ana@acme.test", "ana-pass-1");
        Assert.True(PermissionsManager.CanEditProcedure() && PermissionsManager.CanCreateItems() && PermissionsManager.CanCallADevice() && PermissionsManager.CanEditPartsCatalog());
        Assert.False(PermissionsManager.CanCreateVirtualRoom());
        Assert.True(Flag("supportViewUnpublishedItems") && Flag("supportSwitchPartsList"));
        Assert.False(Flag("supportVirtualRoom") || Flag("isOnPremWorkspace"));
        Assert.True(Flag("supportNativeNotifications") && Flag("supportExternalLinks"));

        SignIn(backend, "ben@acme.test", "ben-pass-1");
        Assert.False(PermissionsManager.CanEditProcedure() || PermissionsManager.CanCallADevice() || PermissionsManager.CanEditPartsCatalog());
        Assert.True(PermissionsManager.CanViewRemoteSupport() && PermissionsManager.CanReceiveCalls());
        Assert.False(Flag("supportViewUnpublishedItems") || Flag("supportSwitchPartsList"));
    }

    /// <summary>
    /// An on-prem workspace's users get no native notifications nor external links; a guest's
    /// blocked features come back when the user's permissions are restored.
    /// </summary>
    [Fact]
    public void OnPremWorkspacesHideExternalLinks_AndAGuestsBlockedFeaturesComeBack()
    {
        Player.Reset();
        using var backend = StartBackend();
        ((JArray)backend.Store.Workspace("acme")["Permissions"]).Add("is_on_prem_workspace");

        SignIn(backend, "ana@acme.test", "ana-pass-1");
        Assert.True(PermissionsManager.IsOnPremWorkspace() && Flag("isOnPremWorkspace"));
        Assert.False(Flag("supportNativeNotifications") || Flag("supportExternalLinks"));

        PermissionsManager.BlockGuestPermissions();
        Assert.False(Flag("supportViewUnpublishedItems"));
        Assert.True(Flag("isOnPremWorkspace"));
        PermissionsManager.RestoreGuestPermissions();
        Assert.True(Flag("supportViewUnpublishedItems"));
    }
}

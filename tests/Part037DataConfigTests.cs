using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037's data and config: the SDK login profile (workspaces, sign-in, the project's list and
/// its procedures, the daily reconnect, sign-out) against the backend stand-in, and the server the
/// config names pointed at this machine.
/// </summary>
public class Part037DataConfigTests
{
    /// <summary>The profile asset as the project ships it, with the user's e-mail and password typed in.</summary>
    private static FusionInfo NewProfile(Part037Host host)
    {
        var build = ScriptableObject.CreateInstance<BuildParameters>();
        build.MajorVersion = "5";
        Player.AddResource("Build Parameters", build);
        var profile = ScriptableObject.CreateInstance<FusionInfo>();
        profile.UserName = "ana@acme.test";
        profile.Password = "ana-pass-1";
        Player.AddResource("Fusion Info", profile);
        ApplicationConfig.ServerEndPoint = host.Backend.Address;
        return profile;
    }

    [Fact]
    public void TheProfileListsTheWorkspaces_SignsIn_GetsTheProjectsAndItsFusionProcedures_AndSignsOut()
    {
        using var host = new Part037Host();
        FusionInfo profile = NewProfile(host);
        Assert.Same(profile, FusionInfo.Instance);
        Assert.Equal(host.Backend.Address, ApplicationConfig.ServerEndPoint);
        JObject fusion = host.Backend.Store.All("items").First();
        fusion["ProcedureType"] = (int)ProcedureTypeEnum.Fusion;

        profile.DownloadUserDomains();
        Part037Host.Await(() => profile.HasDomains);
        Assert.Equal(new[] { "Select Workspace", "acme", "demo" }, profile.domains.Select(d => d.Workspace));
        Assert.False(profile.HasValidWorkSpace);

        profile.Workspace = new Workspace("acme");
        profile.ListenToProjects();
        profile.Login();
        Part037Host.Await(() => profile.isConnected && profile.Projects.Count > 0);
        Assert.True(profile.SignedIn());
        Assert.Equal(new[] { "p-pumps", "p-private" }, profile.Projects.Select(p => p.projectToken));

        profile.SetProjectToken("p-pumps");
        Part037Host.Await(() => profile.procedures != null);
        var fusionNames = host.Backend.Store.All("items").Where(i => (string)i["ProjectRef"] == "p-pumps" && (int)i["ProcedureType"] == (int)ProcedureTypeEnum.Fusion).Select(i => (string)i["ProcedureName"]);
        Assert.Contains((string)fusion["ProcedureName"], profile.procedures.Keys);
        Assert.Equal(fusionNames.OrderBy(n => n), profile.procedures.Keys.OrderBy(n => n));

        bool disconnected = false;
        profile.OnDisconnected += () => disconnected = true;
        profile.LogOut();
        Part037Host.Await(() => disconnected);
        Assert.False(profile.SignedIn());
        Assert.Empty(profile.Projects);
        Assert.Equal("", profile.Workspace.Name);
        Assert.Null(host.Backend.Store.Session(ApplicationConfig.RuntimeApplicationToken));
    }

    [Fact]
    public void ASignInOlderThanADayIsRenewedWithANewSession_ARecentOneIsKept()
    {
        using var host = new Part037Host();
        FusionInfo profile = NewProfile(host);
        profile.Workspace = new Workspace("acme");
        profile.Login();
        Part037Host.Await(() => profile.isConnected);
        string first = profile.Token;

        profile.CheckConnection();
        Player.RunFrames(30);
        Assert.Equal(first, profile.Token);

        profile.lastLoginTime = DateTime.Now.AddDays(-2).ToString();
        profile.CheckConnection();
        Part037Host.Await(() => profile.isConnected && profile.Token != first && !string.IsNullOrEmpty(profile.Token));
        Assert.Null(host.Backend.Store.Session(first));
        Assert.NotNull(host.Backend.Store.Session(profile.Token));
    }
}

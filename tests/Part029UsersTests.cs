using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Avatars;
using SELVEVIK.Data.Users;
using TMPro;
using uPromise;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029TzSession;
using static TestHost;

/// <summary>
/// Part 029's users and workspace: the user requests (password reset, the workspace's users and
/// their offline copy, the data poll and a device's disconnect, procedures by id), the workspace's
/// name and permissions, the immersive room's avatar per socket id and the user list's row.
/// </summary>
public class Part029UsersTests
{
    /// <summary>Runs frames until the promise settles; its value, or the reason it failed.</summary>
    private static (bool resolved, T value, object reason) Settle<T>(Promise<T> promise)
    {
        bool done = false, resolved = false;
        T value = default;
        object reason = null;
        promise.Then(result => { done = resolved = true; value = result; }).Fail(error => { done = true; reason = error; });
        Assert.True(Player.RunUntil(() => done, 3000));
        return (resolved, value, reason);
    }

    #region Users

    [Fact]
    public void ResetPassword_IsSentForAKnownUser_AndRefusedForAnUnknownOne()
    {
        using var session = new Part029TzSession();
        var mails = new List<string>();
        session.Backend.Log = line => { lock (mails) { mails.Add(line); } };

        Assert.True(Settle(UserNetworkManager.ResetPassword("ben@acme.test")).value);
        lock (mails)
        {
            Assert.Contains("Password reset mail for ben@acme.test", mails);
        }

        var refused = Settle(UserNetworkManager.ResetPassword("nobody@acme.test"));
        Assert.False(refused.resolved);
        Assert.Equal("User does not exist", refused.reason);
    }

    [Fact]
    public void DomainUsers_AreListedAndSearched_AndTheLastListServesOffline()
    {
        using var session = new Part029TzSession();

        List<AppUser> users = Settle(UserNetworkManager.GetAllDomainUsers()).value;
        Assert.Equal(new[] { "ana@acme.test", "ben@acme.test" }, users.Select(user => user.Email));
        Assert.Equal("Ben", Assert.Single(Settle(UserNetworkManager.FetchUsers("oka")).value).Name);
        Assert.Equal(new[] { "u-ben" }, Settle(UserNetworkManager.GetMany(new List<string> { "u-ben", "u-nobody" })).value.Select(user => user.id));
        Assert.Equal("Okafor", Settle(UserNetworkManager.GetUserById("u-ben")).value.LastName);

        session.Backend.Stop();
        Assert.Equal(2, Settle(UserNetworkManager.GetAllDomainUsers()).value.Count);
        Assert.Empty(Settle(UserNetworkManager.FetchUsers("oka")).value);
    }

    [Fact]
    public void DataPoll_KeepsALiveSession_AndFailsOnceThisDeviceIsDisconnected()
    {
        using var session = new Part029TzSession();

        var poll = Settle(UserNetworkManager.DataPoll());
        Assert.True(poll.resolved);
        Assert.False(poll.value);

        Assert.Equal("ok", Settle(UserNetworkManager.DisconnectMyDevice()).value);
        Assert.Null(session.Stored("sessions", "Token", session.Token));
        Assert.False(Settle(UserNetworkManager.DataPoll()).resolved);
    }

    [Fact]
    public void ProcedureById_IsThePublishedProcedure_AndAnUnpublishedOneIsNotFound()
    {
        using var session = new Part029TzSession();

        Procedure seal = Settle(UserNetworkManager.GetProcedureById("i-seal")).value;
        Assert.Equal("Replace the pump seal", seal.ProcedureName);
        Assert.Equal("p-pumps", seal.ProjectRef);
        Assert.False(Settle(UserNetworkManager.GetProcedureById("i-draft")).resolved);
    }

    #endregion

    [Fact]
    public void Workspace_DisplayNameAndPermissions_ComeFromTheServer()
    {
        using var session = new Part029TzSession("ben@acme.test");

        var name = Settle(WorkspaceDataNetworkManager.GetWorkspaceData("acme"));
        Assert.False(WorkspaceDataNetworkManager.IsFetchingWorkspaceData);
        Assert.Equal("Acme Field Service", name.value.workspaceDisplayedName);
        Assert.Equal(new[] { "view_published", "view_tasks", "edit_tasks", "view_remote_support" },
            Settle(WorkspaceDataNetworkManager.GetWorkspacePermissions("acme")).value.Permissions);
        Assert.False(Settle(WorkspaceDataNetworkManager.GetWorkspaceData("no-such-place")).resolved);
    }

    [Fact]
    public void ImmersiveRoomAvatars_OnePerSocketId_MovedByItsMessages_AndRemovedWhenSilent()
    {
        using var session = new Part029TzSession();
        Program.RegisterScenes();
        SignedInWithSocket();
        Program.Asset<ScriptableVariable<AppUser>>("activeUser").Value = session.User;
        var sent = new List<ImmersiveUserAvatarsManager.AvatarSocketMessage>();
        Program.Asset<ScriptableEvent<ISyncData>>("Sync Local Data Event").Event += data =>
        {
            if (data is ImmersiveUserAvatarsManager.AvatarSocketMessage avatar)
            {
                sent.Add(avatar);
            }
        };
        UnityEngine.SceneManagement.SceneManager.LoadScene(Program.ImmersiveRoomSceneName);
        Player.Step();
        var manager = UnityEngine.Object.FindObjectOfType<ImmersiveUserAvatarsManager>();
        manager.RemoveUserIdle = 0.2f;
        Transform root = manager.SceneRoot;
        root.position = new Vector3(10, 0, 0);
        Program.Asset<ScriptableVariable<Transform>>("Immersive Room Main Camera").Value.position = new Vector3(11, 1.6f, 0);

        // This user's place goes out, relative to the room's root.
        Assert.True(Player.RunUntil(() => sent.Count > 0, 3000));
        Assert.Equal("Ana Lopez", sent[0].userAvatarInfo.UserName);
        Assert.Equal(new Vector3(1, 1.6f, 0), sent[0].userAvatarInfo.AvatarPos);

        // A peer's messages, as the room's socket hands them on.
        void Receive(string socketId, Vector3 position) => new ImmersiveUserAvatarsManager.AvatarSocketMessage
        {
            id = socketId,
            userAvatarInfo = new UserAvatarInfo { UserName = "Ben Okafor", AvatarPos = position, avatarType = AvatarType.Immersive }
        }.ToJson().LoadSyncData();

        Receive("socket-ben", new Vector3(2, 0, 1));
        Receive("socket-ben", new Vector3(3, 0, 1));
        UserAvatarRef ben = Assert.Single(manager.AllUserAvatarsRef.Values);
        Assert.Equal("Ben Okafor", ben.UserAvatarManager.UserName.text);
        Player.Step();
        Assert.Equal(new Vector3(3, 0, 1), ben.UserAvatarManager.transform.localPosition);
        Assert.Same(root, ben.UserAvatarManager.transform.parent);

        Assert.True(Player.RunUntil(() => manager.AllUserAvatarsRef.Count == 0, 3000));
        Player.Step();
        Assert.True(ben.UserAvatarManager == null);
    }

    [Fact]
    public void UserSlot_ShowsTheUser_AndItsButtonsOnlyWhileThePointerIsOver()
    {
        using var session = new Part029TzSession();
        Canvas canvas = NewCanvas();
        GameObject row = Child("User Slot", canvas.transform, false);
        var slot = row.AddComponent<UserSlot>();
        SetField(slot, "avatar", Child<Image>("Avatar", row.transform));
        SetField(slot, "userName", Child<TextMeshProUGUI>("Name", row.transform));
        SetField(slot, "userAcronyms", Child<TextMeshProUGUI>("Initials", row.transform));
        SetField(slot, "background", Child<Image>("Background", row.transform));
        var call = Child<FrontlineButton>("Call", row.transform);
        var invite = Child<FrontlineButton>("Invite", row.transform);
        SetField(slot, "callButton", call);
        SetField(slot, "emailInvitationButton", invite);
        row.SetActive(true);
        Player.Step();

        slot.Set(session.User);
        Assert.Equal("User Slot - Ana Lopez", row.name);
        Assert.Equal("AL", Get<TextMeshProUGUI>(slot, "userAcronyms").text);

        slot.OnPointerEnter(new PointerEventData(EventSystem.current));
        Assert.True(call.gameObject.activeSelf && invite.gameObject.activeSelf);
        slot.OnPointerExit(new PointerEventData(EventSystem.current));
        Assert.False(call.gameObject.activeSelf || invite.gameObject.activeSelf);
        Assert.Equal(Color.white, Get<Image>(slot, "background").color);
    }
}

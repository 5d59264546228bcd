using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029 R-S: the room settings form's invited-users panel in the main menu the start builds,
/// opened from the form's toggle; a user picked there is invited to the room.
/// </summary>
public class Part029InvitedUsersTests : System.IDisposable
{
    private Backend.BackendHost backend;

    public void Dispose()
    {
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        backend?.Dispose();
    }

    [Fact]
    public void AUserPickedInTheInvitedUsersPanel_IsInvitedByTheRoomForm()
    {
        Player.Reset();
        FreshDataFolder();
        backend = Part029ELHost.StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Program.RegisterScenes();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(5);
        List<string> errors = CollectErrors();
        Part029ELHost.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomsPageViewer>(), "createNewRoomButton").gameObject);
        Player.RunFrames(3);
        var form = Object.FindObjectOfType<ImmersiveRoomSettingsPanelViewer>();

        var opener = Get<FrontlineButton>(form, "selectInvitedUsersButton");
        Part029ELHost.Click(opener.gameObject);
        var panel = Object.FindObjectOfType<SelectInvitedUsersPanelViewer>();
        Assert.NotNull(panel);
        Assert.True(Player.RunUntil(() => panel.Data.List.Any(user => user.Email == "ben@acme.test"), 3000));
        int ben = panel.Data.List.FindIndex(user => user.Email == "ben@acme.test");
        Assert.True(Player.RunUntil(() => panel.GetItemViewsHolderIfVisible(ben) != null, 3000));
        // The row shows its call button while the pointer is over it.
        CallUserItemViewer row = panel.GetItemViewsHolderIfVisible(ben).viewer;
        UnityEngine.EventSystems.ExecuteEvents.Execute(row.gameObject, new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.pointerEnterHandler);
        Part029ELHost.Click(Get<FrontlineButton>(row, "callButton").gameObject);
        Player.RunFrames(2);

        Assert.Equal("u-ben", Get<Frontline.ScriptableData.Variables.ScriptableVariable<List<string>>>(form, "invitedUsers").Value.Single());
        Assert.Equal("Select invited users ( 1 selected )", opener.textRef.text);
        Assert.Empty(errors);
    }
}

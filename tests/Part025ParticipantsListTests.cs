using System.Collections.Generic;
using System.Linq;
using Frontline.Data;
using Frontline.Modules.PartcipantsList;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.ParticipantsList;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// Part 025: the call's participants list, its rows drawn from the shared participants variable
/// (host first, the you/guest tags, dialing dots), and the row buttons raising the call's events
/// with the participant.
/// </summary>
public class Part025ParticipantsListTests
{
    /// <summary>The participant row as the list's prefab holds it.</summary>
    private static RectTransform SlotPrefab()
    {
        var row = Player.AsPrefab(new GameObject("Participant Slot", typeof(RectTransform)));
        row.SetActive(false);
        var slot = row.AddComponent<ParticipantSlot>();
        foreach (string name in new[] { "hostIndication", "youIndication", "guestIndication", "admitButtonsHolder", "userTagsHolder" })
        {
            SetField(slot, name, Child(name, row.transform));
        }
        foreach (string name in new[] { "dialingIndication", "userName", "userAcronyms" })
        {
            SetField(slot, name, Child(name, row.transform).AddComponent<TextMeshProUGUI>());
        }
        SetField(slot, "avatar", Child("avatar", row.transform).AddComponent<Image>());
        foreach (string name in new[] { "endCallButton", "approveButton", "denyButton", "removeButton" })
        {
            SetField(slot, name, Child(name, row.transform).AddComponent<FrontlineButton>());
        }
        SetField(slot, "isImmersiveRoomOpen", ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        row.SetActive(true);
        return (RectTransform)row.transform;
    }

    private static T Part<T>(ParticipantSlot slot, string name) => Get<T>(slot, name);

    [Fact]
    public void TheListShowsTheHostFirstWithTheirTags_AndTheRowButtonsRaiseTheCallsEventsWithTheParticipant()
    {
        Player.Reset();
        AppUser before = ApplicationConfig.ActiveUser;
        ApplicationConfig.ActiveUser = new AppUser { id = "u-ana", Name = "Ana" };
        try
        {
            var participants = ScriptableObject.CreateInstance<ScriptableParticipantsListVariable>();
            var listObject = new GameObject("Participants List", typeof(RectTransform));
            listObject.SetActive(false);
            var viewer = listObject.AddComponent<ParticipantsListViewer>();
            viewer.Parameters.Content = Child("Content", listObject.transform).GetComponent<RectTransform>();
            viewer.Parameters.ItemPrefab = SlotPrefab();
            SetField(viewer, "participantsList", participants);
            SetField(viewer, "supportRemoveParticipants", ScriptableObject.CreateInstance<ScriptableBoolVariable>());
            Dictionary<string, ScriptableObject> events = WireEvents(viewer);
            listObject.SetActive(true);
            Player.RunFrames(2);

            var ana = new Participant { UserId = "u-ana", Name = "Ana", LastName = "Lopez", Email = "ana@acme.test" };
            var ben = new Participant { UserId = "u-ben", Name = "Ben", LastName = "Ode", Email = "ben@acme.test", IsHost = true };
            var guest = new Participant { UserId = "g-1", IsGuest = true, GuestName = "Visitor", IsWaitingForApproval = true };
            var cleo = new Participant { UserId = "u-cleo", Name = "Cleo", LastName = "Ray", Email = "cleo@acme.test", IsDialing = true };
            participants.Value = new List<Participant> { ana, cleo, guest, ben };
            Player.RunFrames(2);

            ParticipantSlot[] slots = viewer.Parameters.Content.GetComponentsInChildren<ParticipantSlot>();
            Assert.Equal(4, slots.Length);
            ParticipantSlot Slot(Participant p) => slots.Single(s => Part<TextMeshProUGUI>(s, "userName").text == p.GetFullNameOrGuest());
            Assert.Same(ben, participants.Value[0]);
            Assert.True(Part<GameObject>(Slot(ben), "hostIndication").activeSelf);
            Assert.True(Part<GameObject>(Slot(ana), "youIndication").activeSelf);
            Assert.False(Part<GameObject>(Slot(ana), "hostIndication").activeSelf);
            Assert.True(Part<GameObject>(Slot(guest), "guestIndication").activeSelf);
            Assert.True(Part<GameObject>(Slot(guest), "admitButtonsHolder").activeSelf);
            Assert.False(Part<GameObject>(Slot(cleo), "userTagsHolder").activeSelf);
            Assert.StartsWith("Dialing", Part<TextMeshProUGUI>(Slot(cleo), "dialingIndication").text);

            var heard = new List<(string, Participant)>();
            foreach (string name in new[] { "onParticipantEndCallClickedEvent", "onParticipantApproveAdmissionClickedEvent", "onParticipantDenyAdmissionClickedEvent" })
            {
                ((ScriptableEvent<Participant>)events[name]).Event += p => heard.Add((name, p));
            }
            Part<FrontlineButton>(Slot(guest), "approveButton").Click();
            Part<FrontlineButton>(Slot(guest), "denyButton").Click();
            Part<FrontlineButton>(Slot(cleo), "endCallButton").Click();
            Assert.Equal(new[]
            {
                ("onParticipantApproveAdmissionClickedEvent", guest),
                ("onParticipantDenyAdmissionClickedEvent", guest),
                ("onParticipantEndCallClickedEvent", cleo)
            }, heard);
        }
        finally
        {
            ApplicationConfig.ActiveUser = before;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029TzSession;
using static TestHost;

/// <summary>
/// Part 029, the time zone of a support room's schedule (SupportRoomSchedualeSetup) found with its
/// search (SearchTimezone): the list shows the zones that match, and the row picked there sets the
/// zone and clears the search.
/// </summary>
public class Part029SearchTimezoneTests
{
    [Fact]
    public void TheSearchListsTheMatchingZones_AndTheRowPickedThereIsTheZoneSet()
    {
        Player.Reset();
        Canvas canvas = NewCanvas();
        GameObject row = Player.AsPrefab(new GameObject("Time Zone", typeof(RectTransform)));
        var button = row.AddComponent<SELVEVIK.UI.UIButton>();
        button.ButtonHeader = Child<Text>("Header", row.transform);
        row.SetActive(true);
        var zones = Child<TimeZoneListAdapter>("Time Zones", canvas.transform);
        zones.Parameters.Content = (RectTransform)Child("Content", zones.transform).transform;
        zones.Parameters.ItemPrefab = row.GetComponent<RectTransform>();

        GameObject setupObject = Child("Schedule Setup", canvas.transform, false);
        var setup = setupObject.AddComponent<SupportRoomSchedualeSetup>();
        setup.TimeZoneListAdapter = zones;
        setup.TimeZoneListAdapterPanel = zones.gameObject.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>();
        setup.TimeZone = Child<TextMeshProUGUI>("Time Zone", setupObject.transform);
        setup.ProcedureNameText = Child<TextMeshProUGUI>("Procedure", setupObject.transform);
        setup.TimeZoneOptionsRef = new List<SupportRoomSchedualeSetup.TimeZoneOption>
        {
            new SupportRoomSchedualeSetup.TimeZoneOption { name = "(UTC+00:00) London", text = "(UTC+00:00) London", offset = 0 },
            new SupportRoomSchedualeSetup.TimeZoneOption { name = "(UTC+02:00) Jerusalem", text = "(UTC+02:00) Jerusalem", offset = 2 }
        };
        var search = Child("Search", setupObject.transform).AddComponent<SearchTimezone>();
        SetField(search, "schedualeSetup", setup);
        search.searchField = Child<TMP_InputField>("Search Field", search.transform);
        // The field's changes and the rows' clicks reach the search and the setup, as the scene wires them.
        search.searchField.onValueChanged.AddListener(_ => search.OnSearch());
        setupObject.SetActive(true);
        Player.Step();

        setup.SelectTimeZone();
        search.searchField.text = "JERU";
        SELVEVIK.UI.UIButton shown = zones.Parameters.Content.GetComponentsInChildren<SELVEVIK.UI.UIButton>().Single();
        Assert.Equal("(UTC+02:00) Jerusalem", shown.ButtonHeader.text);

        setup.SelectTimeZoneOption(shown.Id);
        Assert.Equal(("(UTC+02:00) Jerusalem", 2f), (setup.TimeZone.text, setup.TimeZoneDiff));
        Assert.Equal("", search.searchField.text);
    }
}

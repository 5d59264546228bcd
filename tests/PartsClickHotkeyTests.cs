using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The parts list's clicks as 037's ShowInPartsListManager reads them through HotkeyManager: a left
/// click selects one part (IsNoneAdditiveClick), a Ctrl click adds to the selection (IsAdditiveClick),
/// and letting the button go closes the selection popup (ToggleSelectionPopup).
/// </summary>
public class PartsClickHotkeyTests
{
    [Fact]
    public void ALeftClickSelectsOnePartAndACtrlClickAddsToTheSelection()
    {
        Player.Reset();
        HotkeyManager.EnableHotkeys();
        Assert.False(HotkeyManager.IsKey(HotKey.SelectPartSingle));

        Player.PressMouseButton(0);
        Assert.True(HotkeyManager.IsKey(HotKey.SelectPartSingle) && Input.GetMouseButtonDown(0));
        Assert.False(HotkeyManager.IsKey(HotKey.SelectPartAdditive));
        Player.Step();
        Player.ReleaseMouseButton(0);
        Assert.True(HotkeyManager.IsKeyUp(HotKey.SelectPartSingle));
        Assert.Equal("Left Click", HotkeyManager.GetHotKeyName(HotKey.SelectPartSingle));
        Player.Step();

        Player.PressKey(KeyCode.LeftControl);
        Player.PressMouseButton(0);
        Assert.True(HotkeyManager.IsKey(HotKey.SelectPartAdditive) && Input.GetMouseButtonDown(0));
        Player.ReleaseMouseButton(0);
        Player.ReleaseKey(KeyCode.LeftControl);
        Assert.True(HotkeyManager.IsKeyUp(HotKey.SelectPartAdditive));
    }
}

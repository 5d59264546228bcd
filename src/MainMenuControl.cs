/*
 * Unlocks every entry of the inherited AllMenuControls, through an instance method for events or a
 * static one.
 */
using SELVEVIK.Tools;

public class MainMenuControl : SELVEVIK.Tools.MainMenuControl
{
    public void UnlockAllActiveMenus()
    {
        UnlockAllActiveMenusStatic();
    }

    public static void UnlockAllActiveMenusStatic()
    {
        foreach (var menuControl in AllMenuControls)
        {
            menuControl.SetLockState(false);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;

public static class AppUserExtensions
{
    public static bool IsActiveUser(this AppUser user)
    {
        return ApplicationConfig.ActiveUser.id == user.id;
    }

    public static bool IsInList(this AppUser thisUser, List<AppUser> users)
    {
        // Ignores thisUser and is true if the list holds the active user.
        return users.Any((user) => user.IsActiveUser());
    }
}

/*
 * Extension methods that compare users by id alone, either with the application's active user or
 * against a list of users.
 */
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
        return users.Any((user) => user.id == thisUser.id);
    }
}

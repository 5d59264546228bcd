// Stand-in for OneSignal's entry point (OneSignalSDK.OneSignal): the push service can't be reached, so
// its calls only hold what they were given: the app id, the logged-in user's external id and tags,
// until the engine stand-in's player is reset.
using System.Collections.Generic;
using OneSignalSDK.Notifications;

namespace OneSignalSDK
{
    public static class OneSignal
    {
        static OneSignal()
        {
            UnityEngine.StandIn.Player.Resetting += Reset;
        }

        /// <summary>The app id given to Initialize; null before.</summary>
        public static string AppId { get; private set; }

        public static NotificationsManager Notifications { get; private set; } = new NotificationsManager();

        public static UserManager User { get; private set; } = new UserManager();

        public static void Initialize(string appId)
        {
            AppId = appId;
        }

        public static void Login(string externalId)
        {
            User.ExternalId = externalId;
        }

        public static void Logout()
        {
            User = new UserManager();
        }

        /// <summary>Forgets everything held, when the engine stand-in's player is reset.</summary>
        private static void Reset()
        {
            AppId = null;
            Notifications = new NotificationsManager();
            User = new UserManager();
        }
    }

    public sealed class UserManager
    {
        /// <summary>The id given to OneSignal.Login; null when logged out.</summary>
        public string ExternalId { get; internal set; }

        public Dictionary<string, string> Tags { get; } = new Dictionary<string, string>();

        public void AddTag(string key, string value)
        {
            Tags[key] = value;
        }
    }
}

/*
 * Builds relative request paths for the interactive IO endpoints, each prefixed with the active
 * workspace read from ApplicationConfig at call time.
 */
using SELVEVIK.Static;

namespace SELVEVIK.NetworkManager
{
    public class InteractionNetworkManager
    {
        #region PATH
        public static string UpdatePath()
        {
            return $"InteractiveIOManagment/{ApplicationConfig.ActiveWorkspace}/UpdateInteractiveIO";
        }
        public static string GetAllPath()
        {
            // Unlike the other two paths, this one also embeds the configured project key.
            return $"InteractiveIOManagment/{ApplicationConfig.ActiveWorkspace}/{ApplicationConfig.ProjectKey}/GetAllInteractiveIOs";
        }
        public static string DeletePath(string projectId)
        {
            return $"InteractiveIOManagment/{ApplicationConfig.ActiveWorkspace}/{projectId}/Delete";
        }

        #endregion
    }
}

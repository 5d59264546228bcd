using SELVEVIK.Data;
using SELVEVIK.Static;

namespace SELVEVIK.Tools
{
    public partial class Functions
    {
        /// <summary>
        /// In the editor ApplicationConfig reads the token, workspace, project and user from the
        /// FusionInfo asset; this copies the session's current ones into it (after start-up, on
        /// opening a project and on opening a 3D procedure or virtual room). Nothing happens when
        /// the project ships no FusionInfo.
        /// </summary>
        public static void UpdateFusionData()
        {
            FusionInfo fusionInfo = FusionInfo.Instance;
            if (fusionInfo == null)
            {
                return;
            }

            fusionInfo.Token = ApplicationConfig.RuntimeApplicationToken;
            fusionInfo.Workspace = ApplicationConfig.RuntimeWorkspace;
            fusionInfo.ProjectToken = ApplicationConfig.ActiveProject != null ? ApplicationConfig.ActiveProject.ProjectIdentifier : ApplicationConfig.RuntimeProjectRef;
            UpdateFusionUserData();
        }

        /// <summary>
        /// The file the SDK's loader opens for a stored twin map's file: a copy of its stored
        /// fields, so the load leaves the map as it was.
        /// </summary>
        public static FileSchema ToSDKFileSchema(FileSchema file)
        {
            return file == null ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<FileSchema>(Newtonsoft.Json.JsonConvert.SerializeObject(file));
        }

        /// <summary>
        /// Copies the logged-in user into the FusionInfo asset, once the login has finished.
        /// </summary>
        public static void UpdateFusionUserData()
        {
            FusionInfo fusionInfo = FusionInfo.Instance;
            if (fusionInfo == null || ApplicationConfig.ActiveUser == null)
            {
                return;
            }

            fusionInfo.ActiveUser = ApplicationConfig.ActiveUser;
            fusionInfo.ActiveUserDetails = ApplicationConfig.ActiveUser.GetFullName(true);
        }
    }
}

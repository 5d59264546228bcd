using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;

namespace SELVEVIK.Tools
{
    public partial class Functions
    {
        // The keys LoginManager reads the last workspace from when the application starts.
        private const string LastDomainKey = "LastDomain";
        private const string LastDomainDisplayKey = "LastDomainDisplay";

        /// <summary>
        /// Stores the workspace the user chose (at login or in the workspace switcher) as the last
        /// one: the login page starts in it, and RestoreLastWorkspace goes back to it.
        /// </summary>
        public void SaveWorkspace(Workspace workspace)
        {
            ES3.Save(LastDomainKey, workspace.Name);
            ES3.Save(LastDomainDisplayKey, workspace.DisplayName);
        }

        /// <summary>
        /// Opening an item of another workspace switches the active workspace; closing it comes
        /// back here. The last saved workspace becomes the active one again (its listeners set the
        /// active domain); nothing happens when it already is, or when none was saved.
        /// </summary>
        public static void RestoreLastWorkspace()
        {
            if (!ES3.KeyExists(LastDomainKey) ||
                !GlobalScriptableData.TryToGetScriptableVariable("Active Workspace", out ScriptableVariable<Workspace> activeWorkspace))
            {
                return;
            }

            string name = ES3.Load<string>(LastDomainKey);
            string displayName = ES3.KeyExists(LastDomainDisplayKey) ? ES3.Load<string>(LastDomainDisplayKey) : name;
            activeWorkspace.SetValueWithValidation(new Workspace(name, displayName));
        }
    }
}

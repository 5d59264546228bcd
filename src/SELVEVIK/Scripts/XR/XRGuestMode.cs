/*
 * Logs in as a guest: it sets the application's active domain to the guest workspace name, then
 * calls the login manager's guest login.
 */
using UnityEngine;
using SELVEVIK.Static;

namespace SELVEVIK.Scripts.XR
{
    public class XRGuestMode : MonoBehaviour
    {
        public string GuestWorkspace = "GuestWorkspace";
        public string GuestProject = "GuestProject";
        public LoginManager LoginManager;

        /// <summary>
        /// The context-menu attribute lets this run from the inspector without any UI.
        /// </summary>
        [UnityEngine.ContextMenu(nameof(LoginAsGuest))]
        public void LoginAsGuest()
        {
            ApplicationConfig.ActiveDomain = GuestWorkspace;
            LoginManager.LoginAsGuest();
            
        }

        private void Start()
        {

          
        }



        private void Update()
        {

        }


    }
}

/*
 * Shows and edits one project collaborator in a list row: Init loads the name and permission,
 * dropdown changes send an update, and delete removes the collaborator and then the row.
 */
using MaterialUI;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManager;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.ProjectManagement
{
    public class CollaboratorListItem : MonoBehaviour
    {
        public Collaborator CollaboratorRef;
        public Text UserName;
        public Image UserIcon;
        public MaterialDropdown UserPermission;

        /// <summary>
        /// Needs CollaboratorRef set first; the name arrives asynchronously, while the permission
        /// is shown at once.
        /// </summary>
        public void Init()
        {
            UserNetworkManager.GetUserById(CollaboratorRef.UserId).Then((user) =>
            {
                UserName.text = user.GetFullName(true);
                Debug.Log("User Is " + user.Name);
            });
            UserPermission.currentlySelected = CollaboratorRef.Permission;
        }

        public void OnPermissionUpdate()
        {
            if (CollaboratorRef.Permission != UserPermission.currentlySelected)
            {
                // Written before the request, so the local permission stays changed even if the
                // update fails.
                CollaboratorRef.Permission = UserPermission.currentlySelected;
                ProjectNetworkManager.UpdateCollaborator(CollaboratorRef).Then((collaborator) =>
                {
                    ToastManager.Show("Updated");
                }).Fail((o) =>
                {
                    ToastManager.Show(o.ToString());
                });
            }
        }

        public void DeleteCollaborator()
        {
            ProjectNetworkManager.DeleteCollaborator(CollaboratorRef.UserId).Then((collaborator) =>
            {
                ToastManager.Show("Deleted");
                // Runs only after a successful delete; on failure the row stays and the error is
                // shown.
                Destroy(gameObject);
            }).Fail((o) =>
            {
                ToastManager.Show(o.ToString());
            });
        }
    }
}

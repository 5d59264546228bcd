/*
 * Shows one row of the room's user list: a name, a coloured background and an avatar icon. The row
 * stores the user's id so its two buttons can ask VirtualRoomsUIManager to make that user host or
 * to remove them. Both buttons are shown or hidden together through ShowBtns.
 */
using SELVEVIK;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP;
using SELVEVIK.Static;
using SELVEVIK.Tools;

namespace SELVEVIK.VirtualRooms
{
    public class VirtualRoomUserLine : MonoBehaviour
    {
        [SerializeField]
        private Image bgClrImage;
        [SerializeField]
        private Image userImage;
        public TextMeshProUGUI userName;
        public string id;
        public FrontlineButton makeHostButton;
        public FrontlineButton removeUserButton;

        public void SetName(string name)
        {
            userName.text = name;
        }

        public void SetIcon(string icon, Color bgclr)
        {
            // Only exceptions raised while setting up the icon reach this catch, such as a Uri
            // that cannot be parsed; errors inside the later response callback are not caught
            // here.
            try
            {
                bgClrImage.color = bgclr;
                // If the icon passes the validity check, the literal "guest" uses the shared guest
                // sprite when Functions.instance exists. Any other value is fetched as a URL
                // without waiting, and the icon's parent stays as it was until a successful
                // response arrives. An icon that fails the check hides the parent.
                if (Functions.IsValidIconUrl(icon))
                {
                    if (icon.Equals("guest") && Functions.instance)
                    {
                        userImage.sprite = Functions.instance.guestAvatar;
                        userImage.transform.parent.gameObject.SetActive(true);
                    }
                    else 
                        new HTTPRequest(new Uri(icon), OnRequestFinished).Send();
                }
                else
                {
                    userImage.transform.parent.gameObject.SetActive(false);
                }
                
                // Runs when the request completes. A null or failed response changes nothing, and
                // the userImage check skips the update if the row's image has been destroyed in
                // the meantime.
                void OnRequestFinished(HTTPRequest req, HTTPResponse res)
                {
                    if (res != null && res.IsSuccess)
                    {
                        if (userImage != null)
                        {
                            Sprite sp = Functions.ToSprite(res.Data);
                            userImage.sprite = sp;
                            userImage.transform.parent.gameObject.SetActive(true);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        public void OnMakeHostClick()
        {
            VirtualRoomsUIManager.Instance.OnMakeHost(id);
        }

        public void OnKickUserClick()
        {
            VirtualRoomsUIManager.Instance.OnRemoveUser(id);
        }

        /// <summary>
        /// Both buttons always share one visibility state. The list passes the host flag here, so
        /// only a host sees them.
        /// </summary>
        public void ShowBtns(bool show)
        {
            makeHostButton.gameObject.SetActive(show);
            removeUserButton.gameObject.SetActive(show);
        }
    }
}

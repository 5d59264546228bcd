/*
 * Renders one room chat message: a sender label, the local send time and a theme background
 * colour. The string MessageDataType picks the text, file or attached-procedure display. Any other
 * value falls back to the messageType enum, and an unknown enum value shows an error text. Each
 * display method toggles FileName, FileHolder and the optional project item viewer so only the
 * parts for that kind stay visible. Attached procedures are drawn through the viewer, with the
 * favourite flag read from a scene controller when one exists.
 */
using Frontline;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using InnovationJam.UI.ScriptableData;
using SELVEVIK.Static;

    public class RoomChatMessageListItem : MonoBehaviour
    {
        public FrontlineImage Bcg;
        public FrontlineText FromHolder;        
        public FrontlineText Timestamp;
        public FrontlineText Msg;
        public FrontlineText FileName;
        public GameObject FileHolder;
        public RoomChatMessageData Message;
        public Color SelfColor;
        public Color OtherColor;

        /// <summary>
        /// Tested with Unity's object-to-bool check, so a missing or destroyed viewer is skipped in
        /// the display methods.
        /// </summary>
        [SerializeField]
        private Viewer<ChatKnowledgebaseItemData, ChatKnowledgebaseItemEvent> projectItemViewer;

        /// <summary>
        /// Created once and reused across SetData calls, with only Name, ItemType and IsFavorite
        /// overwritten.
        /// </summary>
        private ChatKnowledgebaseItemData projectItemData;


        public void SetData(RoomChatMessageData m)
        {
            // Comparing ids decides both the "Me" label and which palette colour the background
            // uses.
            var isFromMe = m.Sender.id == ApplicationConfig.ActiveUser.id;
            Message = m;
            FromHolder.text = isFromMe ? $"from: Me" : $"from: {Message.Sender.GetFullNameOrGuest()}";
            // The UTC time is converted to local time, so 14:05 UTC shows as "At 16:05" on a UTC+2
            // device.
            Timestamp.text = $"At {Message.UTCTimestamp.ToLocalTime().ToString("HH:mm")}";
            

            if (isFromMe)
            {
                Bcg.color = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Main).Normal.Color;
            }
            else
            {
                Bcg.color = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Secondary).Normal.Color;
            }


            // The string field is checked first, and the messageType enum is used only when the
            // string matches none of the three cases.
            switch (m.MessageDataType)
            {
                case "text":
                    OnTextMessage();
                    break;
                case "file":
                    OnFileMessage();
                    break;
                case "attached_procedure":
                    OnAttachedProcedureMessage(m);
                    break;
                default:
                    switch (Message.messageType)
                    {
                        case RoomChatMessageType.text:
                            OnTextMessage();
                            break;

                        case RoomChatMessageType.file:
                            OnFileMessage();
                            break;
                        default:
                            OnUnknownMessage();
                            break;
                    }
                    break;

            }          
        }

        /// <summary>
        /// Shows the fixed error text in Msg and hides the file row and viewer.
        /// </summary>
        private void OnUnknownMessage()
        {
            FileName.gameObject.SetActive(true);
            FileHolder.SetActive(false);
            Msg.text = "wrong message type";

            if (projectItemViewer)
            {
                projectItemViewer.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Clears Msg and hides both file objects so only the project item viewer shows.
        /// </summary>
        private void OnAttachedProcedureMessage(RoomChatMessageData m)
        {
            FileName.gameObject.SetActive(false);
            FileHolder.SetActive(false);
            Msg.text = "";

            if (projectItemViewer)
            {
                projectItemViewer.gameObject.SetActive(true);
            }

            SetProjectItemViewer(m);
        }

        /// <summary>
        /// Shows FileHolder and hides FileName; Msg is left as it was.
        /// </summary>
        private void OnFileMessage()
        {
            FileName.gameObject.SetActive(false);
            FileHolder.SetActive(true);

            if (projectItemViewer)
            {
                projectItemViewer.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Copies the message text into Msg and hides the file holder and viewer.
        /// </summary>
        private void OnTextMessage()
        {
            FileName.gameObject.SetActive(true);
            FileHolder.SetActive(false);
            Msg.text = Message.MessageText;
            if (projectItemViewer)
            {
                projectItemViewer.gameObject.SetActive(false);
            }
        }

        private void SetProjectItemViewer(RoomChatMessageData m)
        {
            if (projectItemData == null)
            {
                projectItemData = new ChatKnowledgebaseItemData();
            }
            projectItemData.Name = m.ProjectItemData.Name;
            projectItemData.ItemType = m.ProjectItemData.ItemType;

            // IsFavorite is updated only when a scene controller exists; otherwise it keeps its
            // value from the previous call.
            if (SceneUIManager.HasInstance)
            {
                var controller = SceneUIManager.GetController<FavoritsAndRecentlyViewdController>();
                if (controller != null)
                {
                    projectItemData.IsFavorite = controller.IsFavorite(m.ProjectItemData.Identifier);
                }
            }

            if (projectItemViewer)
            {
                projectItemViewer.Draw(projectItemData);
            }
        }

        /// <summary>
        /// Returns null when the message carries no project item data, and otherwise returns the
        /// viewer's events.
        /// </summary>
        public ChatKnowledgebaseItemEvent GetProjectItemEvents()
        {
            if (Message.ProjectItemData == null)
            {
                return null;
            }

            return projectItemViewer.GetEvents();
        }

    }

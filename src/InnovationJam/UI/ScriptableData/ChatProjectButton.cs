/*
 * Draws one project entry in the chat as a grouped toggle. Draw sets the selection, icon, group
 * and name. The value-changed handler keeps the underline in step and reports only selections.
 */
using System;
using Frontline.ScriptableData.Events;
using UnityEngine;
using UnityEngine.UI;

namespace InnovationJam.UI.ScriptableData
{
    public class ChatProjectButtonData
    {
        public ToggleGroup Group;
        public bool IsSelected;
        public string Name;
        public AppIcons.Type SelectedIcon;
        public AppIcons.Type UnselectedIcon;
    }

    public class ChatProjectButtonEvents
    {
        public Action OnProjectSelected;
    }

    public class ChatProjectButtonViewer : Viewer<ChatProjectButtonData, ChatProjectButtonEvents>
    {
        [SerializeField]
        private FrontlineButton backgroundToggle;

        [SerializeField]
        private FrontlineImage selectedLine;

        public override void Draw(ChatProjectButtonData data)
        {
            backgroundToggle.isOn = data.IsSelected;
            // The icon is picked from IsSelected only at Draw time, and the value-changed handler
            // does not change it.
            backgroundToggle.iconRef.Icon = data.IsSelected ? data.SelectedIcon : data.UnselectedIcon;
            backgroundToggle.iconRef.ApplyStyle();
            backgroundToggle.group = data.Group;
            backgroundToggle.textRef.text = data.Name;
            selectedLine.gameObject.SetActive(data.IsSelected);
        }

        protected override void InitEvents()
        {
            backgroundToggle.onValueChanged += (value) =>
            {
                // Only a change to on raises OnProjectSelected, so a toggle turned off by its
                // group stays silent while its underline is hidden.
                if (value) {
                    events.OnProjectSelected?.Invoke();
                }

                selectedLine.gameObject.SetActive(value);
            };
        }
    }
}

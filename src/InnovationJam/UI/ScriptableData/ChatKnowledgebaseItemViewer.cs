/*
 * Defines the data and callback holders for one knowledge base row in the chat and the viewer that
 * draws them. Draw shows the name, an optional type icon and the favorite toggle. InitEvents
 * forwards row clicks and favorite toggles to the callbacks in the events object.
 */
using System;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SELVEVIK.Tools;
using SELVEVIK.Static;

namespace InnovationJam.UI.ScriptableData
{
    public class ChatKnowledgebaseItemData
    {
        public string Name;
        public ProcedureTypeEnum? ItemType;
        public bool IsFavorite;
    }

    public class ChatKnowledgebaseItemEvent
    {
        public Action OnItemClicked;
        public Action<bool> OnaAddToFavoriteClicked;
    }

    public class ChatKnowledgebaseItemViewer : Viewer<ChatKnowledgebaseItemData, ChatKnowledgebaseItemEvent>
    {
        [SerializeField]
        private FrontlineButton itemButton;

        [SerializeField]
        private FrontlineButton addToFavoriteToggle;

        [SerializeField]
        private FrontlineIcon itemIcon;

        public override void Draw(ChatKnowledgebaseItemData data)
        {
            itemButton.textRef.text = data.Name;
            // Each Draw replaces the hover event with a fresh UnityEvent, so any listeners added
            // before are dropped.
            itemButton.onHoverOn = new UnityEvent();
            itemButton.SetTooltip(data.Name, false, 1);
            // The icon is shown only when ItemType has a value, so a null type leaves the row
            // without an icon.
            itemIcon.gameObject.SetActive(data.ItemType.HasValue);
            if (data.ItemType.HasValue) {
                itemIcon.Icon = Functions.GetTypeIcon(data.ItemType.Value);
                itemIcon.ApplyStyle();
            }

            // Setting the toggle without notify means drawing a favorite row does not raise
            // OnaAddToFavoriteClicked.
            addToFavoriteToggle.SetIsOnWithoutNotify(data.IsFavorite);
            addToFavoriteToggle.SetTooltip("Remove from favorites");
            addToFavoriteToggle.SetTooltip("Add to favorites", true);
            // Draw only ever hides the toggle for guests and never shows it again.
            if (ApplicationConfig.IsLoggedAsGuest) {
                addToFavoriteToggle.gameObject.SetActive(false);
            }
        }

        protected override void InitEvents()
        {
            itemButton.clicked += () => { events.OnItemClicked?.Invoke(); };
            addToFavoriteToggle.onValueChanged += (isOn) => { events.OnaAddToFavoriteClicked?.Invoke(isOn); };
        }
    }
}

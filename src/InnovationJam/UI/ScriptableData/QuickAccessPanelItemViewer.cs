/*
 * Defines the data and events for one quick access entry and the viewer that draws it. Draw stores
 * the data that later clicks, the right-click menu and the hover tooltip read. A left click
 * reports the procedure identifier and project reference unless a fetch is in progress. Fetch
 * start and end listeners set and clear a lock flag.
 */
using System;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace InnovationJam.UI.ScriptableData
{
    public class QuickAccessPanelItemData
    {
        public string ProjectRef;
        public string ProjectName;
        public string ProcedureIdentifier;
        public string ProcedureName;
        public DateTime DateCreated;
        public ProcedureTypeEnum ProcedureType;
    }

    public class QuickAccessPanelItemEvents
    {
        /// <summary>
        /// Both callbacks receive the procedure identifier first and the project reference second.
        /// </summary>
        public Action<string, string> OnItemClicked;
        public Action<string, string> onMoreOptionsClicked;
    }

    public class QuickAccessPanelItemViewer : Viewer<QuickAccessPanelItemData, QuickAccessPanelItemEvents>,
        IPointerUpHandler, IPointerEnterHandler
    {
        [SerializeField] private FrontlineText title;
        [SerializeField] private FrontlineText description;
        [SerializeField] private FrontlineButton backgroundButton;
        [SerializeField] private FrontlineButton moreInfoButton;
        [SerializeField] private ScriptableEventListener OnFetchingStartListener;
        [SerializeField] private ScriptableEventListener OnFetchingEndListener;
        /// <summary>
        /// Every handler reads from this field, so events that come before the first Draw find it
        /// null.
        /// </summary>
        private QuickAccessPanelItemData myData;
        /// <summary>
        /// This is the hover delay in seconds before the tooltip appears.
        /// </summary>
        private const float secondsBeforeTooltip = 0.75f;

        /// <summary>
        /// While this is true, background clicks are ignored; the more options button and the
        /// right-click path still work.
        /// </summary>
        private bool lockButton;

        public override void Draw(QuickAccessPanelItemData data)
        {
            myData = data;
            title.text = data.ProcedureName;
            description.text = data.ProjectName;
        }

        protected override void InitEvents()
        {
            backgroundButton.clicked += () =>
            {
                if (!lockButton)
                {
                    events.OnItemClicked?.Invoke(myData.ProcedureIdentifier, myData.ProjectRef);
                }
            };
            moreInfoButton.clicked += () =>
                events.onMoreOptionsClicked?.Invoke(myData.ProcedureIdentifier, myData.ProjectRef);

            // Removing the handlers before adding them keeps repeated InitEvents calls from
            // subscribing the lock handlers twice.
            CleanUp();
            OnFetchingStartListener += LockButton;
            OnFetchingEndListener += UnlockButton;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Only a right button release opens more options, which gives the same callback as the
            // more options button.
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                events?.onMoreOptionsClicked?.Invoke(myData.ProcedureIdentifier, myData.ProjectRef);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The tooltip is anchored to this item's RectTransform and points to the right.
            FrontlineToolTipManager.Show(myData.ProcedureName, GetComponent<RectTransform>(), secondsBeforeTooltip,
                ToolTipData.Direction.Right, false);
        }

        protected override void CleanUp()
        {
            OnFetchingStartListener -= LockButton;
            OnFetchingEndListener -= UnlockButton;
        }

        private void LockButton() => lockButton = true;
        private void UnlockButton() => lockButton = false;
    }
}

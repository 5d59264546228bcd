/*
 * Shows the shared participant list in a recycling OSA scroll view and turns clicks on each row
 * into scriptable events. Start subscribes to changes of the shared list, and OnDestroy removes
 * that subscription. Each refresh sorts the list in place, resizes the item count and redraws.
 * Refreshes that arrive before OSA is initialized are dropped, and OnInitialized runs one itself,
 * so the first fill happens whichever comes first. Creating or recycling a row draws the
 * participant at that index and rebinds the row's three button callbacks to that participant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Modules.ParticipantsList;
using UnityEngine;

namespace Frontline.Modules.PartcipantsList
{
    public class ParticipantsListViewer  : Com.TheFallenGames.OSA.Core.OSA<BaseParamsWithPrefab, ParticipantSlotViewerHolder>
    {
        [SerializeField] private ScriptableEventInvoker<Participant> onParticipantEndCallClickedEvent;
        [SerializeField] private ScriptableVariable<List<Participant>> participantsList;
        [SerializeField] private ScriptableEventInvoker<Participant> onParticipantApproveAdmissionClickedEvent;
        [SerializeField] private ScriptableEventInvoker<Participant> onParticipantDenyAdmissionClickedEvent;
        /// <summary>
        /// Passed to every Draw call and read only at draw time, so a change shows only after rows
        /// are redrawn.
        /// </summary>
        [SerializeField] private ScriptableVariable<bool> supportRemoveParticipants;


        protected override void Start()
        {
            base.Start();
            participantsList.OnValueChanged += RefreshList;
            RefreshList();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            participantsList.OnValueChanged -= RefreshList;
        }

        private void RefreshList(List<Participant> c=null)
        {
            // The early return avoids resizing an uninitialized view. OnInitialized calls this
            // method again, so an early call is not lost.
            if (!IsInitialized)
            {
                return;
            }
            // Sorts the shared list itself, so anyone else reading the variable also sees this
            // order. Item indices in CreateViewsHolder and UpdateViewsHolder refer to this sorted
            // order.
            participantsList.Value.Sort(ParticipantsComparer);
            ResetItems(participantsList.Value.Count);
            Refresh();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            RefreshList();
        }

        /// <summary>
        /// The host comes first and ties go to an ordinal name comparison. For example, host vs
        /// non-host returns -1. "Bob" vs "Anna" is positive, so Anna comes first. Being ordinal,
        /// "Zed" sorts before "adam".
        /// </summary>
        private int ParticipantsComparer(Participant p1, Participant p2)
        {
            if (p1.IsHost && !p2.IsHost) return -1;
            if (p2.IsHost && !p1.IsHost) return 1;
            return String.Compare(p1.FullName, p2.FullName, StringComparison.Ordinal);
        }

        protected override ParticipantSlotViewerHolder CreateViewsHolder(int itemIndex)
        {
            ParticipantSlotViewerHolder newSlotItem = new ParticipantSlotViewerHolder();
            // Captured as a local so each closure below fires with this row's participant.
            Participant participant = participantsList.Value[itemIndex];

            // Initialize the new instance whose view is created from the _Params.ItemPrefab.
            newSlotItem.Init(_Params.ItemPrefab, _Params.Content, itemIndex, instantiateIfPrefab: true);

            newSlotItem.viewer.Draw(participant,supportRemoveParticipants.Value);
            // The setters replace the slot's handler rather than add one, so repeated binding
            // never stacks calls.
            newSlotItem.viewer.SetOnEndCallButtonClicked(() => OnEndCallClicked(participant));
            newSlotItem.viewer.SetOnApproveButtonClicked(() => OnApproveAdmissionClicked(participant));
            newSlotItem.viewer.SetOnDenyButtonClicked   (() => OnDenyAdmissionClicked   (participant));
            return newSlotItem;
        }

        protected override void UpdateViewsHolder(ParticipantSlotViewerHolder newOrRecycled)
        {
            // A recycled holder may now show a different index. Redrawing and rebinding here makes
            // clicks report the new participant instead of the one it last showed.
            Participant participant = participantsList.Value[newOrRecycled.ItemIndex];
            newOrRecycled.viewer.Draw(participant,supportRemoveParticipants.Value);
            newOrRecycled.viewer.SetOnEndCallButtonClicked(() => OnEndCallClicked(participant));
            newOrRecycled.viewer.SetOnApproveButtonClicked(() => OnApproveAdmissionClicked(participant));
            newOrRecycled.viewer.SetOnDenyButtonClicked   (() => OnDenyAdmissionClicked   (participant));
        }

        private void OnEndCallClicked(Participant participant)
        {
            onParticipantEndCallClickedEvent.Invoke(participant);
        }

        private void OnApproveAdmissionClicked(Participant participant)
        {
            onParticipantApproveAdmissionClickedEvent.Invoke(participant);
        }

        private void OnDenyAdmissionClicked(Participant participant)
        {
            onParticipantDenyAdmissionClickedEvent.Invoke(participant);
        }
    }
}

/*
 * Mirrors the procedure panel's media controls between host and guest through the shared
 * MediaState. Init subscribes handlers that, only on the host, record maximize state, step-text
 * visibility, info panel state, text scroll and the active attachment, then call
 * OnMediaStateChanged. SetForGuest, called repeatedly, drives the guest's buttons and panels from
 * those values and disables or hides them unless RoamFree is set; SetForHost restores full access.
 * Init must have run first, since SetForGuest uses the info panel it caches.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Tools;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.UI;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;

[Serializable]
public class VTRPGeneralMediaPermissions : VTRDataPermisision
{
    [SerializeField] private FrontlineButton procedureMediaInfo;
    [SerializeField] private FrontlineButton maximizeProcedureMedia;
    [SerializeField] private FrontlineButton maximizePDFButton;
    [SerializeField] private FrontlineButton stepTextOpener;
    [SerializeField] private ScrollRect textRect;
    [SerializeField] private CanvasGroup procedurePanel;

    [Header("Media Attachment")]
    [SerializeField] private NodeMediaViewer nodeMediaViewer;
    [SerializeField] private FrontlineButton nextProcedureAttachmentButton;
    [SerializeField] private FrontlineButton prevProcedureAttachmentButton;
    
    [Header("Left Panel")]
    [SerializeField] private List<GameObject> elementsToHide;

    /// <summary>
    /// The Panel on the info button, cached in Init; its IsPanelOpen, not the button's value, is
    /// what gets synced.
    /// </summary>
    private Panel mediaInfoPanel;
    
    public void Init()
    {
        mediaInfoPanel = procedureMediaInfo.GetComponent<Panel>();
        // Sets the step text flag to open at start; SetForGuest copies it into
        // stepTextOpener.isOn.
        mediaState.IsStepTextPanelOpen = true;
        maximizeProcedureMedia.onValueChanged += value =>
        {
            if (NoVTRManagerOrIsNotHost)
            {
                return;
            }
            mediaState.IsMediaMaximized = value;
            synchronizer.OnMediaStateChanged();
        };

        maximizePDFButton.clicked += () =>
        {
            if (NoVTRManagerOrIsNotHost)
            {
                return;
            }
            // Maximizing the PDF also marks media as maximized, so both flags are sent in the same
            // state change.
            mediaState.IsPDFMaximized = true;
            mediaState.IsMediaMaximized = true;
            synchronizer.OnMediaStateChanged();
        };

        stepTextOpener.onValueChanged += value =>
        {
            if (NoVTRManagerOrIsNotHost)
            {
                return;
            }
            mediaState.IsStepTextPanelOpen = value;
            synchronizer.OnMediaStateChanged();
        };

        procedureMediaInfo.onValueChanged += val =>
        {
            if (NoVTRManagerOrIsNotHost)
            {
                return;
            }
            
            mediaState.IsMediaInfoOpen = mediaInfoPanel.IsPanelOpen;
            synchronizer.OnMediaStateChanged();
        };
        
        textRect.onValueChanged.AddListener(val =>
        {
            if (NoVTRManagerOrIsNotHost)
            {
                return;
            }
            
            // Only scrolling done with the left mouse button held or the wheel turning is sent.
            if (Input.GetMouseButton(0) == false && Input.mouseScrollDelta.magnitude <= 0.01f)
            {
                return;
            }
            
            mediaState.TextRectPosition = textRect.verticalNormalizedPosition;
            synchronizer.OnMediaStateChanged();
        });

        nextProcedureAttachmentButton.clicked += () =>
        {
            if (NoVTRManagerOrIsNotHost)
            {
                return;
            }
            // Copies the viewer's ActiveAttachment as read when this handler runs and raises
            // IsAttachmentChanged alongside it.
            mediaState.ActiveAttachment = nodeMediaViewer.ActiveAttachment;
            mediaState.IsAttachmentChanged = true;
            synchronizer.OnMediaStateChanged();
        };

        prevProcedureAttachmentButton.clicked += () =>
        {
            if (NoVTRManagerOrIsNotHost)
            {
                return;
            }
            mediaState.ActiveAttachment = nodeMediaViewer.ActiveAttachment;
            mediaState.IsAttachmentChanged = true;
            synchronizer.OnMediaStateChanged();
        };
    }
    
    public void SetForGuest()
    {
        procedureMediaInfo.interactable = mediaState.IsButtonsEnabled;
        maximizeProcedureMedia.interactable = mediaState.IsButtonsEnabled;
        
        // The PDF maximize is treated as a one-time action: the guest clicks the button itself and
        // clears the flag locally, so later ticks don't click again until the flag is set anew.
        // Otherwise the maximize toggle just follows IsMediaMaximized.
        if (mediaState.IsPDFMaximized)
        {
            maximizePDFButton.Click();
            mediaState.IsPDFMaximized = false;
        }
        else
        {
            maximizeProcedureMedia.isOn = mediaState.IsMediaMaximized;
        }
        
        stepTextOpener.isOn = mediaState.IsStepTextPanelOpen;
        textRect.verticalNormalizedPosition = synchronizer.MediaState.TextRectPosition;
        procedurePanel.interactable = RoamFree;
        procedurePanel.blocksRaycasts = RoamFree;
        
        //hide elements
        foreach (var element in elementsToHide)
        {
            element.SetActive(RoamFree);
        }
        
        //closing proceduresInfo window if needed
        if (mediaInfoPanel.IsPanelOpen != mediaState.IsMediaInfoOpen && RoamFree == false)
        {
            mediaInfoPanel.Toggle();
        }
        
        // Press-to-continue buttons are disabled for every guest, RoamFree or not; null entries
        // are skipped.
        if (SceneRefs.instance.PressToContinueButtons != null)
        {
            foreach (var pressToCont in SceneRefs.instance.PressToContinueButtons)
            {
                if (pressToCont != null)
                    pressToCont.interactable = false;
            }
        }
        
        nextProcedureAttachmentButton.interactable = RoamFree;
        prevProcedureAttachmentButton.interactable = RoamFree;
    }

    public void SetForHost()
    {
        procedureMediaInfo.interactable = true;
        maximizeProcedureMedia.interactable = true;
        // The host records its info panel's open state on every tick too, not only when the info
        // button changes.
        synchronizer.MediaState.IsMediaInfoOpen = mediaInfoPanel.IsPanelOpen;
        procedurePanel.interactable = true;
        procedurePanel.blocksRaycasts = true;
        
        foreach (var element in elementsToHide)
        {
            element.SetActive(true);
        }
        
        if (SceneRefs.instance.PressToContinueButtons != null)
        {
            foreach (var pressToCont in SceneRefs.instance.PressToContinueButtons)
            {
                if (pressToCont != null)
                    pressToCont.interactable = true;
            }
        }
        
        nextProcedureAttachmentButton.interactable = true;
        prevProcedureAttachmentButton.interactable = true;
    }

    /// <summary>
    /// Applies an attachment index to the media viewer; reached through
    /// VirtualRoomUIPermissions.SetAttachment.
    /// </summary>
    public void SetAttachment(int newAttachment)
    {
        nodeMediaViewer.SetAttachment(newAttachment);
    }
}

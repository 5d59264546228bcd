/*
 * Shows how many images, videos and PDFs the active procedure node has, and expands or collapses
 * the node media viewer. Awake connects to the media-panel-open and active-node variables and
 * wires the toggle button. A change on that button both animates the viewer and toggles the
 * attached Panel. The static isMediaPanelOpenedByUser keeps the last open or closed choice and
 * applies it to each node that becomes active. Collapsing the viewer mutes video and expanding it
 * unmutes video.
 */
using System;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NodeMediaInfo : MonoBehaviour
{
    public GameObject ImageIcon;//uiv3
    public FrontlineText imageAmount;//uiv3
    public GameObject VideoIcon;//uiv3
    public FrontlineText videoAmount;//uiv3
    public GameObject PDFIcon;//uiv3
    public FrontlineText pdfAmount;//uiv3

    [SerializeField] private NodeMediaViewer nodeMediaViewer;
    [SerializeField] private FrontlineButton toggleMediaViewerButton;
    [SerializeField] private FrontlineIcon collapseIcon;
    [SerializeField] private ScriptableVariable<bool> isVideoMuted;
    [SerializeField] private ScriptableVariable<bool> isProcedureMediaPanelOpen;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    /// <summary>
    /// Static, so every instance shares one value and carries it into the next node; it starts
    /// open.
    /// </summary>
    private static bool isMediaPanelOpenedByUser = true;
    private Panel panel;
    private Panel Panel
    {
        get
        {
            // The lookup is repeated on each access while no Panel is attached, and then returns
            // null, which Show checks.
            if (panel == null)
            {
                TryGetComponent(out panel);
            }
            
            return panel;
        }
    }
    
    private void Awake()
    {
        isProcedureMediaPanelOpen.Connect(this, OnMediaPanelStateChanged);
        activeProcedureNode.Connect(this, ActivateNode);

        if (toggleMediaViewerButton)
        {
            toggleMediaViewerButton.onValueChanged += ToggleMediaViewerPanel;
            // This handler ignores the value and flips the Panel on every change, so the Panel
            // follows the number of changes rather than the button state.
            toggleMediaViewerButton.onValueChanged += (val) =>
            {
                Panel.Toggle();
            };
            if (collapseIcon)
            {
                // The initial rotation is 0 degrees when the button is on and 180 degrees when it
                // is off.
                collapseIcon.rectTransform.eulerAngles = toggleMediaViewerButton.isOn ? Vector3.zero :  new Vector3(0, 0, 180); 
            }

        } 
    }

    private void ToggleMediaViewerPanel(bool state)
    {
        if (state)
        {
            // Killing the running tween stops a pending collapse, so its OnComplete cannot
            // deactivate the viewer after it reopens.
            nodeMediaViewer.transform.DOKill();
            nodeMediaViewer.gameObject.SetActive(true);
            isVideoMuted.Value = false;
            nodeMediaViewer.transform.DOScaleY(1f, 0.2f);
        }
        else
        {
            isVideoMuted.Value = true;
            nodeMediaViewer.transform.DOKill();
            // The viewer is deactivated only after the 0.2-second scale to zero has finished.
            nodeMediaViewer.transform.DOScaleY(0f, 0.2f).OnComplete(() => { nodeMediaViewer.gameObject.SetActive(false); });
        }

        isMediaPanelOpenedByUser = state;

        if (collapseIcon)
        {
            collapseIcon.transform.DORotate(state ? new Vector3(0f,0f,0f) : new Vector3(0f,0f,180f), 0.2f);
        }
    }

    private void OnMediaPanelStateChanged(bool state)
    {
        isMediaPanelOpenedByUser = state;
        
        if (toggleMediaViewerButton)
        {
            // Changes the button without notifying it, so an outside state change does not run
            // ToggleMediaViewerPanel or toggle the Panel again.
            toggleMediaViewerButton.SetIsOnWithoutNotify(isMediaPanelOpenedByUser);
        }
        
        if (collapseIcon)
        {
            collapseIcon.transform.DORotate(state ? new Vector3(0f,0f,0f) : new Vector3(0f,0f,180f), 0.2f);
        }
    }
    
    public void ActivateNode(Node nodeInfo)
    {
        if (toggleMediaViewerButton)
        {
            // Applies the last open or closed choice to the button for the newly active node.
            toggleMediaViewerButton.isOn = isMediaPanelOpenedByUser;
        }
        
        int imageCount = 0;
        int videoCount = 0;
        int pdfCount = 0;
    
        // Counts the files by type; 3D files are not counted, and an unknown type throws. Two
        // images and one 3D file give 2, 0 and 0, so only the image icon and its counter show.
        foreach (FileSchema file in nodeInfo.NodeMediaFilesRefs)
        {
            switch (file.FileType)
            {
                case fileTypeEnum.image:
                    imageCount++;
                    break;
                case fileTypeEnum.video:
                    videoCount++;
                    break;
                case fileTypeEnum.pdf:
                    pdfCount++;
                    break;
                case fileTypeEnum.three_d:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        imageAmount.text = imageCount.ToString();
        imageAmount.gameObject.SetActive(imageCount > 0);
        ImageIcon.gameObject.SetActive(imageCount > 0);//uiv3
        videoAmount.text = videoCount.ToString();
        videoAmount.gameObject.SetActive(videoCount > 0);
        VideoIcon.gameObject.SetActive(videoCount > 0);//uiv3
        pdfAmount.text = pdfCount.ToString();
        pdfAmount.gameObject.SetActive(pdfCount > 0);
        PDFIcon.gameObject.SetActive(pdfCount > 0);//uiv3

        // This counts every file, including 3D files, so a node with only 3D media still shows the
        // viewer and the collapse icon.
        var hasMedia = nodeInfo.NodeMediaFilesRefs.Count > 0;
        
        if (collapseIcon)
        {
            // The collapse icon is hidden on mobile, even when the node has media.
            collapseIcon.gameObject.SetActive(hasMedia && !ApplicationConfig.IsMobile());
        }

        nodeMediaViewer.gameObject.SetActive(hasMedia && toggleMediaViewerButton.isOn);

        // Text-to-speech is turned off when the node is an end node.
        if (nodeInfo.isEndNode)
        {
            CloudTTSManager.Instance.DisableTTS();
        }
    }


    /// <summary>
    /// Hides the counters, their icons and the collapse icon, but leaves the viewer as it is.
    /// </summary>
    public void DeactivateNode()
    {
        imageAmount.gameObject.SetActive(false);
        ImageIcon.gameObject.SetActive(false);//uiv3
        videoAmount.gameObject.SetActive(false);
        VideoIcon.gameObject.SetActive(false);//uiv3
        pdfAmount.gameObject.SetActive(false);
        PDFIcon.gameObject.SetActive(false);//uiv3
        
        if (collapseIcon)
        {
            collapseIcon.gameObject.SetActive(false);
        }
    }
    
    public void Show(bool state)
    {
        // Does nothing when no Panel component is attached.
        if (Panel != null)
        {
            if (state)
            {
                Panel.OpenPanel();
                return;
            }

            Panel.ClosePanel();
        }
    }

}

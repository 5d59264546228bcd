/*
 * Drives the main side panel that hosts the knowledge-base and remote-support subpanels. Draw
 * copies the width and page from MainSidePanelData, then opens or closes the panel, either
 * animated or at once. The overrides supply the subpanel switching, the opener icon rotation and
 * the opener's sliding positions. On mobile the opener is hidden, the panel starts inactive and a
 * close button closes it. The VirtualRoom page always forces the panel closed.
 */
using UnityEngine;

public class MainSidePanelData : SidePanelData
{
    public PageName page;
    /// <summary>
    /// Null keeps the panel's current open state; a value replaces it.
    /// </summary>
    public bool? PanelIsOpen = null;
    public float PanelWidth = 360;
    public bool ChangeStateImmediately = false;
}
public class MainSidePanelViewer : GeneralSidePanelViewer<MainSidePanelData, NoEvents>
{
    [SerializeField]
    private Transform knowledgeBaseSidePanel;

    [SerializeField]
    private Transform remoteSupportSidePanel;

    [SerializeField]
    private TeldazoButton mobileCloseButton;

    private Quaternion openerIconRotationOffset = Quaternion.Euler(0, 0, -90);
     
    private PageName currentPage;

    private void Awake()
    {
        // isMobile is set here, before Start reads it; on desktop the mobile close button is
        // destroyed and no handler is attached.
        isMobile = SELVEVIK.Static.ApplicationConfig.IsMobile();
        if (!isMobile)
        {
            Destroy(mobileCloseButton.gameObject);
            return;
        }
        mobileCloseButton.clicked += Close;
    }

    protected override void Start()
    {
        if (isMobile)
        {
            gameObject.SetActive(false);
        }
        base.Start();
    }

    public override void Draw(MainSidePanelData data)
    {
        lastSize = data.PanelWidth;
        if (isMobile)
        {
            data.ShowOpener = false;
        }
        currentPage = data.page;
        SetOpenerVisibility(data.ShowOpener);
        // VirtualRoom closes without animation and returns early, so PanelIsOpen and
        // ChangeStateImmediately are ignored for that page.
        if (currentPage == PageName.VirtualRoom)
        {
            ForceClose();
            return;
        }
        if (data.PanelIsOpen.HasValue)
        {
            isOpen = data.PanelIsOpen.Value;
        }
        if (isOpen)
        {
            // ChangeStateImmediately selects ForceOpen or ForceClose instead of the animated Open
            // or Close.
            if (data.ChangeStateImmediately)
            {
                ForceOpen();
            }
            else
            {
                
                Open();
            }
            return;
        }
        if (data.ChangeStateImmediately)
        {
            ForceClose();
        }
        else
        {
            Close();
        }

    }

    protected override void InitEvents()
    {
    }

    public override NoEvents GetEvents()
    {
        return new NoEvents();
    }

    /// <summary>
    /// Marks the panel open and activates only the subpanel that matches currentPage. It returns
    /// true only for VirtualRoom, which force-closes instead. Pages not listed leave both subpanels
    /// as they are and return false.
    /// </summary>
    protected override bool ShowCurrentPage()
    {
        isOpen = true;
        switch (currentPage)
        {
            case PageName.KnowledgeBase:
                knowledgeBaseSidePanel.gameObject.SetActive(true);
                remoteSupportSidePanel.gameObject.SetActive(false);
                break;
            case PageName.RemoteSupport:
                knowledgeBaseSidePanel.gameObject.SetActive(false);
                remoteSupportSidePanel.gameObject.SetActive(true);
                break;
            case PageName.VirtualRoom:
                ForceClose();
                return true;
        }
        return false;
    }

    protected override Quaternion RotationOffset()
    {
        return openerIconRotationOffset;
    }

    protected override Vector2 GetOpenerOpenPositions(RectTransform openerTransform)
    {
        return openerTransform.anchoredPosition;
    }

    /// <summary>
    /// The closed opener sits three quarters of its width to the right of its open position; e.g. a
    /// width of 40 shifts it 30 units right.
    /// </summary>
    protected override Vector2 GetOpenerClosedPositions(RectTransform openerTransform)
    {
        return openerTransform.anchoredPosition + 0.75f * openerTransform.sizeDelta.x * Vector2.right;
    }

    protected override void LerpOpener(RectTransform openerTransform, Vector2 startPosition, Vector2 endPosition, float t)
    {
        openerTransform.anchoredPosition = Vector2.Lerp(startPosition, endPosition, t);
    }

    /// <summary>
    /// Clears isOpen and deactivates both subpanels together.
    /// </summary>
    protected override void HidePages()
    {
        isOpen = false;
        knowledgeBaseSidePanel.gameObject.SetActive(false);
        remoteSupportSidePanel.gameObject.SetActive(false);
    }
}

/*
 * Switches between the knowledge base, remote support and virtual room pages for a PageName.
 * Exactly one of the three is left active. Without internet access the knowledge base is forced. A
 * normal switch also closes the immersive room settings panel through its shared variable.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace InnovationJam.UI.ScriptableData
{
    public class PagesPanelEvents
    {
    }

    public class PagesPanelViewer : Viewer<PageName, PagesPanelEvents>
    {
        [SerializeField] private GameObject DesktopKnowledgeBasePage = default;
        [SerializeField] private GameObject MobileKnowledgeBasePage = default;
        [SerializeField] private GameObject RemoteSupportPage = default;
        [SerializeField] private GameObject VirtualRoomPage = default;
        [SerializeField] private GameObject SchedulePanelOpener = default;
        [SerializeField] private GameObject GuestPage = default;

        [Header("Panel Data")] [SerializeField]
        private ScriptableVariable<bool> isImmersiveRoomSettingsPanelOpen = default;
        
        /// <summary>
        /// This holds the page object that the Show methods use, and it is filled lazily from the
        /// desktop knowledge base page.
        /// </summary>
        private GameObject KnowledgeBasePage;

        public override void Draw(PageName page)
        {
            // Draw is the only place that assigns this field, so the Show methods rely on Draw
            // having run first.
            if ( KnowledgeBasePage == null ) {
                KnowledgeBasePage = DesktopKnowledgeBasePage;
            }
            
            // The offline check comes before the switch and returns early, so the requested page
            // is ignored and the settings panel flag is left unchanged.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                ShowKnowledgeBasePage();
                return;
            }

            // Any PageName without a case changes no page, but the settings panel flag below is
            // still cleared.
            switch (page)
            {
                case PageName.KnowledgeBase:
                    ShowKnowledgeBasePage();
                    break;
                case PageName.RemoteSupport:
                    ShowRemoteSupportPage();
                    break;
                case PageName.VirtualRoom:
                    ShowVirtualRoomPage();
                    break;
            }

            isImmersiveRoomSettingsPanelOpen.Value = false;
        }

        private void ShowKnowledgeBasePage()
        {
            KnowledgeBasePage.SetActive(true);
            RemoteSupportPage.SetActive(false);
            VirtualRoomPage.SetActive(false);
        }

        private void ShowRemoteSupportPage()
        {
            KnowledgeBasePage.SetActive(false);
            RemoteSupportPage.SetActive(true);
            VirtualRoomPage.SetActive(false);
        }

        private void ShowVirtualRoomPage()
        {
            KnowledgeBasePage.SetActive(false);
            RemoteSupportPage.SetActive(false);
            VirtualRoomPage.SetActive(true);
        }

        protected override void InitEvents()
        {
            /* Default */
        }

        public override PagesPanelEvents GetEvents()
        {
            return null;
        }
    }
}

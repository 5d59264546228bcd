/*
 * Keeps, for each page group, the current page, the previous page and a back stack, and broadcasts
 * each change through a scriptable event that viewers listen to. Static entry points load the
 * shared settings asset and forward to instance methods, so all callers share one state. OnEnable
 * must run first to seed the per-group stacks and data. SwitchPage pushes the page being left,
 * while GoBack pops without pushing, so repeated backs walk further down the history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using Option = SELVEVIK.FunctionalPatterns.Option;

namespace Frontline.PagesSystem
{
    [CreateAssetMenu(menuName = "Scriptable Data/Pages/Pages Service")]
    public class PagesService : ScriptableSettings<PagesService>
    {
        [SerializeField] private ScriptableEventInvoker<SwitchPageData> switchPageEvent;
        /// <summary>
        /// One SwitchPageData per group, mutated on each switch; listeners receive the same
        /// instance every time.
        /// </summary>
        private Dictionary<PageGroup, SwitchPageData> switchPageData = new Dictionary<PageGroup, SwitchPageData>();
        /// <summary>
        /// Written only by switches and backs, so a group has no active page until its first
        /// switch.
        /// </summary>
        private Dictionary<PageGroup, Page> activePages = new Dictionary<PageGroup, Page>();
        private Dictionary<PageGroup, Stack<Page>> visitedPages = new Dictionary<PageGroup, Stack<Page>>();

        public static Option<Page> GetActivePage(PageGroup group)
        {
            var settings = LoadSettings();

            return settings.activePages.LookUp(group);
        }

        public static bool IsActivePage(Page page)
        {
            var option = GetActivePage(page.Group);
            // Compares the group's active page with the given one; when no page is active, the
            // fallback yields false.
            return option.Select(p => p == page)
                .Reduce(() => false);
        }

        private void OnEnable()
        {
            // Every PageGroup value gets an empty stack and data object, so later indexing by
            // group needs no presence check.
            visitedPages = Enum.GetValues(typeof(PageGroup)).Cast<PageGroup>()
                .ToDictionary(group => group, _ => new Stack<Page>());
            switchPageData = Enum.GetValues(typeof(PageGroup)).Cast<PageGroup>()
                .ToDictionary(group => group, _ => new SwitchPageData());
        }

        public static void SwitchPage(Page page)
        {
            ScriptableSettings<PagesService>.LoadSettings().SwitchPageInternal(page);
        }

        private void SwitchPageInternal(Page page)
        {
            if (page == null)
                return;

            var group = page.Group;
            // The group's data object is rotated in place: with A current, SwitchPage(B) gives
            // previous A and current B.
            var switchPageData = this.switchPageData[group];

            (switchPageData.PreviousPage, switchPageData.CurrentPage) =
                (switchPageData.CurrentPage, page);

            activePages[page.Group] = page;

            // A is pushed for GoBack; switching to the page already current pushes nothing, and
            // the event below is skipped too.
            if (switchPageData.PreviousPage != null && page != switchPageData.PreviousPage)
            {
                visitedPages[page.Group].Push(switchPageData.PreviousPage);
            }


            if (page != switchPageData.PreviousPage)
                switchPageEvent.Invoke(switchPageData);
        }

        /// <summary>
        /// Called without a group, as the loading and media pages do, it goes back in the main menu.
        /// </summary>
        public static void GoBack(PageGroup group = PageGroup.MainMenu)
        {
            ScriptableSettings<PagesService>.LoadSettings().GoBackInternal(group);
        }

        private void GoBackInternal(PageGroup group)
        {
            // Nothing to return to: a group missing from the map or with an empty stack is left
            // unchanged.
            if (visitedPages.Count == 0 || !visitedPages.ContainsKey(group) || visitedPages[group].Count == 0) return;
            try
            {
                // The popped page becomes current, but the page being left is not pushed: after A,
                // B, C, two backs give B, then A, and leave the stack empty.
                var page = visitedPages[group].Pop();

                var switchPageData = this.switchPageData[group];

                (switchPageData.PreviousPage, switchPageData.CurrentPage) =
                    (switchPageData.CurrentPage, page);

                activePages[group] = page;

                // Any exception from popping or from listeners is logged, not rethrown.
                switchPageEvent.Invoke(switchPageData);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        protected override string GetDisplayName()
        {
            return "Pages Settings";
        }
    }
}

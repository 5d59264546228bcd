/*
 * Shows or hides one content object in response to page-switch events: it is shown when the
 * current page of one of its groups is one of its own pages, and hidden when another page of those
 * groups becomes current. Awake turns the serialized page list into lookup sets and subscribes to
 * the event. OnSwitchPageEvent then opens or closes, either by deactivating the object or through
 * a CanvasGroup, optionally fading in with DOTween. Each open and each close raises a C# event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.PagesSystem
{
    public class PageVisibilityViewer : MonoBehaviour
    {
        /// <summary>
        /// Selects how visibility is applied and read back: toggling the content GameObject, or
        /// setting alpha, interactable and blocksRaycasts on its CanvasGroup.
        /// </summary>
        private enum ChangeVisibilityMethod
        {
            SetActiveSelf,
            ChangeCanvasGroupAlpha
        }

        [SerializeField] private List<Page> myPages = new List<Page>();
        [SerializeField] private bool useFadeEffect = true;
        [SerializeField] private bool useMultiplePages;
        [SerializeField] private ChangeVisibilityMethod changeVisibilityMethod;
        [SerializeField] private Transform content;

        [SerializeField] private ScriptableEventListener<SwitchPageData> switchPageEvent;

        /// <summary>
        /// Reads the live state rather than a stored flag; in alpha mode a missing CanvasGroup
        /// counts as closed, and any alpha above zero, even mid-fade, counts as open.
        /// </summary>
        private bool isOpen =>
            changeVisibilityMethod == ChangeVisibilityMethod.SetActiveSelf
                ? content.gameObject.activeSelf
                : canvasGroup && canvasGroup.alpha > 0f;

        /// <summary>
        /// Filled in Awake from myPages; groupsSet holds every group that any of those pages
        /// belongs to.
        /// </summary>
        private HashSet<Page> pagesSet = new HashSet<Page>();
        private HashSet<PageGroup> groupsSet = new HashSet<PageGroup>();
        private const float fadeDuration = 0.5f;
        private CanvasGroup canvasGroup;
        private Page previousPage;

        public event Action PageOpenedEvent;
        public event Action PageClosedEvent;

        private void Awake()
        {
            // Without content nothing can be shown, so the component disables itself before
            // subscribing to anything.
            if (content == null)
            {
                Debug.LogError("Content is not assigned in PageVisibilityViewer", this);
                enabled = false;
                return;
            }

            groupsSet = myPages.Select(p => p.Group).ToHashSet();
            pagesSet = new HashSet<Page>(myPages);
            // After the copy, the sets are the only record of this viewer's pages.
            myPages.Clear();

            switchPageEvent += OnSwitchPageEvent;

            // A CanvasGroup is needed for alpha mode and also for fading in active-self mode; one
            // is added if content lacks it.
            if (changeVisibilityMethod == ChangeVisibilityMethod.ChangeCanvasGroupAlpha || useFadeEffect)
            {
                if (!content.TryGetComponent(out canvasGroup))
                    canvasGroup = content.gameObject.AddComponent<CanvasGroup>();
            }
        }

        private void OnDestroy()
        {
            switchPageEvent -= OnSwitchPageEvent;
        }

        private void OnSwitchPageEvent(SwitchPageData data)
        {
            // Switches in groups this viewer has no page in are ignored, while a switch to a
            // foreign page of one of its groups falls through to the close branch.
            if(!groupsSet.Contains(data.CurrentPage.Group)) return;

            if (pagesSet.Contains(data.CurrentPage))
            {
                // Moving between two pages both owned by this viewer raises no second open event
                // and restarts no fade.
                if(isOpen) return;
                
                previousPage = data.PreviousPage;
                PageOpenedEvent?.Invoke();
                if (changeVisibilityMethod == ChangeVisibilityMethod.ChangeCanvasGroupAlpha)
                    FadeIn(ChangeCanvasGroupVisibility);
                else
                    FadeIn(ChangeVisibility);
            }
            else
            {
                if(!isOpen) return;
                
                PageClosedEvent?.Invoke();
                // Stops a fade-in still running so its tween cannot raise alpha again after the
                // content is hidden.
                if (canvasGroup)
                    canvasGroup.DOKill();
                if (changeVisibilityMethod == ChangeVisibilityMethod.ChangeCanvasGroupAlpha)
                    ChangeCanvasGroupVisibility(false);
                else
                    ChangeVisibility(false);
            }
        }

        private void ChangeVisibility(bool state)
        {
            content.gameObject.SetActive(state);
        }

        private void ChangeCanvasGroupVisibility(bool state)
        {
            canvasGroup.alpha = state ? 1 : 0;
            canvasGroup.interactable = state;
            canvasGroup.blocksRaycasts = state;
        }



        /// <summary>
        /// Starts from alpha zero and shows the content through the callback, then either snaps
        /// alpha to 1 or tweens it to 1 over fadeDuration (0.5 s).
        /// </summary>
        private void FadeIn(Action<bool> callback)
        {
            if (canvasGroup)
                canvasGroup.alpha = 0;
            if (!useFadeEffect)
            {
                callback?.Invoke(true);
                if (canvasGroup)
                    canvasGroup.alpha = 1;
            }
            else
            {   
                callback?.Invoke(true);
                canvasGroup.DOFade(1, fadeDuration);
            }
        }

        /// <summary>
        /// With fading, the hide callback runs only after the alpha tween to zero completes.
        /// </summary>
        private void FadeOut(Action<bool> callback)
        {
            if (!useFadeEffect)
            {
                callback?.Invoke(false);
            }
            else
            {
                canvasGroup.DOFade(0, fadeDuration).OnComplete(() => callback?.Invoke(false));
            }
        }
    }
}

/*
 * Keeps a single context menu on a canvas that survives scene loads, reached through the singleton
 * Instance. Every OpenContextMenu overload forwards to the full one. It closes any current menu,
 * stores the close callback and starts a coroutine that builds the menu from the viewer prefab a
 * frame later. Clicks on an item, presses outside the menu and Escape all call CloseContextMenu.
 * On small mobile that slides the menu away before the shared teardown; otherwise teardown happens
 * at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace SELVEVIK.ContextMenu
{
    public class FrontlineContextMenuManager : SingletonMonoBehavior<FrontlineContextMenuManager>
    {
        /// <summary>
        /// Every CloseContextMenu call invokes this without a null check, including calls from
        /// Escape, so it must be assigned before the first close.
        /// </summary>
        public static Func<bool> IsSmallMobile;
        [SerializeField] private Canvas contextMenuCanvas;
        [SerializeField] private FrontlineButton raycastBlocker;
        [SerializeField] private Viewer<ContextMenuData, ContextMenuEvents> contextMenuItemPrefab;
        private Viewer<ContextMenuData, ContextMenuEvents> contextMenu;

        private Action onContextMenuCloseEvent;
        private Transform content;

        public bool IsOpen => contextMenuCanvas != null && contextMenuCanvas.gameObject.activeSelf;
        private bool isClosing;
        private void Start()
        {
            if (contextMenuCanvas == null)
            {
                Debug.LogError("contextMenuCanvas is null");
            }
            else
            {
                contextMenuCanvas.gameObject.SetActive(false);
                // Menus are instantiated under the canvas's first child, and closing destroys
                // every child of it.
                content = contextMenuCanvas.transform.GetChild(0);
                DontDestroyOnLoad(contextMenuCanvas.gameObject);
            }

            if (raycastBlocker == null)
            {
                Debug.LogError("raycastBlocker is null");
                return;
            }

            raycastBlocker.clicked += CloseContextMenu;
            Destroy(raycastBlocker.gameObject);
        }

        private void Update()
        {
            if (HotkeyManager.IsKey(HotKey.Escape))
            {
                CloseContextMenu();
            }
        }

        /// <summary>
        /// opens the context menu with the given options
        /// </summary>
        public static void OpenContextMenu(params ContextMenuItemData[] options)
        {
            OpenContextMenu(null, true, null, false, options);
        }

        /// <summary>
        /// opens the context menu with the given options
        /// </summary>
        public static void OpenContextMenu(Action onContextMenuClosed, params ContextMenuItemData[] options)
        {
            OpenContextMenu(onContextMenuClosed, true, null, false, options);
        }

        /// <summary>
        /// opens the context menu with the given options
        /// </summary>
        public static void OpenContextMenu(Action onContextMenuClosed, RectTransform clickedUIElement, params ContextMenuItemData[] options)
        {
            OpenContextMenu(onContextMenuClosed, false, clickedUIElement, false, options);
        }
        
        /// <summary>
        /// opens the context menu with the given options
        /// </summary>
        public static void OpenContextMenu(Action onContextMenuClosed = null, bool useMouseLocation = true, RectTransform clickedUIElement = null, bool openFromToggle = false, params ContextMenuItemData[] options)
        { 
            // Killing tweens without completing them keeps a pending mobile close animation from
            // running its OnComplete teardown on the new menu. The desktop close then fires the
            // previous menu's callback before it is replaced.
            if (Instance.contextMenu != null) Instance.contextMenu.transform.DOKill();
            Instance.CloseContextMenuDesktop();
            Instance.onContextMenuCloseEvent = onContextMenuClosed;
            Instance.contextMenuCanvas.gameObject.SetActive(true);
            var data = new ContextMenuData
            {
                Items = options.ToList(),
                ParentCanvas = Instance.contextMenuCanvas,
                UseMouseLocation = useMouseLocation,
                ClickedUIElement = clickedUIElement,
                OpenFromToggle = openFromToggle
            };
            Instance.StartCoroutine(Instance.OpenContextMenuEnumerator(data));
        }

        private IEnumerator OpenContextMenuEnumerator(ContextMenuData data)
        {
            // for this to work is needs to be delayed for a frame, even though the frame is the next coroutine update
            yield return null;
            // The menu exists only after the one-frame wait, so contextMenu stays null until then
            // and a close in between finds nothing to animate.
            contextMenu = Instantiate(contextMenuItemPrefab, content);
            contextMenu.Draw(data);
            contextMenu.GetEvents().OnContextMenuClicked += CloseContextMenu;
            contextMenu.GetEvents().OnPressedOutsideContextMenu += CloseContextMenu;
            ((RectTransform)contextMenu.transform).ForceRebuild();
        }

        /// <summary>
        /// closes the context menu
        /// </summary>
        public void CloseContextMenu()
        {
            // if we are in small mobile we play a close animation before actually closing.
            if (IsSmallMobile())
            {
                // isClosing stops a second close from restarting the slide-out while one is
                // running, and CloseContextMenuDesktop clears it. With no menu built there is
                // nothing to animate, so teardown happens at once.
                if(isClosing) return;
                if (contextMenu == null)
                {
                    CloseContextMenuDesktop();
                    return;
                }
                CloseContextMenuMobile();
                isClosing = true;
                return;
            }

            CloseContextMenuDesktop();
        }

        /// <summary>
        /// Shared teardown destroys the menus, hides the canvas, then fires the stored callback
        /// once and clears it, so repeated closes do not invoke it again.
        /// </summary>
        private void CloseContextMenuDesktop()
        {
            DestroyAllContextMenus();
            contextMenu = null;
            contextMenuCanvas.gameObject.SetActive(false);
            onContextMenuCloseEvent?.Invoke();
            onContextMenuCloseEvent = null;
            CursorUtils.SetCursorToNormal();
            isClosing = false;
        }

        private void DestroyAllContextMenus()
        {
            foreach (Transform t in content)
            {
                Destroy(t.gameObject);
            }
        }

        private void CloseContextMenuMobile()
        {
            // Slides the menu's anchored position to zero over 0.3 seconds and tears down only
            // when the slide completes. Killing earlier tweens first keeps two animations from
            // fighting.
            if (contextMenu == null || !contextMenu.TryGetComponent(out RectTransform rect)) return;
            rect.DOKill();
            rect.GetComponent<RectTransform>()
                .DOAnchorPos(Vector2.zero, 0.3f)
                .OnComplete(CloseContextMenuDesktop);
        }
        
        /// <summary>
        /// Destroys the Canvas component of the persistent canvas before the base cleanup.
        /// </summary>
        protected override void ClearOnDestroy()
        {
            Destroy(contextMenuCanvas);
            base.ClearOnDestroy();
        }
    }
}

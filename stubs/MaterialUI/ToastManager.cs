// Stand-in for MaterialUI's toasts (MaterialUI.ToastManager, SnackbarManager): nothing is drawn. A
// toast is queued, shown for its duration (m_IsActive while it shows) and kept in Toasts, so that a
// test can read what was shown and click a link of it (ClickLink); a snackbar is kept in Snackbars
// and its action button clicked with ClickAction.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace MaterialUI
{
    /// <summary>One toast as it was asked for.</summary>
    public class Toast
    {
        public string content;
        public float duration;
        public Color panelColor;
        public Color textColor;
        public int fontSize;
        public Transform parent;
        public Action<(string, string)> onLinkClicked;
        public (string, string)[] links = new (string, string)[0];

        /// <summary>Clicks the link of that id in the toast's text: its callback gets the link.</summary>
        public void ClickLink(string linkId) => onLinkClicked?.Invoke(links.First(link => link.Item1 == linkId));
    }

    public class ToastManager : MonoBehaviour
    {
        private const float DefaultDuration = 2f;
        private const int DefaultFontSize = 16;

        private static ToastManager s_Instance;
        private static readonly List<Toast> s_Toasts = new List<Toast>();

        private readonly Queue<Toast> m_Queue = new Queue<Toast>();
        private Toast m_Current;
        private float m_TimeShown;

        /// <summary>True while a toast shows.</summary>
        public bool m_IsActive;

        static ToastManager()
        {
            Player.Resetting += () =>
            {
                s_Toasts.Clear();
                s_Instance = null;
            };
        }

        /// <summary>Every toast asked for since the player's reset, oldest first.</summary>
        public static IReadOnlyList<Toast> Toasts => s_Toasts;

        public static Toast LastToast => s_Toasts.LastOrDefault();

        public static bool HasInstance => s_Instance != null;

        public static ToastManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new GameObject("ToastManager").AddComponent<ToastManager>();
                }
                return s_Instance;
            }
        }

        private void Awake()
        {
            if (s_Instance == null)
            {
                s_Instance = this;
            }
        }

        public static void Show(string content, Transform parent = null) => Show(content, DefaultDuration, parent);

        public static void Show(string content, float duration, Transform parent = null) =>
            Show(content, duration, new Color(0.2f, 0.2f, 0.2f), Color.white, DefaultFontSize, parent);

        public static void Show(string content, float duration, Color panelColor, Color textColor, int fontSize = DefaultFontSize, Transform parent = null) =>
            Instance.Enqueue(new Toast { content = content, duration = duration, panelColor = panelColor, textColor = textColor, fontSize = fontSize, parent = parent });

        /// <summary>A toast whose text holds links (&lt;link=id&gt;): clicking one calls onLinkClicked with it.</summary>
        public static void Show(string content, Action<(string, string)> onLinkClicked, Transform parent, params (string, string)[] links) =>
            Show(content, onLinkClicked, DefaultDuration, parent, links);

        public static void Show(string content, Action<(string, string)> onLinkClicked, float duration, Transform parent, params (string, string)[] links) =>
            Instance.Enqueue(new Toast
            {
                content = content,
                duration = duration,
                panelColor = new Color(0.2f, 0.2f, 0.2f),
                textColor = Color.white,
                fontSize = DefaultFontSize,
                parent = parent,
                onLinkClicked = onLinkClicked,
                links = links ?? new (string, string)[0]
            });

        /// <summary>Drops the queue and the toast on screen, and shows this one at once; returns it.</summary>
        public static Toast ShowInstantly(string content, float duration = DefaultDuration, Transform parent = null)
        {
            ClearQueueInstantly();
            Show(content, duration, parent);
            return LastToast;
        }

        /// <summary>Drops the toasts waiting; the one on screen stays.</summary>
        public static void ClearQueue()
        {
            if (HasInstance)
            {
                s_Instance.m_Queue.Clear();
            }
        }

        /// <summary>Drops the toasts waiting and hides the one on screen.</summary>
        public static void ClearQueueInstantly()
        {
            if (HasInstance)
            {
                s_Instance.m_Queue.Clear();
                s_Instance.HideCurrent();
            }
        }

        private void Enqueue(Toast toast)
        {
            s_Toasts.Add(toast);
            m_Queue.Enqueue(toast);
            if (!m_IsActive)
            {
                ShowNext();
            }
        }

        private void Update()
        {
            if (m_IsActive && Time.unscaledTime - m_TimeShown >= m_Current.duration)
            {
                HideCurrent();
                ShowNext();
            }
        }

        private void ShowNext()
        {
            if (m_Queue.Count == 0)
            {
                return;
            }
            m_Current = m_Queue.Dequeue();
            m_TimeShown = Time.unscaledTime;
            m_IsActive = true;
        }

        private void HideCurrent()
        {
            m_Current = null;
            m_IsActive = false;
        }
    }

    /// <summary>One snackbar as it was asked for.</summary>
    public class Snackbar
    {
        public string content;
        public string actionName;
        public Action onActionButtonClicked;

        public void ClickAction() => onActionButtonClicked?.Invoke();
    }

    public static class SnackbarManager
    {
        private static readonly List<Snackbar> s_Snackbars = new List<Snackbar>();

        static SnackbarManager()
        {
            Player.Resetting += s_Snackbars.Clear;
        }

        /// <summary>Every snackbar asked for since the player's reset, oldest first.</summary>
        public static IReadOnlyList<Snackbar> Snackbars => s_Snackbars;

        public static void Show(string content, string actionName, Action onActionButtonClicked) =>
            s_Snackbars.Add(new Snackbar { content = content, actionName = actionName, onActionButtonClicked = onActionButtonClicked });
    }
}

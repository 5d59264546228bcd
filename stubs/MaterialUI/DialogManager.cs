// Stand-in for MaterialUI's dialogs (MaterialUI.DialogManager and its dialogs): nothing is drawn. A
// dialog is a component: DialogManager puts each one asked for on a new GameObject and keeps it in
// Dialogs with its texts and callbacks (a picker of the project's own prefabs is shown with Show); a
// test answers it as the user would by calling its buttons (AffirmativeButtonClicked,
// DismissiveButtonClicked...), which call the callbacks and hide the dialog (callbackHideAnimationOver,
// then OnHide).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace MaterialUI
{
    /// <summary>What every dialog holds: its texts, its icon, and whether it is showing.</summary>
    public class MaterialDialog : MonoBehaviour
    {
        public string titleText;
        public string bodyText;
        public ImageData icon;
        public bool isShowing;

        /// <summary>Called once the dialog has been hidden.</summary>
        public Action callbackHideAnimationOver;

        /// <summary>Raised once the dialog has been hidden, after callbackHideAnimationOver.</summary>
        public event Action OnHide;

        public void Show() => Show(false, null);

        /// <summary>Shows the dialog; expanded, it is laid out over its parent by expandLayout.</summary>
        public void Show(bool expand, Action<RectTransform> expandLayout)
        {
            isShowing = true;
            if (expand && transform is RectTransform rectTransform)
            {
                expandLayout?.Invoke(rectTransform);
            }
        }

        public void Hide()
        {
            if (!isShowing)
            {
                return;
            }
            isShowing = false;
            callbackHideAnimationOver?.Invoke();
            OnHide?.Invoke();
        }
    }

    public class DialogAlert : MaterialDialog
    {
        public string affirmativeButtonText;
        public string dismissiveButtonText;
        public Action onAffirmativeButtonClicked;
        public Action onDismissiveButtonClicked;

        public void AffirmativeButtonClicked()
        {
            onAffirmativeButtonClicked?.Invoke();
            Hide();
        }

        public void DismissiveButtonClicked()
        {
            onDismissiveButtonClicked?.Invoke();
            Hide();
        }
    }

    public class DialogPrompt : MaterialDialog
    {
        public string firstFieldName;
        /// <summary>The text in the field: the default given, or what the user typed.</summary>
        public string firstFieldText;
        public string affirmativeButtonText;
        public string dismissiveButtonText;
        public Action<string> onAffirmativeButtonClicked;
        public Action onDismissiveButtonClicked;

        public void AffirmativeButtonClicked()
        {
            onAffirmativeButtonClicked?.Invoke(firstFieldText);
            Hide();
        }

        public void DismissiveButtonClicked()
        {
            onDismissiveButtonClicked?.Invoke();
            Hide();
        }
    }

    public class DialogTimePicker : MaterialDialog
    {
        /// <summary>The time on the picker: the one given, or the one the user picked.</summary>
        public DateTime currentTime;
        public Color accentColor;
        public bool clearButtonShown;
        public Action<DateTime> onAffirmativeClicked;

        /// <summary>Whether the hours dial is up (else the minutes one).</summary>
        public bool hoursDialShown;

        public void Initialize(DateTime time, Action<DateTime> onAffirmativeClicked, Color accentColor)
        {
            currentTime = time;
            this.onAffirmativeClicked = onAffirmativeClicked;
            this.accentColor = accentColor;
        }

        public void OnHoursClicked() => hoursDialShown = true;

        public void ShowClearBtn(bool show) => clearButtonShown = show;

        public void AffirmativeButtonClicked()
        {
            onAffirmativeClicked?.Invoke(currentTime);
            Hide();
        }

        public void DismissiveButtonClicked() => Hide();
    }

    public class DialogDatePicker : MaterialDialog
    {
        /// <summary>The date on the picker (midnight): the one given, or the one the user picked.</summary>
        public DateTime currentDate;
        public Color accentColor;
        public Action<DateTime> onAffirmativeClicked;
        public Action onDismissiveClicked;

        /// <summary>Whether the month's days are up (else the list of years).</summary>
        public bool calendarShown;

        public void Initialize(int year, int month, int day, Action<DateTime> onAffirmativeClicked, Action onDismissiveClicked, Color accentColor)
        {
            currentDate = new DateTime(year, month, day);
            this.onAffirmativeClicked = onAffirmativeClicked;
            this.onDismissiveClicked = onDismissiveClicked;
            this.accentColor = accentColor;
        }

        public void OnDateClicked() => calendarShown = true;

        public void AffirmativeButtonClicked()
        {
            onAffirmativeClicked?.Invoke(currentDate.Date);
            Hide();
        }

        public void DismissiveButtonClicked()
        {
            onDismissiveClicked?.Invoke();
            Hide();
        }
    }

    public class DialogProgress : MaterialDialog
    {
        public bool startStationaryAtZero;
    }

    public static class DialogManager
    {
        private static readonly List<MaterialDialog> s_Dialogs = new List<MaterialDialog>();

        static DialogManager()
        {
            Player.Resetting += s_Dialogs.Clear;
        }

        /// <summary>Every dialog asked for since the player's reset, oldest first.</summary>
        public static IReadOnlyList<MaterialDialog> Dialogs => s_Dialogs;

        public static MaterialDialog LastDialog => s_Dialogs.LastOrDefault();

        /// <summary>The newest dialog of that kind still showing, if any.</summary>
        public static T Showing<T>() where T : MaterialDialog => s_Dialogs.OfType<T>().LastOrDefault(d => d.isShowing);

        public static DialogAlert ShowAlert(string bodyText, string titleText) =>
            ShowAlert(bodyText, null, "OK", titleText, null, null, null);

        public static DialogAlert ShowAlert(string bodyText, Action buttonPositiveAction, string affirmativeButtonText, string titleText) =>
            ShowAlert(bodyText, buttonPositiveAction, affirmativeButtonText, titleText, null, null, null);

        public static DialogAlert ShowAlert(string bodyText, Action buttonPositiveAction, string affirmativeButtonText, string titleText, ImageData icon,
            Action onDismissiveButtonClicked, string dismissiveButtonText) =>
            Add<DialogAlert>(dialog =>
            {
                dialog.bodyText = bodyText;
                dialog.titleText = titleText;
                dialog.icon = icon;
                dialog.affirmativeButtonText = affirmativeButtonText;
                dialog.onAffirmativeButtonClicked = buttonPositiveAction;
                dialog.dismissiveButtonText = dismissiveButtonText;
                dialog.onDismissiveButtonClicked = onDismissiveButtonClicked;
            });

        public static DialogPrompt ShowPrompt(string firstFieldName, Action<string> onAffirmativeButtonClicked, string affirmativeButtonText, string titleText,
            ImageData icon, Action onDismissiveButtonClicked, string dismissiveButtonText, string firstFieldDefaultText) =>
            Add<DialogPrompt>(dialog =>
            {
                dialog.firstFieldName = firstFieldName;
                dialog.firstFieldText = firstFieldDefaultText;
                dialog.titleText = titleText;
                dialog.icon = icon;
                dialog.affirmativeButtonText = affirmativeButtonText;
                dialog.onAffirmativeButtonClicked = onAffirmativeButtonClicked;
                dialog.dismissiveButtonText = dismissiveButtonText;
                dialog.onDismissiveButtonClicked = onDismissiveButtonClicked;
            });

        public static DialogTimePicker ShowTimePicker(DateTime time, Action<DateTime> onAffirmativeClicked, Color accentColor) =>
            Add<DialogTimePicker>(dialog => dialog.Initialize(time, onAffirmativeClicked, accentColor));

        public static DialogDatePicker ShowDatePicker(int year, int month, int day, Action<DateTime> onAffirmativeClicked, Color accentColor) =>
            ShowDatePicker(year, month, day, onAffirmativeClicked, null, accentColor);

        public static DialogDatePicker ShowDatePicker(int year, int month, int day, Action<DateTime> onAffirmativeClicked, Action onDismissiveClicked, Color accentColor) =>
            Add<DialogDatePicker>(dialog => dialog.Initialize(year, month, day, onAffirmativeClicked, onDismissiveClicked, accentColor));

        public static DialogProgress ShowProgressLinear(string bodyText, string titleText, ImageData icon, bool startStationaryAtZero = true) =>
            Add<DialogProgress>(dialog =>
            {
                dialog.bodyText = bodyText;
                dialog.titleText = titleText;
                dialog.icon = icon;
                dialog.startStationaryAtZero = startStationaryAtZero;
            });

        /// <summary>Puts a new dialog on its own GameObject, sets it up, shows it and keeps it.</summary>
        private static T Add<T>(Action<T> setUp) where T : MaterialDialog
        {
            T dialog = new GameObject(typeof(T).Name).AddComponent<T>();
            setUp(dialog);
            dialog.Show();
            s_Dialogs.Add(dialog);
            return dialog;
        }
    }
}

// Stand-in for MaterialUI's dialogs (MaterialUI.DialogManager and its dialogs): nothing is drawn. Each
// dialog asked for is kept in Dialogs with its texts and callbacks; a test answers it as the user
// would by calling its buttons (AffirmativeButtonClicked, DismissiveButtonClicked...), which call the
// callbacks and hide the dialog (callbackHideAnimationOver).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace MaterialUI
{
    /// <summary>What every dialog holds: its texts, its icon, and whether it is showing.</summary>
    public class MaterialDialog
    {
        public string titleText;
        public string bodyText;
        public ImageData icon;
        public bool isShowing = true;

        /// <summary>Called once the dialog has been hidden.</summary>
        public Action callbackHideAnimationOver;

        public void Hide()
        {
            if (!isShowing)
            {
                return;
            }
            isShowing = false;
            callbackHideAnimationOver?.Invoke();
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

        public void ShowClearBtn(bool show) => clearButtonShown = show;

        public void AffirmativeButtonClicked()
        {
            onAffirmativeClicked?.Invoke(currentTime);
            Hide();
        }

        /// <summary>The clear button: the picker answers DateTime.MinValue (no time).</summary>
        public void ClearButtonClicked()
        {
            onAffirmativeClicked?.Invoke(DateTime.MinValue);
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
            Add(new DialogAlert
            {
                bodyText = bodyText,
                titleText = titleText,
                icon = icon,
                affirmativeButtonText = affirmativeButtonText,
                onAffirmativeButtonClicked = buttonPositiveAction,
                dismissiveButtonText = dismissiveButtonText,
                onDismissiveButtonClicked = onDismissiveButtonClicked
            });

        public static DialogPrompt ShowPrompt(string firstFieldName, Action<string> onAffirmativeButtonClicked, string affirmativeButtonText, string titleText,
            ImageData icon, Action onDismissiveButtonClicked, string dismissiveButtonText, string firstFieldDefaultText) =>
            Add(new DialogPrompt
            {
                firstFieldName = firstFieldName,
                firstFieldText = firstFieldDefaultText,
                titleText = titleText,
                icon = icon,
                affirmativeButtonText = affirmativeButtonText,
                onAffirmativeButtonClicked = onAffirmativeButtonClicked,
                dismissiveButtonText = dismissiveButtonText,
                onDismissiveButtonClicked = onDismissiveButtonClicked
            });

        public static DialogTimePicker ShowTimePicker(DateTime time, Action<DateTime> onAffirmativeClicked, Color accentColor) =>
            Add(new DialogTimePicker { currentTime = time, onAffirmativeClicked = onAffirmativeClicked, accentColor = accentColor });

        public static DialogDatePicker ShowDatePicker(int year, int month, int day, Action<DateTime> onAffirmativeClicked, Color accentColor) =>
            ShowDatePicker(year, month, day, onAffirmativeClicked, null, accentColor);

        public static DialogDatePicker ShowDatePicker(int year, int month, int day, Action<DateTime> onAffirmativeClicked, Action onDismissiveClicked, Color accentColor) =>
            Add(new DialogDatePicker
            {
                currentDate = new DateTime(year, month, day),
                onAffirmativeClicked = onAffirmativeClicked,
                onDismissiveClicked = onDismissiveClicked,
                accentColor = accentColor
            });

        public static DialogProgress ShowProgressLinear(string bodyText, string titleText, ImageData icon, bool startStationaryAtZero = true) =>
            Add(new DialogProgress { bodyText = bodyText, titleText = titleText, icon = icon, startStationaryAtZero = startStationaryAtZero });

        private static T Add<T>(T dialog) where T : MaterialDialog
        {
            s_Dialogs.Add(dialog);
            return dialog;
        }
    }
}

/*
 * Serializable data for a module's activate and deactivate events and its menu buttons, each a
 * plain button or a toggle with on and off events, optional toggle groups and an optional name and
 * script binding. The class holds configuration only; its sole behaviour hooks a refresh of the
 * scene objects list onto a toggle.
 */
using System;
using SELVEVIK.Lists.SceneObjects;
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK.RuntimeManagment
{
    public class InteractionModule : MonoBehaviour
    {
        [Serializable]
        public class CustomButton
        {
            [Tooltip("The name that will show in the menu where the button appears")]
            public string Name;

            [Tooltip("You can assign a button event to be called when the button is pressed.")]
            public ButtonEvent ButtonEvent;

            [Tooltip("The name that will show when the button is on. If empty, will show the default Name field")]
            public string NameForOn;

            [Tooltip("If true, the button will be on by default")]
            public bool DefaultOn;

            [Tooltip("Toggles have two states: on and off. If true, the button will be a toggle, otherwise it will be a button.")]
            public bool IsToggle = true;

            /// <summary>
            /// Values other than 0 group buttons; UseToggleGroups on the module holds the switch
            /// for grouping.
            /// </summary>
            [Tooltip("Buttons with the same toggle group will allow only one button to be on at a time.\nIf 0, will not be assigned to any group")]
            public int ToggleGroup;

            public ToggleEvents ToggleEvents;

            [HideInInspector] public bool IsOn;

            /// <summary>
            /// The same listener is added to both toggle events, so switching either way refreshes
            /// the list; it does nothing while no SceneObjectsListManager instance exists. Calling
            /// this twice adds the listener twice.
            /// </summary>
            public void AddRefreshPartsCatalogListEvent()
            {
                var act = new UnityAction(() =>
                {
                    if (SceneObjectsListManager.Instance != null)
                    {
                        SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
                    }
                });
                
                ToggleEvents.OnToggleOn.AddListener(act);
                ToggleEvents.OnToggleOff.AddListener(act);
            }
        }

        [Serializable]
        public class ButtonEvent
        {
            public UnityEvent OnPressed;
        }

        [Serializable]
        public class ToggleEvents
        {
            public UnityEvent OnToggleOn;
            public UnityEvent OnToggleOff;
            public MonoBehaviour SyncToScript;
            public string VarName;
        }

        public UnityEvent OnMoudleActivate;
        public UnityEvent OnMoudleDeactivate;

        public CustomButton[] OperationButtons;
        public bool UseToggleGroups = true;
    }
}

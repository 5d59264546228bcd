/*
 * Publish dialog for the active digital twin: it proposes the next version number, checks what the
 * user types, and sends the chosen version and change notes as a publish request. _currentVersion
 * is read from the active Procedure when that variable changes, and every check and suggestion is
 * computed against it. Showing the form prefills the version field. Finishing an edit writes the
 * accepted or replaced version back to the Procedure, and change notes are copied to its
 * description on each change. Pressing publish sends both field texts and hides the form.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    public class DigitalTwinItemPublishFormViewer : MonoBehaviour
    {
        [Header("UI Elements")]
        [SerializeField] private GameObject contentHolder;
        [SerializeField] private GameObject darkenedBackground;
        [SerializeField] private FrontlineButton cancelButton;
        [SerializeField] private FrontlineButton publishButton;
        [SerializeField] private FrontlineText currentVersionText;
        [SerializeField] private FrontlineInputField versionNumberInputField;
        [SerializeField] private FrontlineInputField changeNotesInputField;
        
        [Header("Events")]
        [SerializeField] private ScriptableEventInvoker<string, string> requestItemPublishEvent;
        
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isPublishFormVisible;
        [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;

        private string _currentVersion;
        
        /// <summary>
        /// Accepts one or more dot-separated groups of digits: "3" and "1.0.2" match, while "1.",
        /// ".5" and "v1" do not.
        /// </summary>
        private const string versionPattern = @"^\d+(\.\d+)*$";

        /// <summary>
        /// The active twin is read before the form is hidden, so _currentVersion is already set if
        /// a twin was active at load.
        /// </summary>
        private void Awake()
        {
            InitButtons();
            InitEvents();
            
            OnDigitalTwinChanged(activeDigitalTwin.Value);
            isPublishFormVisible.Value = false;
        }

        private void InitButtons()
        {
            cancelButton.clicked += () => {
                isPublishFormVisible.Value = false;
            };

            publishButton.clicked += OnPublishedClicked;

            versionNumberInputField.onEndEdit.AddListener(OnVersionNumberChanged);
            changeNotesInputField.onValueChanged += OnChangeNotesChanged;
        }
        
        private void InitEvents()
        {
            isPublishFormVisible.Connect(this,SetPanelVisibility);
            activeDigitalTwin.Connect(this,OnDigitalTwinChanged);
        }

        private void OnChangeNotesChanged(string description)
        {
            activeDigitalTwin.Value.ProcedureDescription = description;
        }

        /// <summary>
        /// Runs when editing ends. Input that fails validation is replaced by the suggested next
        /// version: with a current "1.2", typing "1.1" or "abc" leaves "1.3". The result is written
        /// back without raising change events.
        /// </summary>
        private void OnVersionNumberChanged(string version)
        {
            activeDigitalTwin.Value.CurrentVersion = ValidateVersion(version) ? version : GetNextVersion(_currentVersion);
            versionNumberInputField.SetTextWithoutNotify(activeDigitalTwin.Value.CurrentVersion);
        }

        private void OnPublishedClicked()
        {
            requestItemPublishEvent.Invoke(versionNumberInputField.text,changeNotesInputField.text);
            isPublishFormVisible.Value = false;
        }

        private void SetPanelVisibility(bool state)
        {
            contentHolder.SetActive(state);
            darkenedBackground.SetActive(state);

            if (state)
            {
                versionNumberInputField.SetTextWithoutNotify(GetNextVersion(_currentVersion));
            }
        }
        
        private bool ValidateVersion(string version)
        {
            // The regex test comes first, and the && short-circuit means IsNewVersionGreater only
            // parses text made of digits and dots.
            return Regex.IsMatch(version, versionPattern) && IsNewVersionGreater(_currentVersion, version);
        }
        
        /// <summary>
        /// Compares the groups as numbers after padding the shorter list with zeros. "1.10" beats
        /// "1.2" because 10 &gt; 2, while "1.2.0" against "1.2" is equal and returns false, so a
        /// new version must be strictly greater.
        /// </summary>
        private bool IsNewVersionGreater(string currentVersion, string newVersion)
        {
            var currentParts = currentVersion.Split('.').Select(int.Parse).ToList();
            var newParts = newVersion.Split('.').Select(int.Parse).ToList();

            var maxLength = Math.Max(currentParts.Count, newParts.Count);

            while (currentParts.Count < maxLength)
                currentParts.Add(0);

            while (newParts.Count < maxLength)
                newParts.Add(0);

            for (var i = 0; i < maxLength; i++)
            {
                if (newParts[i] > currentParts[i])
                    return true;
                if (newParts[i] < currentParts[i])
                    return false;
            }
            return false;
        }

        /// <summary>
        /// A new twin always gets "1.0", whatever the cached version is. Otherwise only the last
        /// group is incremented as an integer, so "2.4.9" becomes "2.4.10".
        /// </summary>
        private string GetNextVersion(string currentVersion)
        {
            if (activeDigitalTwin.Value.IsNewDigitalTwin)
            {
                return "1.0";
            }

            var parts = currentVersion.Split('.');
            
            var lastPart = int.Parse(parts[^1]) + 1;
            parts[^1] = lastPart.ToString();
            return string.Join('.', parts);
        }
        
        /// <summary>
        /// A null twin is ignored and the previous cached version is kept. An unpublished twin
        /// shows "-" instead of its version.
        /// </summary>
        private void OnDigitalTwinChanged(Procedure digitalTwin)
        {
            if (digitalTwin == null)
            {
                return;
            }
            
            _currentVersion = digitalTwin.CurrentVersion;
            currentVersionText.SetText(digitalTwin.IsPublished ? _currentVersion : "-");
        }
    }
}

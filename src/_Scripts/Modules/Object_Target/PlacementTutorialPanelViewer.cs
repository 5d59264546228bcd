/*
 * Drives the AR placement tutorial panel from shared scriptable variables and from UI input.
 * Showing the panel fills the target dropdown from either the full or the default target list,
 * depending on the sub-targets toggle, and then previews the chosen target. Choosing a target
 * stores a deferred activation action. The continue button runs that action, which raises the
 * select event and ends the tutorial. Preview images are downloaded before the outline animation
 * plays. Handlers are subscribed in Awake, dropped while editor mode is on, and removed in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Data.ObjectTarget;
using SELVEVIK.FunctionalPatterns;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _Scripts.Modules.Object_Target
{
    public class PlacementTutorialPanelViewer : MonoBehaviour
    {
        [Header("UI")]
        [SerializeField] GameObject contentHolder;
        [SerializeField] FrontlineCustomImage tutorialOutlineThumbnailImage;
        [SerializeField] FrontlineCustomImage tutorialAffectedPartThumbnailImage;
        [SerializeField] GameObject tutorialOptionsRow;
        [SerializeField] FrontlineButton continueButton;
        [SerializeField] FrontlineButton closeButton;
        [SerializeField] FrontlineButton showSubTargetsButton;
        [SerializeField] FrontlineCustomImage darkBackgroundImage;
        [SerializeField] FrontlineDropdown objectTargetDropdown;

        [Header("Scriptable Variables")]
        [SerializeField] ScriptableVariable<List<ObjectTargetItem>> objectTargetItemList;
        /// <summary>
        /// Shown while the sub-targets toggle is off; its items still have to pass
        /// ItemCanBeSelected to be listed.
        /// </summary>
        [SerializeField] ScriptableVariable<List<ObjectTargetItem>> defaultObjectTargetList;
        [SerializeField] ScriptableVariable<bool> isPlacingAr;
        [SerializeField] ScriptableVariable<bool> isPlacementTutorialActive;
        [SerializeField] ScriptableVariable<bool> isArOpen;
        [SerializeField] ScriptableVariable<bool> isEditorMode;
        [SerializeField] ScriptableVariable<bool> isProcedureOpen;
        [SerializeField] ScriptableVariable<ObjectTargetItem> activeObjectTargetItem;
        [SerializeField] ScriptableVariable<bool> isTargetSelectionEnabled;
        [SerializeField] ScriptableVariable<string> trackingModeVariable;
        [SerializeField] ScriptableVariable<bool> requiresPlacementTutorial;
        [SerializeField] ScriptableVariable<Node> activeProcedureNode;
        
        [Header("Scriptable Events")]
        [SerializeField] ScriptableEventInvoker requestTrackingSystemResetEvent;
        [SerializeField] ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestSelectObjectTargetItemEvent;
        [SerializeField] ScriptableEventInvoker<bool> setARPlacementEvent;
        
        /// <summary>
        /// Set by OnDropDownSelected(item) and DrawProcedurePanel; it stays null until a target is
        /// chosen, and until then the continue button does nothing.
        /// </summary>
        private Action requestObjectTargetActivation;
        /// <summary>
        /// Decides which list feeds the dropdown and which list a dropdown index is mapped back
        /// into.
        /// </summary>
        private bool isShowingSubTargets => showSubTargetsButton.isOn;

        void Awake()
        {
            InitButtons();
            InitEvents();
            // Set after the subscriptions in InitEvents, so a change notification from this write
            // reaches TogglePanelVisibility.
            isPlacementTutorialActive.Value = false;
        }
        void InitButtons()
        {
            continueButton.clicked += OnContinueButtonClicked;
            closeButton.gameObject.SetActive(false);
            showSubTargetsButton.SetIsOnWithoutNotify(false);
            // The listener receives an option index, and OnDropDownSelected(int) maps it back to
            // an item.
            objectTargetDropdown.onValueChanged.AddListener(OnDropDownSelected);
        }

        void InitEvents()
        {
            isPlacementTutorialActive.OnValueChanged += TogglePanelVisibility; // UI output
            isArOpen.OnValueChanged += OnArClosed; // Scriptable input

            isEditorMode.OnValueChanged += OnEditorModeChanged; // Scriptable input
            objectTargetItemList.OnValueChanged += UpdateDropdown; // Scriptable input

            isProcedureOpen.OnValueChanged += OnProcedureOpen; // Scriptable input

            showSubTargetsButton.onValueChanged += OnShowSubTargetsChanges; // UI input 

            activeObjectTargetItem.OnValueChanged += UpdateTutorialSelectedItem;// Scriptable Input
        }
        /// <summary>
        /// Removes only the handlers added by InitEvents; the continue-click and dropdown listeners
        /// from InitButtons stay attached.
        /// </summary>
        void OnDestroy()
        {
            DeInitEvents();
        }
        void DeInitEvents()
        {
            isPlacementTutorialActive.OnValueChanged -= TogglePanelVisibility; // UI output
            isArOpen.OnValueChanged -= OnArClosed; // Scriptable input

            isEditorMode.OnValueChanged -= OnEditorModeChanged; // Scriptable input
            objectTargetItemList.OnValueChanged -= UpdateDropdown; // Scriptable input

            isProcedureOpen.OnValueChanged -= OnProcedureOpen; // Scriptable input

            showSubTargetsButton.onValueChanged -= OnShowSubTargetsChanges; // UI input 

            activeObjectTargetItem.OnValueChanged -= UpdateTutorialSelectedItem;// Scriptable Input
        }
        
        void OnProcedureOpen(bool state)
        {
            isTargetSelectionEnabled.Value = true;
            showSubTargetsButton.isOn = state;
        }


        void OnArClosed(bool state)
        {
          // Only closing AR affects the tutorial: it is hidden. Opening AR leaves the tutorial
          // state unchanged.
          if (!state) isPlacementTutorialActive.Value = false;
        }

        void TogglePanelVisibility(bool state)
        {
            Debug.Log($"TogglePanelVisibility: {state}");
            // With no targets at all, the panel is never shown, and the code goes straight to
            // placement by clearing both tutorial flags.
            if (state && objectTargetItemList.Value.Count == 0)
            {
                OnStartPlaceModel();
                return;
            }
            
            if (darkBackgroundImage)
                darkBackgroundImage.enabled = state;
            PopContent(state);
            isPlacementTutorialActive.SetValueWithValidation(state);

            // Hiding ends here; showing goes on to refresh the dropdown and preview a target.
            if (!state) return;
            UpdateDropdown();
            // Inside a procedure with target selection disabled, the procedure's active target is
            // shown instead of the dropdown choice. Otherwise, the active item is previewed only
            // if it is selectable.
            if (isProcedureOpen.Value && !isTargetSelectionEnabled.Value)
            {
                DrawProcedurePanel();
                return;
            }
            if (ItemCanBeSelected(activeObjectTargetItem.Value))
                OnDropDownSelected(activeObjectTargetItem.Value);
        }

        void PopContent(bool state)
        {
            contentHolder.SetActive(state);
        }

        void DrawProcedurePanel()
        {
            requestObjectTargetActivation = CreateObjectTargetActivationRequest(activeObjectTargetItem.Value);
            // The dropdown and options row are hidden when the procedure node is of the Tutorial
            // type.
            SetTargetDropdownState(activeProcedureNode.Value.NodeType != (int)Node.Type.Tutorial);
            StartTutorialAnimation(activeObjectTargetItem.Value);
        }
        
        void OnShowSubTargetsChanges(bool state)
        {  
            // When sub-targets are turned off while the dropdown text matches no default target,
            // the first default target is selected. For example, if "Engine-sub" is shown and the
            // defaults are ["Engine","Wheel"], "Engine" is selected.
            if (!state && AllDefaultTargetsDifferentFromSelectedTarget())
                OnDropDownSelected(defaultObjectTargetList.Value[0]);    
            UpdateDropdown();
        }

        bool AllDefaultTargetsDifferentFromSelectedTarget()
        {
            // The Count check matters because All returns true on an empty list, which would
            // otherwise lead to indexing [0] of an empty list.
            return defaultObjectTargetList.Value.Count > 0 &&
                   defaultObjectTargetList.Value.All(item => item.ObjectTargetName != objectTargetDropdown.textRef.text);
        }

        void SetTargetDropDownInteractable(bool state)
        {
           objectTargetDropdown.SetInteractable(state);
        }

        /// <summary>
        /// Captures the item now; the continue button invokes the action later, raising the select
        /// event and then ending the tutorial.
        /// </summary>
        Action CreateObjectTargetActivationRequest(ObjectTargetItem item) => () =>
        {
            var data = new ObjectTargetItemPropertyChangeData { DataToChange = item };
            requestSelectObjectTargetItemEvent?.Invoke(data);
            OnStartPlaceModel();
        };
        void OnContinueButtonClicked()
        {
            requestObjectTargetActivation?.Invoke();
        }

        void OnStartPlaceModel()
        {
            isPlacementTutorialActive.Value = false;
            requiresPlacementTutorial.Value = false;
        }

        /// <summary>
        /// The parameter is ignored; it exists so the method matches the list variable's
        /// change-event signature.
        /// </summary>
        void UpdateDropdown(List<ObjectTargetItem> i = null)
        {
            PopulateDropdown(isShowingSubTargets
                ? objectTargetItemList.Value
                : defaultObjectTargetList.Value);
        }
 
        void PopulateDropdown(List<ObjectTargetItem> targetItems)
        {
            objectTargetDropdown.ClearOptions();
            // Options are filtered with ItemCanBeSelected, and OnDropDownSelected(int) rebuilds
            // the same filtered list in the same order so that indices line up.
            var options = targetItems
                .Where(ItemCanBeSelected)
                .Select(target => target.ObjectTargetName).ToList();

            objectTargetDropdown.AddOptions(options);
            SetDefaultSelectedItem(options);
            // The dropdown is interactable only when there are two or more options to choose
            // between.
            SetTargetDropDownInteractable(options.Count > 1);

        }

        void SetDefaultSelectedItem(List<string> options)
        {
            // Matching is by name, using the first option with that name. For options ["A","B"],
            // an active "B" gives index 1 and an active "C" falls back to 0. Setting the value
            // without notify keeps OnDropDownSelected from firing.
            if(options.Count == 0 || activeObjectTargetItem.Value == null) return;
            
            options.GetIndexOf(activeObjectTargetItem.Value.ObjectTargetName)
                .Match( 
                    i => objectTargetDropdown.SetValueWithoutNotify(i),
                    () => objectTargetDropdown.SetValueWithoutNotify(0));
        }

        /// <summary>
        /// An item must be non-null, flagged as selectable, and present in the full target list.
        /// </summary>
        bool ItemCanBeSelected(ObjectTargetItem item) =>
            item != null && item.CanBeSelected && objectTargetItemList.Value.Contains(item); 

        void OnDropDownSelected(int index)
        {
            var targetList = (isShowingSubTargets ? objectTargetItemList.Value : defaultObjectTargetList.Value)
                .Where(ItemCanBeSelected).ToList();
            // An empty list or an out-of-range index is ignored, and the current selection is
            // kept.
            if (targetList.Count <= 0 || index < 0 || index >= targetList.Count) return;
            OnDropDownSelected(targetList[index]);
        }

        void OnDropDownSelected(ObjectTargetItem item)
        {
            // Ignored when there are no targets at all or the item is null; otherwise the stored
            // activation action is replaced.
            if (objectTargetItemList.Value.Count == 0 || item == null) return;
            requestObjectTargetActivation = CreateObjectTargetActivationRequest(item);
            UpdateTutorialSelectedItem(item);
        }

        void UpdateTutorialSelectedItem(ObjectTargetItem item)
        {
            // Previews run only while AR is open. This method is also reached directly whenever
            // the active item variable changes.
            if (!isArOpen.Value) return;

            var isShowDropDown = true;
            if (isProcedureOpen.Value)
            {
                var node = activeProcedureNode.Value;
                // In a procedure, Tutorial nodes hide the dropdown; a missing node keeps the
                // dropdown visible.
                isShowDropDown = node == null || node.NodeType != (int)Node.Type.Tutorial;
            }
            
            SetTargetDropdownState(isShowDropDown);
            StartTutorialAnimation(item);
        }

        void SetTargetDropdownState(bool state)
        {
            objectTargetDropdown.gameObject.SetActive(state);
            tutorialOptionsRow.SetActive(state);
        }

        void StartTutorialAnimation(ObjectTargetItem item)
        {
            // The thumbnails and animation are applied only in the callback, once the preview
            // images have been downloaded.
            ObjectTargetNetworkDataManager.DownloadObjectTargetPreviewImagesWithCallback(item, () =>
            {
                if (item == null) return;
                SetThumbnailImage(item.AffectedPartsPreviewImage, tutorialAffectedPartThumbnailImage);
                SetThumbnailImage(item.TargetPreviewImage, tutorialOutlineThumbnailImage);
                TutorialAnimationSequence();
            });
        }

        void SetTargetPreviewImageColor(Color color)
        {
            tutorialOutlineThumbnailImage.color = color;
        }

        void SetThumbnailImage(Texture2D texture, FrontlineCustomImage imageToUpdate)
        {
            // The sprite covers the whole texture with a centred pivot and 100 pixels per unit.
            var rect = new Rect(0, 0, texture.width, texture.height);
            var pivot = new Vector2(0.5f, 0.5f); 
            var pixelsPerUnit = 100f;
            var sprite = Sprite.Create(texture, rect, pivot, pixelsPerUnit);
            imageToUpdate.sprite = sprite;
        }

        void TutorialAnimationSequence()
        {
            // The outline is red while it moves and turns green when the path completes.
            SetTargetPreviewImageColor(Color.red);
            var position = Vector3.zero;
            var scale = 20f;

            // The path visits the corners of a square 20 units out from the local origin, (20,20),
            // (-20,20), (-20,-20), (20,-20), and ends back at (0,0).
            Vector3[] path = {
                position + new Vector3(scale, scale, 0f),
                position + new Vector3(-scale, scale, 0f),
                position + new Vector3(-scale, -scale, 0f),
                position + new Vector3(scale, -scale, 0f),
                position
            };
            // Kills any running tween first, so a new selection restarts the path instead of
            // stacking a second tween on the same transform.
            tutorialOutlineThumbnailImage.transform.DOKill();
            // The path runs for 5 seconds with linear easing, smoothed as a Catmull-Rom curve at
            // resolution 10.
            tutorialOutlineThumbnailImage.transform.DOLocalPath(path, 5.0f, PathType.CatmullRom, PathMode.Full3D, 10)
                .SetEase(Ease.Linear).OnComplete(() =>
                {
                    SetTargetPreviewImageColor(Color.green);
                    Debug.Log("Animation Complete, Outline Positioned");
                });
        }
        
        void OnEditorModeChanged(bool onIsEditorMode)
        {
            // Editor mode detaches every listener except this one; leaving it removes them before adding them
            // again, so handlers are never subscribed twice.
            if(onIsEditorMode)
            {
                DeInitEvents();
                // DeInitEvents also removes this handler, so it is added back to hear when editor
                // mode ends.
                isEditorMode.OnValueChanged += OnEditorModeChanged; // Scriptable input
            }
            else
            {
                DeInitEvents();
                InitEvents();
            }
        }
    }
}

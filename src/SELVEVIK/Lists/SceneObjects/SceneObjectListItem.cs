/*
 * Runs one row of the scene-object parts list. Init binds the row to an InteractableObjectHolder,
 * and Refresh rebuilds the row's name, indent, expand icons, toggles and border from that holder's
 * flags. Update repaints the background every frame unless a temporary highlight flash is running.
 * Button handlers toggle the holder's open state (recursively with Shift), move the camera to
 * frame the object, and hide/show or isolate it. The static HideOrShow and
 * IsolateThisHolderOrShowAllHolders apply the change through SceneObjectsListManager.Instance, can
 * schedule a soft list refresh, and may send a sync record whose OnDataReceived replays the same
 * static method on the receiving side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData;

namespace SELVEVIK.Lists.SceneObjects {
    public class SceneObjectListItem : MonoBehaviour{
        
        /// <summary>
        /// These prefixes are joined to an object's Identifier to form SceneObjectIdentifier, so
        /// the hide/show record and the isolate record for one object get different identifiers.
        /// </summary>
        private static class AsyncActionsId
        {
            public const string HideOrShow = "hide_or_show";
            public const string IsolateThisHolderOrShowAllHolders = "isolate_or_show";
        }

        #region Public References

        public GameObject OpenIcon;
        public GameObject CloseIcon;
        public GameObject GroupIcon;
        public FrontlineButton collapseButton;
        public FrontlineButton HighlightedToggle;
        public FrontlineButton visibilityToggle;
        [SerializeField]
        private FrontlineButton locateButton;
        public InteractableObjectHolder InteractableObjectHolderRef;
        public TextMeshProUGUI ItemName;
        public SceneObjectsListManager SceneObjectsListManagerRef;
        public HorizontalLayoutGroup HorizontalLayoutGroupRef;
        public Toggle IsSelectedToggle; 
        [SerializeField]
        private FrontlineImage itemBackgroundImage;
        [SerializeField]
        private CanvasGroup canvasGroup;

        #endregion

        #region Private Variables

        private Color originalBackgroundColor;
        private Color disabledColor;
        private Color borderColor;
        /// <summary>
        /// Static fields, written again by every row's Awake from the theme, so all rows share one
        /// selected colour and one hovered colour.
        /// </summary>
        public static Color selectedColor;
        public static Color hoveredColor;
        public static Color parentSelectedColor;
        public bool isHovered = false;
        public static SceneObjectListItem CurrentHoveredItem;
        public bool isCollapsed = false;
        public static bool customColors = false;

        /// <summary>
        /// While true, Update leaves the background alone so the flash tweens are not overwritten.
        /// </summary>
        private bool isTemporaryHighlighted = false;
        private Coroutine temporaryHighlightCoroutine = null;
        /// <summary>
        /// Holds the GUID of the object the running flash belongs to, so Refresh can stop a flash
        /// left over from a different object.
        /// </summary>
        private string lastTemporaryHighlightGuid = null;
        /// <summary>
        /// Three flashes at 0.3 s per fade give 3 × (0.3 + 0.3) = 1.8 s for one TemporaryHighlight.
        /// </summary>
        private const int amoutOfHighlightFlashes = 3;
        private const float highlightListBackgroundAnimationTime = 0.3f;
        #endregion

        #region Mono Behaviour

        /// <summary>
        /// The background colour is chosen in this order: hovered, then selected or
        /// parent-selected, then the panel colour. A row that is inactive, or whose holder has a
        /// group parent, gets the disabled colour at alpha 0.3. Colours set by Refresh or
        /// SetInteractive last only until the next frame's pass here.
        /// </summary>
        void Update() {
            if (isTemporaryHighlighted) {
                return;
            }

            if (isActiveAndEnabled && !InteractableObjectHolderRef.HasGroupParent)
                itemBackgroundImage.color = isHovered ? hoveredColor : (InteractableObjectHolderRef.IsSelected || InteractableObjectHolderRef.IsParentSelected) ? selectedColor : originalBackgroundColor;
            else
                itemBackgroundImage.color = new Color(disabledColor.r,disabledColor.g,disabledColor.b,0.3f);

        }
        void Awake(){
            // Turns off the image's own colour updates, because this script sets
            // itemBackgroundImage.color itself.
            itemBackgroundImage.dontUpdateColors = true;
            originalBackgroundColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Panels).Normal.Color;
            disabledColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Main).Disabled.Color;
            selectedColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Main).Normal.Color; 
            hoveredColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Main).Hovered.Color;
            
            // Reads ShowInPartsListManager.instance, so that singleton must exist before any row
            // wakes.
            borderColor = ShowInPartsListManager.instance.highlightedColor;
                                                              
            itemBackgroundImage.color = originalBackgroundColor;

            // Both icons use the same handler, because OpenIconPressed flips IsOpen rather than
            // setting a fixed value.
            OpenIcon.GetComponent<FrontlineButton>().clicked += OpenIconPressed;
            CloseIcon.GetComponent<FrontlineButton>().clicked += OpenIconPressed;
           
            // Changes to the visibility toggle go to IsolateObject, which checks Shift to choose
            // between isolate and hide/show.
            visibilityToggle.onValueChanged += IsolateObject;
            
            locateButton.clicked += Locate; 
        }

        void OnDestroy() {
            InteractableObjectHolderRef = null;
            SceneObjectsListManagerRef = null;

            CurrentHoveredItem = null;
        }

        /// <summary>
        /// Keeps the current width and fixes the height at 50 units.
        /// </summary>
        public void SetMobileSize() {
            RectTransform rect = GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, 50f);
        }

        public static void SetColors(Color selected, Color parentSelected) {
            customColors = true;
        }

        /// <summary>
        /// When state is false, the row takes neither clicks nor raycasts.
        /// </summary>
        public void SetInteractive(bool state) {
            canvasGroup.interactable = state;
            canvasGroup.blocksRaycasts = state;
            itemBackgroundImage.color = state ? originalBackgroundColor : disabledColor;
        }
        #endregion

        #region Public Methodes
        /// <summary>
        /// Refresh reads SceneObjectsListManagerRef, so that reference must be assigned before Init
        /// is called.
        /// </summary>
        public void Init(InteractableObjectHolder model) {
            InteractableObjectHolderRef = model;
            Refresh();
        }
        /// <summary>
        /// The border shows only for a selected holder. Its colour is set only when the border is
        /// turned on.
        /// </summary>
        private void UpdateHighlightListItem(bool highlight) {
            
            itemBackgroundImage.enableBorder = highlight;
            
            if (highlight) {

                itemBackgroundImage.borderColor = borderColor;
            }
        }

        public void Refresh() {
            // A flash started for a different object GUID is stopped, and its tweens are killed,
            // so it does not keep running on this row. A flash for the same object is left to
            // finish.
            if (temporaryHighlightCoroutine != null && lastTemporaryHighlightGuid != InteractableObjectHolderRef.interactable.ObjectData.GameobjectGUID) {
                StopCoroutine(temporaryHighlightCoroutine);
                itemBackgroundImage.DOKill();
                isTemporaryHighlighted = false;
            }
            // Gives the holder a link back to the row that now displays it.
            InteractableObjectHolderRef.listItemInPartsCatalog = this;
            isCollapsed = InteractableObjectHolderRef.IsCollapsed;  
            
            SetColorByVisibility();
            SetInteractive(InteractableObjectHolderRef.IsInteractable);

            // The group icon shows only for a collapsed holder, and only while the parts catalog
            // is being edited.
            GroupIcon.SetActive(isCollapsed && SceneObjectsListManagerRef.IsEditingPartsCatalog);
            locateButton.gameObject.SetActive(!ShowInPartsListManager.instance.IsEditingPartsCatalog);
            
            // For a holder with no InteractableObject, the method stops here. The name, icons,
            // indent, border and toggles keep their previous values.
            if (InteractableObjectHolderRef.ThisInteractableObject == null)
                return;
 
            if (canvasGroup.interactable){
                itemBackgroundImage.color = InteractableObjectHolderRef.IsSelected || InteractableObjectHolderRef.IsParentSelected ? selectedColor : originalBackgroundColor;
            }
            
            
            ItemName.text= InteractableObjectHolderRef.GetDisplayName();
            
            // While searching, the list is flat, so the collapse button is hidden and the row is
            // not indented.
            if (SceneObjectsListManagerRef.IsSearching) {
                 
                    collapseButton.gameObject.SetActive(false);
                    HorizontalLayoutGroupRef.padding.left = 0;
                
            }
            else {
                collapseButton.gameObject.SetActive(true);
                
                if (HasSons(SceneObjectsListManagerRef.ForcePartNumberOnly)) {
                    // A collapsed row shows neither the open nor the close icon, even when it has
                    // children.
                    OpenIcon.SetActive(InteractableObjectHolderRef.IsOpen && !isCollapsed);
                    CloseIcon.SetActive(!InteractableObjectHolderRef.IsOpen && !isCollapsed);
                    collapseButton.interactable = true;
                }
                else {
                    OpenIcon.SetActive(false);
                    CloseIcon.SetActive(false);
                    collapseButton.interactable = false;
                }
                

                // Left padding is the manager's step times the holder's indent level. For example,
                // a step of 20 and an Indent of 3 give 60.
                int indentPadding = SceneObjectsListManagerRef.IndentPadding();
                int paddingStep = indentPadding * InteractableObjectHolderRef.Indent;

                HorizontalLayoutGroupRef.padding.left = paddingStep;
            }

            UpdateHighlightListItem(InteractableObjectHolderRef.IsSelected);
            // Each Refresh that finds IsTemporaryHighlighted set starts a new flash coroutine.
            if (InteractableObjectHolderRef.IsTemporaryHighlighted) {
                lastTemporaryHighlightGuid = InteractableObjectHolderRef.interactable.ObjectData.GameobjectGUID;
                temporaryHighlightCoroutine = StartCoroutine(TemporaryHighlight());
            }
            
            // The WithoutNotify setters update the toggles without raising their events, so
            // refreshing a row does not call IsolateObject again.
            visibilityToggle.SetIsOnWithoutNotify(InteractableObjectHolderRef.IsVisible);
            
            if (IsSelectedToggle) {
                IsSelectedToggle.SetIsOnWithoutNotify(InteractableObjectHolderRef.IsSelected);
            }

        }

        /// <summary>
        /// DOColor tweens run on their own, so the coroutine waits twice the animation time per
        /// flash, once for the fade in and once for the fade back.
        /// </summary>
        private IEnumerator TemporaryHighlight() {
            isTemporaryHighlighted = true;

            for (var i = 0; i < amoutOfHighlightFlashes; i++) {
                itemBackgroundImage
                    .DOColor(selectedColor, highlightListBackgroundAnimationTime)
                    .OnComplete(() => {
                        itemBackgroundImage.DOColor(originalBackgroundColor,
                            highlightListBackgroundAnimationTime);
                    });

                yield return new WaitForSeconds(highlightListBackgroundAnimationTime * 2);
            }

            isTemporaryHighlighted = false;
        }

        #endregion

        #region Private Methodes

        /// <summary>
        /// With forcePartNumberOnly, only children that carry a part number count. Otherwise any
        /// child counts, and a null child list means no children.
        /// </summary>
        private bool HasSons(bool forcePartNumberOnly) {
            if (forcePartNumberOnly) {
                return InteractableObjectHolderRef.ThisInteractableObject.sonsWithPartNumber > 0;
            }
            
            if (InteractableObjectHolderRef.InteractableObjectChildren == null)
                return false;
            
            
            return InteractableObjectHolderRef.InteractableObjectChildren.Count > 0;
        }
        /// <summary>
        /// With Shift held, every descendant gets the parent's new state rather than its own state
        /// flipped. For example, if a closed parent has a closed child and an open grandchild, a
        /// Shift-click leaves all three open. The manager then rebuilds the list.
        /// </summary>
        public void OpenIconPressed() {
            bool state = !InteractableObjectHolderRef.IsOpen;

            // Set Open in this item
            InteractableObjectHolderRef.IsOpen = state;


            if (HotkeyManager.IsKey(HotKey.Shift)) {
                // Do it recursive
                foreach (InteractableObjectHolder item in InteractableObjectHolderRef.InteractableObjectChildren) {
                    OpenIconPressedRecursive(item, state);
                }
            }

                SceneObjectsListManagerRef?.RetrieveDataAndUpdate();
            
        }

        private void OpenIconPressedRecursive(InteractableObjectHolder parentItem, bool newState) {
            
            parentItem.IsOpen = newState;

            foreach (InteractableObjectHolder item in parentItem.InteractableObjectChildren) {
                OpenIconPressedRecursive(item, newState);
            }
        }
        
        public void Locate() {
            MoveToTransform(SceneObjectsListManagerRef.GetInteractiveObject(InteractableObjectHolderRef.ThisInteractableObject).transform);
        }

        /// <summary>
        /// Frames the object's full bounds by moving the camera to the bounds centre at the
        /// distance given by GetZDistance, over time seconds.
        /// </summary>
        public static void MoveToTransform(Transform transformToLocate,float time = 0.5f){
             
            Bounds bounds = transformToLocate.GetObjectFullSize();
            
              float cameraUp = GetZDistance(bounds);
              
              RuntimeSceneManager.Instance.MoveCamTopoition(bounds.center,cameraUp,time);
        }
        
        /// <summary>
        /// Takes the largest side of the bounds and computes max / tan(fieldOfView / 2), then adds
        /// half of max. For example, fieldOfView 60 gives tan 30° ≈ 0.577 and angleLength ≈ 1.155.
        /// A 2-unit object then gives 4 / 1.155 ≈ 3.46, plus 1, so about 4.46.
        /// </summary>
        public static float GetZDistance(Bounds bounds) {

            Vector3 size = bounds.max - bounds.min;
            float maxOfObject = Mathf.Max(size.x,size.y,size.z);
            float halfFOV = RuntimeSceneManager.Instance.MainCamera.MainCamera.fieldOfView;

            float angleLength = 2 * Mathf.Tan(halfFOV * 0.5f * Mathf.Deg2Rad);
            
            float distanceFromeObject = (2 * maxOfObject) / angleLength;
            return distanceFromeObject + (0.5f * maxOfObject);
        }

        /// <summary>
        /// With Shift held, the toggle's state is ignored and the object is isolated, or all
        /// objects are shown. Otherwise the toggle's value sets visibility.
        /// </summary>
        public void IsolateObject(bool state){
       
            if (HotkeyManager.IsKey(HotKey.Shift)) {
                IsolateThisHolderOrShowAllHolders();
            }
            else {
                HideOrShow(state);
            }
        }
        private void HideOrShow(bool state) {
           
            // A list refresh is requested only when this row is active in the hierarchy.
            HideOrShow(state, InteractableObjectHolderRef, gameObject.activeInHierarchy);
        }

        /// <summary>
        /// A hidden object's name is drawn in the disabled colour at alpha 0.5, and the locate icon
        /// uses the disabled colour in both styles.
        /// </summary>
        private void SetColorByVisibility() {
            Color nonSelectedColor = UIThemeManager.GetContentColor(ContentColor.Bright);
            Color disableColor = UIThemeManager.GetContentColor(ContentColor.Disabled);
            disableColor.a = 0.5f;
            ItemName.color = InteractableObjectHolderRef.IsVisible ? nonSelectedColor : disableColor;
            
            locateButton.onStyle.IconColor = InteractableObjectHolderRef.IsVisible ? ContentColor.Bright : ContentColor.Disabled;
            locateButton.offStyle.IconColor = InteractableObjectHolderRef.IsVisible ? ContentColor.Bright : ContentColor.Disabled;
            locateButton.ApplyStyle();
        }
        /// <summary>
        /// This method is static so that sync receivers can call it without a row. Steps run in
        /// this order: set the flag, apply it through the manager, defer a soft refresh, then
        /// broadcast.
        /// </summary>
        private static void HideOrShow(bool state,InteractableObjectHolder holder, bool refreshList = false) {
           
            holder.IsVisible = state;
            var instance = SceneObjectsListManager.Instance;
            instance.GetInteractiveObject(holder.ThisInteractableObject);
                
            instance.HideOrShowElement(holder, holder.IsVisible);
            
            if (refreshList) {
                // The refresh is deferred by some frames rather than run immediately.
                Functions.instance.CallInXFrames(() => {
                    SceneObjectsListManager.Instance.RefreshSoft();
                });
            }

            // Do runs only when the Option has a value, so when no invoker is found, nothing is
            // sent.
            TryGetSyncEvent().Do(invoker => {
                invoker.Invoke(new HideOrShowSyncData(holder.interactable, state));
            });
        }
        
        /// <summary>
        /// Returns the invoker only when both bool variables and the event invoker all exist, and
        /// when this client is the room host or the room is not open. A non-host in an open room,
        /// or any missing piece, gives an empty Option.
        /// </summary>
        private static Option<ScriptableEventInvoker<ISyncData>> TryGetSyncEvent() {
            return GlobalScriptableData.GetScriptableVariable<bool>("Is Host In Immersive Room")
                .SelectMany(isHostInImmersiveRoomVariable => GlobalScriptableData.GetScriptableVariable<bool>("Is Immersive Room Open"),
                    (isHostInImmersiveRoomVariable, isImmersiveRoomOpenVariable) =>
                        (isHostInImmersiveRoomVariable, isImmersiveRoomOpenVariable))
                .Where(a => a.isHostInImmersiveRoomVariable.Value || !a.isImmersiveRoomOpenVariable.Value)
                .SelectMany(a => GlobalScriptableData.GetScriptableEventInvoker<ISyncData>("Sync Local Data Event"),
                    (a, invoker) => invoker);
        }
        
        /// <summary>
        /// The sync record for a visibility change: the target object, the new state, and an
        /// identifier built from the HideOrShow prefix.
        /// </summary>
        private class HideOrShowSyncData : IPersistentSyncData
        {
            [JsonConverter(typeof(InteractableObjectConverter))]
            public InteractableObject InteractableObject;
            public bool State;
    
            public string ImmersiveRoomId { get; set; }
            public string SceneObjectIdentifier { get; set; }
            public DateTime LastUpdate { get; set; }
            public bool IsExtracting { get; set; }
            public bool IsDeleted { get; set; }

            public HideOrShowSyncData(InteractableObject interactableObject, bool state) {
                InteractableObject = interactableObject;
                State = state;
                SceneObjectIdentifier = AsyncActionsId.HideOrShow + interactableObject.Identifier;
            }

            /// <summary>
            /// An object with no HolderRef on the receiving side is ignored. Otherwise the static
            /// HideOrShow runs with refreshList true, and that call checks TryGetSyncEvent again.
            /// </summary>
            public void OnDataReceived() {
                if (InteractableObject.HolderRef != null){
                    HideOrShow(State, InteractableObject.HolderRef, true);
                }
            }
        }

        private void IsolateThisHolderOrShowAllHolders(bool? needToIsolate = null) {
            // Like HideOrShow, this asks for a list refresh only when the row is active in the
            // hierarchy.
            IsolateThisHolderOrShowAllHolders(InteractableObjectHolderRef, needToIsolate, gameObject.activeInHierarchy);
          }
        
        private static void IsolateThisHolderOrShowAllHolders(InteractableObjectHolder holder, bool? needToIsolate = null, bool refreshList = false) {
            // needToIsolate null is decided here from this holder's state, and the decision is
            // what the room receives.
            needToIsolate ??= holder.NeedToIsolate();
            // The holder does the isolate or show-all work through the list manager.
            holder.IsolateThisHolderOrShowAllHolders(needToIsolate, SceneObjectsListManager.Instance);

            if (refreshList) {
                Functions.instance.CallInXFrames(() => {
                    SceneObjectsListManager.Instance.RefreshSoft();
                });
            }

            TryGetSyncEvent().Do(invoker => {
                invoker.Invoke(new IsolateThisHolderOrShowAllHoldersSyncData(holder.interactable, needToIsolate));
            });
        }
        
        /// <summary>
        /// Mirrors HideOrShowSyncData for isolate actions. It carries the nullable decision that
        /// was already resolved by the sender.
        /// </summary>
        public class IsolateThisHolderOrShowAllHoldersSyncData : IPersistentSyncData
        {
            [JsonConverter(typeof(InteractableObjectConverter))]
            public InteractableObject InteractableObject;
            public bool? NeedToIsolate;
    
            public string ImmersiveRoomId { get; set; }
            public string SceneObjectIdentifier { get; set; }
            public DateTime LastUpdate { get; set; }
            public bool IsExtracting { get; set; }
            public bool IsDeleted { get; set; }

            public IsolateThisHolderOrShowAllHoldersSyncData(InteractableObject interactableObject, bool? needToIsolate) {
                InteractableObject = interactableObject;
                NeedToIsolate = needToIsolate;
                SceneObjectIdentifier = AsyncActionsId.IsolateThisHolderOrShowAllHolders + interactableObject.Identifier;
                
            }
    
            public void OnDataReceived() {
                if (InteractableObject.HolderRef != null){
                    // Passes the sender's decision, so the receiver does the same whatever its
                    // own state.
                    IsolateThisHolderOrShowAllHolders(InteractableObject.HolderRef, NeedToIsolate, true);
                }
            }
        }
        
        /// <summary>
        /// Waits until the end of the frame before the soft refresh.
        /// </summary>
        private IEnumerator RefreshList() {
            yield return new WaitForEndOfFrame();
            SceneObjectsListManagerRef.RefreshSoft();
        }
        
        
        // Compatability
        
        public void SetSelected(bool state) {

            // Selection goes through ShowInPartsListManager. The follow-up refresh starts only
            // when the row's own GameObject is active.
            ShowInPartsListManager.instance.SelectPartFromPartsCatalog(InteractableObjectHolderRef);

            // Delay so item will select and open scrolls
            if (gameObject.activeSelf)
                StartCoroutine(RefreshList());
        }

        #endregion
    }
}

/*
 * Drives the control panel for the selected scene object in the immersive room. It watches a
 * shared selected-object variable, shows the panel through a CanvasGroup while the editing flag is
 * on, and shows only the buttons that suit the selected data type. Button clicks and hotkeys act
 * on the cached selection: they delete it, reset its scale, or raise edit events for text and
 * measure objects. Placement type is kept in step across a scriptable int, the
 * VirtualMeetingRoomManager singleton and the toggle button. The static Instance points to the
 * last manager that woke and is cleared when it is destroyed.
 */
using Teldazo.Data.ImmersiveRoom;
using Frontline.Modules.ImmersiveRoom.SceneObjects;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.ImmersiveRoom;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace SELVEVIK.Modules.ImmersiveRoom
{
    [RequireComponent(typeof(CanvasGroup))]
    public class ObjectControlsManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy.
        /// </summary>
        public static ObjectControlsManager Instance;

        #region Vars
        #region UI
        [Header("UI")]
        public FrontlineButton deleteButton;
        public FrontlineButton closeButton;
        public FrontlineButton editTextButton;
        public FrontlineButton editMeasureButton;
        public FrontlineButton resetSizeButton;
        public FrontlineButton placementTypeButton;
        #endregion

        #region Variables

        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isEditingMediaObject;
        [SerializeField] private ScriptableVariable<SceneObjectData> selectedSceneObject;
        [SerializeField] private ScriptableVariable<int> immersiveRoomPlacementType;
        #endregion

        #region Events

        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventInvoker<TextSceneObjectData> editTextSceneObjectEvent;
        [SerializeField] private ScriptableEventInvoker<Frontline.Modules.ImmersiveRoom.SceneObjects.MeasureSceneObjectData> editMeasureSceneObjectEvent;
        #endregion

        #region Data
        [Header("Data")]
        public ScaleType ScaleType = ScaleType.Scale;
        public RotationType RotationTyp = RotationType.TowardsCamera;
        #endregion
        private CanvasGroup canvasGroup;
        /// <summary>
        /// Cached selection, compared with each new value of selectedSceneObject to tell a new
        /// selection from a repeated one.
        /// </summary>
        private SceneObjectData sceneObjectData;
        #endregion

        #region Unity Callbacks

        private void Awake() {
            
            Instance = this;
            TryGetComponent(out canvasGroup);

            deleteButton.clicked += DeleteObject;
            closeButton.clicked += DeSelectObject;
            resetSizeButton.clicked += ResetSize;
            editTextButton.clicked += OnEditTextButtonClicked;
            editMeasureButton.clicked += OnEditMeasureButtonClicked;
            placementTypeButton.onValueChanged += SetPlacementType;

            isEditingMediaObject.OnValueChanged += ToggleObjectControls;
            selectedSceneObject.OnValueChanged += OnSelectedSceneObjectChanged;

            // A stored 0 turns the toggle on. This does nothing if the meeting room manager does
            // not exist yet; Start applies its value again later.
            SetPlacementType(immersiveRoomPlacementType.Value == 0);
            // The panel starts hidden until an object is selected.
            ToggleObjectControls(false);
        }

        private void OnSelectedSceneObjectChanged(SceneObjectData data)
        {
            // If the new value differs from the cached selection, it becomes the selection. If it
            // equals the cached one, the selection is cleared, so setting the same object again
            // acts as a toggle.
            Option.Some(data)
                  .Where(DataIsNewSelection)
                  .Match(OnObjectSelected, OnObjectDeselcted);
        }

        private bool DataIsNewSelection(SceneObjectData data)
        {
            return data != sceneObjectData;
        }

        private void Start() {
            // By Start the meeting room manager may exist, so the toggle is synced with its
            // current placement type.
            if (VirtualMeetingRoomManager.Instance) SetPlacementType(VirtualMeetingRoomManager.Instance.PlacementType == PlacementType.TwoD);
        }

        private void OnDestroy()
        {
            isEditingMediaObject.OnValueChanged -= ToggleObjectControls;
            selectedSceneObject.OnValueChanged -= OnSelectedSceneObjectChanged;
            Instance = null;
        }

        private void Update()
        {
            // The edit hotkey only acts on text objects; measure objects can be edited only
            // through their button.
            if(HotkeyManager.IsKeyDown(HotKey.EditMedia))
            {
                if (sceneObjectData is TextSceneObjectData textSceneObjectData)
                {
                    editTextSceneObjectEvent.Invoke(textSceneObjectData);
                }
            }

            // With nothing selected, this only clears the selection state and deletes nothing.
            if(HotkeyManager.IsKeyDown(HotKey.Delete))
            {
                DeleteObject();
            }
        }

        #endregion

        private void OnEditTextButtonClicked()
        {
            if (sceneObjectData is TextSceneObjectData textSceneObjectData)
            {
                editTextSceneObjectEvent.Invoke(textSceneObjectData);
            }
        }

        private void OnEditMeasureButtonClicked()
        {
            if (sceneObjectData is Frontline.Modules.ImmersiveRoom.SceneObjects.MeasureSceneObjectData measureSceneObjectData)
            {
                editMeasureSceneObjectEvent.Invoke(measureSceneObjectData);
            }
        }


        /// <summary>
        /// true means TwoD and false means Free. The stored int, the manager and the active holder
        /// are updated in that order.
        /// </summary>
        private void SetPlacementType(bool state) {

            // With no manager, nothing is written, not even the button state.
            if (VirtualMeetingRoomManager.Instance == null) return;

            immersiveRoomPlacementType.Value = state ? (int)PlacementType.TwoD : (int)PlacementType.Free;
            VirtualMeetingRoomManager.Instance.PlacementType = state ? PlacementType.TwoD : PlacementType.Free;
            
            if (VirtualMeetingRoomManager.Instance.ActiveSceneObjectHolder)  VirtualMeetingRoomManager.Instance.ActiveSceneObjectHolder.OnPlacementTypChange();

            // Setting the button without notification keeps its onValueChanged from calling this
            // method again.
            placementTypeButton.SetIsOnWithoutNotify(state);
        }

        #region Public Methods
        /// <summary>
        /// Setting the editing flag shows the panel through ToggleObjectControls, and UpdateView
        /// then fits the buttons to the new type.
        /// </summary>
        public void OnObjectSelected(SceneObjectData sceneObjectData)
        {
            isEditingMediaObject.Value = true;
            this.sceneObjectData = sceneObjectData;

            UpdateView();
        }
        #endregion


        /// <summary>
        /// Unlike DeSelectObject, this leaves selectedSceneObject as it is.
        /// </summary>
        private void OnObjectDeselcted()
        {
            sceneObjectData = null;
            isEditingMediaObject.Value = false;
        }

        #region Private Voids
        /// <summary>
        /// Reset size is hidden for measure objects, edit text shows only for text, and edit
        /// measure shows only for measure.
        /// </summary>
        private void UpdateView()
        {

            resetSizeButton.gameObject.SetActive(sceneObjectData is not Frontline.Modules.ImmersiveRoom.SceneObjects.MeasureSceneObjectData);
            // For Now placementTypeButton only apply to 2D objects.
            placementTypeButton.gameObject.SetActive(sceneObjectData is not SceneObject3DData && sceneObjectData is not Frontline.Modules.ImmersiveRoom.SceneObjects.MeasureSceneObjectData);
            editTextButton.gameObject.SetActive(sceneObjectData is TextSceneObjectData);
            editMeasureButton.gameObject.SetActive(sceneObjectData is Frontline.Modules.ImmersiveRoom.SceneObjects.MeasureSceneObjectData);

            // The layout is rebuilt now so hidden buttons leave no gaps in the current frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        }

        private void ToggleObjectControls(bool state)
        {
            if (!canvasGroup) return;
            canvasGroup.alpha = state ? 1 : 0;
            canvasGroup.interactable = state;
            canvasGroup.blocksRaycasts = state;
        }

        private void DeleteObject()
        {
            // A local copy is needed because DeSelectObject clears the field before Delete runs,
            // so deselection happens before the object is deleted.
            var localData = sceneObjectData;

            // Deselects only if the shared selection still matches the cached one.
            if (selectedSceneObject.Value == sceneObjectData) DeSelectObject();

            localData?.Delete();
        }

        public void DeSelectObject()
        {
            selectedSceneObject.Value = null;
            sceneObjectData = null;

            isEditingMediaObject.Value = false;
        }

        private void ResetSize()
        {
            if (sceneObjectData == null) return;

            // Resets to unit scale (1,1,1), then calls OnDataReceived and Sync in that order.
            sceneObjectData.Scale = Vector3.one;
            sceneObjectData.OnDataReceived();
            sceneObjectData.Sync();
        }

        #endregion
    }
}

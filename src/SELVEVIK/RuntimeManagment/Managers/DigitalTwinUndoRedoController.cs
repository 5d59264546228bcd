/*
 * Records and replays undo/redo commands for a runtime scene viewer, and defines the selection,
 * visibility and spare-parts commands that go on that stack. The MonoBehaviour turns
 * transform-handle state changes into executed commands. It packs the undo stack into
 * URCommandBufferSocketData for a JSON file or the OnSendCommandBuffer event. It replays such a
 * buffer one command at a time in a coroutine through OnReceivedDo. Static helpers move parts
 * between layers and keep ShowInPartsListManager's hidden and isolated lists in step, while the
 * command classes snapshot selection and visibility when created or done, and the two
 * persistent-sync bases push their IsDo state through a named scriptable event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Managers;
using SELVEVIK.Tools;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Lists.SceneObjects;
using Frontline.ScriptableData;
using SFB;
using UnityEngine;
using Newtonsoft.Json;
using System.IO;
using SELVEVIK_Battlehub.RTHandles;
using static SELVEVIK.RuntimeManagment.Managers.DigitalTwinUndoRedoController;

namespace SELVEVIK.RuntimeManagment.Managers
{
    public class DigitalTwinUndoRedoController : MonoBehaviour
    {
        /// <summary>
        /// The first controller to wake is kept here; the static OnURCommandBuffer overloads
        /// forward to it, so a controller must have run Awake before a buffer is replayed.
        /// </summary>
        static DigitalTwinUndoRedoController instance;
        /// <summary>
        /// Raised by SendURStack with the whole undo stack packed as socket data; stays silent when
        /// nothing is subscribed.
        /// </summary>
        public static event Action<URCommandBufferSocketData> OnSendCommandBuffer;

        Coroutine URCommandCoroutine;
        /// <summary>
        /// Guards URCommandBufferCore so only one replay coroutine runs at a time; it is set at the
        /// start of ExecuteURCommandCoroutine and cleared after its last command.
        /// </summary>
        bool isURCommandCoroutineRunning;

        private void Awake()
        {
            if (instance == null)
                instance = this;
            else if (instance != this)
            {
                Debug.LogError("Destroy duplication of DigitalTwinUndoRedoController.");
                // Only this component is removed, not its GameObject; InitEvents below still runs
                // for it, and its OnDestroy later takes the handler off again.
                Destroy(this);
            }

            InitEvents();
        }

        private void OnDestroy()
        {
            ClearEvents();
        }

        /// <summary>
        /// Paired with ClearEvents in OnDestroy so the static BaseHandle event does not keep
        /// calling into a destroyed controller.
        /// </summary>
        private void InitEvents()
        {
            BaseHandle.OnStateChanged += RecordTransformState;

        }

        private void ClearEvents()
        {
            BaseHandle.OnStateChanged -= RecordTransformState;

        }

        /// <summary>
        /// Each handle state change is wrapped in a new RecordTransformsCommand carrying the
        /// handle's undo data and executed at once.
        /// </summary>
        private void RecordTransformState(BaseHandle.UndoRedoData data)
        {
            new RecordTransformsCommand(data).Execute();

        }
        /// <summary>
        /// With the isolate camera on, the main camera object is deactivated, and the active layer
        /// mask is copied from the main camera's culling mask in both cases.
        /// </summary>
        public static void OnSwitchCamera(bool isIsolateCam)
        {
            var mainCam = RuntimeSceneManager.Instance.MainCamera;
            mainCam.gameObject.SetActive(!isIsolateCam);
            RuntimeSceneManager.Instance.ActiveCameraLayerMask = mainCam.MainCamera.cullingMask;
        }


        /// <summary>
        /// Walks every zero-state manager and puts each interactable child back on its StartLayer;
        /// null entries, such as destroyed objects, are skipped.
        /// </summary>
        public static void SetAllHolderToDefaultLayer()
        {
            foreach (var zeroState in ZeroStateManager.allSceneZeroStateManager)
            {
                foreach (var child in zeroState.AllChildInteractableObject)
                {
                    if (child == null)
                        continue;

                    child.gameObject.layer = child.StartLayer;
                }
            }
        }

        /// <summary>
        /// Recursive form: sets the holder's own object to its interactable's StartLayer, then
        /// descends into every child holder.
        /// </summary>
        static void SetAllHolderToDefaultLayer(InteractableObjectHolder holder)
        {
            holder.GameObjectRef.layer = holder.interactable.StartLayer;
            foreach (var item in holder.InteractableObjectChildren)
            {
                SetAllHolderToDefaultLayer(item);
            }
        }

        /// <summary>
        /// A holder without an interactable resolves to its own object; otherwise the
        /// interactable's group parent is returned, so grouped parts act as one unit.
        /// </summary>
        public static GameObject GetMyGameobjectOrGroupParent(InteractableObjectHolder part)
        {
            GameObject partGameObject;
            if (part.interactable == null)
                partGameObject = part.GameObjectRef;
            else
                partGameObject = part.interactable.GetMyGroupParent().gameObject;

            return partGameObject;
        }

        /// <summary>
        /// Same resolution as GetMyGameobjectOrGroupParent, but it also returns the holder
        /// belonging to the chosen object, which is the group parent's HolderRef when there is an
        /// interactable.
        /// </summary>
        public static (GameObject, InteractableObjectHolder) GetMyGameobjectOrGroupParentWithHolder(InteractableObjectHolder partObjectHolder)
        {
            GameObject partGameObject;
            InteractableObjectHolder partHolder;

            if (partObjectHolder.interactable == null)
            {
                partGameObject = partObjectHolder.GameObjectRef;
                partHolder = partObjectHolder;
            }
            else
            {
                partGameObject = partObjectHolder.interactable.GetMyGroupParent().gameObject;
                partHolder = partObjectHolder.interactable.GetMyGroupParent().HolderRef;
            }

            return (partGameObject, partHolder);
        }


        /// <summary>
        /// Any layerName other than "hidden", "isolate" or "default" matches no case and changes
        /// nothing; with updateLists false only the layers change and the manager's lists are left
        /// to the caller.
        /// </summary>
        public static void SetPartLayer(
            InteractableObject partGameObject,
            InteractableObjectHolder partHolder,
            string layerName = "default",
            bool updateLists = true)
        {
            switch (layerName)
            {
                // Hidden and isolated parts go to the same layer; the two cases differ only in
                // which manager list gains the holder and which loses it.
                case "hidden":
                    StaticFunctions.ChangeChildLayers(29, partGameObject.gameObject);

                    if (!updateLists)
                        return;
                    ShowInPartsListManager.Instance.currentlyHiddenHolders.Add(partHolder);
                    ShowInPartsListManager.Instance.currentlyIsolatedParts.Remove(partHolder);
                    break;
                case "isolate":
                    StaticFunctions.ChangeChildLayers(29, partGameObject.gameObject);

                    if (!updateLists)
                        return;
                    // Marks the holder as isolated and takes it off the hidden list, the mirror
                    // image of the "hidden" case.
                    ShowInPartsListManager.Instance.currentlyIsolatedParts.AddSingle(partHolder);
                    ShowInPartsListManager.Instance.currentlyHiddenHolders.Remove(partHolder);
                    break;
                case "default":
                    // A reset restores the parts' own layers; other objects go to the default layer.
                    StaticFunctions.ChangeChildLayers(0, partGameObject.gameObject, true);

                    if (!updateLists)
                        return;
                    // A reset takes the holder off both the isolated list and the hidden list.
                    ShowInPartsListManager.Instance.currentlyIsolatedParts.Remove(partHolder);
                    ShowInPartsListManager.Instance.currentlyHiddenHolders.Remove(partHolder);
                    break;
            }
        }

        /// <summary>
        /// Copies the manager's selected, isolated and hidden lists so that later changes to those
        /// lists do not alter a command's stored snapshot.
        /// </summary>
        public static void SetURCommandData(out List<InteractableObjectHolder> selectedParts, out List<InteractableObjectHolder> isolatedParts, out List<InteractableObjectHolder> hiddenParts)
        {
            selectedParts = new List<InteractableObjectHolder>(ShowInPartsListManager.Instance.clickedItems);
            isolatedParts = new List<InteractableObjectHolder>(ShowInPartsListManager.Instance.currentlyIsolatedParts);
            hiddenParts = new List<InteractableObjectHolder>(ShowInPartsListManager.Instance.currentlyHiddenHolders);
        }
        /// <summary>
        /// Saves the current undo stack to a chosen JSON file in the same shape SendURStack emits,
        /// so ImportURStackAsJson can replay it.
        /// </summary>
        [UnityEngine.ContextMenu("export URCommandBuffer as Json")]
        public void ExportURStackAsJson()
        {
            var extensions = new[]
            {
                new ExtensionFilter("Json", "json")
            };
            var path = StandaloneFileBrowser.SaveFilePanel("export URCommandBuffer", Application.persistentDataPath, "URCommandBuffer", extensions);
            // A cancelled dialog yields an empty path, and nothing is written.
            if (string.IsNullOrEmpty(path))
                return;
            var list = UndoRedoManager.GetUndoStackAsList();

            var dataUrCommandList = new URCommandBufferSocketData();

            dataUrCommandList.URCommandList = new List<URCommandSocketData>();

            foreach (var item in list)
            {
                var URCommandSocketData = new URCommandSocketData();
                // The runtime type is stored so replay can construct the command again; every
                // entry is marked IsDo because the stack holds only commands that were done.
                URCommandSocketData.URCommandType = item.GetType();
                URCommandSocketData.IsDo = true;
                URCommandSocketData.URCommandObjectData = item.GetData();
                dataUrCommandList.URCommandList.Add(URCommandSocketData);
            }

            var result = JsonConvert.SerializeObject(dataUrCommandList);
            File.WriteAllText(path, result);
        }
        /// <summary>
        /// Loads a buffer written by ExportURStackAsJson and replays it through the list overload
        /// of OnURCommandBuffer, which resets the scene first.
        /// </summary>
        [UnityEngine.ContextMenu("import URCommandBuffer as Json")]
        public void ImportURStackAsJson()
        {
            var extensions = new[]
             {
                new ExtensionFilter("Json", "json")
            };
            var paths = StandaloneFileBrowser.OpenFilePanel("import URCommandBuffer", Application.persistentDataPath, extensions, false);
            // Covers a cancelled dialog, returned either as null, as an empty array or as an empty
            // first entry; only the first selected file is used.
            if (paths == null || paths.Length == 0 || string.IsNullOrEmpty(paths[0]))
                return;
            var path = paths[0];
            var lines = File.ReadAllText(path);
            var bufferData = JsonConvert.DeserializeObject<URCommandBufferSocketData>(lines);
            var urCommandList = new List<URCommandSocketData>();

            foreach (var data in bufferData.URCommandList)
            {
                urCommandList.Add(data);
            }
            OnURCommandBuffer(urCommandList);
        }
        /// <summary>
        /// Builds the same per-command payload as the export, typed and flagged IsDo, and hands it
        /// to OnSendCommandBuffer subscribers instead of a file.
        /// </summary>
        public static void SendURStack()
        {
            var list = UndoRedoManager.GetUndoStackAsList();

            var dataUrCommandList = new URCommandBufferSocketData();

            dataUrCommandList.URCommandList = new List<URCommandSocketData>();

            foreach (var item in list)
            {
                var URCommandSocketData = new URCommandSocketData();
                URCommandSocketData.URCommandType = item.GetType();
                URCommandSocketData.IsDo = true;
                URCommandSocketData.URCommandObjectData = item.GetData();
                dataUrCommandList.URCommandList.Add(URCommandSocketData);
            }
            OnSendCommandBuffer?.Invoke(dataUrCommandList);
        }
        /// <summary>
        /// File replay path: the scene is reset before the commands run, unlike the socket overload
        /// below, which skips the reset and first checks for new data.
        /// </summary>
        public static void OnURCommandBuffer(List<URCommandSocketData> dataUrCommandList)
        {
            RuntimeSceneManager.Instance.ResetScene();
            instance.URCommandBufferCore(dataUrCommandList);
        }

        /// <summary>
        /// Socket replay path: a buffer judged identical to the local stack by CheckIfNewData is
        /// ignored, and an empty buffer starts no replay.
        /// </summary>
        public static void OnURCommandBuffer(URCommandBufferSocketData dataUrCommandType)
        {
            if (!CheckIfNewData(dataUrCommandType))
            {
                Debug.Log("OnURCommandBuffer no new data");
                return;
            }
            else
            {
                Debug.Log("OnURCommandBuffer have new data");
            }

            List<URCommandSocketData> urCommandList = new List<URCommandSocketData>();
            foreach (var c in dataUrCommandType.URCommandList)
            {
                urCommandList.Add(c);
            }
            if (dataUrCommandType.URCommandList.Count > 0)
            {
                instance.URCommandBufferCore(dataUrCommandType.URCommandList);
            }
        }


        /// <summary>
        /// If a replay is already running, the new list is only logged and dropped, not queued.
        /// </summary>
        public void URCommandBufferCore(List<URCommandSocketData> CommandList)
        {
            if (!isURCommandCoroutineRunning)
            {
                URCommandCoroutine = StartCoroutine(ExecuteURCommandCoroutine(CommandList));
            }
            else
            {
                Debug.Log($"URCommandCoroutineRunning {isURCommandCoroutineRunning}");
            }
        }

        /// <summary>
        /// Clears the undo stack, then replays each entry in order; an exception from one command
        /// is logged and the loop moves on to the next.
        /// </summary>
        IEnumerator ExecuteURCommandCoroutine(List<URCommandSocketData> commandList)
        {
            isURCommandCoroutineRunning = true;
            UndoRedoManager.TryToClear();
            foreach (var command in commandList)
            {
                try
                {
                    OnReceivedDo(command.URCommandType, command.URCommandObjectData);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }

                // Once something is on the stack but undo is not yet allowed, the coroutine waits
                // frames until it is; PartClickedCommand, for example, keeps its CanUndo false
                // until a frame-delayed callback sets it back.
                if (UndoRedoManager.GetUndoStackAsList().Count > 0 && !UndoRedoManager.Instance.CanUndo)
                {
                    yield return new WaitUntil(() => UndoRedoManager.Instance.CanUndo);
                }
            }
            isURCommandCoroutineRunning = false;
        }

        /// <summary>
        /// Returns false only when both lists have the same non-zero count and the command types
        /// match at the first and the last position; middle entries are not compared.
        /// </summary>
        static bool CheckIfNewData(URCommandBufferSocketData dataUrCommandType)
        {
            var urCommands = UndoRedoManager.GetUndoStackAsList();

            // Example: incoming types [PartClicked, X, PartClicked] against a local stack of the
            // same length and end types gives false, while a local stack of 2 gives true; equal
            // counts make urCommands[0] and urCommands[indexLast] valid indices here.
            if (dataUrCommandType.URCommandList.Count > 0 && dataUrCommandType.URCommandList.Count == urCommands.Count &&
                dataUrCommandType.URCommandList[0]
                .URCommandType == urCommands[0].GetType())
            {
                var indexLast = dataUrCommandType.URCommandList.Count - 1;
                if (dataUrCommandType.URCommandList[indexLast].URCommandType == urCommands[indexLast].GetType())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Types that do not implement IVirtualRoomSocketCommand are skipped silently; in this
        /// document only PartClickedCommand implements it, so other exported entries are not
        /// replayed here.
        /// </summary>
        public static void OnReceivedDo(Type dataUrCommandType, object dataUrCommandObjectData)
        {
            if (!typeof(IVirtualRoomSocketCommand).IsAssignableFrom(dataUrCommandType))
                return;

            // A throwaway instance is made with the type's parameterless constructor only to call
            // CreateCommand, which builds the real command from the payload; that command is then
            // executed if it is a URBaseCommand.
            Debug.Log($"OnReceivedDo <====> {dataUrCommandType}");

            ((Activator.CreateInstance(dataUrCommandType) as IVirtualRoomSocketCommand)?.CreateCommand(dataUrCommandObjectData) as URBaseCommand)?.Execute();
        }

        /// <summary>
        /// Undoes the top command of the shared UndoRedoManager.
        /// </summary>
        public static void OnReceivedUndo()
        {
            UndoRedoManager.Instance.Undo();
        }

    }

    /// <summary>
    /// Base for selection commands whose done or undone state is published as sync data; the
    /// selection restore comes from GoToCommand.Undo.
    /// </summary>
    public abstract class IPersistantSyncDataGoToCommand : GoToCommand, SELVEVIK.Data.IPersistentSyncData
    {
        public bool IsDo;
        /// <summary>
        /// Set by OnDataReceived and never cleared, so once an instance has applied received data
        /// its later undos no longer sync.
        /// </summary>
        private bool isRemote;

        /// <summary>
        /// Each instance gets a fresh GUID and a UTC creation time when it is constructed.
        /// </summary>
        public string SceneObjectIdentifier { get; set; } = Guid.NewGuid().ToString();
        public DateTime LastUpdate { get; set; } = DateTime.UtcNow;
        public string ImmersiveRoomId { get; set; }
        public bool IsLocked { get; set; }
        public bool IsExtracting { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Runs the subclass action first, then records IsDo true and publishes this command.
        /// </summary>
        protected override void OnDo()
        {
            OnDoCalled();

            IsDo = true;
            Sync();
        }
        protected abstract void OnDoCalled();

        /// <summary>
        /// A remotely applied instance returns before touching IsDo or syncing, so undoing received
        /// data is not sent back.
        /// </summary>
        protected override void OnUndo()
        {
            if (isRemote)
                return;

            IsDo = false;
            Sync();
        }

        /// <summary>
        /// Applies received state without publishing: when IsDo is true only the subclass action
        /// runs, with no Sync; otherwise the full Undo runs, and isRemote makes its OnUndo step
        /// skip syncing.
        /// </summary>
        public void OnDataReceived()
        {
            if (ShowInPartsListManager.Instance == null)
                return;
            isRemote = true;

            if (IsDo)
            {
                OnDoCalled();
            }
            else
            {
                Undo();
            }
        }
        /// <summary>
        /// Passes this command, as ISyncData, to the invoker registered under this event name.
        /// </summary>
        void Sync() => GlobalScriptableData.GetScriptableEventInvoker<SELVEVIK.Data.ISyncData>("Sync Local Data Event").Do(invoker => invoker.Invoke(this));
    }

    /// <summary>
    /// Persistent-sync base for commands not tied to GoToCommand: Do and Undo publish their state,
    /// while OnDataReceived applies received state without publishing.
    /// </summary>
    public abstract class IPersistantSyncDataCommand : URBaseCommand, SELVEVIK.Data.IPersistentSyncData
    {
        public bool IsDo;

        public virtual string SceneObjectIdentifier { get; set; } = Guid.NewGuid().ToString();
        public DateTime LastUpdate { get; set; } = DateTime.UtcNow;
        public string ImmersiveRoomId { get; set; }
        public bool IsLocked { get; set; }
        public bool IsExtracting { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// The action runs before IsDo is set and synced, so the published state follows what was
        /// just applied.
        /// </summary>
        public override void Do()
        {
            OnDo();

            IsDo = true;
            Sync();
        }
        public override void Undo()
        {
            OnUndo();

            IsDo = false;
            Sync();
        }
        protected abstract void OnDo();
        protected abstract void OnUndo();

        /// <summary>
        /// Init runs first so subclasses can rebuild anything not carried by the received data;
        /// then OnDo or OnUndo runs directly, bypassing Do and Undo so Sync is not called.
        /// </summary>
        public void OnDataReceived()
        {
            if (ShowInPartsListManager.Instance == null)
                return;
            Init();
            if (IsDo)
            {
                OnDo();
            }
            else
            {
                OnUndo();
            }
        }
        void Sync() => GlobalScriptableData.GetScriptableEventInvoker<SELVEVIK.Data.ISyncData>("Sync Local Data Event").Do(invoker => invoker.Invoke(this));
        protected virtual void Init() { }
    }


    /// <summary>
    /// Shows only the selected parts by hiding everything else, and on undo restores the isolation
    /// and hidden sets captured when the command was built.
    /// </summary>
    public class HideUnselectedCommand : IPersistantSyncDataCommand
    {
        /// <summary>
        /// The three snapshots are serialized through InteractableObjectHolderListConverter, so a
        /// received copy carries them; the callback is not serialized.
        /// </summary>
        [JsonConverter(typeof(InteractableObjectHolderListConverter))]
        [JsonProperty]
        private List<InteractableObjectHolder> selectedParts;
        [JsonConverter(typeof(InteractableObjectHolderListConverter))]
        [JsonProperty]
        private List<InteractableObjectHolder> hiddenParts;
        [JsonConverter(typeof(InteractableObjectHolderListConverter))]
        [JsonProperty]
        private List<InteractableObjectHolder> isolatedParts;
        Action<bool> callback;
        /// <summary>
        /// Snapshots the current selection, isolation and hidden lists when the command is
        /// constructed.
        /// </summary>
        public HideUnselectedCommand()
        {
            DigitalTwinUndoRedoController.SetURCommandData(out selectedParts, out isolatedParts, out hiddenParts);
        }

        public HideUnselectedCommand(List<InteractableObjectHolder> clickedItems, Action<bool> callback = null)
        {
            DigitalTwinUndoRedoController.SetURCommandData(out selectedParts, out isolatedParts, out hiddenParts);

            // A supplied list replaces the snapshotted selection; passing null keeps the manager's
            // current selection.
            if (clickedItems != null)
                selectedParts = new List<InteractableObjectHolder>(clickedItems);
            this.callback = callback;
        }

        /// <summary>
        /// Applies the hide without setting IsDo or syncing.
        /// </summary>
        public void DoWithoutSync()
        {
            OnDo();
        }

        protected override void OnDo()
        {
            RuntimeSceneManager.Instance.SetEnvState(false);

            // Both lists are emptied first because the layer calls below run with updateLists
            // false and would not correct them.
            ShowInPartsListManager.Instance.currentlyHiddenHolders.Clear();
            ShowInPartsListManager.Instance.isolatedParts.Clear();

            // Everything is hidden first and the selected parts are reset afterwards; in the
            // opposite order the selected parts would end up hidden.
            foreach (var partHolder in RuntimeSceneManager.Instance.allSceneInteractableObjects)
            {
                SetPartLayer(partHolder.interactable, partHolder, "hidden", false);
            }

            foreach (var partHolder in selectedParts)
            {
                SetPartLayer(partHolder.interactable, partHolder, "default", false);
            }

            // The selection becomes the isolated set, copied so that later changes to the
            // manager's list do not reach selectedParts.
            ShowInPartsListManager.Instance.currentlyIsolatedParts = new List<InteractableObjectHolder>(selectedParts);
            ShowInPartsListManager.Instance.LocateSelection(selectedParts);
            callback?.Invoke(true);

            SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
        }

        protected override void OnUndo()
        {
            RuntimeSceneManager.Instance.SetEnvState(true);

            ShowInPartsListManager.Instance.currentlyHiddenHolders.Clear();

            // With an isolation snapshot the scene is rebuilt as that isolation, hiding all and
            // then resetting the isolated parts; with none, every part returns to its own layer.
            if (isolatedParts.Count > 0)
            {
                foreach (var partHolder in RuntimeSceneManager.Instance.allSceneInteractableObjects)
                {
                    SetPartLayer(partHolder.interactable, partHolder, "hidden", false);
                }

                foreach (var partHolder in isolatedParts)
                {
                    SetPartLayer(partHolder.interactable, partHolder, "default", false);
                }
            }
            else
            {
                foreach (var partHolder in RuntimeSceneManager.Instance.allSceneInteractableObjects)
                {
                    SetPartLayer(partHolder.interactable, partHolder, "default", false);
                }
            }

            // Restores the snapshotted isolated set before re-hiding, because the hide calls below
            // with list updates remove holders from it again.
            ShowInPartsListManager.Instance.currentlyIsolatedParts = new List<InteractableObjectHolder>(isolatedParts);

            // These calls keep updateLists on, so each holder rejoins currentlyHiddenHolders;
            // example: isolated [A, B] and hidden [B] end as A visible, B hidden, isolated [A],
            // hidden [B].
            foreach (var partHolder in hiddenParts)
            {
                SetPartLayer(partHolder.interactable, partHolder, "hidden");
            }
            callback?.Invoke(false);
            SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
        }

    }

    public abstract class ShowInPartsListBaseCommand : URBaseCommand
    {
        protected ShowInPartsListManager manager => ShowInPartsListManager.instance;
        /// <summary>
        /// Broadcasts a selected or deselected flag with the affected parts' GameobjectGUIDs on the
        /// "Parts Selection Changed Event".
        /// </summary>
        protected void InvokePartsSelectedEvent(bool isSelected, List<string> parts) => GlobalScriptableData.GetScriptableEventInvoker<bool, List<string>>("Parts Selection Changed Event").Do(invoker => invoker.Invoke(isSelected, parts));

    }

    /// <summary>
    /// Replaces the whole selection with a given set; the previous selection is captured when the
    /// command is done, not when it is built.
    /// </summary>
    public class SelectionChangedCommand : GoToCommand
    {
        List<InteractableObjectHolder> newSelection;
        List<InteractableObjectHolder> prevSelectionItems;
        public SelectionChangedCommand(IEnumerable<InteractableObjectHolder> newSelection)
        {
            this.newSelection = new List<InteractableObjectHolder>(newSelection);
            prevSelectionItems = new List<InteractableObjectHolder>();
        }

        protected override void OnDo()
        {
            // Captured before the clear so the deselect event can name the parts that were
            // selected.
            prevSelectionItems = new List<InteractableObjectHolder>(manager.clickedItems);
            manager.ClearSelectedParts(false);
            InvokePartsSelectedEvent(false, prevSelectionItems.Select(x => x.interactable.ObjectData.GameobjectGUID).ToList());
            manager.SetSelectedParts(newSelection);
            manager.ShowSelectedInPartsList();
            InvokePartsSelectedEvent(true, newSelection.Select(x => x.interactable.ObjectData.GameobjectGUID).ToList());
        }

        /// <summary>
        /// GoToCommand.Undo runs this first, then clears again and re-clicks its own snapshot taken
        /// in Do, so that snapshot decides the final selection.
        /// </summary>
        protected override void OnUndo()
        {
            manager.ClearSelectedParts(false);
            InvokePartsSelectedEvent(false, newSelection.Select(x => x.interactable.ObjectData.GameobjectGUID).ToList());
            manager.SetSelectedParts(prevSelectionItems);
            InvokePartsSelectedEvent(true, prevSelectionItems.Select(x => x.interactable.ObjectData.GameobjectGUID).ToList());
        }
    }

    /// <summary>
    /// Single-click selection command that can be exported and replayed; CanUndo and CanRedo stay
    /// false for a few frames after Do or Undo.
    /// </summary>
    public class PartClickedCommand : ShowInPartsListBaseCommand, IVirtualRoomSocketCommand
    {
        private InteractableObjectHolder clickedPart;
        private bool additive;
        private bool multiSelect;
        private bool clickInPartsList;
        private bool wasOnList;
        private List<InteractableObjectHolder> itemsBeforeSelection;
        /// <summary>
        /// Defaults to false, so the command reports neither undo nor redo until Do has run and its
        /// delayed callback has fired.
        /// </summary>
        bool CanUndoRedo;
        public PartClickedCommand() { }
        public PartClickedCommand(InteractableObjectHolder clickedPart, bool additive = false, bool clickInPartsList = false, bool multiSelect = false)
        {
            this.clickedPart = clickedPart;
            this.additive = additive;
            this.clickInPartsList = clickInPartsList;
            // The previous selection is taken at construction, so Undo restores the selection as
            // it stood when the command was built.
            itemsBeforeSelection = new List<InteractableObjectHolder>(manager.clickedItems);
            this.multiSelect = multiSelect;
        }

        /// <summary>
        /// Replay constructor: the id is resolved to a holder, and additive is forced to false when
        /// the id matches no holder; multiSelect keeps its default false.
        /// </summary>
        public PartClickedCommand(string clickedItems, bool additive = false, bool clickInPartsList = false)
        {
            this.clickedPart = VirtualRooms.VirtualRoomManager.IdToObjectHolder(clickedItems); ;
            this.additive = clickedPart == null ? false : additive;
            this.clickInPartsList = clickInPartsList;
            itemsBeforeSelection = new List<InteractableObjectHolder>(manager.clickedItems);
        }

        public override void Do()
        {
            CanUndoRedo = false;
            manager.OnPartClicked(clickedPart, additive, clickInPartsList, true, false, multiSelect);
            // The event reports the clicked part's GUID with its parent holder's IsSelected state;
            // a null part raises no event.
            if (clickedPart != null)
            {
                var state = clickedPart.ParentHolder.IsSelected;
                var list = new List<string>();
                list.Add(clickedPart.interactable.ObjectData.GameobjectGUID);
                InvokePartsSelectedEvent(state, list);
            }

            // Undo and redo are re-enabled two frames later, which is what the replay coroutine
            // waits for before it runs the next command.
            Tools.Functions.instance.CallInXFrames(() => CanUndoRedo = true, 2);
        }
        public override void Undo()
        {
            CanUndoRedo = false;
            manager.ClearSelectedParts(false);

            // The previous items are re-clicked additively one frame after the clear, instead of
            // in the same frame as the clear.
            Tools.Functions.instance.CallInXFrames(() =>
            {
                foreach (var item in itemsBeforeSelection)
                {
                    manager.OnPartClicked(item, true, clickInPartsList, true, false);
                }
            }, 1);

            // This runs before the delayed re-clicks, so the reported state is the one right after
            // the clear.
            var state = clickedPart.IsSelected;
            var list = new List<string>();
            list.Add(clickedPart.interactable.ObjectData.GameobjectGUID);
            InvokePartsSelectedEvent(state, list);

            Tools.Functions.instance.CallInXFrames(() => CanUndoRedo = true, 1);


        }

        public override bool CanRedo()
        {
            return CanUndoRedo;
        }

        public override bool CanUndo()
        {
            return CanUndoRedo;
        }

        /// <summary>
        /// Only the id, additive and clickInPartsList travel in the payload; multiSelect is left
        /// out, so a replayed click uses false.
        /// </summary>
        public override object GetData()
        {
            return (VirtualRooms.VirtualRoomManager.ObjectHolderToId(clickedPart), additive, clickInPartsList);
        }

        public IVirtualRoomSocketCommand CreateCommand(object data)
        {
            // The payload comes back as JSON text and is read as the same three-part tuple that
            // GetData produced.
            var dataMultipart = JsonConvert.DeserializeObject<(string, bool, bool)>(data.ToString());
            return new PartClickedCommand(dataMultipart.Item1, dataMultipart.Item2, dataMultipart.Item3);
        }
    }

    /// <summary>
    /// Base for commands that change the selection; undo always returns the selection to what it
    /// was just before Do.
    /// </summary>
    public abstract class GoToCommand : ShowInPartsListBaseCommand
    {
        [JsonConverter(typeof(InteractableObjectHolderListConverter))]
        [JsonProperty]
        private List<InteractableObjectHolder> clickedItems;
        protected abstract void OnDo();

        protected virtual void OnUndo() { }

        public override void Do()
        {
            // The selection is captured before the subclass action runs, so it holds the
            // pre-action state.
            clickedItems = new List<InteractableObjectHolder>(manager.clickedItems);
            OnDo();
        }

        public override void Undo()
        {
            OnUndo();
            manager.ClearSelectedParts(false);
            foreach (var item in clickedItems)
            {
                // Each saved item is re-clicked additively to rebuild the selection; afterwards
                // listeners receive the manager's resulting list and the saved items' GUIDs.
                manager.OnPartClicked(item, true, false, false, false);
            }

            manager.OnPartsSelected?.Invoke(manager.clickedItems);
            InvokePartsSelectedEvent(true, clickedItems.Select(x => x.interactable.ObjectData.GameobjectGUID).ToList());
        }

        /// <summary>
        /// Undo and redo are both blocked while HighlightManager reports highlighting.
        /// </summary>
        public override bool CanUndo()
        {
            return !HighlightManager.IsHighlighting;
        }
        public override bool CanRedo()
        {
            return !HighlightManager.IsHighlighting;
        }
    }

    public class UnselectAllPartsCommand : IPersistantSyncDataGoToCommand
    {
        protected override void OnDoCalled()
        {
            // The GUIDs are read before ClearSelectedParts so the deselect event can still name
            // the parts.
            var list = new List<string>(new List<InteractableObjectHolder>(manager.clickedItems).Select(x => x.interactable.ObjectData.GameobjectGUID));

            manager.ClearSelectedParts(false);
            InvokePartsSelectedEvent(false, list);
            // Listeners get null here instead of an empty list; undo comes from GoToCommand, which
            // re-clicks the selection saved in Do.
            manager.OnPartsSelected?.Invoke(null);
        }
    }

    public class GoToParentCommand : GoToCommand
    {
        protected override void OnDo()
        {
            manager.GoToParent();
        }
    }

    public class GoToChildCommand : GoToCommand
    {
        protected override void OnDo()
        {
            manager.GoToChild();
        }
    }

    public class GoToSiblingCommand : GoToCommand
    {
        /// <summary>
        /// Passed to GoToSibling to choose the direction; it defaults to false.
        /// </summary>
        bool prev;
        public GoToSiblingCommand(bool prev = false)
        {
            this.prev = prev;
        }
        protected override void OnDo()
        {
            manager.GoToSibling(prev);
        }
    }

    /// <summary>
    /// Switches the spare-parts-only view on or off with a forced search filter and clears the
    /// selection; undo applies the opposite state.
    /// </summary>
    public class SparePartsCommand : IPersistantSyncDataCommand
    {
        Action<bool> callback;
        UnselectAllPartsCommand unselectAllPartsCommand;
        bool state;
        public SparePartsCommand(bool isSpareParts, Action<bool> callback = null)
        {
            state = isSpareParts;
            this.callback = callback;
            // A private UnselectAllPartsCommand is called directly instead of through the undo
            // stack, so its saved selection and its undo belong to this command.
            unselectAllPartsCommand = new UnselectAllPartsCommand();
        }

        protected override void OnDo()
        {
            // The forced query and the static ForceSpareParts flag are both set from the same
            // state so the filter and the flag agree.
            SceneObjectsListManager.Instance.ForceSearchFilterQuery("\"spare part\"", state);
            SceneObjectsListManager.ForceSpareParts = state;
            SELVEVIK.RuntimeManagment.Extract.ExtractManager.Instance.ResetAllExtractTools();
            ShowInPartsListManager.Instance.ShowAllParts();
            // Run after ShowAllParts; its own Do also publishes its sync state.
            unselectAllPartsCommand.Do();
            callback?.Invoke(state);
            ShowInPartsListManager.Instance.OnSparePartsOnlyChanged?.Invoke(state);
        }

        protected override void OnUndo()
        {

            // The toggle is set to the opposite state first, and the filter and flag follow it;
            // the extract tools reset in OnDo is not reversed here.
            SceneObjectsListManager.Instance.SetSparePartsToggleWithoutNotifying(!state);

            SceneObjectsListManager.Instance.ForceSearchFilterQuery("\"spare part\"", !state);
            SceneObjectsListManager.ForceSpareParts = !state;
            ShowInPartsListManager.Instance.ShowAllParts();
            // Restores the selection that was saved when the inner unselect ran during OnDo.
            unselectAllPartsCommand.Undo();
            callback?.Invoke(!state);
            ShowInPartsListManager.Instance.OnSparePartsOnlyChanged?.Invoke(!state);
        }
    }
}

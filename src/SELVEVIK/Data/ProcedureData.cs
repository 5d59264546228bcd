/*
 * Holds the serializable data of procedure graph nodes and their outgoing connections, with fields
 * marked for Newtonsoft.Json. Localized text properties look up the active procedure session in
 * global scriptable data on every read and fall back to the single-language field.
 * Node.ProcessNodeData links each interaction item either to a scene IOUI or to a custom
 * interaction on the active digital twin, parses its typed parameters, and then builds one
 * compound custom interaction. HasAnimation, Reset and GetAnimationDuration later read the state
 * that processing left behind. NodeInputParams keeps an input step's value and the UTC time it was
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Procedure;
using SELVEVIK.Static;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using STATIC = SELVEVIK.Static;
using Option = SELVEVIK.FunctionalPatterns.Option;
namespace SELVEVIK.Data
{
    /// <summary>
    /// One outgoing connection of a node, with a label that can be localized per language.
    /// </summary>
    [Serializable]
    public class ConnectionData {
        /// <summary>
        /// Refilled from global scriptable data on every read of ConnectionName, and not marked for
        /// JSON.
        /// </summary>
        private ScriptableVariable<ProcedureSession> activeProcedureSession;
        [JsonProperty]
        private string connectionName = "";
        /// <summary>
        /// Keyed by the language key strings from MultiLanguage.LanguageToKey, not by the Language
        /// enum itself.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, string> connectionNameMulti = new Dictionary<string, string>();
        public string ConnectionName
        {
            get
            {
                GlobalScriptableData.TryToGetScriptableVariable<ProcedureSession>("Active Procedure Session", out activeProcedureSession);
                // A translation for the session's language wins; with no active session, or no
                // entry for that key, the plain connectionName is returned.
                if (activeProcedureSession.Value != null &&
                    connectionNameMulti.ContainsKey(MultiLanguage.LanguageToKey[activeProcedureSession.Value.ProcedureLanguage])
                   ) return connectionNameMulti[MultiLanguage.LanguageToKey[activeProcedureSession.Value.ProcedureLanguage]];
                return connectionName;
            }
            // Only the plain name is written, so while the session language has a translation, a
            // value set here is not what the getter returns.
            set => connectionName = value;
        }
        public string ConnectedTo = "";

        public bool IsDefault;
    } 

    [Serializable]
    public class Node {
        /// <summary>
        /// These names are looked up in GlobalScriptableData by exact string, so they must match
        /// the registered variable names.
        /// </summary>
        protected const string ACTIVE_PROCEDURE_SESSION_NAME = "Active Procedure Session";
        protected const string ACTIVE_SCENE_INTERACTIVE_IOUIS_NAME = "Active Scene Interactive Iouis";
        private const string ACTIVE_DIGITAL_TWIN_VARIABLE_NAME = "Active Digital Twin Variable";
        private const string ANIMATION_CAMERA_TWEEN_TIME_NAME = "Animation Camera Tween Time";
        /// <summary>
        /// Used only by NodeMediaFilesRefs, which follows the selected-language variable rather
        /// than the session language used by the text properties.
        /// </summary>
        private ScriptableVariable<MultiLanguage.Language> procedureSelectedLanguage;
        private ScriptableVariable<ProcedureSession> activeProcedureSession;
        /// <summary>
        /// Filled by ProcessNodeData and read again later by NodeHaveSDKAnimation.
        /// </summary>
        private ScriptableVariable<List<InteractiveIOUI>> activeSceneInteractiveIouis;
        private ScriptableVariable<Procedure> _activeDigitalTwinVariable;

        /// <summary>
        /// Stored as the int NodeType, so the numbers are what serialized data holds; 10 is
        /// skipped, so ObjectSelect is 12 and Tutorial is 13.
        /// </summary>
        public enum Type
        {
            Start = 0,
            Step = 1,
            Question = 2,
            Multi = 3,
            Warning = 4,
            Input = 5,
            End = 6,
            Goto = 7,
            Popup = 8,
            PlatformSwitch = 9,
            ObjectTarget = 11,
            /// <summary>
            /// Branch by view like a platform switch (the flow controller's next-node choice).
            /// </summary>
            ObjectSelect,
            /// <summary>
            /// An object-target placement tutorial step; the target picker stays hidden on it.
            /// </summary>
            Tutorial
        }; 

        /// <summary>
        /// Compared against casts of Type values, for example IsObjectTargetNode is true when this
        /// is 11.
        /// </summary>
        public int NodeType;
        /// <summary>
        /// Step header shown at step panel and at the list in the menu
        /// </summary>
        [JsonProperty]
        protected string stepHeader = "";

        [JsonProperty]
        public Dictionary<string, string> StepHeaderMulti = new Dictionary<string, string>();

        /// <summary>
        /// Same lookup as ConnectionName: the session language's entry in StepHeaderMulti, else the
        /// plain stepHeader.
        /// </summary>
        public string StepHeader {
            get { 
                GlobalScriptableData.TryToGetScriptableVariable(ACTIVE_PROCEDURE_SESSION_NAME, out activeProcedureSession);
                if (activeProcedureSession.Value != null &&
                    StepHeaderMulti.ContainsKey(MultiLanguage.LanguageToKey[activeProcedureSession.Value.ProcedureLanguage])
                ) return StepHeaderMulti[MultiLanguage.LanguageToKey[activeProcedureSession.Value.ProcedureLanguage]];
                return stepHeader;
            }
            set => stepHeader = value;
        }

        public int DefaultConnection;

        public bool RequireConformation;
        public int NodeAttachementType;

        /// <summary>
        /// Used to identify the node in the SetNextNode method when loading the next node
        /// </summary>
        public string Identifier = "";
        public string NodeCode = "";

        /// <summary>
        /// Step text shown at step panel and content of popups
        /// </summary>
        [JsonProperty]
        [TextArea(5, 10)]
        private string stepText = "";

        /// <summary>
        /// With JsonProperty and no explicit name, the field name is the JSON key, so renaming it
        /// would stop existing data from loading into it.
        /// </summary>
        [JsonProperty]
        protected Dictionary<string, string> stepTextMulti = new Dictionary<string, string>();
        /// <summary>
        /// True only for NodeType 11.
        /// </summary>
        public bool IsObjectTargetNode => NodeType == (int) Type.ObjectTarget;

        /// <summary>
        /// Also true for nodes flagged as legacy object targets at runtime, since that flag is
        /// never read from JSON.
        /// </summary>
        public bool IsObjectTargetOrLegacyObjectTargetNode => IsObjectTargetNode || IsLegacyObjectTargetNode;
        [JsonProperty]
        public Dictionary<string, string> StepTextMulti => stepTextMulti;

        /// <summary>
        /// Reads stepTextMulti by the session's language key and falls back to stepText when there
        /// is no session or no entry.
        /// </summary>
        public string StepText {
            get {
                GlobalScriptableData.TryToGetScriptableVariable(ACTIVE_PROCEDURE_SESSION_NAME, out activeProcedureSession);
                if (activeProcedureSession.Value != null &&
                    stepTextMulti.ContainsKey(MultiLanguage.LanguageToKey[activeProcedureSession.Value.ProcedureLanguage])
                ) return stepTextMulti[MultiLanguage.LanguageToKey[activeProcedureSession.Value.ProcedureLanguage]];
                return stepText;
            }
            set => stepText = value;
        }

        /// <summary>
        /// Confirmation text shown at Confirmation panel and content of popups
        /// </summary>
        [JsonProperty]
        private string conformationText = "";

        /// <summary>
        /// Holds the localized confirmation texts; the plain text sits in conformationText, whose
        /// field name is also its JSON key.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, string> confirmationTextMulti = new  Dictionary<string, string>();

        [JsonProperty]
        public Dictionary<string, string> ConfirmationTextMulti => confirmationTextMulti;

        /// <summary>
        /// Same session-language lookup as StepHeader, falling back to conformationText.
        /// </summary>
        public string ConfirmationText {
            get {
                GlobalScriptableData.TryToGetScriptableVariable(ACTIVE_PROCEDURE_SESSION_NAME, out activeProcedureSession);
                if (activeProcedureSession.Value != null &&
                    confirmationTextMulti.ContainsKey(MultiLanguage.LanguageToKey[activeProcedureSession.Value.ProcedureLanguage])
                ) return confirmationTextMulti[MultiLanguage.LanguageToKey[activeProcedureSession.Value.ProcedureLanguage]];
                return conformationText;
            }
            set => conformationText = value;
        }

        public List<ConnectionData> ConnectionsData = new List<ConnectionData>();
        
        [JsonIgnore]
        public bool IsLegacyObjectTargetNode { get; set; }

        /// <summary>
        /// Carries the JSON key NodeMediaFilesRefs, so data under that key lands in this list,
        /// while the property of that name below is ignored by JSON.
        /// </summary>
        [JsonProperty("NodeMediaFilesRefs")]
        public List<FileSchema> legacyNodeMediaFilesRefs = new List<FileSchema>();

        /// <summary>
        /// Media per language key; each MediaData says whether it overrides the default language's
        /// files.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, MediaData> NodeMediaFileRefsMulti = new  Dictionary<string, MediaData>();

        /// <summary>
        /// Chooses the media files for the language in the "Procedure Selected Language" variable.
        /// </summary>
        [JsonIgnore]
        public List<FileSchema> NodeMediaFilesRefs {
            get {
                // With no per-language media at all, the legacy list is used.
                if (NodeMediaFileRefsMulti == null || NodeMediaFileRefsMulti.Count == 0) return legacyNodeMediaFilesRefs;
                GlobalScriptableData.TryToGetScriptableVariable("Procedure Selected Language", out procedureSelectedLanguage);
                var language = procedureSelectedLanguage.Value;
                
                if (NodeMediaFileRefsMulti.ContainsKey(MultiLanguage.LanguageToKey[language]))
                {
                    var mediaData = NodeMediaFileRefsMulti[MultiLanguage.LanguageToKey[language]];
                    // The selected language's own files are used only when its override is active.
                    if (mediaData.IsOverrideActive) return mediaData.FileRefs;

                    // Otherwise the entry for the procedure's DefaultLanguage, which is already a
                    // key string, supplies the files.
                    if (NodeMediaFileRefsMulti.ContainsKey(ApplicationConfig.ActiveProcedure.DefaultLanguage)) return NodeMediaFileRefsMulti[ApplicationConfig.ActiveProcedure.DefaultLanguage].FileRefs;
                }
                // Also reached when the selected language has no entry at all, even if a
                // default-language entry exists.
                return legacyNodeMediaFilesRefs;
            }
        }

        /// <summary>
        /// Same choice as NodeMediaFilesRefs, for a language the caller passes in instead of the
        /// global selection: an active override, then the default language, then the legacy list.
        /// </summary>
        public List<FileSchema> GetCustomMedia(MultiLanguage.Language language)
        {
            if (NodeMediaFileRefsMulti == null || NodeMediaFileRefsMulti.Count == 0) return legacyNodeMediaFilesRefs;

            if (NodeMediaFileRefsMulti.TryGetValue(MultiLanguage.LanguageToKey[language], out var mediaData))
            {
                if (mediaData.IsOverrideActive) return mediaData.FileRefs;

                if (NodeMediaFileRefsMulti.ContainsKey(ApplicationConfig.ActiveProcedure.DefaultLanguage)) return NodeMediaFileRefsMulti[ApplicationConfig.ActiveProcedure.DefaultLanguage].FileRefs;
            }
            return legacyNodeMediaFilesRefs;
        }

        /// <summary>
        /// Fallback chain: the session's language, then the active procedure's initial language,
        /// then ENGLISH_US.
        /// </summary>
        private MultiLanguage.Language GetSelectedLanguage()
        {
            GlobalScriptableData.TryToGetScriptableVariable("Active Procedure Session", out activeProcedureSession);
            if (activeProcedureSession.Value != null)
            {
                return activeProcedureSession.Value.ProcedureLanguage;
            }
            if (ApplicationConfig.ActiveProcedure != null)
            {
                return ApplicationConfig.ActiveProcedure.GetInitialLanguage();
            }
            return MultiLanguage.Language.ENGLISH_US;
        }

        /// <summary>
        /// Set by OnCustomInteractionsDataReady or shared from another node by
        /// CopyCustomInteraction; it stays null until one of them runs.
        /// </summary>
        [JsonIgnore]
        public Interactions.InteractionBase customInteraction { get; private set; }

        /// <summary>
        /// Looks up the digital twin variable lazily, and only retries the lookup while the cached
        /// reference is still null.
        /// </summary>
        [JsonIgnore]
        private ScriptableVariable<Procedure> activeDigitalTwinVariable {
            get {
                GetActiveDigitalTwinVariableIfNull();
                return _activeDigitalTwinVariable;
            }
        }

        void GetActiveDigitalTwinVariableIfNull() {
            if (_activeDigitalTwinVariable == null) GlobalScriptableData.TryToGetScriptableVariable(ACTIVE_DIGITAL_TWIN_VARIABLE_NAME,out _activeDigitalTwinVariable);
        }
        /// <summary>
        /// Ids of the custom interaction that this step uses
        /// </summary>
        public List<InteractionItem> NodeInteractionItems;
        /// <summary>
        /// A snapshot of NodeInteractionItems taken on the first ProcessNodeData, which
        /// PrepareToSyncInVirtualRoom swaps back in.
        /// </summary>
        [JsonProperty]
        private List<InteractionItem> UnprocessedNodeInteractionItems;

        public List<string> InteractiveIOitems = new List<string>();

        /// <summary>
        /// Rebuilt by every ProcessNodeData run from items that have no scene IOUI but do have a
        /// custom interaction on the digital twin.
        /// </summary>
        private List<string> customInteractionIds = new List<string>();

        /// <summary>
        /// Additional parameters for the IsReverse and RequireInteraction of each custom interaction, just like we do for animation interactions
        /// The data comes from the node's AdditionalParams
        /// </summary>
        private Dictionary<string, AnimationInteractionParams> additionalCustomParams = new Dictionary<string, AnimationInteractionParams>(); 

        /// <summary>
        /// Custom interactions data, it contains the id of the interaction and the actions to be performed bot the interaction and its invers
        /// </summary>
        [JsonIgnore]
        private List<CustomInteractionData> customInteractionsData;

        /// <summary>
        /// Exposes the live list rather than a copy, so callers see later rebuilds and additions.
        /// </summary>
        [JsonIgnore]
        public List<string> CustomInteractionsIds => customInteractionIds;


        public string Color = "";
        public bool ContinueOnComplete;
        public string InnerProcedureRef;

        [JsonIgnore]
        public bool WasHandled = false; // Used only on the dynamic Popup node to not repeat it.

        /// <summary>
        /// IdentifierS of the popups that will show after this step(node). The system goes through this list, from the first item as index = 0.
        /// If one or more items are missing, creat a new instance with empty strings. e.i. 
        /// </summary>
        public List<string> WarningPopupIdentifiers = new List<string>();

        /// <summary>
        /// Additional optional parameters of the step
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public NodeInputParams InputParams;

        /// <summary>
        /// Counts confirmed warning popups at runtime; ResetPopups sets it back to zero.
        /// </summary>
        [JsonIgnore]
        public int PopupsConfirmed = 0;
        
        /// <summary>
        /// Runtime flag returned by IsEndNode; it is not stored in JSON.
        /// </summary>
        [JsonIgnore]
        public bool isEndNode = false;

        public bool IsPlatformSwitch;

        /// <summary>
        /// Gates TryGetCustomTextToSpeech: while this is false, stored texts are ignored.
        /// </summary>
        [JsonProperty]
        private bool CustomTextToSpeechActive;

        [JsonProperty]
        private Dictionary<string, string> CustomTextToSpeechMulti;

        [JsonIgnore]
        public bool IsCustomTextToSpeechActive => CustomTextToSpeechActive;

        /// <summary>
        /// Left out of the JSON when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, ObjectTarget.ShortObjectTargetItem> ModelIdObjectTargetDictionary;

        /// <summary>
        /// Yields false and an empty text when custom speech is off, when the dictionary is null,
        /// or when there is no entry for the language's key.
        /// </summary>
        public bool TryGetCustomTextToSpeech(MultiLanguage.Language language, out string text)
        {
            text = "";
            if (!IsCustomTextToSpeechActive) return false;
            if (CustomTextToSpeechMulti == null || !CustomTextToSpeechMulti.ContainsKey(MultiLanguage.LanguageToKey[language])) return false;
            text = CustomTextToSpeechMulti[MultiLanguage.LanguageToKey[language]];
            return true;
        }

        /// <summary>
        /// A language counts if the header, step text or confirmation dictionaries hold its key;
        /// media and speech entries are not checked. The order follows MultiLanguage.KeyToLanguage,
        /// and ENGLISH_US is returned alone when no key matches.
        /// </summary>
        public List<MultiLanguage.Language> GetNodeLanguageOptions()
        {
            List<MultiLanguage.Language> languages = new List<MultiLanguage.Language>();
            foreach (var key in MultiLanguage.KeyToLanguage.Keys)
            {
                if(StepHeaderMulti.ContainsKey(key) || stepTextMulti.ContainsKey(key) || confirmationTextMulti.ContainsKey(key)) languages.Add(MultiLanguage.KeyToLanguage[key]);
            }
            if(languages.Count == 0) languages.Add(MultiLanguage.Language.ENGLISH_US);
            return languages;
        }

        /// <summary>
        /// Must run before the animation queries, since it fills the IOUI links, typed parameters,
        /// durations and the compound custom interaction they read.
        /// </summary>
        public void ProcessNodeData()
        {
            // With no items, the custom interaction ids and the compound interaction keep whatever
            // they held before.
            if (NodeInteractionItems == null) return;
            // Backing up complete node interaction items list
            if (UnprocessedNodeInteractionItems == null) UnprocessedNodeInteractionItems = new List<InteractionItem>(NodeInteractionItems);

            GlobalScriptableData.TryToGetScriptableVariable(ACTIVE_SCENE_INTERACTIVE_IOUIS_NAME, out activeSceneInteractiveIouis);
            // Ids appended through AddCustomInteraction are dropped here unless an item for them
            // is also in NodeInteractionItems.
            customInteractionIds = new List<string>();
            foreach (var item in NodeInteractionItems)
            {
                // Find returns the first scene IOUI whose step ID equals the item's id, or null.
                item.InteractionIouiRef = activeSceneInteractiveIouis.Value.Find(ioui => ioui.InteractiveIORef.InteractiveStepID == item.InteractionId);
                var hasCustomInteraction = HasCustomInteraction(item.InteractionId);
                // An item with no scene IOUI is treated as a custom interaction when the digital
                // twin knows its id; otherwise it is skipped with a warning.
                if (item.InteractionIouiRef == null)
                {
                    if (!hasCustomInteraction)
                    {
                        Debug.LogWarning("Missing Interaction " + item.InteractionId +
                                         "\nin node with step header: " + StepHeader);
                        continue;
                    }
                    customInteractionIds.Add(item.InteractionId);
                    if (!string.IsNullOrEmpty(item.InteractionParams))
                    {
                        // Only IsReverse and RequireInteraction are kept from the parameters; they
                        // are applied to the custom data in ProcessCustomInteractionData.
                        var param = JsonConvert.DeserializeObject<AnimationInteractionParams>(item.InteractionParams);
                        var flipState = param.IsReverse;
                        var requireInteractivity = param.RequireInteraction;
                        // This dictionary is never cleared, so entries from earlier runs remain
                        // when an item later has no parameters.
                        additionalCustomParams[item.InteractionId] = new AnimationInteractionParams
                        {
                            IsReverse = flipState, RequireInteraction = requireInteractivity
                        };
                    }
                    continue;
                }

                item.ResetInteractionState();

                // Only sets the flag; nothing here clears it, so one such IOUI keeps it true.
                if (item.InteractionIouiRef.MarkNodeContinueOnComplete) ContinueOnComplete = true;

                // Each case starts from default parameters, replaces them with the parsed JSON
                // when the string is non-empty, and copies the IOUI's length into InteractionTime.
                // Other value types leave the item's parameters and time untouched.
                switch (item.InteractionIouiRef.InteractiveIORef.InteractionValueType)
                {
                    case InteractionValueTypeEnum.Animation:
                        item.AnimationInteractionParams = new AnimationInteractionParams();
                        if (item.InteractionParams != "")
                        {
                            item.AnimationInteractionParams =
                                JsonConvert.DeserializeObject<AnimationInteractionParams>(item
                                    .InteractionParams);
                        }

                        item.InteractionTime = item.InteractionIouiRef.InteractionLength;
                        break;
                    case InteractionValueTypeEnum.Bool:
                        item.BoolInteractionParams = new BoolInteractionParams();
                        if (item.InteractionParams != "")
                            item.BoolInteractionParams =
                                JsonConvert.DeserializeObject<BoolInteractionParams>(item.InteractionParams);
                        item.InteractionTime = item.InteractionIouiRef.InteractionLength;
                        break;
                    case InteractionValueTypeEnum.Texture:
                        item.TextureInteractionParams = new TextureInteractionParams();
                        if (item.InteractionParams != "")
                            item.TextureInteractionParams =
                                JsonConvert.DeserializeObject<TextureInteractionParams>(item.InteractionParams);
                        item.InteractionTime = item.InteractionIouiRef.InteractionLength;
                        break;
                    case InteractionValueTypeEnum.Number:
                        item.NumberInteractionParams = new NumberInteractionParams();
                        if (item.InteractionParams != "")
                            item.NumberInteractionParams =
                                JsonConvert.DeserializeObject<NumberInteractionParams>(item.InteractionParams);
                        item.InteractionTime = item.InteractionIouiRef.InteractionLength;
                        break;
                    case InteractionValueTypeEnum.String:
                        item.StringInteractionParams = new StringInteractionParams();
                        if (item.InteractionParams != "")
                            item.StringInteractionParams =
                                JsonConvert.DeserializeObject<StringInteractionParams>(item.InteractionParams);
                        item.InteractionTime = item.InteractionIouiRef.InteractionLength;
                        break;
                    case InteractionValueTypeEnum.GoToProcedure:
                        item.GoToProcedureInteractionParams = new GoToProcedureInteractionParams();
                        if (item.InteractionParams != "")
                            item.GoToProcedureInteractionParams =
                                JsonConvert.DeserializeObject<GoToProcedureInteractionParams>(item
                                    .InteractionParams);
                        item.InteractionTime = item.InteractionIouiRef.InteractionLength;
                        break;
                }
            }
            // Runs after the loop so that customInteractionIds is complete.
            ProcessCustomInteractionData();
        }

        /// <summary>
        /// Null until a processing run finds at least one custom interaction id.
        /// </summary>
        public List<CustomInteractionData> GetCustomInteractionsData()
        {
            return customInteractionsData;
        }

        /// <summary>
        /// Adds an item with both flags false, serialized as its parameters, and returns None when
        /// the id is already present. The item takes effect only on the next ProcessNodeData.
        /// </summary>
        public Option<List<InteractionItem>> UpdateCustomInteractionData(string id)
        {
            if (NodeInteractionItems.Any( item => item.InteractionId == id)) return Option.None;
            var param = new AnimationInteractionParams { IsReverse = false, RequireInteraction = false };
            NodeInteractionItems.Add(new InteractionItem
            {
                InteractionId = id,
                InteractionParams = JsonConvert.SerializeObject(param)
            });
            Debug.Log("Custom interaction updated in node");
            return NodeInteractionItems;
        }

        /// <summary>
        /// Returns None for a duplicate id; otherwise it returns the same live list, now holding
        /// the new id.
        /// </summary>
        public Option<List<string>> AddCustomInteraction(string id)
        {
            if (customInteractionIds.Contains(id)) return Option.None;
            customInteractionIds.Add(id);
            return customInteractionIds;
        }

        /// <summary>
        /// Gets the corresponding actions for each custom interactions that is tied to this node if any
        /// </summary>
        void ProcessCustomInteractionData()
        {
            // With no ids, the earlier customInteractionsData and customInteraction are left as
            // they were.
            if (customInteractionIds != null && customInteractionIds.Count > 0)
            {
                customInteractionsData = new List<CustomInteractionData>();
                foreach (var interactionId in customInteractionIds)
                {
                    // Data missing from the digital twin is logged and left out of the list, and
                    // the reverse and activator flags are set from the node's parameters when it
                    // has any for that id.
                    GetCustomInteractionData(interactionId).Match(data =>
                    {
                        customInteractionsData.Add(data);
                        if (additionalCustomParams.ContainsKey(interactionId))
                        {
                            data.isReverse = additionalCustomParams[interactionId].IsReverse;
                            data.isActivator = additionalCustomParams[interactionId].RequireInteraction;
                        }
                        
                    }, () => Debug.LogError("Custom interaction with ID " + interactionId + " not found"));
                }
                // Called once after all ids are resolved, so the compound interaction keeps the
                // order of customInteractionIds.
                OnCustomInteractionsDataReady();
            }
        }
        
        /// <summary>
        /// None when there is no digital twin or it holds no custom data; otherwise its LookUp
        /// result for the id.
        /// </summary>
        private Option<CustomInteractionData> GetCustomInteractionData(string interactionId)
        {
            return activeDigitalTwinVariable.Value == null || activeDigitalTwinVariable.Value.customInteractionsData == null ? 
                Option.None : activeDigitalTwinVariable.Value.customInteractionsData.LookUp(interactionId);
        }
        
        private bool HasCustomInteraction(string interactionId)
        {
            var match = GetCustomInteractionData(interactionId);
            return match.Match(_ => true, () => false);
        }

        /// <summary>
        /// Puts the final pieces together to create the compound interaction that will be used to play the animation if there are actions in sequence
        /// that must be performed in parallel using the animation camera tween time as the time for all the actions in the sequence
        /// </summary>
        void OnCustomInteractionsDataReady()
        {
            var compoundInteractionData = new InteractionCompoundSeqData();
            foreach (var customData in customInteractionsData)
            {
                compoundInteractionData.interactionsData.Add(customData.GetData());
            }
            
            GlobalScriptableData.TryToGetScriptableVariable(ANIMATION_CAMERA_TWEEN_TIME_NAME, out ScriptableVariable<float> camTweenVar);
            compoundInteractionData.camMoveTime = camTweenVar.Value;
            compoundInteractionData.interactionName = customInteractionsData.First().InteractiveStepID;
            customInteraction = compoundInteractionData.GetInteraction();
        }

        public bool IsEndNode() {
            return isEndNode;
        }

        /// <summary>
        /// Puts each linked IOUI's IsReverse back to the value parsed into the item's
        /// AnimationInteractionParams during processing; items without an IOUI are skipped.
        /// </summary>
        public void Reset() {
            if (NodeInteractionItems == null)
                return;
            var onlyExtentedParams = from item in NodeInteractionItems
                where item.InteractionIouiRef != null
                select item;
            
            foreach (var item in onlyExtentedParams) {
                item.InteractionIouiRef.IsReverse = item.AnimationInteractionParams.IsReverse;
            }
        }

        public void ResetPopups() {
            PopupsConfirmed = 0;
        }

        /// <summary>
        /// Swaps in the unprocessed backup and returns an action that restores the processed list.
        /// The caller must invoke it, or the node keeps the raw items.
        /// </summary>
        public Action PrepareToSyncInVirtualRoom() {
            // A new list holding the same item objects, so the restore brings back the processed
            // items with their state.
            var currentInteractionsItems = new List<InteractionItem>(NodeInteractionItems);
            NodeInteractionItems = UnprocessedNodeInteractionItems; // Switching to unprocessed ids list
            return () => NodeInteractionItems = currentInteractionsItems;
        }

        /// <summary>
        /// Shares references rather than copying: both nodes then use the same id list, data list
        /// and interaction. It does nothing when the other node has no custom interaction.
        /// </summary>
        public void CopyCustomInteraction(Node other)
        {
            if (other.customInteraction == null) return;
            customInteraction = other.customInteraction;
            customInteractionIds = other.customInteractionIds;
            customInteractionsData = other.customInteractionsData;
        }

        /// <summary>
        /// Any interaction items make this true. Without items, the SDK check below is false, so
        /// only a custom interaction known to the digital twin with a positive duration counts; for
        /// example, one lasting 2 seconds yields true.
        /// </summary>
        public bool HasAnimation() {
            var items = NodeInteractionItems;
            if (items != null && items.Count > 0) return true;
            if (customInteraction == null || !HasCustomInteraction(customInteraction.data.interactionName))
                return NodeHaveSDKAnimation() && GetAnimationDuration() > 0 && !IsStaticInteraction();
            return GetAnimationDuration() > 0 && !IsStaticInteraction();
        }

        /// <summary>
        /// Looks only at the first item's IOUI path; the lowercased path must contain "static
        /// interactions".
        /// </summary>
        private bool IsStaticInteraction()
        {
            var items = NodeInteractionItems;
            if (items == null || items.Count <= 0 || NodeInteractionItems[0].InteractionIouiRef == null ||
                NodeInteractionItems[0].InteractionIouiRef.InteractiveIORef == null) return false;
            return NodeInteractionItems[0].InteractionIouiRef.InteractiveIORef.InteractiveIOPath.ToLower()
                .Contains("static interactions");
        }

        /// <summary>
        /// Sums the item times, for example 1.5 and 2 seconds give 3.5; with no items it uses the
        /// custom interaction's time, or 0 when there is none.
        /// </summary>
        private float GetAnimationDuration() {
            if (NodeInteractionItems.Count > 0) {
                return NodeInteractionItems.Sum((i) => i.InteractionTime);
            }
            return customInteraction != null ? customInteraction.GetInteractionTime() : 0;
        }

        /// <summary>
        /// True when any item's id matches a step ID in the scene IOUI list that ProcessNodeData
        /// cached.
        /// </summary>
        public bool NodeHaveSDKAnimation() {
            var items = NodeInteractionItems;
            return items != null && items.Count > 0 && items.Any((item) => {
                if (activeSceneInteractiveIouis.Value == null) return false;
                var match = activeSceneInteractiveIouis.Value.LookUp((i) => i.InteractiveIORef.InteractiveStepID == item.InteractionId);
                return match.Match(_ => true, () => false);
            }); 
        }

        /// <summary>
        /// Only Step, Question, Multi, Warning and Input nodes can play animations.
        /// </summary>
        public bool NodeSupportAnimation() {
            var nodeType = NodeType;
            if (nodeType == (int) Type.Step || nodeType == (int) Type.Question || nodeType == (int) Type.Multi || nodeType == (int) Type.Warning || nodeType == (int) Type.Input) return true;
            return false;
        }
    }

    [Serializable]
    public class NodeInputParams
    {        
        /// <summary>
        /// Input type to tell operator how to input value;
        /// </summary>
        public inputTypeEnum Type;
        /// <summary>
        /// Default input value
        /// </summary>
        public string DefaultValue;
        /// <summary>
        /// Current value that is needed
        /// </summary>
        public string Value;
        /// <summary>
        /// When looking back into an input step where was it to make sure to change currently value in the lib when trying to resume from that step;
        /// </summary>
        public DateTime InputTime;

        /// <summary>
        /// Pass false for updateTime to keep the earlier InputTime; the time recorded otherwise is
        /// UTC.
        /// </summary>
        public void SetValue(string val, bool updateTime = true)
        {
            Value = val;
            if (updateTime) InputTime = DateTime.UtcNow;
        }
    }
}

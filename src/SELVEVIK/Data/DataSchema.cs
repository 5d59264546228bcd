/*
 * Holds the JSON records for procedures, projects, collaborators and folders. Newtonsoft
 * attributes leave out null fields and runtime-only fields. Procedure answers questions about its
 * 3D files, settings, search text and language; it finds the active procedure and active user by
 * name through GlobalScriptableData on each call. InteractionItem drives one timeline-backed
 * interaction: ProcessTime maps a value onto a playable director, a bool event or an
 * open-procedure event, while ResetInteractionState and InitStep restore the starting pose.
 * ProceduresAndFoldersFilter picks the loaded procedures that pass a predicate and adds every
 * folder on their paths, so a tree can be built.
 */
using SELVEVIK.Data.Users;
using SELVEVIK.RuntimeManagment.VR;
using Frontline.ScriptableData;
using System;
using static MultiLanguage;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Frontline.ScriptableData.Variables;
using SELVEVIK.VirtualRooms;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Procedure;
using SELVEVIK.Static;

namespace SELVEVIK.Data
{
    #region Procedures
    /// <summary>
    /// A procedure as exchanged in JSON. Two instances count as equal when their
    /// ProcedureIdentifier strings match, whatever their other fields hold.
    /// </summary>
    [System.Serializable]
    public class Procedure
    {
        //General********************
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "_id")]
        public string id;
        public string ProcedureName = "";
        public string ProcedureTags = "";//comma separated
        public string ProcedureIdentifier = "";
        public string ProjectRef = "";
        public string ParentFolder = "";
        public string LastUpdate = "";
        public string coverImg = "";
        /// <summary>
        /// A Fusion type makes IsDigitalTwin true even when no 3D file is attached.
        /// </summary>
        public ProcedureTypeEnum ProcedureType;
        public string DefaultLanguage = "";
        public string DateCreated;
        public bool IsTroubleshoot = false;
        public bool IsPublished;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool IsDeleted = false;

        /// <summary>
        /// Left out of the JSON while null rather than written as null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string CurrentVersion;



        //Requirements and settings**********************
        public List<string> RequiredTools = new List<string>();
        public List<string> RequiredExperiance = new List<string>();
        /// <summary>
        /// Only the first node is asked for language options. ResetNodes and GetNodeById work on
        /// this top-level list only.
        /// </summary>
        public List<Node> NestedNodes = new List<Node>();
        public List<string> PreRequiredProcedures = new List<string>();
        public string ProcedureDescription = "";
        public ThreeDSettingsData ThreeDSettings = new ThreeDSettingsData();
        //Files***********************************
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FileData MediaProcedureFile;

        /// <summary>
        /// Include makes a null array appear in the JSON as an explicit null instead of being
        /// dropped.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public ThreeDProceduresMod[] ThreeDProceduresMods;

        /// <summary>
        /// Kept only in memory: JsonIgnore keeps it out of the serialized form.
        /// </summary>
        [JsonIgnore]
        public int? welsaniaVersion = null;

        /// <summary>
        /// When set, this file wins over the per-platform files in Get3DFile, and it alone decides
        /// IsWelsania.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FileData WELSANIA;

        //* 2023.1.11 - added for new procedure structure with 3d file per platform
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FileData ThreeDFilesAndroid;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FileData ThreeDFilesIOs;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FileData ThreeDFilesWebgl;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FileData ThreeDFilesWin;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FileData ThreeDFilesOsx;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FileData ThreeDFilesHololens;

        public string importedFromWorkspace;
         
        public string PayPerClickId;

        //UI Models
        [JsonIgnore]
        public string FullPath = "";
        public List<string> AssociatedInteractiveStepIDs = new List<string>();

        public ProcedureSettingsData Settings = new ProcedureSettingsData();


        /// <summary>
        /// StringEnumConverter writes the enum name as text ("two_d", "three_d" or "both") rather
        /// than its number. New instances default to two_d.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RunProcedureInEnum AllowRun = RunProcedureInEnum.two_d;


        public List<string> ThreeDModelsConnected = new List<string>();

        /// <summary>
        /// Runtime-only and null until something assigns it.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, CustomInteractionData> customInteractionsData = null;

        public enum RunProcedureInEnum
        {
            two_d,
            three_d,
            both
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public PermittedTrainingAndFieldRoles PermittedTrainingAndFieldRoles;

        /// <summary>
        /// Cache behind SearchText.
        /// </summary>
        [JsonIgnore]
        private string searchText;


        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ProcedureLink;
        /// <summary>
        /// True only when an WELSANIA file is attached; the per-platform 3D files do not count here.
        /// </summary>
        public bool IsWelsania
        {
            get
            {

                if (WELSANIA != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }

        }
        /// <summary>
        /// Filled by name ("Active Procedure") each time a language method runs.
        /// </summary>
        [JsonIgnore]
        private ScriptableVariable<Procedure> activeProcedure;

        /// <summary>
        /// With at least one node, the first node's language options are returned. Otherwise the
        /// list holds a single language from GetInitialLanguage.
        /// </summary>
        public List<Language> GetPossibleLanguages()
        {
            GlobalScriptableData.TryToGetScriptableVariable("Active Procedure", out activeProcedure);
            if (this.NestedNodes.Count >= 1)
            {

                return NestedNodes[0].GetNodeLanguageOptions();
            }

            else
            {
                List<Language> _options = new List<Language>();
                // Passing null as the available list skips the user preference. The result is the
                // procedure's DefaultLanguage if MultiLanguage knows it, else ENGLISH_US.
                _options.Add(GetInitialLanguage(null, this));

                return _options;
            }

        }

        /// <summary>
        /// Converts the possible languages to keys through LanguageToKey, then lets
        /// GetInitialLanguage choose among them.
        /// </summary>
        public Language GetDefaultProcedureLanguage()
        {
            var languages = GetPossibleLanguages().Select(lang => MultiLanguage.LanguageToKey[lang]).ToList();
            return GetInitialLanguage(languages, this);
        }

        [JsonIgnore]
        ScriptableVariable<AppUser> activeUser;
        /// <summary>
        /// Gives the same result as GetDefaultProcedureLanguage.
        /// </summary>
        public Language GetInitialLanguage()
        {

            var languages = GetPossibleLanguages().Select(x => MultiLanguage.LanguageToKey[x]).ToList();
            return GetInitialLanguage(languages, this);
        }
        /// <summary>
        /// Three-way choice, in order. If the user's preferred key k is in availableLanguages and
        /// MultiLanguage has k, the result is the language for k. Otherwise, if MultiLanguage knows
        /// the procedure's DefaultLanguage, that language is used. Otherwise the result is
        /// ENGLISH_US. Both named scriptable variables must resolve, since their Value is read
        /// without a null check.
        /// </summary>
        public Language GetInitialLanguage(List<string> availableLanguages = null, Procedure procedure = null)
        {
            GlobalScriptableData.TryToGetScriptableVariable("Active Procedure", out activeProcedure);
            GlobalScriptableData.TryToGetScriptableVariable("Active User Variable", out activeUser);

            // The && chain short-circuits, so activeUser.Value is read only when
            // availableLanguages is non-null.
            bool doesProcedureContainsUserLanguage = availableLanguages != null && availableLanguages.Contains(activeUser.Value.PreferredLanguage) && MultiLanguage.HasLanguage(activeUser.Value.PreferredLanguage);
            // A caller that passes no procedure gets the active procedure's default language
            // rather than this instance's.
            procedure ??= activeProcedure.Value;

            if (doesProcedureContainsUserLanguage)
            {
                return MultiLanguage.KeyToLanguage[activeUser.Value.PreferredLanguage];
            }
            else if (!MultiLanguage.HasLanguage(procedure.DefaultLanguage))
            {
                return MultiLanguage.Language.ENGLISH_US;
            }
            else
            {
                return MultiLanguage.KeyToLanguage[procedure.DefaultLanguage];
            }
        }

        /// <summary>
        /// Gives a fresh GUID string. Equality and hashing use this identifier, so calling Init on
        /// an existing procedure changes its identity.
        /// </summary>
        public void Init()
        {
            this.ProcedureIdentifier = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// True until Init runs or a loaded record brings an identifier.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(this.ProcedureIdentifier);
        }
        #region CheckDigitalTwin


        /// <summary>
        /// Runtime flag only; never serialized.
        /// </summary>
        [JsonIgnore]
        public bool IsNewDigitalTwin { get; set; }


        /// <summary>
        /// True for the Fusion type, or when any of the seven 3D file slots is filled.
        /// </summary>
        public bool IsDigitalTwin
        {
            get
            {

                return ProcedureType == ProcedureTypeEnum.Fusion || IsAny3DFile();
            }
        }
        /// <summary>
        /// Checks WELSANIA plus all six per-platform slots (Win, Hololens, Android, WebGL, iOS,
        /// OSX).
        /// </summary>
        public bool IsAny3DFile()
        {
            return WELSANIA != null || ThreeDFilesWin != null || ThreeDFilesHololens != null || ThreeDFilesAndroid != null || ThreeDFilesWebgl != null || ThreeDFilesIOs != null || ThreeDFilesOsx != null;
        }
        /// <summary>
        /// Prefers WELSANIA, then the Windows file. Other platform files are never returned, so this
        /// can be null even when IsAny3DFile is true.
        /// </summary>
        public FileData Get3DFile()
        {
            if (WELSANIA != null)
            {
                return WELSANIA;
            }
            else
            {
                return ThreeDFilesWin;
            }
        }


        /// <summary>
        /// False when ThreeDSettings is null; otherwise the setting's own flag.
        /// </summary>
        public bool AllowUseSlicer()
        {

            if (ThreeDSettings != null)
            {

                return ThreeDSettings.AllowSlicer;
            }
            else
            {
                return false;
            }
        }


        #endregion

        #region Settings

        /// <summary>
        /// Every condition must hold: a node, a non-empty StepHeader, a Settings object and its
        /// SayNodeTitle flag.
        /// </summary>
        public bool SayNodeTitle(Node node)
        {
            return node != null && !string.IsNullOrEmpty(node.StepHeader) && Settings != null && Settings.SayNodeTitle;
        }
        /// <summary>
        /// These pass-throughs read Settings without a null check, so Settings must be non-null
        /// when they are used.
        /// </summary>
        [JsonIgnore]
        public bool ShowIndicationArrows { get => Settings.ShowIndicationArrows; }
        [JsonIgnore]
        public float CameraMovementSpeedBetweenStep { get => Settings.CameraMovementSpeedBetweenStep; }
        [JsonIgnore]
        public bool ShowProcedureSummary { get => Settings.ShowProcedureSummary; }
        /// <summary>
        /// Also needs the cloud TTS subsystem to be interactable. If TTS is unavailable, this is
        /// false even when the setting is on.
        /// </summary>
        [JsonIgnore]
        public bool WaitTTSToEndBeforeNext { get => Settings.WaitTTSToEndBeforeNext && CloudTTSManager.Instance.IsSubsystemInteractable; }
        [JsonIgnore]
        public bool AutoTTS { get => Settings.AutoTTS; }
        /// <summary>
        /// Reads ThreeDSettings, not Settings.
        /// </summary>
        [JsonIgnore]
        public bool ShowToolTip { get => ThreeDSettings.ShowTooltips; }

        /// <summary>
        /// Lowercased name with spaces removed; for example "Pump Check" gives "pumpcheck". The
        /// value is cached on first use, so a later rename is not reflected. An empty name leaves
        /// the cache empty, so it is recomputed on every read.
        /// </summary>
        public string SearchText
        {
            get
            {
                if (string.IsNullOrEmpty(searchText))
                {
                    var text = ProcedureName.Replace(" ", "");
                    searchText = text.ToLower();
                }

                return searchText;

            }


        }

        /// <summary>
        /// Taken from ThreeDSettings, which must be non-null.
        /// </summary>
        [JsonIgnore]
        public string LogoPath { get => ThreeDSettings.Logo; }

        #endregion


        /// <summary>
        /// Resets each top-level node's state, then its popups.
        /// </summary>
        public void ResetNodes()
        {
            foreach (Node node in NestedNodes)
            {
                node.Reset();
                node.ResetPopups();
            }
        }

        /// <summary>
        /// Matches on Identifier within the top-level NestedNodes list and returns the result
        /// wrapped in an Option.
        /// </summary>
        public Option<Node> GetNodeById(string nodeIdentifier)
        {
            return NestedNodes.LookUp(node => node.Identifier == nodeIdentifier);
        }

        /// <summary>
        /// Reference-equal or both null gives true; exactly one null gives false; otherwise
        /// identifiers are compared. Two procedures whose identifiers are both null are therefore
        /// equal.
        /// </summary>
        public static bool operator ==(Procedure p1, Procedure p2)
        {
            if (ReferenceEquals(p1, p2)) return true;
            if (p1 is null || p2 is null) return false;

            return p1.ProcedureIdentifier == p2.ProcedureIdentifier;
        }

        public static bool operator !=(Procedure p1, Procedure p2) => !(p1 == p2);

        /// <summary>
        /// Routes through ==, so dictionaries and list searches match procedures by identifier.
        /// </summary>
        public override bool Equals(object obj) => obj is Procedure other && this == other;

        /// <summary>
        /// Hashes the same identifier that == compares, keeping it consistent with Equals. A null
        /// identifier hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return ProcedureIdentifier?.GetHashCode() ?? 0;
        }

    }

        /// <summary>
        /// One interaction within a step. Only InteractionId, InteractionParams and AnimationValue
        /// are serialized. Everything else is runtime state tied to the InteractiveIOUI that
        /// InteractionIouiRef points at.
        /// </summary>
        [System.Serializable]
        public class InteractionItem
        {
            public string InteractionId = "";
            public string InteractionParams = "";
            /// <summary>
            /// The typed parameter objects start as fresh instances and are never serialized.
            /// ProcessTime and DoseInteractionRequiresActivation read their flags.
            /// </summary>
            [JsonIgnore]
            public AnimationInteractionParams AnimationInteractionParams = new();
            [JsonIgnore]
            public BoolInteractionParams BoolInteractionParams = new();
            [JsonIgnore]
            public TextureInteractionParams TextureInteractionParams = new();
            [JsonIgnore]
            public NumberInteractionParams NumberInteractionParams = new();
            [JsonIgnore]
            public StringInteractionParams StringInteractionParams = new();
            [JsonIgnore]
            public SayTextInteractionParams SayTextInteractionParams = new();

            [JsonIgnore]
            public GoToProcedureInteractionParams GoToProcedureInteractionParams = new();

            [JsonIgnore] public AudioClip SaytextAudioClip;
            [JsonIgnore] public InteractiveIOUI InteractionIouiRef;
            [JsonIgnore] public HighlightObjectEditorData HighlightObjectEditorData = new();
            /// <summary>
            /// Copied from InteractionLength in ResetInteractionState;
            /// HideObjectsWithActivationTracks uses it to place the director.
            /// </summary>
            [JsonIgnore] public float InteractionTime;
            [JsonIgnore]
            public bool IsEnabled = false;
            /// <summary>
            /// The bool state seen just before the interaction switched on. It is restored when the
            /// interaction switches off.
            /// </summary>
            [JsonIgnore] public bool PreviousBoolState;
            [JsonIgnore] public bool IsDirty = false;

            /// <summary>
            /// The last mapped value applied to the target. Starting at -1 means the first
            /// ProcessTime call with a value other than -1 is applied.
            /// </summary>
            public float AnimationValue = -1;
            /// <summary>
            /// The raw value last passed to ProcessTime, before any reversing. A value above 0
            /// means enabled.
            /// </summary>
            [JsonIgnore] public float CurrentValue = 0.0f;

            /// <summary>
            /// CurrentValue takes the director's current time, so the reset does not move the
            /// timeline. The enabled and remembered bool states are cleared, InteractionTime is
            /// refreshed, and muted objects are reactivated.
            /// </summary>
            public void ResetInteractionState()
            {
                if (InteractionIouiRef != null && InteractionIouiRef.ReleventPlayableDirector != null)
                {
                    CurrentValue = (float)InteractionIouiRef.ReleventPlayableDirector.time;
                }
                else
                {
                    CurrentValue = 0.0f;
                }

                IsEnabled = false;
                PreviousBoolState = false;

                if (InteractionIouiRef != null)
                {
                    InteractionTime = InteractionIouiRef.InteractionLength;
                }
                InitActivationTracks();
            }
            [JsonIgnore]
            private ScriptableEventInvoker<Procedure> openProcedureEvent;
            /// <summary>
            /// Checks run in order. It returns false in AR+MR outside a virtual room, with no ref,
            /// or with no activator objects. A forced interaction then returns true. Without the
            /// active mod's AWAIT_USER_INPUT feature it returns false. Otherwise the per-type flags
            /// decide.
            /// </summary>
            public bool DoseInteractionRequiresActivation()
            {
                if (SELVEVIK.RuntimeManagment.VR.RuntimeXrManager.Instance.IsArActive && SELVEVIK.RuntimeManagment.VR.RuntimeXrManager.Instance.IsMRActive && !VirtualRoomManager.IsVirtualRoomRunning())
                {
                    return false;
                }
                if (!InteractionIouiRef) { return false; }
                if (InteractionIouiRef.ActivatorObjects.Count == 0) { return false; }

                // Checked before the mod feature, so a forced interaction still waits for input
                // when AWAIT_USER_INPUT is off.
                if (InteractionIouiRef.ForceRequiresInteraction)
                    return true;

                if (!SELVEVIK.RuntimeManagment.ProcedureModsManager.ActiveMod.Features.AWAIT_USER_INPUT)
                    return false;

                // Animation, Bool, Texture and Number each add their own RequireInteraction flag.
                // Any other type uses only the ref's flags.
                switch (InteractionIouiRef.InteractiveIORef.InteractionValueType)
                {
                    case InteractionValueTypeEnum.Animation:
                        return AnimationInteractionParams.RequireInteraction || InteractionIouiRef.RequiresInteraction || InteractionIouiRef.ForceRequiresInteraction;
                    case InteractionValueTypeEnum.Bool:
                        return BoolInteractionParams.RequireInteraction || InteractionIouiRef.RequiresInteraction || InteractionIouiRef.ForceRequiresInteraction;
                    case InteractionValueTypeEnum.Texture:
                        return TextureInteractionParams.RequireInteraction || InteractionIouiRef.RequiresInteraction || InteractionIouiRef.ForceRequiresInteraction;
                    case InteractionValueTypeEnum.Number:
                        return NumberInteractionParams.RequireInteraction || InteractionIouiRef.RequiresInteraction || InteractionIouiRef.ForceRequiresInteraction;
                    default:
                        return InteractionIouiRef.RequiresInteraction || InteractionIouiRef.ForceRequiresInteraction;
                }
            }
            /// <summary>
            /// CurrentValue keeps the raw value. The value used for the target is mirrored when
            /// IsReverse is set, and it is applied only when it differs from AnimationValue or a
            /// rebuild is requested. IsEnabled changes only when the raw value crosses zero. The
            /// value type then decides the effect: seek the director, toggle the bool event, or
            /// open a procedure.
            /// </summary>
            public void ProcessTime(float value, bool RebuildGraph = false, bool ignoreActivation = false)
            {
                CurrentValue = value;
                bool stateChanged = false;

                if (!InteractionIouiRef)
                {
                    return;
                }

                if (InteractionIouiRef.ReleventPlayableDirector)
                {
                    // An exact hit on either end forces a graph rebuild. With a length of 2.0, a
                    // value of 0 or 2.0 rebuilds.
                    if (value == 0 || value == InteractionIouiRef.InteractionLength)
                    {
                        if (!RebuildGraph)
                            RebuildGraph = true;
                    }

                    if (InteractionIouiRef.DoDebug)
                    {
                        Debug.Log(value.ToString() + " : " + InteractionIouiRef.name + " isreverse:" + AnimationInteractionParams.IsReverse + " RebuildGraph:" + RebuildGraph);
                    }
                }
                // Mirrors the value: with a length of 2.0 and IsReverse set, 0.5 becomes 1.5.
                // Enabling still uses the raw CurrentValue.
                if (AnimationInteractionParams.IsReverse)
                {
                    value = InteractionIouiRef.InteractionLength - value;
                }

                if (AnimationValue != value || RebuildGraph)
                {
                    AnimationValue = value;
                    // Any positive raw value enables; 0 or below disables.
                    bool isEnabled = CurrentValue > 0.0f;
                    if (isEnabled != IsEnabled)
                    {
                        IsEnabled = isEnabled;
                        stateChanged = true;
                    }

                    switch (InteractionIouiRef.InteractiveIORef.InteractionValueType)
                    {
                        case InteractionValueTypeEnum.Animation:
                            if (!InteractionIouiRef.ReleventPlayableDirector) { break; }

                            // With a length of 2.0, the time is clamped to 0..1.998, keeping the
                            // director just inside its end.
                            AnimationValue = Mathf.Clamp(AnimationValue, 0f, InteractionIouiRef.InteractionLength * 0.999f);

                            InteractionIouiRef.ReleventPlayableDirector.time = AnimationValue;

                            if (RebuildGraph)
                            {
                                InteractionIouiRef.ReleventPlayableDirector.RebuildGraph();
                            }

                            InteractionIouiRef.ReleventPlayableDirector.Evaluate();
                            break;
                        case InteractionValueTypeEnum.Bool:
                            // A bool interaction acts only on a change of IsEnabled, not on every
                            // value.
                            if (!stateChanged) { break; }

                            if (IsEnabled)
                            {
                                // On switching on, the current state is remembered, then the
                                // configured state is pushed only if it differs.
                                if (InteractionIouiRef.CurrentBoolState != BoolInteractionParams.InteractionState)
                                {
                                    PreviousBoolState = InteractionIouiRef.CurrentBoolState;
                                    SetInteractionBoolEventState(BoolInteractionParams.InteractionState);
                                }
                            }
                            else
                            {
                                // On switching off, the remembered state is restored if it
                                // differs.
                                if (InteractionIouiRef.CurrentBoolState != PreviousBoolState)
                                {
                                    SetInteractionBoolEventState(PreviousBoolState);
                                }
                            }
                            break;
                        // On switching on, this looks up the procedure whose identifier matches
                        // GoToProcedureId and raises "Open Procedure Event" with it.
                        case InteractionValueTypeEnum.GoToProcedure:
                            if (stateChanged && IsEnabled)
                            {

                                var procedureToOpen = ApplicationConfig.ProjectProcedures.Find(procedure => procedure.ProcedureIdentifier == GoToProcedureInteractionParams.GoToProcedureId);

                                GlobalScriptableData.TryToGetScriptableEventInvoker("Open Procedure Event", out openProcedureEvent);
                                openProcedureEvent.Invoke(procedureToOpen);
                            }
                            break;
                    }
                }
            }

            /// <summary>
            /// Needs a non-null InteractionIouiRef, and a director whose playableAsset is a
            /// TimelineAsset. It seeks to the start (the duration when reversed), then briefly
            /// mutes activation tracks and activates every moving part and activator. It rebuilds
            /// and evaluates at the start so each object takes its start pose, then restores the
            /// captured mute flags and active states.
            /// </summary>
            public void InitStep()
            {
                PlayableDirector director = InteractionIouiRef.ReleventPlayableDirector;

                if (director == null)
                {
                    return;
                }


                var isReverse = AnimationInteractionParams.IsReverse;
                director.time = isReverse ? director.duration : 0;
                director.Evaluate();

                // Captures each activation track with its mute flag so it can be restored
                // afterwards.
                var tracks = (director.playableAsset as TimelineAsset).GetOutputTracks().Where(track => track != null && track is ActivationTrack).Select(track => (track, track.muted)).ToList();
                var gameObjects = InteractionIouiRef.GetAllMovingPartsAndActivators().Where(obj => obj != null).Select(obj => (obj, obj.activeSelf)).ToList();

                foreach (var (track, _) in tracks)
                {
                    track.muted = true;
                }

                foreach (var (go, _) in gameObjects)
                {
                    go.SetActive(true);
                }

                director.RebuildGraph();
                director.time = isReverse ? director.duration : 0;
                director.Evaluate();

                // Puts back the exact states captured before the forced evaluation.
                foreach (var (track, muteState) in tracks) track.muted = muteState;
                foreach (var (go, shouldBeActive) in gameObjects) go.SetActive(shouldBeActive);
            }
            /// <summary>
            /// Reactivates muted objects and clears alreadyDisabled. It then places the director at
            /// 99.9% of InteractionTime; for example, 4.0 gives 3.996. InteractionTime is set only
            /// by ResetInteractionState, so before that it is 0 and the time becomes 0.
            /// </summary>
            public void HideObjectsWithActivationTracks()
            {
                if (InteractionIouiRef == null)
                {
                    return;
                }
                InteractionIouiRef.ActivateMutedObjects();
                InteractionIouiRef.alreadyDisabled = false;

                if (InteractionIouiRef.ReleventPlayableDirector == null)
                {
                    return;
                }

                InteractionIouiRef.ReleventPlayableDirector.RebuildGraph();

                InteractionIouiRef.ReleventPlayableDirector.time = InteractionTime * 0.999f;
                InteractionIouiRef.ReleventPlayableDirector.Evaluate();
            }
        /// <summary>
        /// Stores the state on the ref before invoking OnBoolEvent, so listeners that read
        /// CurrentBoolState see the new value.
        /// </summary>
        public void SetInteractionBoolEventState(bool state)
        {
            if (InteractionIouiRef == null)
            {
                return;
            }

            InteractionIouiRef.CurrentBoolState = state;
            InteractionIouiRef.OnBoolEvent.Invoke(state);
        }
            /// <summary>
            /// Called at the end of ResetInteractionState; does nothing without a ref.
            /// </summary>
            public void InitActivationTracks()
            {
                if (InteractionIouiRef == null)
                {
                    return;
                }

                InteractionIouiRef.ActivateMutedObjects();
            }
        }

    [System.Serializable]
    internal class MediaData
    {
        public string _id;

        public List<FileSchema> FileRefs;
        public bool IsOverrideActive;
    }

    #endregion
    #region Collaborators
    /// <summary>
    /// Links a user to a project through ProjectRef, with an integer permission level and a
    /// validation flag and id.
    /// </summary>
    [System.Serializable]
    public class Collaborator
    {
        public string UserId;
        public string ProjectRef = "";
        public int Permission;
        public bool Validated;
        public string ValidationId;
    }
    #endregion

    #region Project
    /// <summary>
    /// A project record. Like Procedure, it gets its identity from Init and is empty until then.
    /// </summary>
    [System.Serializable]
    public class Project
    {
        public string ProjectIdentifier = "";
        public string ProjectName = "";
        public string ProjectType = "";
        public string ProjectDescription = "";
        public bool IsPublic = true;
        public string ProjectContactName = "";
        public string ProjectContactEmail = "";
        public string ProjectContactPhone = "";
        public string ProjectCoverImage = "";
        public string ProjectCoverImageThumb = "";
        public AppUser ProjectOwner;
        public string ProjectLastUpdate = "";
        public int NumberOfProcedures;
        public string ProjectLastTags = "";
        public bool IsVisible = true;
        public string UserRole = "";

        public List<Collaborator> ProjectCollaborators;

        //Upgrade project roles
        public bool IsRolesPermittedByDefault;
        public ThreeDProceduresMod[] ThreeDProceduresMods;
        public List<ProjectRole> ProjectRoles;
        /// <summary>
        /// Gives a fresh GUID string; IsEmpty is false from then on.
        /// </summary>
        public void Init()
        {
            this.ProjectIdentifier = Guid.NewGuid().ToString();
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(this.ProjectIdentifier);
        }

    }
    #endregion

    #region Folders
    /// <summary>
    /// Folders form a tree through ParentFolder. The filter treats null, empty or "root" as the
    /// top.
    /// </summary>
    [System.Serializable]
    public class Folder
    {
        public string FolderIdentifier;
        public string FolderName;
        public string DateCreated;
        public string LastUpdate;
        public string ParentFolder;

        /// <summary>
        /// Runtime count only; never serialized.
        /// </summary>
        [JsonIgnore]
        public int NumberOfItems;
        public string ProjectRef;

        [JsonIgnore]
        private string searchText;

        /// <summary>
        /// Lowercased name with spaces removed, cached on first use exactly as in Procedure.
        /// </summary>
        public string SearchText
        {
            get
            {
                if (string.IsNullOrEmpty(searchText))
                {
                    var text = FolderName.Replace(" ", "");
                    searchText = text.ToLower();
                }

                return searchText;

            }


        }

    }

    #endregion
    #region Filters
    /// <summary>
    /// Asset that reads the shared folder and procedure dictionaries, both keyed by identifier, to
    /// answer filter queries.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Data/Procedures And Folders Filter")]
    public class ProceduresAndFoldersFilter : ScriptableObject
    {
        [SerializeField]
        private ScriptableVariable<Dictionary<string, Folder>> projectFolders;

        [SerializeField]
        private ScriptableVariable<Dictionary<string, Procedure>> projectItems;

        /// <summary>
        /// False when no procedures are loaded or none pass the filter.
        /// </summary>
        public bool HasItems(Func<Procedure, bool> filter)
        {
            var items = projectItems.Value;

            if (items == null)
            {
                return false;
            }

            return items.Values.Count(filter) > 0;
        }

        /// <summary>
        /// The procedures that pass the filter, and the folders on their paths up to the root, so
        /// the tree shows each procedure under its folders. None are listed when no procedures are
        /// loaded.
        /// </summary>
        public (List<Folder> Folders, List<Procedure> Procedures) GetFilteredData(Func<Procedure, bool> filter)
        {
            if (projectItems.Value == null)
            {
                return (new List<Folder>(), new List<Procedure>());
            }

            // Keeps the dictionary's enumeration order.
            var procedures = projectItems.Value.Values.Where(filter).ToList();
            // Each procedure's parent chain is flattened, and Distinct keeps shared ancestors
            // once. For example, two procedures in B, with B under A, give B and A a single time
            // each. Each identifier is then turned into its Folder through
            // CollectionsOperations.LookUp in projectFolders.
            var folders = procedures
                .SelectMany(GetFoldersPath)
                .Distinct()
                .Bind(folderIdentifier => CollectionsOperations.LookUp(projectFolders.Value, folderIdentifier))
                .ToList();

            return (folders, procedures);
        }

        /// <summary>
        /// Walks up from the procedure's parent, nearest folder first. For example, parent "B", B
        /// under "A", and A under "root" gives [B, A]. An identifier missing from projectFolders is
        /// reported as having parent "root", so the walk stops after adding it. ParentFolder links
        /// must not form a cycle, or the loop never ends.
        /// </summary>
        private List<string> GetFoldersPath(Procedure item)
        {
            static bool IsRootFolder(string folder) => folder.IsNullOrEmpty() || folder == "root";

            string Parent(string folderIdentifier)
            {
                if (projectFolders.Value.TryGetValue(folderIdentifier, out Folder folder))
                {
                    return folder.ParentFolder;
                }

                return "root";
            }

            List<string> result = new();

            if (item is null)
            {
                return result;
            }

            for (string folderIdentifier = item.ParentFolder;
                 !IsRootFolder(folderIdentifier);
                 folderIdentifier = Parent(folderIdentifier))
            {
                result.Add(folderIdentifier);
            }

            return result;
        }
    }
    #endregion




}

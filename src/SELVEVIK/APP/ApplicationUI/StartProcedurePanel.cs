/*
 * Drives the start panel shown when a regular procedure opens, choosing which 2D and 3D start
 * controls appear from the active procedure's run setting and its linked 3D procedures. Init fills
 * proceduresMap from the project procedures plus any earlier fetched ones in proceduresCache, then
 * runs SetStartBtns, InitDropDown and Update3DBtn in that order, because the dropdown and the 3D
 * button both read the map and the dropdown's entries. When a linked identifier is missing from
 * the map, the linked procedures are fetched from the network, added to both dictionaries, and the
 * dropdown and button are rebuilt. StartIn3D resolves the chosen linked procedure and either loads
 * it in place of the current one or opens it in a browser, then sets the selected language.
 */
namespace SELVEVIK.APP.ApplicationUI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    
    using Frontline.ScriptableData.Events;
    using Frontline.ScriptableData.Variables;
    
    using SELVEVIK.Data;
    using SELVEVIK.Static;
    using SELVEVIK.UI;
    

    using TMPro;
    
    using UnityEngine;
    using UnityEngine.UI;

    using Newtonsoft.Json;
    using SELVEVIK.Managers.Panelmanager;
    
    public class StartProcedurePanel : MonoBehaviour
    {
        [Header("UI")]
        [SerializeField] private GameObject startBtns;
        [SerializeField] private Button runIn2DBtn;
        [SerializeField] private TextMeshProUGUI runIn2DBtnText;
        /// <summary>
        /// All objects in this group are shown or hidden together whenever the 3D start path is
        /// enabled or disabled.
        /// </summary>
        [SerializeField] private GameObject[] runIn3DControlls;
        [SerializeField] private Button runIn3DBtn;
        [SerializeField] private TextMeshProUGUI runIn3DBtnText;
        [SerializeField] private TMP_Dropdown procedures3DDropDown;
        [SerializeField] private TMP_Dropdown languageDropdown;

        [Header("Data")]
        [SerializeField] private ScriptableVariable<MultiLanguage.Language> procedureSelectedLanguage;
        [SerializeField] private ScriptableVariable<Procedure> activeProcedure;
        [SerializeField] private ScriptableVariable<bool> isSaveProcedureLocallyEnabled;
        [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
        [Header("Events")]
        [SerializeField] private ScriptableEventInvoker closeProcedureEvent;
        [SerializeField] private ScriptableEventInvoker<Procedure> openProcedureEvent;

        public Panel PanelRef;

        /// <summary>
        /// runIn2DOnlyText labels the 2D button when 2D is the only way left to run; runIn2DText is
        /// the label used while 3D is also offered.
        /// </summary>
        private const string runIn2DOnlyText = "Start Procedure";
        private const string runIn2DText = "Run in 2D";
        private const string runIn3DText = "Run in 3D";
        private const string runIn3DModelText = "Run in 3D";
        private const int runIn3DProcedureMaxLen = 12;
        private const string runIn3DRunInWebText = "(Run in Web)";

        /// <summary>
        /// Set by Update3DBtn and read by StartIn3D: true only when the chosen 3D procedure has a
        /// WebGL file but no device 3D file, so starting goes to a browser instead of loading
        /// locally.
        /// </summary>
        private bool runInWeb;
        /// <summary>
        /// Linked identifiers in the same order as the dropdown options, so a dropdown index maps
        /// back to an identifier; links not found in proceduresMap are left out of both.
        /// </summary>
        List<string> connectedModelsInDropdown = new List<string>();
        /// <summary>
        /// Identifier-to-procedure lookup rebuilt by Init; only identifiers present here count as
        /// resolved 3D links for the dropdown, IsSingleModel and Get3DProcedure.
        /// </summary>
        Dictionary<string, Procedure> proceduresMap = new Dictionary<string, Procedure>();
        /// <summary>
        /// Holds procedures fetched from the network and survives across Init calls, so a reopened
        /// panel can re-add them to the map without fetching again.
        /// </summary>
        Dictionary<string, Procedure> proceduresCache = new Dictionary<string, Procedure>();

        /// <summary>
        /// The handler is subscribed before the check so later openings reach Init through
        /// OnProcedure; the direct Init here covers a regular procedure that is already active when
        /// the panel starts.
        /// </summary>
        void Start()
        {
            isProcedureOpen.OnValueChanged += OnProcedure;
            if (!string.IsNullOrEmpty(activeProcedure.Value.ProcedureName) && 
                !WasInit && activeProcedure.Value.ProcedureType == ProcedureTypeEnum.REGULAR)
            {
                Init();
            }
        }

        /// <summary>
        /// Removes the handler added in Start so the shared variable no longer calls into this
        /// destroyed panel.
        /// </summary>
        private void OnDestroy()
        {
            isProcedureOpen.OnValueChanged -= OnProcedure;
        }

        /// <summary>
        /// Only an opening (true) triggers Init; a close leaves the panel as it is.
        /// </summary>
        void OnProcedure(bool state)
        {
            if (state)
            {
                Init();
            }
        }

        /// <summary>
        /// Set on every Init and read only in Start.
        /// </summary>
        bool WasInit;
        /// <summary>
        /// For a regular procedure this rebuilds the map and the start controls and then opens
        /// PanelRef; any other type only hides the language dropdown and the 3D controls. Errors
        /// thrown by OpenPanel are logged rather than rethrown, since the buttons are already set
        /// by then.
        /// </summary>
        void Init()
        {
            WasInit = true;
            if (ApplicationConfig.ActiveProcedure?.ProcedureType == ProcedureTypeEnum.REGULAR)
            {
                if (languageDropdown)
                {
                    languageDropdown.gameObject.SetActive(true);
                }
                proceduresMap.Clear();
                foreach (var procedure in ApplicationConfig.ProjectProcedures)
                {
                    proceduresMap[procedure.ProcedureIdentifier] = procedure;
                }
                // Cached entries are added only for identifiers the project list did not supply,
                // so the project's copy of a procedure wins over a fetched one.
                foreach (var procedure in proceduresCache)
                {
                    if (!proceduresMap.ContainsKey(procedure.Key))
                    {
                        proceduresMap[procedure.Key] = procedure.Value;
                    }
                }
                SetStartBtns();
                InitDropDown();
                Update3DBtn();
                try
                {
                    if (PanelRef)
                    {
                        PanelRef.OpenPanel();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            else
            {
                if (languageDropdown)
                {
                    languageDropdown.gameObject.SetActive(false);
                }
                foreach (GameObject runIn3DControll in runIn3DControlls)
                {
                    runIn3DControll.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns without any change if either start button is unassigned. Otherwise everything
        /// starts hidden with the default 2D label, and AllowRun decides what is shown: three_d
        /// shows the 3D group, both shows the 3D group and the 2D button, two_d shows only the 2D
        /// button with the start-only label; any other value leaves all hidden.
        /// </summary>
        private void SetStartBtns()
        {
            if (runIn2DBtn == null || runIn3DBtn == null)
            {
                return;
            }
            //Default 
            runIn2DBtn.gameObject.SetActive(false);
            foreach (GameObject runIn3DControll in runIn3DControlls)
            {
                runIn3DControll.SetActive(false);
            }
            //Set default text
            runIn2DBtnText.text = runIn2DText;
            // Hidden here; InitDropDown decides whether the dropdown is shown.
            procedures3DDropDown.gameObject.SetActive(false);

            //Set procedure btns availables based on procedure run setting (2D|3D|Both)
            if (ApplicationConfig.ActiveProcedure.AllowRun == Procedure.RunProcedureInEnum.three_d)
            {
                foreach (GameObject runIn3DControll in runIn3DControlls)
                {
                    runIn3DControll.SetActive(true);
                }
            }
            else if(ApplicationConfig.ActiveProcedure.AllowRun == Procedure.RunProcedureInEnum.both)
            {
                foreach (GameObject runIn3DControll in runIn3DControlls)
                {
                    runIn3DControll.SetActive(true);
                }
                runIn2DBtn.gameObject.SetActive(true);

            }
            else if (ApplicationConfig.ActiveProcedure.AllowRun == Procedure.RunProcedureInEnum.two_d)
            {
                runIn2DBtn.gameObject.SetActive(true);
                runIn2DBtnText.text = runIn2DOnlyText;
            }
        }

        /// <summary>
        /// Rebuilds the options and connectedModelsInDropdown from the links and flags a fetch when
        /// any needed link is not in the map. Example: links [A, B, C] with A and C known give two
        /// options, connectedModelsInDropdown [A, C], and a fetch because B is missing.
        /// </summary>
        void InitDropDown(bool fetch = true)
        {
            bool fetchRequire = false;
            connectedModelsInDropdown.Clear();
            if (procedures3DDropDown != null)
            {
                procedures3DDropDown.ClearOptions();
                if (ApplicationConfig.ActiveProcedure.AllowRun == Procedure.RunProcedureInEnum.three_d || ApplicationConfig.ActiveProcedure.AllowRun == Procedure.RunProcedureInEnum.both)
                {
                    if (ApplicationConfig.ActiveProcedure.ThreeDModelsConnected != null && ApplicationConfig.ActiveProcedure.ThreeDModelsConnected.Count > 0)
                    {
                        // With exactly one resolved link there is nothing to choose, so the
                        // dropdown stays hidden; this branch checks only link 0, so links [A, B]
                        // with only B known leave the list empty and request a fetch.
                        if (IsSingleModel())
                        {
                            procedures3DDropDown.gameObject.SetActive(false);
                            if (!proceduresMap.ContainsKey(ApplicationConfig.ActiveProcedure.ThreeDModelsConnected[0]))
                            {
                                fetchRequire = true;
                            }
                            else
                            {
                                connectedModelsInDropdown.Add(ApplicationConfig.ActiveProcedure.ThreeDModelsConnected[0]);
                            }
                        }
                        else
                        {
                            procedures3DDropDown.gameObject.SetActive(true);
                            List<TMP_Dropdown.OptionData> optionsList = new List<TMP_Dropdown.OptionData>();
                            foreach (var connectedProcedureId in ApplicationConfig.ActiveProcedure.ThreeDModelsConnected)
                            {
                                if (proceduresMap.ContainsKey(connectedProcedureId))
                                {
                                    optionsList.Add(new TMP_Dropdown.OptionData(proceduresMap[connectedProcedureId].ProcedureName));
                                    connectedModelsInDropdown.Add(connectedProcedureId);
                                }
                                else
                                {
                                    fetchRequire = true;
                                }
                            }
                            procedures3DDropDown.AddOptions(optionsList);
                        }
                    }
                    else
                    {
                        procedures3DDropDown.gameObject.SetActive(false);
                    }
                }
                else
                {
                    procedures3DDropDown.gameObject.SetActive(false);
                }
            }

            // The 3D button is disabled while fetching; the callback refills with fetch false so a
            // still-missing link cannot start another fetch, and Update3DBtn re-enables the button
            // once a 3D procedure resolves. A failed fetch runs the same callback, so the button
            // stays disabled unless some link already resolves.
            if (fetch && fetchRequire)
            {
                if (runIn3DBtn != null)
                {
                    runIn3DBtn.interactable = false;
                }
                Fetch3DProcedures((List<Procedure> res) => {
                    InitDropDown(false);
                    Update3DBtn();
                });
            }
        }

        /// <summary>
        /// Requests the active procedure's linked 3D procedures and stores each result in both
        /// dictionaries before calling cb; on failure cb receives null.
        /// </summary>
        void Fetch3DProcedures(Action<List<Procedure>> cb)
        {
            UserNetworkManager.GetAttached3DProcedures(ApplicationConfig.ActiveProcedure.ProcedureIdentifier, ApplicationConfig.ActiveProcedure.ThreeDModelsConnected, true).Then((connectedProcedures) =>
            {
                foreach (var procedure in connectedProcedures)
                {
                    proceduresMap[procedure.ProcedureIdentifier] = procedure;
                    proceduresCache[procedure.ProcedureIdentifier] = procedure;
                }
                cb?.Invoke(connectedProcedures);
            }).Fail(() =>
            {
                cb?.Invoke(null);
            });
        }

        /// <summary>
        /// The chosen identifier is looked up in proceduresMap at the end, so the method returns
        /// null when there are no links or when the fallback picks a link that has not been
        /// fetched.
        /// </summary>
        private Procedure Get3DProcedure()
        {
            string identifier = null;
            if (ApplicationConfig.ActiveProcedure.ThreeDModelsConnected != null &&
                ApplicationConfig.ActiveProcedure.ThreeDModelsConnected.Count > 0)
            {
                try
                {
                    // With a single resolved link, that link is used; otherwise, with no dropdown
                    // choice to honour, the first link is used. Index errors from a stale dropdown
                    // fall back to the first link too.
                    if (IsSingleModel())
                    {
                        identifier = ApplicationConfig.ActiveProcedure.ThreeDModelsConnected.First(model => proceduresMap.ContainsKey(model));
                    }
                    else if (ApplicationConfig.ActiveProcedure.ThreeDModelsConnected.Count == 1 || proceduresMap.Count == 0)
                    {
                        identifier = ApplicationConfig.ActiveProcedure.ThreeDModelsConnected[0];
                    }
                    else
                    {
                        identifier = connectedModelsInDropdown[procedures3DDropDown.value];
                    }
                }
                catch (Exception e)
                {
                    identifier = ApplicationConfig.ActiveProcedure.ThreeDModelsConnected[0];
                    Debug.LogError(e);
                }
            }

            if (identifier != null && proceduresMap.ContainsKey(identifier))
            {
                return proceduresMap[identifier];
            }
            return null;
        }
    
        /// <summary>
        /// The global active procedure is replaced before the event is raised, so listeners already
        /// see the new procedure.
        /// </summary>
        public void LoadProcedure(Procedure procedure)
        {
            ApplicationConfig.ActiveProcedure = procedure;
            
            openProcedureEvent.Invoke(procedure);
        }

        /// <summary>
        /// The current procedure is closed first, then the new one loads with the local-save flag
        /// temporarily set to saveLocal; the flag is restored right after, so only work done
        /// synchronously during the open event sees the override.
        /// </summary>
        public void LoadProcedureAndClosePrev(Procedure procedure, bool saveLocal = true)
        {
            closeProcedureEvent.Invoke();

            bool orig = isSaveProcedureLocallyEnabled.Value;

            isSaveProcedureLocallyEnabled.Value = saveLocal;
            LoadProcedure(procedure);
            isSaveProcedureLocallyEnabled.Value = orig;
        }

        /// <summary>
        /// Even when no 3D procedure resolves and nothing starts, the language selection below is
        /// still applied.
        /// </summary>
        public void StartIn3D()
        {
            Procedure procedure3D = Get3DProcedure();

            if (procedure3D != null)
            {
                if (languageDropdown)
                {
                    languageDropdown.gameObject.SetActive(false);
                }
                if (!runInWeb)
                {
                    // A JSON serialize and deserialize round trip hands SetAutoProcedure a
                    // separate copy of the current procedure while the 3D procedure loads;
                    // afterwards the original object p1 is passed back.
                    var p1 = ApplicationConfig.ActiveProcedure;
                    ApplicationConfig.SetAutoProcedure(JsonConvert.DeserializeObject<Procedure>(JsonConvert.SerializeObject(ApplicationConfig.ActiveProcedure)), true);

                    LoadProcedureAndClosePrev(procedure3D);
                    ApplicationConfig.SetAutoProcedure(p1, true);


                    startBtns.SetActive(false);
                }
                else
                {
                    // The web host depends on IsProd, and the URL carries the active domain, the
                    // active procedure's identifier and the application token as a query
                    // parameter.
                    string domain;
                    if (ApplicationConfig.IsProd())
                    {
                        domain = $"{ApplicationConfig.ActiveDomain}.platform.example";
                    }
                    else
                    {
                        domain = $"{ApplicationConfig.ActiveDomain}.dev.platform.example";
                    }
                    Application.OpenURL("https://" + domain + "/deep/view/" + ApplicationConfig.ActiveDomain + "/" + ApplicationConfig.ActiveProcedure.ProcedureIdentifier + "?token=" + ApplicationConfig.ApplicationToken);
                }
            }

            // Falls back to EN-US when the dropdown is missing or empty; otherwise the chosen
            // option's text is the key into KeyToLanguage, so option texts must match its keys.
            string lang = "EN-US";
            try {
                if (languageDropdown && languageDropdown.options.Count > 0) {
                    lang = languageDropdown.options[languageDropdown.value].text;
                }
            }
            catch (Exception e) {
                Debug.LogError(e.ToString());
            }

            procedureSelectedLanguage.Value = MultiLanguage.KeyToLanguage[lang];
        }

        public void OnDropdownChange(int selected)
        {
            Update3DBtn();
        }

        /// <summary>
        /// Returns if the label is unassigned. Each call resets the label, runInWeb and
        /// interactable before deciding, then queues a layout rebuild because label length and
        /// shown controls may have changed.
        /// </summary>
        void Update3DBtn()
        {
            if(runIn3DBtnText == null)
            {
                return;
            }

            runIn3DBtnText.text = runIn3DModelText;
            Procedure procedure3D = Get3DProcedure();
            if (procedure3D != null)
            {
                if (IsSingleModel())
                {
                    runIn3DBtnText.text = runIn3DText;
                }
                else
                {
                    runIn3DBtnText.text = runIn3DText;
                }
                // A device 3D file keeps the normal 3D start. WebGL only appends the web note and
                // sets runInWeb. With neither file, a both-mode procedure with one resolved link
                // hides the 3D controls and relabels 2D as the only start; every other case just
                // disables the 3D button.
                bool isDevice = procedure3D.Get3DFile() != null;
                bool isWebDevice = procedure3D.ThreeDFilesWebgl != null;
                bool isAny3dFile = procedure3D.IsAny3DFile();
                runInWeb = false;
                runIn3DBtn.interactable = true;
                if (!isDevice)
                {
                    if (isWebDevice)
                    {
                        runInWeb = true;
                        runIn3DBtnText.text += " " + runIn3DRunInWebText;
                    }
                    else
                    {
                        if (ApplicationConfig.ActiveProcedure.AllowRun == Procedure.RunProcedureInEnum.both && IsSingleModel())
                        {
                            foreach (GameObject runIn3DControll in runIn3DControlls)
                            {
                                runIn3DControll.SetActive(false);
                            }
                            runIn2DBtnText.text = runIn2DOnlyText;
                        }
                        else
                        {
                            runIn3DBtn.interactable = false;
                        }
                    }
                }
            }
            StartCoroutine(RebuildLayout());
        }

        [UnityEngine.ContextMenu("rebuild layout")]
        public void RebuildLayoutTest()
        {
            StartCoroutine(RebuildLayout());
        }

        /// <summary>
        /// Waits one frame so the toggled objects and new label texts are applied before the button
        /// row's layout is forced to recalculate.
        /// </summary>
        IEnumerator RebuildLayout()
        {
            yield return null;
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)startBtns.transform);
        }

        /// <summary>
        /// Counts links present in proceduresMap, so links [A, B, C] with only B known count 1 and
        /// return true even though three links exist.
        /// </summary>
        bool IsSingleModel()
        {
            var validModelLinkCount = ApplicationConfig.ActiveProcedure.ThreeDModelsConnected.Count(model => proceduresMap.ContainsKey(model));
            return validModelLinkCount == 1;
        }
    }
}

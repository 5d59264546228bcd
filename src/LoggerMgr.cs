/*
 * Captures every Unity log message into an in-memory list, collapses consecutive repeats into an
 * "xN times" entry and drops messages matching a small noise list, then shows the entries in an
 * in-app panel with type toggles and a text search. Every 15 seconds of play time it logs memory
 * and average FPS and appends the entries not yet written to a per-run text file. Logs are
 * uploaded on request or when an issue is reported, with the issue's media uploaded first when
 * present. A PlayerPrefs flag is set in Start and cleared only in OnApplicationQuit, so a flag
 * still set at the next startup marks the earlier run as crashed, and the next upload also sends
 * the newest earlier log file. The same component fills a debug menu with runtime switches for
 * roles, resolution, memory, quality, frame rate, camera culling and post-processing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BestHTTP;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManager;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.Events;
using UnityEngine.Profiling;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class LoggerMgr : MonoBehaviour {
    #region singleton

    /// <summary>
    /// Set by the first instance to wake; later instances destroy their own GameObject in Awake.
    /// </summary>
    public static LoggerMgr Instance;

    #endregion singleton

    public GameObject logPanel;
    private bool useMaxLogs;
    /// <summary>
    /// Upper bound on visible log lines, applied in AddLogLine only while useMaxLogs is true.
    /// </summary>
    private int maxLogs = 100;

    public LogLine logLinePrefab;
    public Transform logLinesCont;
    public TextMeshProUGUI stackText;

    public FrontlineButton toggleLogButton;
    public GameObject btnText;
    public GameObject LogsContainer;
    public GameObject InspectorContainer;
    public LoggerDbgMgr dbgMgr;
    public GameObject boolVariablesContainer;
    public GameObject arDebugContainer;

    /// <summary>
    /// AddLogLine builds no panel lines while this is false, although messages are still stored in
    /// logsData.
    /// </summary>
    [SerializeField] private ScriptableVariable<bool> isDeveloperMode;
    [SerializeField] private Canvas canvas;
    [SerializeField] private TMP_InputField searchLogs;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableEventListener<IssueData> onIssueReported;
    [SerializeField] private FrontlineButton logTypesButton;
    [SerializeField] private FrontlineButton warningTypesButton;
    [SerializeField] private FrontlineButton errorTypesButton;

    private int clickCount = 0;
    /// <summary>
    /// Compared against clickCount to decide when the toggle button appears.
    /// </summary>
    private int neededClicksToShowBtn = 3;
    /// <summary>
    /// Mirrors whether OnLog is subscribed to Application.logMessageReceived.
    /// </summary>
    private bool logsCapture = false;
    /// <summary>
    /// Guards OnLog against re-entry: a message logged while one is being handled is dropped
    /// instead of recursing.
    /// </summary>
    private bool isInLog = false;
    /// <summary>
    /// When false, OnLog still stores entries but creates no panel lines for them.
    /// </summary>
    private bool showLogWindow = false;
    /// <summary>
    /// Every captured entry in arrival order; the panel, the file and the uploads are all built
    /// from this list.
    /// </summary>
    private List<LogData> logsData = new List<LogData>();
    private string logFileName;
    private string logFilePath;
    /// <summary>
    /// Frame counter read and reset by LogFPS to compute the average frame rate since the last
    /// measurement.
    /// </summary>
    private int framesSinceLast = 0;
    private DateTime lastMeasureTime;
    private bool dbgLogFile = false;

    /// <summary>
    /// Matched as substrings, so any message containing one of these texts is dropped, including
    /// longer words that contain "print".
    /// </summary>
    private List<string> ignoreMsgs = new List<string> {
        "IndexOutOfRangeException",
        "GL_INVALID_OPERATION",
        "2 audio listeners",
        "print"
    };

    /// <summary>
    /// Index of the last entry written to the log file; starts at -1 so the first periodic write
    /// begins at entry 0 and includes the header.
    /// </summary>
    private int lastPrintedDataIdx = -1;
    private const float periodicLogsTimeS = 15f;
    /// <summary>
    /// Accumulates Time.deltaTime; Update runs the periodic write once this passes
    /// periodicLogsTimeS.
    /// </summary>
    private float timeSinceLastLogs = 0f;

    private bool prevRunCrashed = false;
    /// <summary>
    /// PlayerPrefs key holding 1 while the app runs and 0 after a normal quit.
    /// </summary>
    private const string APP_CRASH_PREF = "SELVEVIK_APP_CRASH_CHECK";

    /// <summary>
    /// Unmanaged blocks from the "Alloc 100" button; "Free 100" releases the most recent one first.
    /// </summary>
    private Stack<IntPtr> memAllocs = new Stack<IntPtr>();

    /// <summary>
    /// Text of the previous message and how many times in a row it arrived; OnLog turns a run of
    /// repeats into one "xN times" entry.
    /// </summary>
    private string prevLogStr;
    private int sameLogCount = 1;
    /// <summary>
    /// Screen size recorded in Start, used as the full-size reference by the "Half Res" button.
    /// </summary>
    private Vector2Int ScreenRes;
    private bool resChanged;

    /// <summary>
    /// Static so the static OnUserChanged handler can hand the same list to any user set later.
    /// </summary>
    static List<string> permissionsList;

    public TMP_InputField TargetFpsInput;
    public int newTargetFps = 20;

    public TMP_InputField TargetQualitySettingsInput;
    public int newTargetQualitySettings = 1;
    public Coroutine DisplayQualitySettingsCoroutine;



    /// <summary>
    /// Registers the singleton, keeps it across scene loads, starts capturing logs and names this
    /// run's file from the current time, so each run writes a new file in the same folder.
    /// </summary>
    private void Awake() {
        try {
            if (Instance == null) {
                Instance = this;
                transform.SetParent(null);
                DontDestroyOnLoad(gameObject);
                clearLogs();
                setCaptureLogs(true);
                string timestamp = DateTime.Now.ToString(GetTimeFormat(true));
                logFileName = $"logs_{timestamp}.txt";
                // The folder of this path is the one SendPrevRun lists to find an earlier run's
                // file.
                logFilePath = Functions.GetPersistedFilename(logFileName, "logs");
                lastMeasureTime = DateTime.Now;
                if (toggleLogButton) {
                    toggleLogButton.onValueChanged += OnLogButtonClicked;
                }

                // Issue reports from the scriptable event trigger an upload that carries the issue
                // data.
                onIssueReported += SendCurrentLogsToServer;
                // Shows the toggle button, replays logs already captured and lets new ones create
                // panel lines.
                SetLogWindowAndButton(true);
                Debug.Log(
                    $"Starting logs for {ApplicationConfig.MajorVer}.{ApplicationConfig.MinorVer} @{DateTime.Now:dd.MM.yy HH:mm:ss}");
                ScriptableDataUtils.Connect(isDeveloperMode, this, OnDeveloperModeChanged);
            }
            else {
                Destroy(gameObject);
            }
        }
        catch (Exception e) {
            Debug.LogError($"logger awake exception: {e}");
        }

        // Runs after the try/catch, so the filter toggles and the send-logs listener are wired
        // even if setup above threw.
        InitButtons();

        // Match takes the first callback when the named listener exists and the second when it
        // does not, so a missing event only logs an error.
        GlobalScriptableData.GetScriptableEventListener("Request Send Logs Event")
            .Match(
                listener => { ScriptableDataUtils.Connect(listener, this, SendCurrentLogsToServer); },
                () => { Debug.LogError("'Request Send Logs Event' not found in Global Scriptable Data"); });
    }

    private void OnDeveloperModeChanged(bool state) {
        canvas.gameObject.SetActive(state);
    }

    /// <summary>
    /// Each type toggle rebuilds the panel through FilterLogsByType; the initial call builds it
    /// from the entries captured so far.
    /// </summary>
    private void InitButtons() {
        logTypesButton.onValueChanged += FilterLogsByType;
        warningTypesButton.onValueChanged += FilterLogsByType;
        errorTypesButton.onValueChanged += FilterLogsByType;

        FilterLogsByType(true);
    }

    private void OnDestroy() {
        onIssueReported -= SendCurrentLogsToServer;
    }

    /// <summary>
    /// The crash flag must be read before it is set to 1, otherwise every run would look like a
    /// crash to itself.
    /// </summary>
    private void Start() {
        CheckCrashFlag();
        SetCrashFlag(true);
        ScreenRes = new Vector2Int(Screen.width, Screen.height);
        AddDebugButtons();

        if (searchLogs) {
            // Lines are named after their log text in AddLogLine, so the search matches on the
            // Transform name without a case difference; an empty query shows all lines again.
            searchLogs.onValueChanged.AddListener(val => {
                var shortVal = val.ToLower();
                if (shortVal.Length > 0) {
                    foreach (Transform trans in logLinesCont) {
                        trans.gameObject.SetActive(trans.name.ToLower().Contains(shortVal));
                    }
                }
                else {
                    foreach (Transform trans in logLinesCont) {
                        trans.gameObject.SetActive(true);
                    }
                }
            });
        }

        // Developer mode starts off each run, which keeps AddLogLine from building lines until it
        // is switched on.
        isDeveloperMode.Value = false;
    }

    /// <summary>
    /// Unsubscribing on false keeps OnLog from running after quit.
    /// </summary>
    private void setCaptureLogs(bool state) {
        logsCapture = state;
        if (state) {
            Application.logMessageReceived += OnLog;
        }
        else {
            Application.logMessageReceived -= OnLog;
        }
    }

    /// <summary>
    /// Returns true on the first listed substring found in the message; an empty list ignores
    /// nothing.
    /// </summary>
    bool shouldIgnore(string log) {
        foreach (var msg in ignoreMsgs) {
            if (log.Contains(msg)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// For the sequence "A", "A", "A", "B" the list receives A, then "x3 times" when B arrives,
    /// then B; the count entry is only written once a different message breaks the run.
    /// </summary>
    private void OnLog(string logString, string stackTrace, LogType type) {
        if (!isInLog) {
            isInLog = true;
            if (prevLogStr != logString) {
                // An ignored message still replaces prevLogStr, so it also breaks a run of
                // repeats.
                prevLogStr = logString;
                if (sameLogCount > 1) {
                    LogData same = new LogData($"x{sameLogCount} times", "", LogType.Log);
                    logsData.Add(same);
                    if (showLogWindow && ShouldDisplayLog(same.type)) {
                        AddLogLine(same);
                    }

                    // Resetting to 1 means the next repeat makes the count 2 again.
                    sameLogCount = 1;
                }

                if (!shouldIgnore(logString)) {
                    LogData data = new LogData(logString, stackTrace, type);
                    logsData.Add(data);
                    if (showLogWindow && ShouldDisplayLog(data.type)) {
                        AddLogLine(data);
                    }
                }
            }
            else {
                sameLogCount++;
            }

            isInLog = false;
        }
    }

    /// <summary>
    /// Keeps the same rule as FilterLogsByType: no toggle on shows everything, otherwise the
    /// entry's type must match an enabled toggle; Error, Exception and Assert share the error
    /// toggle.
    /// </summary>
    bool ShouldDisplayLog(LogType type) {
        if (logTypesButton == null || warningTypesButton == null || errorTypesButton == null) {
            return false;
        }

        if (!logTypesButton.isOn && !warningTypesButton.isOn && !errorTypesButton.isOn) {
            return true;
        }

        if (logTypesButton.isOn && type == LogType.Log) {
            return true;
        }

        if (warningTypesButton.isOn && type == LogType.Warning) {
            return true;
        }

        if (errorTypesButton.isOn && (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)) {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Creates one clickable line for an entry; callers decide whether the entry passes the type
    /// filter, while the search text is applied here.
    /// </summary>
    private void AddLogLine(LogData data) {
        if (logLinePrefab == null || !isDeveloperMode.Value) {
            return;
        }

        LogLine line = Instantiate(logLinePrefab, logLinesCont);
        // Newest lines go to the top, so when trimming, children from index maxLogs onward are the
        // oldest.
        line.transform.SetAsFirstSibling();
        line.name = data.logStr;
        line.transform.localScale = Vector3.one;
        line.data = data;
        line.gameObject.SetActive(searchLogs.text.Length == 0 ||
                                  data.logStr.ToLower().Contains(searchLogs.text.ToLower()));
        // Destroy takes effect at the end of the frame, so childCount stays the same during the
        // loop; with maxLogs 100 and 103 children, indices 100 to 102 are removed.
        if (logLinesCont.childCount > maxLogs && useMaxLogs) {
            for (int i = maxLogs; i < logLinesCont.childCount; i++) {
                Destroy(logLinesCont.GetChild(i).gameObject);
            }
        }
    }

    
    /// <summary>
    /// Removes every panel line but leaves logsData untouched, so the lines can be rebuilt later.
    /// </summary>
    private void ClearLogs() {
        for (int i = 0; i < logLinesCont.childCount; i++) {
            if (logLinesCont.GetChild(i)) {
                Destroy(logLinesCont.GetChild(i).gameObject);
            }
        }
    }
    
    
     /// <summary>
     /// Rebuilds the panel from the full logsData list instead of hiding existing lines, so entries
     /// dropped earlier by the type filter can reappear.
     /// </summary>
     private void FilterLogsByType(bool state) {
        bool showLog = logTypesButton.isOn;
        bool showWarning = warningTypesButton.isOn;
        bool showError = errorTypesButton.isOn;
       
        
        IEnumerable<LogData> filteredLogs;
        // If none of the toggles are on, show all logs
        if (!showLog && !showWarning && !showError)
        {
            filteredLogs = logsData;
        }
        else // Otherwise, filter logs by the selected types
        {
            // Entries are grouped by type in the order Log, Warning, Error, and because each new
            // line becomes the first sibling, the last group added ends up at the top.
            var filteredLogsList = new List<LogData>();

            // Add logs of the selected types to the list
            if (showLog)
            {
                filteredLogsList.AddRange(logsData.Where(log => log.type == LogType.Log));
            }

            if (showWarning)
            {
                filteredLogsList.AddRange(logsData.Where(log => log.type == LogType.Warning));
            }

            if (showError)
            {
                filteredLogsList.AddRange(logsData.Where(log => log.type == LogType.Error 
                                                                || log.type == LogType.Exception
                                                                || log.type == LogType.Assert
                                                    ));
            }

            filteredLogs = filteredLogsList.Distinct(); // Remove duplicates if any
        }
        
        ClearLogs();
        foreach (var log in filteredLogs)
        {
            AddLogLine(log);
        }
    }

     /// <summary>
     /// Copies the list first because AddLogLine can trigger logging that would change logsData
     /// while it is being enumerated.
     /// </summary>
     private void AddExistingLogsLines() {
        var existingLogsLocal = new List<LogData>(logsData);
        foreach (var logData in existingLogsLocal) {
            AddLogLine(logData);
        }
    }

    /// <summary>
    /// Shows the entry's time, message and stack in the detail view, separated by dashed lines.
    /// </summary>
    public void OnLineClick(LogData lineData) {
        stackText.text = lineData.logTime.ToString() + "\n----\n" + lineData.logStr + "\n----\n" + lineData.stack;
    }

    /// <summary>
    /// Clearing the flag here is what marks this run as not crashed for the next startup.
    /// </summary>
    private void OnApplicationQuit() {
        SetCrashFlag(false);
        setCaptureLogs(false);
        Debug.Log("Application quits");
    }

    private void clearLogs() {
        if (logLinesCont) {
            foreach (Transform trans in logLinesCont) {
                Destroy(trans.gameObject);
            }
        }
    }

    /// <summary>
    /// When the button also acts as a draggable window and is being dragged, its toggle state is
    /// flipped back without notification so a drag neither opens nor closes the panel.
    /// </summary>
    private void OnLogButtonClicked(bool state) {
        if (toggleLogButton.TryGetComponent(out DraggableWindow window) && window.isDragging) {
            toggleLogButton.SetIsOnWithoutNotify(!toggleLogButton.isOn);
            return;
        }

        ToggleLogWindow(state);
    }

    private void ToggleLogWindow(bool state) {
        logPanel.SetActive(state);
    }

    /// <summary>
    /// Besides showing the button, true replays all stored entries as lines and lets new entries
    /// create lines.
    /// </summary>
    public void SetLogWindowAndButton(bool state) {
        toggleLogButton.gameObject.SetActive(state);
        if (state) {
            AddExistingLogsLines();
        }

        showLogWindow = state;
    }

    public void OnClearLogsClicked() {
        ClearLogs();
    }
    
    /// <summary>
    /// Each of these tab handlers activates one of the five panels and deactivates the other four.
    /// </summary>
    public void OnLogsBtnClick()
    {
        LogsContainer.SetActive(true);
        InspectorContainer.SetActive(false);
        dbgMgr.gameObject.SetActive(false);
        boolVariablesContainer.SetActive(false);
        arDebugContainer.SetActive(false);
    }

    public void OnInspectorBtnClick() {
        LogsContainer.SetActive(false);
        InspectorContainer.SetActive(true);
        dbgMgr.gameObject.SetActive(false);
        boolVariablesContainer.SetActive(false);
        arDebugContainer.SetActive(false);
    }

    public void OnDbgBtnClick() {
        LogsContainer.SetActive(false);
        InspectorContainer.SetActive(false);
        dbgMgr.gameObject.SetActive(true);
        boolVariablesContainer.SetActive(false);
        arDebugContainer.SetActive(false);
    }

    public void OnBoolVariablesBtnClick() {
        LogsContainer.SetActive(false);
        InspectorContainer.SetActive(false);
        dbgMgr.gameObject.SetActive(false);
        boolVariablesContainer.SetActive(true);
        arDebugContainer.SetActive(false);
    }
    public void OnArDebugBtnClick() {
        LogsContainer.SetActive(false);
        InspectorContainer.SetActive(false);
        dbgMgr.gameObject.SetActive(false);
        boolVariablesContainer.SetActive(false);
        arDebugContainer.SetActive(true);
    }

    /// <summary>
    /// Gives a newly assigned user the permission list chosen by the "All Roles" or "No Roles"
    /// button.
    /// </summary>
    static void OnUserChanged(AppUser user) {
        user.permissionsKeys = permissionsList;
    }

    /// <summary>
    /// Registers every debug menu entry; returns without any entries when no LoggerDbgMgr is
    /// assigned.
    /// </summary>
    public void AddDebugButtons() {
        if (dbgMgr == null) {
            return;
        }

        dbgMgr.AddCheckOption("Dbg updater", val => { DbgSettings.dbgUpdater = val; }, false);

        dbgMgr.AddBtnOption("Show Resolutions",
            () => { Debug.Log($"{Screen.currentResolution.width} x {Screen.currentResolution.height}"); });
        dbgMgr.AddBtnOption("All Roles", () => {
            // GetFields returns public fields; IsLiteral with !IsInitOnly selects constants, so
            // the list holds every public string constant of PermissionsManager.
            var t = typeof(PermissionsManager);
            var fieldInfos = t.GetFields();
            permissionsList = new List<string>();
            foreach (var fieldInfo in fieldInfos) {
                if (fieldInfo.FieldType == typeof(string) && fieldInfo.IsLiteral &&
                    !fieldInfo.IsInitOnly) {
                    var value = (string)fieldInfo.GetValue(null);
                    permissionsList.Add(value);
                }
            }

            // Removing before adding keeps a single subscription however often the button is
            // clicked.
            activeUser.OnValueChanged -= OnUserChanged;
            activeUser.OnValueChanged += OnUserChanged;
            // The current user gets the list immediately; users set later get it through
            // OnUserChanged.
            if (ApplicationConfig.ActiveUser != null) {
                ApplicationConfig.ActiveUser.permissionsKeys = permissionsList;
                ScriptableSettings<PermissionsManager>.LoadSettings().UpdateAllRollsPermissions();
            }
        });

        // Same flow as "All Roles" with an empty list, so the active and any later user get no
        // permission keys.
        dbgMgr.AddBtnOption("No Roles", () => {
            permissionsList = new List<string>();
            activeUser.OnValueChanged -= OnUserChanged;
            activeUser.OnValueChanged += OnUserChanged;
            if (ApplicationConfig.ActiveUser != null) {
                ApplicationConfig.ActiveUser.permissionsKeys = permissionsList;
                ScriptableSettings<PermissionsManager>.LoadSettings().UpdateAllRollsPermissions();
            }
        });

        dbgMgr.AddCheckOption("Disable datapoll", val => { DbgSettings.disableDataPoll = val; }, false);

        // Writes the pending entries to the file before aborting, so they reach disk; the crash
        // flag stays 1, so the next run reports this file.
        dbgMgr.AddBtnOption("Alex don't click", () => {
            Debug.Log("FORCE CRASH WAS CLICKED!!!");
            PeriodicLogUpdate();
            Utils.ForceCrash(ForcedCrashCategory.Abort);
        });

        dbgMgr.AddCheckOption("Dbg AR", val => {
            Array.ForEach(FindObjectsOfType<SELVEVIK.RuntimeManagment.VR.RuntimeXrManager>(),
                xrManager => { xrManager.SetDbg(val); });
        }, false);

        dbgMgr.AddCheckOption("Dbg logfiles", val => { dbgLogFile = val; }, false);

        // Halves the size recorded in Start while resChanged is false, for example 1920 x 1080
        // becomes 960 x 540, and restores the recorded size when it is true.
        dbgMgr.AddBtnOption("Half Res", () => {
            if (resChanged) {
                Screen.SetResolution(ScreenRes.x, ScreenRes.y, false);
            }
            else {
                Screen.SetResolution(ScreenRes.x / 2, ScreenRes.y / 2, false);
            }
        });

        // Non-numeric input is swallowed and negative values are ignored, leaving the current
        // threshold unchanged.
        dbgMgr.AddInputOption("Mic Max Thresh", val => {
            try {
                float newVal = float.Parse(val);
                if (newVal >= 0) {
                    Debug.Log($"Setting max threshold to {newVal}");
                    RemoteConnectionManager.voiceThresholdHigh = newVal;
                }
            }
            catch (Exception) {
                ;
            }
        });
        
        dbgMgr.AddInputOption("ConversationID", val => {
            ApplicationConfig.ConversationID = val;
        });

 

        dbgMgr.AddInputOption("Mic Min Thresh", val => {
            try {
                float newVal = float.Parse(val);
                if (newVal >= 0) {
                    Debug.Log($"Setting min threshold to {newVal}");
                    RemoteConnectionManager.voiceThreshold = newVal;
                }
            }
            catch (Exception) {
                ;
            }
        });

        // Keeps the current height and fullscreen state and changes only the width; unparsable
        // input changes nothing.
        dbgMgr.AddInputOption("Screen width", val => {
            try {
                Screen.SetResolution(int.Parse(val), Screen.height, Screen.fullScreen);
            }
            catch (Exception) {
                ;
            }
        });

        dbgMgr.AddInputOption("Screen height", val => {
            try {
                int height = int.Parse(val);
                Screen.SetResolution(Screen.width, height, Screen.fullScreen);
            }
            catch (Exception) {
                ;
            }
        });

        dbgMgr.AddInputOption("dpiPercent", val => {
            try {
                QualitySettings.resolutionScalingFixedDPIFactor = float.Parse(val);
            }
            catch (Exception) {
                ;
            }
        });

        dbgMgr.AddBtnOption("Unload Unused", () => { Resources.UnloadUnusedAssets(); });

        dbgMgr.AddBtnOption("GC", () => { GC.Collect(); });

        dbgMgr.AddInputOption("Tex Limit", val => {
            try {
                QualitySettings.globalTextureMipmapLimit = int.Parse(val);
            }
            catch (Exception) {
                ;
            }
        });

        dbgMgr.AddBtnOption("Sym low mem", () => { MemoryHelper.Instance.OnLowMemory(); });

        dbgMgr.AddBtnOption("dbg mem", () => { MemoryHelper.Instance.DebugMem(); });

        // Allocates 100 * 1024 * 1024 = 104857600 bytes of unmanaged memory per click.
        dbgMgr.AddBtnOption("Alloc 100", () => {
            var mem = System.Runtime.InteropServices.Marshal.AllocHGlobal(100 * 1024 * 1024);
            memAllocs.Push(mem);
        });
        dbgMgr.AddBtnOption("Free 100", () => {
            // Does nothing when no block is held.
            if (memAllocs.Count > 0) {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(memAllocs.Pop());
            }
        });

        dbgMgr.AddInputOption("MainModelTexture", val => {
            try {
                int newRes = int.Parse(val);
                MemoryHelper.Instance.ResizeTextures(newRes);
            }
            catch (Exception) {
                ;
            }
        });

        dbgMgr.AddBtnOption("Reload shaders", () => { RuntimeSceneManager.Instance.ReloadSceneShaders(); });

        dbgMgr.AddBtnOption("Revert shaders", () => { RuntimeSceneManager.Instance.RevertSceneShaders(); });

        dbgMgr.AddBtnOption("AddPostBtns", AddPostProcessDbgButtons);

        dbgMgr.AddBtnOption("Full screen", () => {
            Screen.fullScreen = true;
            ScreenBars.statusBarVisible = false;
        });
        dbgMgr.AddBtnOption("Windowed", () => {
            Screen.fullScreen = false;
            ScreenBars.statusBarVisible = true;
        });
        dbgMgr.AddBtnOption("Cullings", AddCullingToggles);

        dbgMgr.AddBtnOption("Pause Remote Suport Audio", () => {
            // Found by its full hierarchy path; the button does nothing when the object or its
            // AudioSource is absent.
            var gameObject = GameObject.Find("MainUI/UI/Pages/Remote Support Call Multi/ContentRef/AudiomManager/ ");
            if (gameObject == null) {
                return;
            }
            if (gameObject.TryGetComponent(out AudioSource aSource)) {
                aSource.Pause();
            }
        });
        
        dbgMgr.AddBtnOption("Play Remote Suport Audio", () => {
            var gameObject2 = GameObject.Find("MainUI/UI/Pages/Remote Support Call Multi/ContentRef/AudiomManager/ ");
            if (gameObject2 == null) {
                return;
            }
            if (gameObject2.TryGetComponent(out AudioSource aSource2)) {
                aSource2.UnPause();
            }
        });


        //TargetFrameRate
        dbgMgr.AddInputOption("new target fps", SetNewTargetFpsINPUT);
        // Applies the value stored by the "new target fps" input and shows the result in the
        // returned read-only field.
        dbgMgr.AddBtnOption("set target fps", SetNewTargetFpsBNT);
        // The returned input field is used as a display for the applied frame rate, not for entry.
        TargetFpsInput = dbgMgr.AddInputOptionAndReturn("current target fps",(string val) => {    });

        string[] names = UnityEngine.QualitySettings.names;
        // The label includes the number of quality levels so valid indices can be read from it.
        dbgMgr.AddInputOption($"new target Quality {names.Length}", SetNewTargetQualityINPUT);
        dbgMgr.AddBtnOption("set Quality ", SetNewTargetQualityBNT);
        // Used as a display for the quality level, written by the two quality handlers.
        TargetQualitySettingsInput = dbgMgr.AddInputOptionAndReturn("???",(string val) => {    });
    }



    /// <summary>
    /// Applies the stored level and shows the level Unity reports afterwards.
    /// </summary>
    public void SetNewTargetQualityBNT() {
        QualitySettings.SetQualityLevel(newTargetQualitySettings);
        TargetQualitySettingsInput.text = $"current target Quality {QualitySettings.GetQualityLevel()}";
    }
    /// <summary>
    /// Stores the value only; it takes effect when the "set target fps" button runs
    /// SetNewTargetFpsBNT.
    /// </summary>
    public void SetNewTargetFpsINPUT(string newVal) {
        newTargetFps = int.Parse(newVal);
    }

    public void SetNewTargetFpsBNT() {
        Application.targetFrameRate = newTargetFps;
        DisplayFPS();
    }

    private void DisplayFPS() {
        TargetFpsInput.text = $"current target fps = {Application.targetFrameRate}"; 
    }



/// <summary>
/// Accepts an index only when it is below the number of quality levels: with 6 levels, 5 is stored
/// and 6 leaves the previous value.
/// </summary>
public void SetNewTargetQualityINPUT(string newVal) {
        int theValone = int.Parse(newVal);
        if (QualitySettings.names.Length > theValone) {
            newTargetQualitySettings = theValone;
        }
        TargetQualitySettingsInput.text = $"target Quality {newTargetQualitySettings} to set";
    }
    /// <summary>
    /// Adds one toggle per layer index 0 to 31, each starting from whether that layer is in the
    /// camera's mask at the moment the button is clicked.
    /// </summary>
    private void AddCullingToggles()
    {
        var startCulling = Camera.main.cullingMask;
        for (int i = 0; i < 32; i++)
        {
            // The copy gives each callback its own layer index; capturing i directly would make
            // every toggle use the loop's final value.
            var currIdx = i;
            dbgMgr.AddCheckOption(LayersManager.GetLayerName(i), isOn =>
            {
                if (isOn)
                {
                    Camera.main.cullingMask =
                        LayersManager.AddToLayerMask(Camera.main.cullingMask, (LayersManager.Layer)currIdx);
                }
                else
                {
                    Camera.main.cullingMask =
                        LayersManager.RemoveFromLayerMask(Camera.main.cullingMask, (LayersManager.Layer)currIdx);
                }
            }, LayersManager.IsLayerInMask(startCulling, i));
        }
        
    }

    /// <summary>
    /// Uses the last active and enabled PostProcessVolume found, then adds a toggle button for each
    /// listed effect the volume's profile contains.
    /// </summary>
    private void AddPostProcessDbgButtons() {
        var volumes = FindObjectsOfType<PostProcessVolume>();
        PostProcessVolume bestVolume = null;
        foreach (var volume in volumes) {
            if (volume.gameObject.activeSelf && volume.enabled) {
                bestVolume = volume;
            }
        }

        // These instances are only used for their types, which select the generic GetPostProcess
        // call below.
        List<PostProcessEffectSettings> ppEffects = new List<PostProcessEffectSettings>
            {
                new ColorGrading(),
                new Bloom(),
                new Vignette(),
                new MotionBlur(),
                new AmbientOcclusion(),
                new ScreenSpaceReflections()
            };
        if (bestVolume != null) {
            foreach (var ppEffect in ppEffects) {
                // GetMethod finds GetPostProcess by name because it is public, and
                // MakeGenericMethod binds it to the effect's type; a null result means the profile
                // lacks that effect and no button is added.
                var res = GetType().GetMethod("GetPostProcess").MakeGenericMethod(ppEffect.GetType())
                    .Invoke(this, new object[] { bestVolume });
                if (res != null) {
                    // Setting overrideState makes the volume use the toggled enabled value.
                    dbgMgr.AddBtnOption(ppEffect.GetType().Name, () => {
                        ((PostProcessEffectSettings)res).enabled.overrideState = true;
                        ((PostProcessEffectSettings)res).enabled.value = !((PostProcessEffectSettings)res).enabled.value;
                    });
                }
            }
        }
        else {
            Debug.LogError("No PostProcessVolume found");
        }
    }

    /// <summary>
    /// Returns the profile's settings of type T, or null when the profile has none.
    /// </summary>
    public T GetPostProcess<T>(PostProcessVolume postProcessVolume)
        where T : PostProcessEffectSettings {
        if (postProcessVolume.profile.TryGetSettings(out T setting)) {
            return setting;
        }

        return default;
    }


    [ContextMenu("Screenshot")]
    public void ScreenShot() {
        DateTime date = DateTime.Now;
        date = date.ToLocalTime();
        ScreenCapture.CaptureScreenshot($"{date.ToString(GetTimeFormat(true))}.png");
    }

    /// <summary>
    /// The file format has no spaces or colons and orders fields from year to milliseconds, so file
    /// names sort in time order; SendPrevRun relies on this.
    /// </summary>
    private string GetTimeFormat(bool isFile) {
        if (isFile) {
            return "yy_MM_dd_HH_mm_ss_fff";
        }

        return "dd.MM.yy HH:mm:ss.fff";
    }

    /// <summary>
    /// Builds the device block placed under the header of a full log string.
    /// </summary>
    private string GetDeviceInfo() {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine($"deviceID: {SystemInfo.deviceUniqueIdentifier}");
        sb.AppendLine($"Device: {SystemInfo.deviceModel} | {SystemInfo.deviceType} | {SystemInfo.deviceName}");
        sb.AppendLine($"CPU: {SystemInfo.processorCount}, {SystemInfo.processorType}, {SystemInfo.processorFrequency}");
        sb.AppendLine($"MEM: {SystemInfo.systemMemorySize}");
        sb.AppendLine($"OS: {SystemInfo.operatingSystemFamily}, {SystemInfo.operatingSystem}");

        return sb.ToString();
    }

    /// <summary>
    /// The list is copied before iteration so that log calls made while building the string cannot
    /// change the collection being enumerated. The header is added only when startIdx is 0, and it
    /// reads ApplicationConfig.ActiveUser.Email when a user is active.
    /// </summary>
    public string GetLogsString(int startIdx = 0, bool stacks = false, bool updateLastIdx = false) {
        var logsDataLocal = new List<LogData>(logsData);
        StringBuilder sb = new StringBuilder();
        if (startIdx == 0) {
            var timestamp = DateTime.Now.ToString(GetTimeFormat(false));
            var serverType = ApplicationConfig.IsProd() ? "PROD" : "DEV";
            sb.AppendLine("Logs of user " + ApplicationConfig.ActiveUser?.Email + " on " +
                          ApplicationConfig.getDeviceType() + ", domain " + ApplicationConfig.ActiveDomain + ", " + serverType +
                          ", generated at " + timestamp);
            sb.AppendLine(GetDeviceInfo());
        }

        // Starting from startIdx lets the periodic write append only entries newer than the last
        // write.
        for (int i = startIdx; i < logsDataLocal.Count; i++) {
            var data = logsDataLocal[i];
            var timestamp = data.logTime.ToString(GetTimeFormat(false));
            sb.AppendLine($"{data.type} | {timestamp}");
            sb.AppendLine(data.logStr);
            if (stacks) {
                sb.AppendLine(data.stack);
            }
        }

        if (updateLastIdx) {
            // With 14 copied entries this stores 13, so the next append starts at entry 14; an
            // empty list stores -1, so the next write starts at 0 with a header.
            lastPrintedDataIdx = logsDataLocal.Count - 1;
        }

        return sb.ToString();
    }

    /// <summary>
    /// Periodic writes append only new entries; startFromLast false rewrites the whole file from
    /// entry 0 with a header.
    /// </summary>
    private void WriteLogsToFile(bool startFromLast = false) {
        var res = GetLogsString(startFromLast ? lastPrintedDataIdx + 1 : 0, false, startFromLast);
        if (startFromLast) {
            File.AppendAllText(logFilePath, res);
        }
        else {
            File.WriteAllText(logFilePath, res);
        }
    }

    public void SendCurrentLogsToServer() {
        SendCurrentLogsToServer(false);
    }

    public void SendCurrentLogsToServer(IssueData issueData) {
        SendCurrentLogsToServer(false, issueData);
    }

    /// <summary>
    /// Uploads the full current log with header but without stacks; when the previous run crashed
    /// or the caller asks, the newest earlier log file is sent as well.
    /// </summary>
    public void SendCurrentLogsToServer(bool forceSendPreviousLogs, IssueData issueData = null) {
        SendLogsToServer(GetLogsString(), issueData);

        if (prevRunCrashed || forceSendPreviousLogs) {
            SendPrevRun();
        }
    }

    /// <summary>
    /// Encodes the text as UTF-8 bytes before taking the byte-based path.
    /// </summary>
    public void SendLogsToServer(string logs, IssueData issueData, bool notify = true) {
        SendLogsToServer(Encoding.UTF8.GetBytes(logs), issueData, notify);
    }

    public void SendLogsToServer(byte[] logsData, IssueData issueData, bool notify) {
        Debug.Log("Sending logs to server");
        // A non-empty Media value sends the issue through the upload path, which attaches the
        // uploaded file's id.
        if (issueData != null && !string.IsNullOrEmpty(issueData.Media)) {
            SendLogsWithMedia(logsData, issueData, notify);
        }
        else {
            SendLogsWithoutMedia(logsData, issueData, notify);
        }
    }

    /// <summary>
    /// Uploads the media first and replaces issueData.Media with the returned file id before
    /// sending the logs; a null upload result ends the chain without a toast.
    /// </summary>
    private void SendLogsWithMedia(byte[] logsData, IssueData issueData, bool notify) {
        NetworkManager.UploadFileBig(issueData.Media).Then(res => {
            if (res != null) {
                issueData.Media = res.FileId;
                NetworkManager.SendLogs(logsData, logFileName, issueData).Then(a => {
                    if (a) {
                        OnLogSuccess(notify);
                    }
                    else {
                        OnLogFail(notify);
                    }
                }).Fail(e => { OnLogFail(notify); });
            }
        }).Fail(res => { OnLogFail(notify); });
    }

    private void SendLogsWithoutMedia(byte[] logsData, IssueData issueData, bool notify) {
        NetworkManager.SendLogs(logsData, logFileName, issueData).Then(
            res => {
                if (res) {
                    OnLogSuccess(notify);
                }
                else {
                    OnLogFail(notify);
                }
            }).Fail(e => { OnLogFail(notify); });
    }

    /// <summary>
    /// notify is false for automatic crash reports, so only user-triggered uploads show a toast.
    /// </summary>
    private void OnLogSuccess(bool notify) {
        Debug.Log("Logs sent successfully");
        if (notify) {
            ToastManager.Show("Feedback sent", null);
        }
    }

    private void OnLogFail(bool notify) {
        Debug.LogError("Failed to send logs");
        if (notify) {
            ToastManager.Show("Failed to send logs", null);
        }
    }

    /// <summary>
    /// The memory and FPS lines are captured into logsData before WriteLogsToFile runs, so they are
    /// included in the same append.
    /// </summary>
    private void PeriodicLogUpdate() {
        Debug.Log($"Mono Used Size memory {Profiler.GetMonoUsedSizeLong() / 1024f} MB");
        Debug.Log($"Heap Used Size memory {Profiler.GetMonoHeapSizeLong() / 1024f} MB");
        LogFPS();
        WriteLogsToFile(true);
    }

    /// <summary>
    /// Averages over wall-clock time: 900 frames counted over 15 seconds logs 60.
    /// </summary>
    private void LogFPS() {
        var newTime = DateTime.Now;
        var elapsedTimeS = (newTime - lastMeasureTime).TotalSeconds;
        Debug.Log($"AVG FPS: {framesSinceLast / elapsedTimeS}");
        lastMeasureTime = newTime;
        framesSinceLast = 0;
    }

    private void Update() {
        // The counter is checked before this frame's deltaTime is added, so the write happens on
        // the first frame after 15 seconds have accumulated.
        if (timeSinceLastLogs > periodicLogsTimeS) {
            timeSinceLastLogs = 0f;
            PeriodicLogUpdate();
        }

        framesSinceLast++;
        timeSinceLastLogs += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.K)) {
            Debug.Log("testt111");
        }
    }

    private void SetCrashFlag(bool state) {
        PlayerPrefs.SetInt(APP_CRASH_PREF, state ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Any nonzero stored value counts as a crash; a missing key means no crash.
    /// </summary>
    private void CheckCrashFlag() {
        bool isCrash = false;
        if (PlayerPrefs.HasKey(APP_CRASH_PREF)) {
            isCrash = (PlayerPrefs.GetInt(APP_CRASH_PREF) == 0 ? 0 : 1) == 1;
        }

        if (isCrash) {
            OnPrevRunCrashed();
        }
    }

    private void OnPrevRunCrashed() {
        prevRunCrashed = true;
    }

    /// <summary>
    /// Sorting the full paths puts the newest timestamped file last; when that is this run's file,
    /// the one before it is used, and any failure such as too few files is caught and logged.
    /// </summary>
    private void SendPrevRun() {
        try {
            Debug.Log("!!!!!!!!Prev Run Crashed!!!!!!!!");
            List<string> filenames = Functions.GetFilesInFolder(Path.GetDirectoryName(logFilePath))
                .Select(file => file.FullName)
                .ToList();
            filenames.Sort();
            string lastLogFileName = filenames[filenames.Count - 1];
            if (lastLogFileName == logFilePath) {
                lastLogFileName = filenames[filenames.Count - 2];
            }

            // The read and upload are handed to SceneConnector.CallOrStoreSceneAction instead of
            // running here; the file text is prefixed with "AUTO CRASH REPORT | " and sent without
            // a toast.
            SceneConnector.Instance.CallOrStoreSceneAction(1, () => {
                Functions.Instance.ReadTextFile(lastLogFileName, logs => {
                    logs = "AUTO CRASH REPORT | " + logs;
                    SendLogsToServer(logs, null, false);
                });
            });
        }
        catch (Exception e) {
            Debug.LogError("Failed to send logs from last crash " + e.Message);
        }
    }

    /// <summary>
    /// Hides the canvas and stops creating lines, while OnLog keeps storing entries in logsData.
    /// </summary>
    public void OnCloseClicked() {
        showLogWindow = false;
        canvas.gameObject.SetActive(false);
    }
}

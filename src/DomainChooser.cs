/*
 * Keeps a static table of named server endpoints, lists them in endpointsDropdown and passes the
 * chosen one to LoginMan.SetServer. Awake wires the dropdown and custom input listeners, then Init
 * builds the Custom entry, fills the options and restores the key saved under LastEndPointKey.
 * Dropdown indices map to keys by sorting the keys with EndPointsComparer in InitDropDownOptions,
 * OptionSet and OptionSelect, so those three must sort alike. The Custom entry's Url and SocketUrl
 * are saved and reloaded through ES3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.FunctionalPatterns;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SELVEVIK.Static;

public class DomainChooser : MonoBehaviour
{
    public LoginManager LoginMan;
    public FrontlineDropdown endpointsDropdown;
    public FrontlineInputField customServerInput;
    public bool WasCustomSet;
    public const string DEFAULT_SERVER = "Default";
    const string DEV_SERVER = "Dev";
    const string QA_SERVER = "QA";
    const string CUSTOM_SERVER = "Custom";
    const string HP_DEV_SERVER = "IXVEVO Dev";
    /// <summary>
    /// Static, so every instance shares one table; each entry appears in the dropdown under its
    /// Name.
    /// </summary>
    public static Dictionary<string, EndPointData> endPoints = new Dictionary<string, EndPointData>();
    /// <summary>
    /// Not shown in the dropdown; HandleDevServers reads it to expand typed dev and qa aliases.
    /// </summary>
    public static Dictionary<string, EndPointData> devEndPoints = new Dictionary<string, EndPointData>();
    /// <summary>
    /// Shared across instances: the first Awake hides the dropdown, and later ones show it.
    /// </summary>
    static bool wasAwaked = false;

    public class EndPointData
    {
        public string Name;
        public string Url;
        public string SocketUrl;

        public static bool IsEmpty(EndPointData data) => data == null || data.Url.IsEmptyUrl();
    }

    /// <summary>
    /// True only when the HP and prod flags are both set; such builds deactivate the whole chooser
    /// in Awake.
    /// </summary>
    private bool isHpBuild => ApplicationConfig.isHPBuild && ApplicationConfig.isProdBuild;
    int clicks;

    private void Awake()
    {
        endpointsDropdown.onValueChanged.AddListener(OptionSelect);
        customServerInput.gameObject.SetActive(false);
        customServerInput.onEndEdit.AddListener(OnCustomServerInputChange);
        Init();
        // Must follow Init, since it replaces the visibility that InitEndPoints set to true.
        SetEndPointsDropdownVisibility(wasAwaked);
        wasAwaked = true;
        if (isHpBuild)
        {
            gameObject.SetActive(false);
        }
    }

    public void Init()
    {
        InitEndPoints();
        InitDropDownOptions();
        if (!WasCustomSet)
        {
            // Starting key when nothing is saved: Default in prod builds, QA otherwise.
            string lastEndPointKey = ApplicationConfig.isProdBuild ? DEFAULT_SERVER : QA_SERVER;
            if (ES3.KeyExists("LastEndPointKey"))
            {
                lastEndPointKey = ES3.Load<string>("LastEndPointKey");
                endPoints.LookUp(lastEndPointKey).Do(endPoint =>
                {
                    if (string.IsNullOrEmpty(endPoint.Url))
                    {
                        lastEndPointKey = DEFAULT_SERVER;
                        return;
                    }
                    else if (!endPoint.Url.Contains("http"))
                    {
                        endPoint.Url = "http://" + endPoint.Url;
                    }
                });
            }

            // Selects the resolved key unless it is missing or empty, else falls back to Default.
            endPoints.LookUp(lastEndPointKey).WhereNot(EndPointData.IsEmpty).Match(OptionSet,
                () => endPoints.LookUp(DEFAULT_SERVER).Do(OptionSet));
        }
    }

    private void InitEndPoints()
    {
        devEndPoints[QA_SERVER] = new EndPointData
        {
            Name = QA_SERVER,
            Url = "https://api.qa.service.example",
            SocketUrl = "https://websocket.service.example/socket.io/"
        };
        devEndPoints[DEV_SERVER] = new EndPointData
        {
            Name = DEV_SERVER,
            Url = "https://api.dev.service.example",
            SocketUrl = "https://websocket.service.example/socket.io/"
        };
        // The partner dev entry exists only in IXVEVO builds, so the keys held in devEndPoints
        // depend on the build.
        if (ApplicationConfig.isHPBuild)
        {
            devEndPoints[HP_DEV_SERVER] = new EndPointData
            {
                Name = HP_DEV_SERVER,
                Url = "https://partner-api.service.example",
                SocketUrl = "https://websocket.service.example/socket.io/"
            };
        }

        // A new object each call, so older references to the Custom entry stop matching in
        // OptionSet.
        var customEndPoint = new EndPointData { Name = CUSTOM_SERVER, Url = "" };
        try
        {
            if (ES3.KeyExists("LastUsedCustomServer"))
            {
                customEndPoint.Url = ES3.Load<string>("LastUsedCustomServer");
            }
            SetEndPointsDropdownVisibility(true);
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to load custom server from ES3: " + e.Message);
        }

        // Unlike the block above, a failed socket load is rethrown and stops Init.
        try
        {
            if (ES3.KeyExists("LastUsedCustomSocketServer"))
            {
                customEndPoint.SocketUrl = ES3.Load<string>("LastUsedCustomSocketServer");
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
        customServerInput.SetTextWithoutNotify(customEndPoint.Url.Replace("http://",""));
        endPoints[CUSTOM_SERVER] = customEndPoint;
    }

    public void SetEndPointsDropdownVisibility(bool visible)
    {
        // IXVEVO prod builds always keep both the dropdown and the custom input hidden, whatever
        // is passed.
        if (isHpBuild) 
        {
            endpointsDropdown.gameObject.SetActive(false);
            customServerInput.gameObject.SetActive(false);
            return;
        }
        endpointsDropdown.gameObject.SetActive(visible);
        // The custom input shows only while the last option is selected, which EndPointsComparer
        // makes the Custom entry.
        customServerInput.gameObject.SetActive(visible && endpointsDropdown.value == endpointsDropdown.options.Count - 1);
    }

    /// <summary>
    /// Default first, Custom last, the rest ordinal: keys Custom, Beta, Default, Alpha sort to
    /// Default, Alpha, Beta, Custom.
    /// </summary>
    private int EndPointsComparer(string keyA, string keyB)
    {
        if (keyA == DEFAULT_SERVER)
        {
            return -1;
        }

        if(keyB == DEFAULT_SERVER)
        {
            return 1;
        }
        
        if (keyA == CUSTOM_SERVER)
        {
            return 1;
        }
        if (keyB == CUSTOM_SERVER)
        {
            return -1;
        }
        return string.Compare(keyA, keyB, StringComparison.Ordinal);
    }

    public void OnCustomServerInputChange(string server)
    {
        DebugConfig.setSecret(server);
        server = HandleDevServers(server);

        if (!server.Contains("http"))
        {
            server = "http://" + server;
        }
        endPoints[CUSTOM_SERVER].Url = server;
        ES3.Save("LastUsedCustomServer", server);
        OptionSet(endPoints[CUSTOM_SERVER]);
    }

    private string HandleDevServers(string server)
    {
        if(string.IsNullOrWhiteSpace(server))
        {
            return server;
        }
        // Case is ignored, so dev or DEV gives the Dev URL; any other input passes through
        // unchanged.
        switch (server.ToUpperInvariant())
        {
            case "DEV":
                return devEndPoints[DEV_SERVER].Url;
            case "QA":
                return devEndPoints[QA_SERVER].Url;
            default:
                return server;
        }
    }

    /// <summary>
    /// Rebuilds the sorted key order and finds the entry by reference, as EndPointData does not
    /// override Equals; an entry not held in endPoints leaves the selection unchanged.
    /// </summary>
    public void OptionSet(EndPointData endPoint)
    {
        var keys = endPoints.Keys.ToList();
        keys.Sort(EndPointsComparer);
        var keyOrder = keys.Select((key) => endPoints[key]).ToList();
        try
        {
            var nIndex = keyOrder.IndexOf(endPoint);
            if (nIndex == -1)
            {
                return;
            }

            OptionSelect(nIndex);
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to set option: " + e.Message);
        }
    }

    public void AddEndPoint(string key, EndPointData endPointData)
    {
        // Overwrites any entry with the same key; the dropdown's current index is not adjusted, so
        // it may now name another entry.
        endPoints[key] = endPointData;
        InitDropDownOptions();
    }

    private void InitDropDownOptions()
    {
        var keys = endPoints.Keys.ToList();
        keys.Sort(EndPointsComparer);
        var keyOrder = keys.Select((key) => endPoints[key]).ToList();
        var options = keyOrder.Select(endPoint => new TMP_Dropdown.OptionData { text = endPoint.Name }).ToList();
        endpointsDropdown.options = options;
    }

    public static bool IsDevServer(string server)
    {
        return server.Contains(DEV_SERVER, StringComparison.CurrentCultureIgnoreCase);
    }

    public static bool IsQAServer(string server)
    {
        return server.Contains(QA_SERVER, StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Exact key first, then the first entry whose Url contains the input or whose Name equals it,
    /// ignoring case; an exception, e.g. from a null Url, is logged and gives None.
    /// </summary>
    public static Option<EndPointData> GetServerEndPointFromName(string input)
    {
        if (endPoints.TryGetValue(input, out var endPointUrl))
        {
            return endPointUrl;
        }
        try
        {
            return endPoints.LookUp(input).Reduce(() => endPoints.Values.FirstOrDefault(data =>
                data.Url.Contains(input, StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(data.Name, input, StringComparison.CurrentCultureIgnoreCase)));
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to find server by name {input}: {e.Message}");
            return Option.None;
        }
    }


    public void onMenuClick()
    {
        if (endpointsDropdown.IsExpanded)
        {
            endpointsDropdown.Hide();
        }
        else
        {
            endpointsDropdown.Show();
        }
    }

    /// <summary>
    /// index must lie within the key count. SetValueWithoutNotify syncs the dropdown without
    /// raising onValueChanged, which would call this method again.
    /// </summary>
    public void OptionSelect(int index)
    {
        var keys = endPoints.Keys.ToList();
        keys.Sort(EndPointsComparer);
        endPoints.LookUp(keys[index]).Match((endPoint) =>
        {
            customServerInput.gameObject.SetActive(keys[index] == CUSTOM_SERVER);
            // Read back by Init on the next start to restore this choice.
            ES3.Save("LastEndPointKey", keys[index]);
            LoginMan.SetServer(endPoint);
            endpointsDropdown.SetValueWithoutNotify(index);
            endpointsDropdown.Select();
        }, () =>
        {
            Debug.LogError($"No endpoint found for key {index}");
        });
    }

    /// <summary>
    /// Persists the socket URL for InitEndPoints to reload; the Custom Url is left as is.
    /// </summary>
    public void SetCustomSocketServerEndPoint(string resSocketServerEndPoint)
    {
        endPoints[CUSTOM_SERVER].SocketUrl = resSocketServerEndPoint;
        ES3.Save("LastUsedCustomSocketServer", resSocketServerEndPoint);
    }
}

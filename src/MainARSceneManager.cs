/*
 * Decides whether AR should be on from the remote-AR and SDK-AR flags and the global 3D flag, and
 * calls SetArState only when the result differs from IsAREnabled. Each setter stores its flag and
 * re-evaluates at once. Update re-checks the remote-AR cases every frame, and Instance is set in
 * Start.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class MainARSceneManager : MonoBehaviour
{
    public static MainARSceneManager Instance;

    public bool IsARRemoteActive;
    public bool IsSDKArActive;

    public UnityEventBool OnAREnabled;
    public UnityEventBool OnARDisabled;
    public UnityEvent OnPlacement;
    public bool IsAREnabled;

    public void UpdateARState()
    {       
        // This reduces to SDK active, or remote active with 3D off. For example, remote on, 3D on
        // and SDK off gives false.
        var state = IsARRemoteActive && (!SELVEVIK.Static.ApplicationConfig.Is3DActive || (SELVEVIK.Static.ApplicationConfig.Is3DActive && IsSDKArActive)) || IsSDKArActive;
        if (IsAREnabled == state) return;
        
        if (state)
        {
            SetArState(true);
        }
        else
        {
            SetArState(false);
        }

    }

    public void SetArState(bool state)
    {
    }
    
    public void SetIsARRemoteActive(bool state)
    {
        Debug.Log($"SetIsARRemoteActive {state}");
        IsARRemoteActive = state;
        UpdateARState();
    }

    public void SetIsSDKArActiveState(bool state)
    {
        IsSDKArActive = state;
        UpdateARState();
    }

    void Start(){
        Instance = this;
    }

    void Update()
    {
        // Applies the same two remote-AR outcomes as UpdateARState every frame, without waiting
        // for a setter call.
        if (IsARRemoteActive && !SELVEVIK.Static.ApplicationConfig.Is3DActive && !IsAREnabled)
            SetArState(true);
        else if (IsARRemoteActive && SELVEVIK.Static.ApplicationConfig.Is3DActive && !IsSDKArActive && IsAREnabled)
            SetArState(false);
    }

    public int Number = 44100;
    [ContextMenu("Convert")]
    public void GetBytes()
    {
        // BitConverter.GetBytes on an int gives four bytes; the context-menu command logs that
        // length and the value read back from them.
        var bytes = System.BitConverter.GetBytes(Number);
        Debug.Log(bytes.Length);
        Debug.Log(System.BitConverter.ToInt32(bytes,0));
    }
}

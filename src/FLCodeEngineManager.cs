/*
 * Hosts one shared Jint engine that exposes log, runs the start script, then executes each string
 * raised by FLCodeBridge.OnCodeExecuted in that same engine.
 */
using UnityEngine;
using Jint;
using Debug = UnityEngine.Debug;

/// <summary>
/// The early execution order runs this Start before the Start of each extension, so the engine
/// exists when they call Register.
/// </summary>
[DefaultExecutionOrder(-100)]
public class FLCodeEngineManager : MonoBehaviour
{
    public static FLCodeEngineManager Instance;
    
    [TextArea(3,30)]
    public string OnEngineStart = "log('Hello World');";

    public static Engine JintEngine;
    
    void Start()
    {
        Instance = this;
        
        JintEngine = new Engine();
        JintEngine.SetValue("log", new System.Action<object>(Debug.Log));
        
        RegisterEvents();
        JintEngine.Execute(OnEngineStart);
    }

    public void OnDestroy()
    {
        JintEngine = null;
        UnRegisterEvents();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
    }

    public void RegisterEvents()
    {
        FLCodeBridge.OnCodeExecuted.AddListener(OnCodeExecuted);
    }
    
    public void UnRegisterEvents()
    {
        FLCodeBridge.OnCodeExecuted.RemoveListener(OnCodeExecuted);
    }
    
    /// <summary>
    /// Script errors are logged rather than rethrown, so one failing script leaves the listener and
    /// the engine in place for later calls.
    /// </summary>
    public void OnCodeExecuted(string code)
    {
        try
        {
            JintEngine.Execute(code);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }

    void Update()
    {
        
    }
}

/*
 * Collects performance measurements for a procedure session and posts them to the backend.
 * Timer<T> records a UTC start time; Stop passes the elapsed milliseconds to the data object's
 * OnStop and posts that object to the workspace's update-performance-session endpoint through
 * GenericNetwork. The data classes expose expression-bodied properties that are read when
 * accessed, except the values set by OnStop or by sampling. ProcedurePerformanceData starts a
 * coroutine on construction that fills FPS once sampling ends. When the active user's
 * AllowPerformanceData is not true, the timer's public methods return without doing anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.Profiling;
using Newtonsoft.Json;

public abstract class PerformanceSessionData
{
    public string Identifier => ApplicationConfig.PreformaceSessionIdentifier;
    public string AppVersion => Application.version;

    /// <summary>
    /// Formats as workspace/procedure identifier; with no loaded procedure, the part after the
    /// slash is empty.
    /// </summary>
    public string ProcedureRef =>
        $"{ApplicationConfig.ActiveWorkspace}/{ApplicationConfig.LoadedProcedure?.ProcedureIdentifier}";

    /// <summary>
    /// Timer.Stop passes the elapsed time in milliseconds.
    /// </summary>
    public abstract void OnStop(float elapsedTime);
}

public class ProcedureLoadTimeData : PerformanceSessionData
{
    public float ProcedureLoadingTime { get; private set; }

    public override void OnStop(float elapsedTime)
    {
        ProcedureLoadingTime = elapsedTime;
    }
}

public class ProcedureinitializationTimeData : PerformanceSessionData
{
    public float ProcedureInitializationTime { get; private set; }

    public override void OnStop(float elapsedTime)
    {
        ProcedureInitializationTime = elapsedTime;
    }
}

public class ProcedurePerformanceData : PerformanceSessionData
{
    private int sampleIterations;
    private float sampleSeconds;

    public string ProcedureName =>
        ApplicationConfig.LoadedProcedure != null ? ApplicationConfig.LoadedProcedure.ProcedureName : "";

    public string ModelName =>
        UIDataUIManager.Instance != null ? UIDataUIManager.Instance.UIData.MenuData.MachineName : "";

    public string DeviceType => ApplicationConfig.getDeviceType();
    public string DeviceModel => SystemInfo.deviceModel;
    public string OperatingSystem => SystemInfo.operatingSystem;
    public string CPU => $"{SystemInfo.processorType} | {SystemInfo.processorCount} cores";
    public string GpuVendor => SystemInfo.graphicsDeviceVendor;
    public string GpuType => SystemInfo.graphicsDeviceType.ToString();
    public string GpuName => SystemInfo.graphicsDeviceName;
    public float GpuMemory => SystemInfo.graphicsMemorySize;
    public float DeviceRam => SystemInfo.systemMemorySize;
    /// <summary>
    /// Reserved bytes divided twice by 1024, giving MiB.
    /// </summary>
    public float UsedRam => Profiler.GetTotalReservedMemoryLong() / 1024f / 1024f;
    /// <summary>
    /// Stays 0 until the sampling coroutine finishes, so data sent earlier carries 0.
    /// </summary>
    public float FPS { get; private set; }
    public string FinalResolution => Screen.currentResolution.ToString();

    /// <summary>
    /// The coroutine runs on activator, so FPS is set only if activator keeps running for the whole
    /// sampling period.
    /// </summary>
    public ProcedurePerformanceData(MonoBehaviour activator, int sampleIterations = 10, float sampleSeconds = 5f)
    {
        this.sampleIterations = sampleIterations;
        this.sampleSeconds = sampleSeconds;
        activator.StartCoroutine(SampleFPSData());
    }

    private IEnumerator SampleFPSData()
    {
        float averageFPS = 0;
        // Example: 5 seconds over 10 iterations gives 0.5-second steps. With 0 iterations the loop
        // never runs and FPS becomes 0 / 0, which is NaN.
        float stepTime = sampleSeconds / sampleIterations;

        for (int i = 0; i < sampleIterations; i++)
        {
            int frameCounter = 0;
            float timeCounter = 0;

            // Counts frames until the summed deltaTime reaches the step length; dividing by the
            // summed time rather than stepTime absorbs the overshoot of the last frame.
            while (timeCounter < stepTime)
            {
                timeCounter += Time.deltaTime;
                frameCounter++;
                yield return new WaitForEndOfFrame();
            }

            // Example: 30 frames over 0.51 s adds about 58.8.
            averageFPS += frameCounter / timeCounter;
        }

        // The mean of the per-step rates, not total frames divided by total time.
        FPS = averageFPS / sampleIterations;
    }

    public override void OnStop(float elapsedTime)
    {
    }
}

public class Timer<T>
    where T : PerformanceSessionData
{
    private DateTime startTime;
    /// <summary>
    /// Kept between Start and Stop so either call can supply it.
    /// </summary>
    private T data;

    /// <summary>
    /// A null AllowPerformanceData counts as not allowed.
    /// </summary>
    private static bool canSandData =>
        ApplicationConfig.ActiveUser.AllowPerformanceData.HasValue &&
        ApplicationConfig.ActiveUser.AllowPerformanceData.Value;

    public void Start(T data = null)
    {
        if (!canSandData) return;
        // Passing null keeps the data stored by an earlier call.
        if (data != null) this.data = data;
        startTime = DateTime.UtcNow;
    }

    public void StartWithFixedTime(MonoBehaviour activator, T data, float time)
    {
        if (!canSandData) return;
        if (data == null)
        {
            Debug.LogError("Cannot start fixed time watch without a Data object.");
            return;
        }

        activator.StartCoroutine(RunForFixedTime(data, time));
    }

    /// <summary>
    /// Waits the given seconds and then to the end of that frame before stopping, and stops with
    /// the data given to Start.
    /// </summary>
    private IEnumerator RunForFixedTime(T data, float time)
    {
        Start(data);
        yield return new WaitForSeconds(time);
        yield return new WaitForEndOfFrame();
        Stop();
    }

    public void Stop(T data = null)
    {
        // Without any data there is nothing to report, so it returns without sending.
        if (!canSandData || (data == null && this.data == null)) return;
        if (data != null) this.data = data;
        // The elapsed time is in milliseconds, measured with UTC DateTime rather than Unity's game
        // time.
        this.data.OnStop((float)DateTime.UtcNow.Subtract(startTime).TotalMilliseconds);
        SendData();
    }

    private void SendData()
    {
        // Success and failure only log; nothing is retried.
        GenericNetwork<HTTPResponse>.Post(res => { Debug.Log("Successfully send performance data."); },
            err => { Debug.LogError($"Failed to send performance data:\n{err.Message}"); },
            $"ProcedureSessions/update-performance-session/{ApplicationConfig.ActiveWorkspace}", data,
            true);
    }
}

/*
 * Camera source that waits one second after start, then keeps a PostRenderToRenderTexture on the
 * main camera enabled in step with VirtualCamera.Instance.ProcessCamera. Anti-aliasing is turned
 * off while that component is enabled and set back to the value recorded at start when it is
 * disabled.
 */
using FM.LiveSwitch;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.Utilities;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using Visometry.VisionLib.SDK.Core;
using Visometry.VisionLib.SDK.Core.API.Native;
using Debug = UnityEngine.Debug;

public class GenericCameraImplementation : CameraImplementationBase
{
    public PostRenderToRenderTexture postRenderToRenderTexture;
    public bool WasInitialized = false;
    [FormerlySerializedAs("AntiAliasing")] public int startAntiAliasing = 0;

    /// <summary>
    /// These are set before base.Awake so that UpdateVirtualCamera copies the non-separate
    /// rendering setting into VirtualCamera.
    /// </summary>
    public override void Awake()
    {
        RequireSeparateRendering = false;
        DeviceName = "Quest";
        base.Awake();
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1.0f);
        WasInitialized = true;
        startAntiAliasing = QualitySettings.antiAliasing;
    }

    private void Update()
    {
        if (WasInitialized == false)
        {
            return;
        }

        if (!postRenderToRenderTexture)
        {
            if (CameraCache.Main != null)
            {
                // Added disabled; the else branch below enables it on a later frame if processing
                // is requested.
                postRenderToRenderTexture = CameraCache.Main.gameObject.GetOrAddComponent<PostRenderToRenderTexture>();
                postRenderToRenderTexture.enabled = false;
            }
        }
        else
        {
            if (VirtualCamera.Instance && postRenderToRenderTexture.enabled !=
                VirtualCamera.Instance.ProcessCamera)
            {
                postRenderToRenderTexture.enabled = VirtualCamera.Instance.ProcessCamera;
                QualitySettings.antiAliasing = postRenderToRenderTexture.enabled ? 0 : startAntiAliasing;
            }
        }
    }
}

/*
 * Captures the virtual camera's background as a JPEG and sends it to a connection, with a JSON
 * frame-info header. OnHighResRequest checks that a camera exists and that no capture is running,
 * then starts OnCaptureRequestIe. That coroutine sets IsInTransmissionRoutine while it captures,
 * so an overlapping request is refused, and ResetTransmissionRoutine stops it and clears the flag.
 * Requesting connections are also gathered in HighResClients, which SendDataToAllHighResClients
 * sends to once and then empties. SendHighResFrame builds every outgoing packet.
 */
using SELVEVIK.Modules.Popups;
using SELVEVIK.Static;
using MaterialUI;
using Newtonsoft.Json;
using SFB;
using Siccity.GLTFUtility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Unity.Collections;
using UnityEngine;
using ConferenceAppClass = ConferenceApp;
using File = UnityEngine.Windows.File;
using IOFile = UnityEngine.Windows.File;

public class EvidenceManager : SingletonMonoBehavior<EvidenceManager>, IApplicationExistenceLifeCycle, ISingletonLifeCycle
{
    /// <summary>
    /// Set by OnCaptureRequestIe for the length of one capture and checked by both entry points
    /// before any new capture starts.
    /// </summary>
    public bool IsInTransmissionRoutine;

    public bool _UseCostumSnapshot = false;
    public bool IsEvidenceSaveLocal;
    public bool _UseMirror;
    public bool _UseCameraMatrix;
    /// <summary>
    /// Filled by AddSidToList without duplicates and emptied only by SendDataToAllHighResClients.
    /// </summary>
    public List<ConnectionId> HighResClients = new List<ConnectionId>();

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public void OnTake4KPhoto()
    {
        Debug.Log($"OnTake4KPhoto");
    }

    public void OnHighResRequest(ConnectionId sid)
    {
        if (VirtualCamera.Instance == null)
        {
            Debug.LogError("virtual camera is null");
            return;
        }
        // This log reads VirtualCamera.Instance after the null check above has run.
        Debug.Log($" OnHighResRequest {sid} {VirtualCamera.Instance.ProcessCamera}");

        if (IsInTransmissionRoutine)
        {
            Debug.LogError($"OnHighResRequest {sid} IsInTransmittionRoutine");
            return;
        }

        StartCoroutine(OnCaptureRequestIe(sid));
    }

    [ContextMenu("TestOnHighResRequest")]
    public void TestOnHighResRequest()
    {
        StartCoroutine(OnCaptureRequestIe(ConnectionId.Local));
    }

    public IEnumerator OnCaptureRequestIe(ConnectionId sid)
    {
        Debug.Log($" OnCaptureRequestIe");
        // The sid is recorded before the busy check, so a refused request still stays queued for a
        // later SendDataToAllHighResClients call.
        AddSidToList(sid);
        if (IsInTransmissionRoutine)
        {
            Debug.LogError($"OnCaptureRequestIe IsInTransmissionRoutine");
            yield break;
        }

        IsInTransmissionRoutine = true;
        var img = VirtualCamera.Instance.VirtualCameraBackground;
        Debug.Log($" img.texture {img.texture} {img.texture.GetType().ToString()}");
        Texture2D tex2D = null;

        var f = new SupportARFrameInformation();
        // Only WebCamTexture and RenderTexture are converted; any other texture type sends nothing
        // and leaves tex2D null.
        switch (img.texture)
        {
            case WebCamTexture wtex:
                Debug.Log(" IMG is WebCamTexture");
                tex2D = new Texture2D(wtex.width, wtex.height, TextureFormat.ARGB32, false);
                tex2D.SetPixels(wtex.GetPixels());
                tex2D.Apply();
                f = new SupportARFrameInformation();
                SupportARManager.Instance.CreateFrameInfo(f);
                f.Resolution = new Vector2Int(wtex.width, wtex.height);
                SendHighResFrame(sid, f, tex2D.EncodeToJPG(90));
                break;
            case RenderTexture rtex:
                Debug.Log(" IMG is RenderTexture");
                // ReadPixels copies from RenderTexture.active, so rtex must be made active before
                // the read below.
                RenderTexture.active = rtex;

                tex2D = new Texture2D(rtex.width, rtex.height, TextureFormat.RGBA32, false);
                if (tex2D != null)
                {
                    tex2D.ReadPixels(new Rect(0, 0, rtex.width, rtex.height), 0, 0, false);
                    tex2D.Apply();
                }

                f = new SupportARFrameInformation();
                SupportARManager.Instance.CreateFrameInfo(f);
                f.Resolution = new Vector2Int(rtex.width, rtex.height);
                // The frame info carries the source size, for example 1920x1080, and the image is
                // encoded at JPEG quality 90.
                SendHighResFrame(sid, f, tex2D.EncodeToJPG(90));
                break;
        }


        // All work before the final yield runs in the frame StartCoroutine is called, and the
        // temporary texture is destroyed once its JPEG bytes have been sent.
        if (tex2D != null)
            Destroy(tex2D);
        IsInTransmissionRoutine = false;

        yield return null;
    }

    /// <summary>
    /// Returns true if sid was already listed and false if it was just added.
    /// </summary>
    bool AddSidToList(ConnectionId sid)
    {
        if (HighResClients.Contains(sid))
            return true;
        HighResClients.Add(sid);
        return false;
    }

    public void SendDataToAllHighResClients(SupportARFrameInformation f, byte[] data)
    {
        foreach (var sid in HighResClients)
        {
            SendHighResFrame(sid, f, data);
        }
        // Clearing after the loop means each listed client gets one frame per call.
        HighResClients.Clear();
    }

    /// <summary>
    /// Packet layout is a type byte 4, the header length as four BitConverter bytes, the UTF-8 JSON
    /// header, then the image bytes; a 120-byte header and a 50,000-byte JPEG give 50,125 bytes.
    /// </summary>
    public static void SendHighResFrame(ConnectionId sid, SupportARFrameInformation frameInfo, byte[] r)
    {
        var l = new List<byte>(0);
        l.Add((byte)4);
        var header = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(frameInfo));
        l.AddRange(BitConverter.GetBytes(header.Length));
        l.AddRange(header);
        l.AddRange(r);
        Debug.Log($" SendHighResFrame {sid.SID} || {l.Count}");
        ConferenceAppClass.Instance.Send(l.ToArray(), true, sid);
    }


    public void ResetTransmissionRoutine()
    {
        // Stops every coroutine on this component, including a running capture, and clears the
        // flag so the next request can start.
        StopAllCoroutines();
        IsInTransmissionRoutine = false;
    }

    public static void PopMessageToUser(string message)
    {
        // Shows the message as a three-second toast in the configured colours.
        ToastManager.Show(message, 3f, ApplicationConfig.ToastBcgColor, ApplicationConfig.ToastTextColor);
    }

    private void SaveFile(byte[] imageBufferList)
    {
        var extensions = new[]
        {
            new ExtensionFilter("Image Files", "jpg", "jpeg")
        };
        // The dialog is asynchronous; an empty path, as on cancel, writes nothing.
        StandaloneFileBrowser.SaveFilePanelAsync("Save image", "", "from texture", extensions, (path) =>
        {
            if (path != "")
            {
                UnifiedIO.File.WriteBytes(path, imageBufferList);
            }
        });
    }

    private void SaveFile(List<byte> imageBufferList)
    {
        // The list is copied to an array before the dialog opens, so the callback writes the bytes
        // as they were at call time.
        var bufferToSave = imageBufferList.ToArray();
        var extensions = new[]
        {
            new ExtensionFilter("Image Files", "png", "jpg", "jpeg")
        };

        StandaloneFileBrowser.SaveFilePanelAsync("Save image", "", "New image FIle", extensions, (path) =>
        {
            if (path != "")
            {
                UnifiedIO.File.WriteBytes(path, bufferToSave);
            }
        });
    }
}

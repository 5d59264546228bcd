/*
 * Turns a normalized press on a board into a pin, beacon or drawing marker. OnScreenPressed
 * dispatches on ActiveMarkingType. In local marking the marker gets frame info from this device
 * and is applied through SupportARManager. Otherwise it is serialized to JSON, sent to the active
 * remote view and shown there, and the remote-support-paused flag is set. Dragged pins and all
 * drawings start coroutines that keep updating the marker while the left button is held: pins turn
 * with the drag angle, and drawings follow the active raycaster's MousePos. The class also sends
 * the Clear, ClearLast and SetMeshState commands and keeps the local marker list in step with
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

public class MarkingManager : MonoBehaviour
{
    public bool IsLocalMarking;
    public bool CanMark = true;
    public UnityEventBool OnDrawEventBool;
    public UnityEventBool OnEndDrawEvent;
    
    /// <summary>
    /// Assigned in Start; ChalkBoardRaycaster looks it up there.
    /// </summary>
    public static MarkingManager Instance;
    public MarkingMode ActiveMarkingType;
    public SupportARManager ArScenemanager;
    
    [SerializeField]
    private ScriptableVariable<bool> isRemoteSupportPaused = default;
    public bool IsMarking;

    [SerializeField]
    private ScriptableVariable<Color> activeDrawColor = default;

    public Camera RaycastCamera;
    public float MaxRayDistance = 5;
    public List<MarkerManager> AllSceneMarkers;
    public List<GameObject> MarkerPrefabs;
    public GameObject DrawMarkerPrefab;
    /// <summary>
    /// Measured in screen pixels of mouse movement.
    /// </summary>
    public float DrawMinDistance = 20;
    RenderTexture rt;
    public bool IsMeshState = false;
    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        if (!ArScenemanager)
        {
            ArScenemanager = SupportARManager.Instance;
        }
    }

    public void ClearAllMarkings()
    {
        foreach (var marker in AllSceneMarkers)
        {
            Destroy(marker.gameObject);
        }
        AllSceneMarkers.Clear();
    }
    
    public void SetCanMarkState(bool state)
    {
        CanMark = state;
    }
    
    // Update is called once per frame
    void Update()
    {
    }

    public void SetMarkState(bool state)
    {
        // Turning marking on requires a connected call; turning it off is always allowed.
        if(state && !SupportARManager.Instance.CallManager.IsConnected)
        {
            return;
        }

        IsMarking = state;
        if (state)
            OnDrawEventBool.Invoke(state);
        else
            OnEndDrawEvent.Invoke(state);
    }

    public void Clear()
    {
        // The command goes out before local removal. ClearLast sends its command even when there
        // is nothing local to remove.
        SendCommand("Clear");
        ClearAllMarkings();
    }

    public void ClearLast()
    {
        SendCommand("ClearLast");
        if (AllSceneMarkers.Count > 0)
        {
            Destroy(AllSceneMarkers[AllSceneMarkers.Count - 1].gameObject);
            AllSceneMarkers.RemoveAt(AllSceneMarkers.Count-1);
        }
    }

    public void SendCommand(string command, List<string> args = null)
    {
        CommandMessage Marker = new CommandMessage();
        Marker.Command = command;
        if(args != null)
        {
            Marker.Args = args.ToArray();
        }

        // ReferenceLoopHandling.Ignore skips self-references instead of throwing during
        // serialization.
        ArScenemanager.SendNewMessage(JsonConvert.SerializeObject(Marker, Formatting.None,
            new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore }), true,
        SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.RemoteId);
    }

    public void SetMeshToggle()
    {
        SetMeshState(!IsMeshState);
    }

    public void SetMeshState(bool state)
    {
        IsMeshState = state;
        // The state is stored even when disconnected, but in that case no command is sent to the
        // remote side.
        if (!ArScenemanager.CallManager.IsConnected)
        {
            return;
        }
        var args = new List<string>();
        args.Add(IsMeshState.ToString());
        SendCommand("SetMeshState", args);
    }

    public void CreateMarker(Vector2 PixelPos, int markerType, bool isDragged = false)
    {
        MarkerInfo Marker = new MarkerInfo
        {
            RayOutPos = PixelPos,
            MarkerType = markerType,
            MarkerId = Guid.NewGuid().ToString(),
            CamFrameInformation = ArScenemanager.ActiveSupportArFrameInformation,
        };

        Color col = activeDrawColor.Value;
        Marker.MarkerColor = new Vector3(col.r, col.g, col.b);
        // Default rotation until a drag sets one through OnMarkerUpdate.
        Marker.MarkerRotation = 180;
        if (IsLocalMarking)
        {
            var newFrameInfo = new SupportARFrameInformation();
            ArScenemanager.CreateFrameInfo(newFrameInfo);
            Marker.CamFrameInformation = newFrameInfo;
            ArScenemanager.OnMarkerUpdate(Marker);
        }
        else
        {
            if (!isRemoteSupportPaused.Value)
            {
                isRemoteSupportPaused.Value = true;
            }
            ArScenemanager.SendNewMessage(JsonConvert.SerializeObject(Marker, Formatting.None,new JsonSerializerSettings{ReferenceLoopHandling = ReferenceLoopHandling.Ignore}),true,
            SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.RemoteId);
            SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.OnMarkerCreated(Marker);
        }
        // Only pins (type 0) that were dragged get rotation tracking.
        if (markerType == 0 & isDragged)
        {
            StartCoroutine(OnMarkerUpdate(Marker));
        }
    }
    public IEnumerator OnMarkerUpdate(MarkerInfo m)
    {
        // The rotation is always measured from the mouse position at creation.
        Vector2 screenPos = Input.mousePosition;
        while (Input.GetMouseButton(0))
        {
            // Waits to the end of the frame and then 0.1 s before the next pass, which limits how
            // often updates are sent.
            yield return new WaitForEndOfFrame();
            // MobileAR frames, or local marking on MobileAR, take the negated angle.
            if(m.CamFrameInformation.SupportArSystemType == SupportArSystemType.MobileAR || (IsLocalMarking && SupportARManager.Instance.SupportArSystemType == SupportArSystemType.MobileAR))
            {
                m.MarkerRotation = -AngleTo(screenPos, Input.mousePosition, 90);
            }
            else
            {
                m.MarkerRotation = AngleTo(screenPos, Input.mousePosition, 90);
            }
            if (IsLocalMarking)
            {
                // update it with our own stats
                var newFrameInfo = new SupportARFrameInformation();
                ArScenemanager.CreateFrameInfo(newFrameInfo);
                m.CamFrameInformation = newFrameInfo;
                ArScenemanager.OnMarkerUpdate(m);
            }
            else
            {
                ArScenemanager.SendNewMessage(JsonConvert.SerializeObject(m, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore }), true,
                SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.RemoteId);
                    SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.OnMarkerUpdated(m);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    public void CreateDraw(Vector2 PixelPos, int markerType, bool isDragged = false)
    {
        MarkerInfo Marker = new MarkerInfo
        {
            MessageId = MessageType.CreateDraw,
            RayOutPos = PixelPos,
            MarkerType = markerType,
            MarkerId = Guid.NewGuid().ToString(),
            CamFrameInformation = ArScenemanager.ActiveSupportArFrameInformation
        };
        Color col = activeDrawColor.Value;
        Marker.MarkerColor = new Vector3(col.r, col.g, col.b);
        if (IsLocalMarking)
        {
            var newFrameInfo = new SupportARFrameInformation();
            ArScenemanager.CreateFrameInfo(newFrameInfo);
            Marker.CamFrameInformation = newFrameInfo;
            SupportARManager.Instance.OnDrawMarkerUpdate(Marker);
        }
        else
        {
            if (!isRemoteSupportPaused.Value)
            {
                isRemoteSupportPaused.Value = true;
            }

            ArScenemanager.SendNewMessage(JsonConvert.SerializeObject(Marker, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore }), true,
            SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.RemoteId);
            SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.OnDrawMarkerCreated(Marker);
            
        }
        // Drawings are always tracked while the button is held, whatever isDragged is.
        StartCoroutine(OnDrawMarkerIe(Marker));
    }
    public IEnumerator OnDrawMarkerIe(MarkerInfo m)
    {
        
        Vector2 screenPos = Input.mousePosition;
        while (Input.GetMouseButton(0))
        {
            // Resends only after the mouse has moved more than DrawMinDistance pixels since the
            // last send, which also resets the reference point.
            if (Vector2.Distance(Input.mousePosition, screenPos) > DrawMinDistance)
            {
                screenPos = Input.mousePosition;
                // Reads the position that ChalkBoardRaycaster.Update refreshes while the button is
                // held.
                m.RayOutPos = ChalkBoardRaycaster.ActiveChalkBoardRaycaster.MousePos;
                if (IsLocalMarking)
                {
                    var newFrameInfo = new SupportARFrameInformation();
                    ArScenemanager.CreateFrameInfo(newFrameInfo);
                    m.CamFrameInformation = newFrameInfo;
                    // update it with our own stats
                    SupportARManager.Instance.OnDrawMarkerUpdate(m);
                }
                else
                {
                        ArScenemanager.SendNewMessage(JsonConvert.SerializeObject(m, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore }), true,
                        SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.RemoteId);
                        SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.OnDrawMarkerUpdate(m);
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }
    public void SetMarkingType(int mode)
    {
        ActiveMarkingType = (MarkingMode)mode;
    }

    public void OnScreenPressed(Vector2 screenPos, bool isDragged = false)
    {
        if (!CanMark) return;
        switch (ActiveMarkingType)
        {
            case MarkingMode.Pin:
                CreateMarker(screenPos, 0,isDragged);
                break;
            case MarkingMode.Beacon:
                CreateMarker(screenPos, 1,isDragged);
                break;
            case MarkingMode.Draw:
                // Drawings also use type 1; CreateDraw tells them apart by setting MessageId to
                // CreateDraw. Photo does nothing here.
                CreateDraw(screenPos, 1,isDragged);
                break;
            case MarkingMode.Photo:
                break;
        }
    }
    /// <summary>
    /// Angle in degrees from this_ to to, measured clockwise because atan2 is subtracted from 360,
    /// then offset by add. Example: (0,0) to (1,0) with add 90 gives 360 - 0 + 90 = 450, wrapped to
    /// 90. (0,0) to (1,1) gives 405, wrapped to 45. Each check wraps at most once.
    /// </summary>
    public static float AngleTo(Vector2 this_,Vector2 to, float add = 0)
    {
        Vector2 to2 = to - this_;
        float angle = 360 - (Mathf.Atan2(to2.y, to2.x) * Mathf.Rad2Deg) + add;

        if (angle < 0)
        {
            angle += 360f;
        }
        if (angle > 360)
        {
            angle -=  360f;
        }
        return angle;
    }
}

/*
 * A marker that draws a 3D line from a press-and-drag. While the left button is held, Draw's
 * coroutine casts ActiveChalkBoardRaycaster.LastMousePos through SupportARManager's raycast camera
 * to the depth of the marker's origin. It appends a point whenever that point is more than
 * MinPointDistance from the last one, redraws the smoothed line and sends the marker info to the
 * active remote view. UpdateInfo seeds the line with the marker position once, and it keeps the
 * new-point sound looping until 0.25 s after the latest update. Line width follows the camera
 * distance and is rechecked every half second.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using SELVEVIK;
using UnityEngine;

public class DrawMarkerManager : MarkerManager
{
    [Header("Drawing")] 
    public LineRenderer LineRef;
    public float MinPointDistance = 0.15f;
    public float ConstWidthMulti = 0.13f;
    public AudioSource OnNewPoint;
    public GameObject CustomCollider;
    public List<Vector3> LinePoints;
    public bool WasPlaced = false;
    public bool IsDrawing;
    public Camera RaycastCamera;
    /// <summary>
    /// Starts far from any real distance, so the first UpdateWidth always sets a width.
    /// </summary>
    private float lastDis = -10;
    private double PlayTime = 0;
    private bool IsTracking;

    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating(nameof(UpdateWidth),0.5f,0.5f);
    }

    public void Draw()
    {
        if (!IsDrawing)
        {
            IsDrawing = true;
            StartCoroutine(DrawMarkerIE());
        }
    }

    IEnumerator DrawMarkerIE()
    {
        Debug.Log("Drawing  Start");
        while (Input.GetMouseButton(0))
        {
            if (WasPlaced)
            {
                // The depth of the marker origin along the camera's forward axis, so every new
                // point lies on a plane at that depth facing the camera.
                var Dis = SupportARManager.Instance.RaycastCamera.transform.InverseTransformPoint(ThisMarkerInfo.MarkerPos).z;
                var pos = new Vector2();
                // LastMousePos is 0..1 and becomes camera pixels here; for example 0.25 on a
                // 1920-pixel-wide camera gives x = 480.
                pos.x = ChalkBoardRaycaster.ActiveChalkBoardRaycaster.LastMousePos.x * SupportARManager.Instance.RaycastCamera.pixelWidth;
                pos.y = ChalkBoardRaycaster.ActiveChalkBoardRaycaster.LastMousePos.y * SupportARManager.Instance.RaycastCamera.pixelHeight;
                // The y axis is flipped within the pixel height of the camera.
                pos.y = SupportARManager.Instance.RaycastCamera.pixelHeight - pos.y;
                var ray = SupportARManager.Instance.RaycastCamera.ScreenPointToRay(pos);
                var newPoint = ray.GetPoint(Dis);
                Debug.Log("Drawing " + newPoint);
                // Needs a non-empty LinePoints; WasPlaced means UpdateInfo has already added the
                // origin point.
                if (Vector3.Distance(newPoint, LinePoints[LinePoints.Count - 1]) > MinPointDistance)
                {
                    LinePoints.Add(newPoint);
                    UpdateLinePoints(LinePoints);
                    SupportARManager.Instance.SendNewMessage(JsonConvert.SerializeObject(ThisMarkerInfo), true, SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.RemoteId);
                }
            }
            yield return new WaitForEndOfFrame();
        }
        IsDrawing = false;
    }


    public virtual void Init(Camera camRef = null)
    {
        // A null camRef falls back to the MRTK cached main camera.
        CameraRef = camRef ? camRef : Microsoft.MixedReality.Toolkit.Utilities.CameraCache.Main;
        if(SupportARManager.Instance.SupportArSystemType == SupportArSystemType.MobileAR)
        {
            // Doubles the width factor on MobileAR, and each further Init call doubles it again.
            ConstWidthMulti *= 2;
        }
        ThisMarkerInfo.MarkerPos = transform.position;
        ThisMarkerInfo.MarkerEuler = transform.eulerAngles;
        UpdateInfo();
    }
    public override void UpdateInfo()
    {
        if (!WasPlaced)
        {
            WasPlaced = true;
            LinePoints.Add(ThisMarkerInfo.MarkerPos);
        }
        UpdateLinePoints(LinePoints);
        if(OnNewPoint)
            PlayTime = Time.timeSinceLevelLoadAsDouble + 0.25f;

        // IsTracking lets only one sound coroutine run at a time.
        if (!IsTracking && OnNewPoint)
        {
            StartCoroutine(OnPointsUpdate());
        }
    }
    IEnumerator OnPointsUpdate()
    {
        IsTracking = true;
        if (OnNewPoint)
        {
            OnNewPoint.Play();
            OnNewPoint.loop = true;
        }
        while (PlayTime > Time.timeSinceLevelLoadAsDouble)
            yield return null;
        OnNewPoint.loop = false;
        OnNewPoint.Stop();
        IsTracking = false;
    }

    private void UpdateLinePoints(List<Vector3> line)
    {
        UpdateLinePoints(line.ToArray());
    }

    private void UpdateLinePoints(Vector3[] line)
    {

        var finalLine = LineSmoother.SmoothLine(line, 0.15f);
        LineRef.positionCount = finalLine.Length;
        LineRef.SetPositions(finalLine);
        UpdateWidth();
    }

    public void UpdateWidth()
    {
        if (!CameraRef)
            return;
        var dif = Vector3.Distance(CameraRef.transform.position, LinePoints[0]);
        // Width is only reapplied when the distance has changed by more than 0.1. Example: a
        // distance of 2 with a factor of 0.13 gives a width of 0.26.
        if (Mathf.Abs(dif - lastDis) > 0.1f)
        {
            lastDis = dif;
            var width = dif * ConstWidthMulti;
            LineRef.startWidth = width;
            LineRef.endWidth = width;
        }
    }
}

/*
 * Pans and zooms an orthographic canvas camera: right-drag moves it, and the scroll wheel or
 * AddZoom changes its orthographic size within CamZoomLimits. Every zoom change rewrites the
 * percentage shown in ZoomUpdaTexts. Start records the starting size and position that Reset and
 * the percentage rely on. While CanMove is on, LateUpdate keeps the shared
 * ProcedureIOSceneManager.UpdateCamView flag set.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Managers
{
    public class CanvesCamManager : MonoBehaviour
    {
        public bool CanMove;
        public float CamMoveMulti;
        public Vector2 CamZoomLimits;
        public float CamZoomMulti;
        public bool IsCamMoving;

        public float CamZoomPercent;
        public Text[] ZoomUpdaTexts;

        public float StartZoomPercent;

        private float StartCamZoom;
        private Vector3 StartPos;


        public void OnCamZoomUpdate()
        {
            CamZoomPercent = transform.GetComponent<Camera>().orthographicSize / CamZoomLimits.y * 100f;
            // The percentage is relative to the starting size. With an upper limit of 20 and a
            // starting size of 10, StartZoomPercent is 50; at size 5, CamZoomPercent is 25, so the
            // label reads 200%.
            var ZoomLevel = 100 * (StartZoomPercent / CamZoomPercent);            
            foreach (var UpdaText in ZoomUpdaTexts)
            {
                UpdaText.text = ZoomLevel.ToString("F0") + "%";
            }
        }

        private void Start()
        {
            StartCamZoom = transform.GetComponent<Camera>().orthographicSize;
            StartPos = transform.position;
            StartZoomPercent = StartCamZoom / CamZoomLimits.y * 100f;
        }

        private void LateUpdate()
        {
            // The flag is cleared here and set again below only while CanMove holds, so it stays
            // false once movement is turned off.
            if (ProcedureIOSceneManager.UpdateCamView)
            {
                ProcedureIOSceneManager.UpdateCamView = false;
            }

            if (CanMove)
            {
                ProcedureIOSceneManager.UpdateCamView = true;
                // IsCamMoving stops a second drag coroutine from starting while one is still
                // running.
                if (Input.GetMouseButton(1) && !IsCamMoving)
                {
                    StartCoroutine(OnMouseRmb());
                }

                var Zoom = Input.GetAxis("Mouse ScrollWheel");
                if (Mathf.Abs(Zoom) > 0.01f)
                {
                    CalCulateZoom(Zoom);
                }
            }
        }

        public void AddZoom(float  zoom)
        {
            CalCulateZoom(zoom);
        }

        public void Reset()
        {
            // For automatically centering canvas camera
            transform.GetComponent<Camera>().orthographicSize = StartCamZoom;
            var tPos = transform.position;
            // Centers on the first scene node while keeping the camera's own z, so AllSceneNodes
            // must hold at least one node.
            tPos.x = ProcedureIOSceneManager.Instance.AllSceneNodes[0].transform.position.x;
            tPos.y = ProcedureIOSceneManager.Instance.AllSceneNodes[0].transform.position.y;
            transform.position = tPos;
            OnCamZoomUpdate();
        }

        public void CalCulateZoom(float zoom)
        {
            // A positive scroll grows the size, which zooms out. For example, size 10, zoom 0.1
            // and multiplier 20 give 12 before clamping to the limits.
            transform.GetComponent<Camera>().orthographicSize =
                Mathf.Clamp(transform.GetComponent<Camera>().orthographicSize + zoom*CamZoomMulti, CamZoomLimits.x, CamZoomLimits.y);
            OnCamZoomUpdate();
        }

        public IEnumerator OnMouseRmb() 
        {
            IsCamMoving = true;
            yield return new WaitForEndOfFrame();
            while (Input.GetMouseButton(1))
            {
                // Moves against the mouse delta so the canvas follows the drag.
                transform.Translate(-1f*Vector3.up*Input.GetAxis("Mouse Y")*CamMoveMulti, Space.Self);
                transform.Translate(-1f*Vector3.right*Input.GetAxis("Mouse X")*CamMoveMulti, Space.Self);
                yield return new WaitForSeconds(0.001f);
            }
            IsCamMoving = false;
        }
    }
}

/*
 * Lets a user place and move points on scene surfaces to measure a polyline, drawn with a
 * LineRenderer, with each segment labelled by its length in metres. Three parallel lists hold the
 * state: points holds the positions, pointObjects holds one controller per point, and
 * lineTextObjects holds one label per segment, where entry i sits between points i and i+1. OnInit
 * rebuilds or moves these lists from the synced data. While this object is selected and in edit
 * mode, Update makes the selected point follow its controller, syncs the list back on a fixed
 * tick, and turns clicks into new points or selections. Selection and a device-GUID edit claim are
 * shared with other objects through global scriptable variables.
 */
using System.Collections.Generic;
using System.Linq;
using Teldazo.Data.ImmersiveRoom;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using TMPro;
using UnityEngine;

namespace Frontline.Modules.ImmersiveRoom.SceneObjects
{
    public class MeasureSceneObject : SceneObject<MeasureSceneObjectData>
    {
        /// <summary>
        /// Point positions, applied as local positions under this transform. They are kept
        /// index-aligned with pointObjects.
        /// </summary>
        private List<Vector3> points = new List<Vector3>();
        
        private readonly List<MeasurePointController> pointObjects = new List<MeasurePointController>();
        /// <summary>
        /// Holds one label per segment, so the count is points.Count - 1 when there are points, and
        /// 0 when there are none. Item2 caches the text component found under Item1.
        /// </summary>
        private readonly List<(GameObject, FrontlineText)> lineTextObjects = new List<(GameObject, FrontlineText)>();
        [SerializeField] private MeasurePointController pointPrefab;
        [SerializeField] private GameObject textPrefab;
        [SerializeField] private LineRenderer lineRenderer;
        [SerializeField] private Material mobileLineMaterial;
        private ScriptableVariable<SceneObjectData> selectedSceneObject;
        private ScriptableVariable<string> deviceGUID;

        private bool isInEditMode = false;
        /// <summary>
        /// A value of -1 means no point is selected. Update only follows an index inside the range
        /// of points.
        /// </summary>
        private int selectedPointIndex = -1; 
        /// <summary>
        /// Pushes a clicked point 0.01 units off the hit surface along its normal, so the marker
        /// does not sit inside that surface.
        /// </summary>
        private readonly float normalOffset = 0.01f;
        private Camera mainCamera; 
        private ScriptableVariable<Color> selectionColor;
        private ScriptableVariable<bool> isCameraInRightPosition; 
        private Vector3 mouseDownPosition;
        /// <summary>
        /// Measured in screen pixels. A press that moves more than 5 px before release counts as a
        /// drag, not a click.
        /// </summary>
        private const float dragThreshold = 5f; 
        private bool isDragging = false;
        
        /// <summary>
        /// Limits data syncs to at most one every 0.05 s, which is about 20 per second while
        /// editing.
        /// </summary>
        private const float syncTickTime = 0.05f;
        private float lastUserSyncTime = 0; 

        protected override void OnInit(MeasureSceneObjectData data)
        {
            // Zeroing the local position and rotation keeps this object's own transform from
            // shifting or rotating the stored points, which are applied as local positions.
            transform.localPosition = Vector3.zero;
            transform.rotation = Quaternion.identity;
            // A change in point count rebuilds every marker and label. With an equal count, the
            // existing markers are only moved, so repeated syncs do not re-instantiate objects.
            if (points?.Count != data.Points.Count)
            {
                ClearPoints();
                foreach (var point in data.Points)
                {
                    AddPoint(point, false);
                }
            }
            else
            {
                for(int i = 0; i < points.Count; i++)
                {
                    UpdatePointPosition(i, data.Points[i]);
                    pointObjects[i].transform.localPosition = data.Points[i];
                }
            }

            // Selects a newly created local object once, and clears the flag so that later inits
            // do not select it again.
            if (data.WasLocallyCreated && selectedSceneObject.Value != data)
            {
                selectedSceneObject.Value = data;
                data.WasLocallyCreated = false;
            }
            
        }


        private void Awake()
        {
            if (SELVEVIK.Static.ApplicationConfig.IsMobile())
            {
                lineRenderer.material = mobileLineMaterial;
            }

            // Global variables are looked up by name. The selection variable is used without a
            // check, so it must exist before Awake runs.
            GlobalScriptableData.TryToGetScriptableVariable("Is Camera In Right Position", out isCameraInRightPosition);
            GlobalScriptableData.TryToGetScriptableVariable("Selected Scene Object", out selectedSceneObject);
            if (GlobalScriptableData.TryToGetScriptableVariable("Immersive Room Main Camera", out ScriptableVariable<Transform> cameraTransformVar))
            {
                mainCamera = cameraTransformVar.Value.GetComponent<Camera>();
            }

            GlobalScriptableData.TryToGetScriptableVariable("Device GUID", out deviceGUID);
            selectedSceneObject.OnValueChanged += OnSelectedSceneObjectChanged;

            // When this object is not the current selection, any point that is already present
            // starts out unselected.
            if (selectedSceneObject.Value != data && points.Count > 0)
            {
                UnselectAllPoints();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            selectedSceneObject.OnValueChanged -= OnSelectedSceneObjectChanged;
        }

        /// <summary>
        /// Selecting this data enters edit mode. Selecting anything else unselects the points and
        /// gives up this device's edit claim.
        /// </summary>
        private void OnSelectedSceneObjectChanged(SceneObjectData obj)
        {
            if (data == obj)
            {
                OnEditMeasureSceneObject(data);
            }
            else
            {
                UnselectAllPoints();
                DisableObjectLock();
            }
        }

        private void DisableObjectLock()
        {
            // Releases the claim only when this device holds it, so a lock held by another device
            // is left intact.
            if (data.EditByDeviceGuid == deviceGUID.Value)
            {
                data.EditByDeviceGuid = null;
                data.Sync();
            }
        }

        private void Update()
        {
            // Edits are processed only in edit mode, while this data is selected and CanEdit
            // allows it.
            if (!isInEditMode || selectedSceneObject.Value != data || !CanEdit)
            {
                return;
            }
            
            if (selectedPointIndex >= 0 && selectedPointIndex < points.Count)
            {
                // Copies the selected marker's current local position into points, so the line and
                // the adjacent labels follow it every frame.
                UpdatePointPosition(selectedPointIndex, pointObjects[selectedPointIndex].transform.localPosition);
            }
            
            if (Time.time - lastUserSyncTime >= syncTickTime)
            {
                UpdateData();
                lastUserSyncTime = Time.time;
            }

            HandleMouseDrag();
        }

        private void HandleMouseDrag()
        {
            if (Input.GetMouseButtonDown(0))
            {
                mouseDownPosition = Input.mousePosition;
                isDragging = false;
            }
            else if (Input.GetMouseButton(0) && (Input.mousePosition - mouseDownPosition).magnitude > dragThreshold)
            {
                isDragging = true;
            }
            else if (Input.GetMouseButtonUp(0) && !isDragging)
            {
                HandleMouseClick();
            }
        }

        /// <summary>
        /// Also clears the drag flag when a release happens over this object's collider.
        /// </summary>
        private void OnMouseUp()
        {
            isDragging = false;
        }

        private void HandleMouseClick()
        {
            // Holding Alt, or having the camera away from its required position, blocks both
            // selecting and adding points.
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) || !isCameraInRightPosition.Value)
            {
                return;
            }

            if (!Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
            {
                return;
            }

            if (hit.transform.gameObject.TryGetComponent(out MeasurePointController measurePointController))
            {
                OnPointSelect(measurePointController);
            }
            else if(hit.transform.gameObject.layer != LayerMask.NameToLayer("UI"))
            {
                AddPoint(hit.point + hit.normal * normalOffset);
            }

           
        }

        private void AddPoint(Vector3 pointPosition, bool autoSelect = true)
        {
            points.Add(pointPosition);
            
            MeasurePointController newPointObject = Instantiate(pointPrefab, transform);
            newPointObject.transform.localPosition = pointPosition;
            newPointObject.transform.rotation = Quaternion.identity;
            // The lambda passes CanEdit live, so the marker reads the current permission instead
            // of a copy taken at creation.
            newPointObject.CanEdit = () => CanEdit;
            newPointObject.OnPointSelected += () => OnPointSelect(newPointObject);
            newPointObject.OnPointDeleted += () => RemovePoint(newPointObject);
            newPointObject.mainCamera = mainCamera;
            if (autoSelect)
            {
                newPointObject.Select(true);
            }
            pointObjects.Add(newPointObject);
            // Names are 1-based after the add, so the third point becomes "Measure Point 3".
            newPointObject.name = $"Measure Point {points.Count}";
            
            // A second or later point completes a new segment. Its label starts at the segment
            // midpoint, raised 0.02 units in y.
            if (points.Count > 1)
            {
                Vector3 midPoint = (points[^1] + points[^2]) / 2;
                midPoint.y += 0.02f;
                var newTextObject = Instantiate(textPrefab, transform);
                newTextObject.transform.localPosition = midPoint;
                newTextObject.transform.rotation = Quaternion.identity;
                
                ApplyXRStyle(newTextObject);

                lineTextObjects.Add((newTextObject, newTextObject.GetComponentInChildren<FrontlineText>()));
            }

            UpdateLineRenderer();
        }

        /// <summary>
        /// Restyles the label background only on XR standalone, and only when the label has a
        /// FrontlineCustomImage.
        /// </summary>
        private static void ApplyXRStyle(GameObject newTextObject)
        {
            if (PlatformSymbols.IsXRStandAlone && newTextObject.TryGetComponent(out FrontlineCustomImage customImage))
            {
                customImage.themeUsage = FrontlineCustomImage.ThemedColorType.BackgroundColor;
                customImage.backgroundColorType = ColorPalette.Type.L1;
                customImage.ApplyStyle();
            }
        }

        /// <summary>
        /// Pushes the current list into the data, runs its receive handling locally, then syncs it.
        /// </summary>
        private void UpdateData()
        {
            data.Points = points;
            data.OnDataReceived(); 
            data.Sync();
        }

        /// <summary>
        /// Besides storing the position, this moves the labels of both neighbouring segments. The
        /// label on the left is at index - 1 and the one on the right is at index. Each is placed
        /// at its segment midpoint, raised by 0.01.
        /// </summary>
        private void UpdatePointPosition(int index, Vector3 newPosition)
        {
            points[index] = newPosition;
            UpdateLineRenderer();
            
            Vector3 textOffset = new Vector3(0, 0.01f, 0);
            if (index > 0)
            {
                lineTextObjects[index - 1].Item1.transform.localPosition = (points[index] + points[index - 1]) / 2 + textOffset;
            }
            if (index < points.Count - 1)
            {
                lineTextObjects[index].Item1.transform.localPosition = (points[index] + points[index + 1]) / 2 + textOffset;
            }
        }

        /// <summary>
        /// For each segment, the label shows the distance with two decimals. For example, a 0.5 m
        /// segment shows "0.50 m" and gets a scale of Lerp(0.001, 0.005, 0.5) = 0.003. Segments of
        /// 1 m or more use a fixed scale of 0.005.
        /// </summary>
        private void DrawLinesAndCalculateDistance()
        {
            lineRenderer.positionCount = points.Count;
            for (int i = 0; i < points.Count; i++)
            {
                this.lineRenderer.SetPosition(i, points[i]);
                if (i > 0)
                {
                    float distance = Vector3.Distance(points[i - 1], points[i]);
                    float scaleFactor;
                    if (distance < 1f)
                    {
                        scaleFactor = Mathf.Lerp(0.001f, 0.005f, distance);
                    }
                    else
                    {
                        scaleFactor = 0.005f;
                    }
                    lineTextObjects[i - 1].Item2.text = $"{distance:F2} m";
                    // Orients the label along the segment direction, then applies a fixed extra
                    // rotation of (90, 0, 90).
                    lineTextObjects[i - 1].Item1.transform.rotation = Quaternion.LookRotation(points[i] - points[i - 1], Vector3.up) * Quaternion.Euler(90f, 0f, 90f);
                    lineTextObjects[i - 1].Item1.transform.localScale = Vector3.one * scaleFactor;
                }
            }
        }
        
        private void OnEditMeasureSceneObject(MeasureSceneObjectData data)
        {
            isInEditMode = true;
            // Claims the object for this device by writing its GUID into the data, and the sync
            // shares that claim.
            data.EditByDeviceGuid = deviceGUID.Value;
            if (selectedSceneObject.Value != data)
            {
                selectedSceneObject.Value = data;
            }
            data.Sync();
        }

        /// <summary>
        /// Keeps the label invariant intact after removing point k. When k is not last, label k is
        /// removed. When k is last, the label before it is removed. For example, with 4 points and
        /// 3 labels, removing point 1 drops label 1. Then UpdatePointPosition(1) moves label 0 onto
        /// the new segment 0→1.
        /// </summary>
        public void RemovePoint(MeasurePointController pointController)
        {
            int index = pointObjects.IndexOf(pointController);
            if (index == -1)
            {
                return;
            }
            points.RemoveAt(index);
            Destroy(pointObjects[index].gameObject);
            pointObjects.RemoveAt(index);
            if (index < lineTextObjects.Count)
            {
                Destroy(lineTextObjects[index].Item1);
                lineTextObjects.RemoveAt(index);
            }
            if (index == this.points.Count && index > 0)
            {
                Destroy(lineTextObjects[index - 1].Item1);
                lineTextObjects.RemoveAt(index - 1);
            }
            // Re-places the labels around the point that moved into index, since that point now
            // joins new neighbours.
            if (index > 0 && index < this.points.Count)
            {
                UpdatePointPosition(index, points[index]);
            }
            UpdateLineRenderer();

        }

        private void ClearPoints()
        {
            foreach (var pointObject in pointObjects)
            {
                Destroy(pointObject.gameObject);
            }
            foreach (var lineTextObject in lineTextObjects)
            {
                Destroy(lineTextObject.Item1);
            }

            points.Clear();
            pointObjects.Clear();
            lineTextObjects.Clear();
            UpdateLineRenderer();
        }
        
        /// <summary>
        /// Uses local space because points are local positions.
        /// </summary>
        private void UpdateLineRenderer()
        {
            lineRenderer.positionCount = points.Count;
            lineRenderer.useWorldSpace = false;
            for (int i = 0; i < points.Count; i++)
            {
                lineRenderer.SetPosition(i, points[i]);
            }
            DrawLinesAndCalculateDistance();
        }
        
        private void OnPointSelect(MeasurePointController selectedPoint)
        {
            // Stores the index used by Update to follow the marker. Setting the global selection
            // can raise OnSelectedSceneObjectChanged, which enters edit mode.
            selectedPointIndex = pointObjects.IndexOf(selectedPoint);
            selectedSceneObject.Value = data; 
            foreach (var pointObject in pointObjects.Where(pointObject => pointObject != selectedPoint))
            {
                pointObject.Unselect();
            }
        }

        private void UnselectAllPoints()
        {
            foreach (var pointObject in pointObjects)
            {
                pointObject.Unselect();
            }
        }
    }
}

/*
 * Makes a part draggable, either by mouse or by a controller raycaster, and returns it to its
 * recorded pose on request. Start records the part's local position and rotation and works out its
 * pivot. A mouse-down starts the movepart coroutine, which registers the part with ExtractManager
 * and moves it until the button or trigger is released. The ResetLocation methods and
 * resetlocationExplode tween the part back with iTween. They go either to the start pose or to a
 * separately tracked explode position that UpdateExplodeLocation can move.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ExtractTool : MonoBehaviour
{


    //ObjcetBehaviors
    public bool AddToolTip = true;

    public float IsoPartDistanceFromCamera;
    public Vector3 StartPosition, StartRotation, StartPositionExplode, Difference, PivotPointPosition;

    public GameObject PivotPoint;

    public bool PivotPointAuto;

    public bool isActiveLight;

    public bool IsUserMoved;

    //Tool Behavior
    public UnityEvent OnExtractEnable;
    public UnityEvent OnExtractDisable;

    public UnityEventBool OnDragState;

    public ControllerRaycaster ActiveControllerRaycaster;

    public bool IsFreeObject;

    public bool CanMove;

    public bool isInUse;

    public bool IsThereMeshColider;

    // Use this for initialization
    void Start()
    {
        // The local pose recorded here is the exact target that ResetLocation later tweens back
        // to.
        SelfReferences();
        FirstValues();
        GetObjectStartLocation();
        GetObjectMeshCollider();

        if (AddToolTip)
        {
            // The tool_tip component is added at runtime only when AddToolTip is set.
            gameObject.AddComponent<tool_tip>();
        }

    }

    // Update is called once per frame
    void Update()
    {


    }




    void OnMouseEnter()
    {
        if (CanMove)
        {
            ActivatePartYellow();
        }
    }

    void OnMouseExit()
    {
        // While a drag is running, the part keeps its active state when the pointer leaves it.
        if (!isInUse)
        {
            DeactivatePart();
        }

    }
    void OnMouseOver()
    {
        if (CanMove)
        {

        }



    }
    void OnMouseDown()
    {
        // isInUse blocks a second drag coroutine from starting while one is already running.
        if (CanMove && !isInUse)
        {
            IsUserMoved = true;
            StartCoroutine(movepart());
            ActivatePart();
        }
    }

    public void SelfReferences()
    {
        // With no pivot assigned, the object is its own pivot; PivotPointPosition is then its
        // world-space renderer bounds centre, or its transform position if it has no mesh
        // renderer.
        if (!PivotPoint)
        {
            PivotPoint = gameObject;
            PivotPointAuto = true;

            if (gameObject.GetComponent<MeshRenderer>())
            {
                PivotPointPosition = gameObject.GetComponent<Renderer>().bounds.center;
            }
            else
            {
                PivotPointPosition = PivotPoint.transform.position;
            }

        }
        else
        {
            PivotPointAuto = false;
        }

    }

    public void GetObjectStartLocation()
    {
        StartPosition = transform.localPosition;
        StartPositionExplode = StartPosition;
        StartRotation = transform.localEulerAngles;


    }

    public void GetObjectMeshCollider()
    {
        if (transform.GetComponent<MeshCollider>())
        {
            IsThereMeshColider = true;
        }
    }

    public void FirstValues()
    {
        // Zero counts as unset and becomes -0.5, so an explicit distance of zero cannot be kept.
        if (IsoPartDistanceFromCamera == 0)
        {

            IsoPartDistanceFromCamera = -0.5f;
        }
    }

    public void SetActiveControllerRaycaster(GameObject raycasterRef)
    {
        // Ignored during a drag, so the raycaster driving a drag cannot change part way through
        // it.
        if (!isInUse)
        {
            ActiveControllerRaycaster = raycasterRef.GetComponent<ControllerRaycaster>();
        }
    }
    IEnumerator movepart()
    {
        isInUse = true;
        // The part becomes ExtractManager's active tool and drag pivot before any movement starts.
        ExtractManager.Instance.SetExtractoolHighlightState(false);
        ExtractManager.Instance.ActivateExtractTool(this);
        ExtractManager.Instance.ActiveDragPartPivot = PivotPoint;
        OnDragState.Invoke(true);
        // Controller drag: parenting to the raycaster makes the part follow the controller while
        // the trigger is held. Restoring the old parent keeps the part's world pose, so it stays
        // where it was released.
        if (ActiveControllerRaycaster)
        {
            Transform oldParent = transform.parent;
            transform.parent = ActiveControllerRaycaster.transform;
            while (ActiveControllerRaycaster.IsTriggerPressed)
            {
                yield return new WaitForEndOfFrame();
            }
            transform.parent = oldParent;
        }
        else
        {
            // Mouse drag: the first ray uses the cursor position at click time, and dis stays
            // fixed, so the part moves at a constant distance from the camera along the cursor
            // ray.
            Ray ray = RuntimeSceneManager.Instance.ActiveCamera.MainCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            Vector3 worldPos = new Vector3(0, 0, 0);
            float dis = Vector3.Distance(RuntimeSceneManager.Instance.ActiveCamera.MainCamera.transform.position, transform.position);
            yield return new WaitForSeconds(0.1f * Time.timeScale);
            worldPos = ray.GetPoint(dis);
            // Difference is the offset from the cursor point to the part, so subtracting it each
            // step stops the part jumping to the cursor. If the cursor point starts 0.3 units
            // right of the part, the part stays 0.3 units left of it.
            Difference = worldPos - transform.position;
            while (Input.GetMouseButton(0))
            {
                // Camera movement is switched off on every step while the left button is held, and
                // switched back on after the loop.
                RuntimeSceneManager.Instance.SetCamMoveToggle(false);
                ray = RuntimeSceneManager.Instance.ActiveCamera.MainCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                worldPos = ray.GetPoint(dis);
                transform.position = new Vector3(worldPos.x, worldPos.y, worldPos.z) - Difference;
                yield return new WaitForSeconds(0.001f * Time.timeScale);
            }
        }

        // Both drag branches end here, clearing the drag state.
        isInUse = false;
        OnDragState.Invoke(false);
        RuntimeSceneManager.Instance.SetCamMoveToggle(true);
    }

    public void ResetLocation()
    {
        // Free objects are never returned by this overload; the timed overload has no such check.
        if (IsFreeObject)
        {
            return;
        }

        ResetLocation(0.2f);
    }

    public void ResetLocation(float CutomTime)

    {
        Hashtable ht_setPosition = new Hashtable();
        ht_setPosition.Add("x", StartPosition.x);
        ht_setPosition.Add("y", StartPosition.y);
        ht_setPosition.Add("z", StartPosition.z);
        ht_setPosition.Add("time", CutomTime);
        ht_setPosition.Add("islocal", true);
        // Resetting StartPositionExplode means a later resetlocationExplode also goes back to the
        // start, until UpdateExplodeLocation records a new position.
        StartPositionExplode = StartPosition;
        // The iTween "time" value is the tween duration, and "islocal" makes the target
        // local-space, matching how StartPosition was recorded.
        iTween.MoveTo(gameObject, ht_setPosition);

        Hashtable ht_setRotaion = new Hashtable();
        ht_setRotaion.Add("x", StartRotation.x);
        ht_setRotaion.Add("y", StartRotation.y);
        ht_setRotaion.Add("z", StartRotation.z);

        ht_setRotaion.Add("time", CutomTime);
        ht_setRotaion.Add("islocal", true);

        iTween.RotateTo(gameObject, ht_setRotaion);
    }

    public void resetlocationExplode()
    {
        if (IsFreeObject)
        {
            return;
        }

        Hashtable ht_setPosition = new Hashtable();
        ht_setPosition.Add("x", StartPositionExplode.x);
        ht_setPosition.Add("y", StartPositionExplode.y);
        ht_setPosition.Add("z", StartPositionExplode.z);
        // Moves position only, leaving rotation as it is, with the duration taken from
        // ExtractManager.
        ht_setPosition.Add("time", ExtractManager.Instance.ReturnPartTime);
        ht_setPosition.Add("islocal", true);
        iTween.MoveTo(gameObject, ht_setPosition);
    }

    public void UpdateExplodeLocation()
    {
        // Stores the current local position as the target for resetlocationExplode.
        StartPositionExplode = transform.localPosition;
    }

    public void ActivatePartYellow()
    {
        _ = (ExtractManager.Instance.ActiveDragPart != this);
    }


    public void ActivatePart()
    {
        isActiveLight = true;
    }

    public void DeactivatePart(bool forceOff = false)
    {

    }


}

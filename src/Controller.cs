/*
 * Casts a ray forward from this object every frame and sends mouse-style SendMessage calls
 * (OnMouseEnter, OnMouseOver, OnMouseExit) to whatever it hits. It also stretches a laser pointer
 * to the hit distance. The trigger state is a static flag shared by all instances. OnTriggerDown
 * sets it, OnTriggerUp clears it, and OnTap does both half a second apart. Update turns changes in
 * that flag into OnMouseDown and OnMouseUp, and stores the pressed object in OnTriggerUpListner so
 * the release reaches the same object even if the ray has moved. The instance with IsMain set
 * stores itself in the static Instance during Start.
 */
using UnityEngine;
using UnityEngine.Events;
public class Controller : MonoBehaviour
{
	public static Controller Instance;
	public bool IsMain;
	public GameObject RaycastEndPoint;
	public float RaycastDistance = 8f;
	public static bool IsTriggerPressed;
	public bool IsGripPressed;
	public bool IsTrackPadPressed;
	public Vector2 TrackPadCooardients;
	public GameObject OnTriggerUpListner;
	public Transform LazerPointer;
    public float MaxRayDistance = 100;

	public UnityEvent OnTriggerPressed;
	public UnityEvent OnBumperPressed;
	public UnityEvent OnHomePressed;
	void Start()
	{
		if (IsMain)
		{
			Instance = this;
		}
	}
	
	public void OnTap()
	{
		OnTriggerDown();
		// Keeps the trigger reading as held for half a second, so Update has frames in which to
		// deliver OnMouseDown before the release.
		Invoke("OnTriggerUp", 0.5f);
	}

	public void OnTriggerUp()
	{
		IsTriggerPressed = false;
	}

	public void OnTriggerDown()
	{
		IsTriggerPressed = true;
		OnTriggerPressed.Invoke();
	}


	void Update()
	{
		Raycasting();
		// On release, OnMouseUp goes to the stored listener, not the current hover. Clearing it
		// then means each press produces exactly one up message.
		if (!IsTriggerPressed && OnTriggerUpListner)
		{
			OnTriggerUpListner.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			OnTriggerUpListner = null;
		}
		
		else if(IsTriggerPressed && !OnTriggerUpListner && MouseOverGO)
		{
			// A down message is sent only when no listener is stored, so a held trigger sends
			// OnMouseDown once.
			OnTriggerUpListner = MouseOverGO;
			OnTriggerUpListner.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		}
	}

    public int ActiveLayerMask;
    public LayerMask[] AvailabeLayerMasks;
    public void SetActiveLayerMask(int id)
    {
        ActiveLayerMask = id;
    }

    public GameObject MouseOverGO;
    public GameObject LastMouseOverGO;

    void Raycasting()
    {
		Vector3 fwd = transform.TransformDirection(Vector3.forward);
        Ray ray = new Ray(transform.position, fwd);
        RaycastHit hit;

        // A RaycastDistance of zero or less means the ray is unlimited.
        float distance = float.PositiveInfinity;
        if (RaycastDistance > 0)
        {
            distance = RaycastDistance;
        }

        if (LazerPointer)
        {
            LazerPointer.transform.localScale = Vector3.zero;
        }

        float rayDistance = MaxRayDistance;
		// ActiveLayerMask indexes AvailabeLayerMasks directly. SetActiveLayerMask does no range
		// check, so an out-of-range id throws here every frame.
		if (Physics.Raycast(ray, out hit, distance, AvailabeLayerMasks[ActiveLayerMask]))
        {
            Debug.DrawLine(ray.origin, hit.point, Color.green);
           
            // Enter and exit are sent only when the hit object changes. The same object keeps
            // getting OnMouseOver each frame.
            if (hit.transform.gameObject != MouseOverGO)
            {
                if (MouseOverGO)
                {
                    MouseOverGO.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                }
                MouseOverGO = hit.transform.gameObject;

                if (MouseOverGO)
                {
                    LastMouseOverGO = MouseOverGO;
                }

                MouseOverGO.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                MouseOverGO.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
            }


            rayDistance = hit.distance;
        }
        else
        {
            if (MouseOverGO)
            {
                MouseOverGO.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                MouseOverGO = null;
            }

            Debug.DrawLine(ray.origin, ray.GetPoint(50000), Color.red);
        }

        // The pointer becomes a thin beam whose z scale equals the length. A hit at 3.2 gives
        // (0.001, 0.001, 3.2), and a miss uses MaxRayDistance.
        if (LazerPointer)
        {
            Vector3 newScale = Vector3.one * 0.001f;
            newScale.z = rayDistance;
			LazerPointer.localScale = newScale;
        }
    }
}

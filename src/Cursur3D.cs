/*
 * Places a 3D cursor along the main camera's forward ray each frame. On a physics hit it sits on
 * the surface, turned to the normal. Otherwise it rests MaxDistance ahead at CursurDefaultAngle.
 * When RaycastUI is on, it also raycasts the EventSystem at the cursor's screen position and moves
 * onto the UI element if that is nearer than the physics hit. Its scale grows with distance, so it
 * keeps a similar apparent size.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Cursur3D : MonoBehaviour
{
	private MeshRenderer meshRenderer;
	public float MaxDistance = 10f;
	public Vector3 CursurDefaultAngle;
	private List<RaycastResult> raycastResultList = new List<RaycastResult>();
	public bool RaycastUI = true;
	public EventSystem EventSystemRef;
	public int ActiveLm;
	public LayerMask[] LayerMaskOptions;
	public float MaxSize;
    // Start is called before the first frame update
    void Start()
    {
		meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();

		if (RaycastUI)
		{
			EventSystemRef = FindObjectOfType<EventSystem>();
		}
    }

	public void ActivateLM(int lm)
	{ 
		ActiveLm = lm;
	}

    // Update is called once per frame
    void Update()
    {
        Vector3 cameraPos = Camera.main.transform.position;
        Vector3 forward = Camera.main.transform.forward;

        RaycastHit hit;
        if (Physics.Raycast(cameraPos, forward, out hit, MaxDistance, LayerMaskOptions[ActiveLm]))
        {
            GameObject go = hit.transform.gameObject;
			transform.position = hit.point;
			// FromToRotation turns the cursor's up axis onto the surface normal.
			transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
        }
        else
        {
            // A miss is stored as a hit at MaxDistance, so the UI comparison and the scaling treat
            // it as the farthest case.
            hit = new RaycastHit();
            hit.distance = MaxDistance;
			// This is a local position, so on a miss the cursor sits MaxDistance along its
			// parent's z axis.
			transform.localPosition = new Vector3(0, 0, MaxDistance);
			transform.localEulerAngles = CursurDefaultAngle;
        }

        float distance = hit.distance;

        if (RaycastUI)
        {
            if (EventSystemRef)
            {
                PointerEventData ped =
                    new PointerEventData(EventSystem.current);
                ped.position = Camera.main.WorldToScreenPoint(transform.position);
                EventSystemRef.RaycastAll(ped,
                  raycastResultList);
                if (raycastResultList.Count > 0)
                {
                    // EventSystem.RaycastAll sorts its results, so index 0 is the front-most UI
                    // hit.
                    RaycastResult r = raycastResultList[0];
                    if (r.distance < hit.distance)
                    {
                        distance = Mathf.Clamp(r.distance,0, MaxDistance);
                        Vector3 uiPos = Camera.main.ScreenToWorldPoint(new Vector3(r.screenPosition.x,r.screenPosition.y, distance));
                        transform.position = uiPos;
						transform.rotation = Quaternion.FromToRotation(Vector3.up, -r.gameObject.transform.forward);
                    }
                }

                // Scale is linear in distance. With MaxDistance 10, MaxSize 0.2 and distance 5,
                // the scale is 0.1. It only updates when RaycastUI is on and an EventSystem was
                // found.
                transform.localScale = Vector3.one*(distance / MaxDistance)*MaxSize;
            }
        }
    }
}

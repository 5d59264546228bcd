/*
 * Relays manipulation start and end as UnityEvents. On each update it turns ManipulatedTransform
 * toward the main camera and moves it in its own local space by the update vector, scaled by
 * TranslationMulti.
 */
using UnityEngine;
using UnityEngine.Events;

public class ManipulationManager : MonoBehaviour
{
    public float TranslationMulti = 0.5f;

    public UnityEvent OnManipulationStartEvent;
    public UnityEvent OnManipulationEndedEvent;

    public Transform ManipulatedTransform;
    
    public void ManipulateStarted()
    {

        OnManipulationStartEvent.Invoke();
    }

    public void ManipulationUpdated(Vector3 updateVector)
    {
        ManipulatedTransform.transform.LookAt(Camera.main.transform);
        // After LookAt, local z points at the camera. An update of (1, 0, 1) with multiplier 0.5
        // becomes a local move of (-0.5, 0, -0.5), away from the camera and to the left.
        updateVector.x *= -1;
        updateVector.z *= -1;
        ManipulatedTransform.transform.Translate(updateVector* TranslationMulti, Space.Self);
        Debug.Log(updateVector);
    }

    public void ManipulateEnded()
    {
        OnManipulationEndedEvent.Invoke();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

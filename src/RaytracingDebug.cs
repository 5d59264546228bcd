/*
 * Publishes each frame whether the pointer is over UI and what the main-camera mouse ray hits
 * within 100 units. A coroutine polls once a frame for an EventSystem, and UI checks start only
 * once one is found.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RaytracingDebug : MonoBehaviour
{
    public GameObject GameObject;
    public bool IsOverUI;
    public bool IsOverGameObject;
    public bool foundEventSystem;

    private EventSystem eventSystem;

    private void Start()
    {
        StartCoroutine(LookForEventSystem());
    }

    private void Update()
{
    if (eventSystem)
    {
        IsOverUI = eventSystem.IsPointerOverGameObject();
    }

    RaycastHit hit;
    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

    if (Physics.Raycast(ray, out hit, 100))
    {
        // GameObject keeps the last hit after the ray stops hitting; only IsOverGameObject turns
        // false.
        GameObject = hit.transform.gameObject;
        IsOverGameObject = true;
    }
    else
    {
        IsOverGameObject = false;
    }
}

    System.Collections.IEnumerator LookForEventSystem()
    {
        EventSystem eventSystemInScene = null;

        while (eventSystemInScene == null)
        {
            eventSystemInScene = FindObjectOfType<EventSystem>();
            yield return null; // Wait for a frame
        }
        
        this.eventSystem = eventSystemInScene;
        foundEventSystem = true;
    }
}

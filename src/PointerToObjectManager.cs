/*
 * Creates one pointer instance per target object under a holder transform and destroys them all on
 * request. A static Instance is claimed by the most recently enabled manager and falls back to a
 * scene search.
 */
using System.Collections.Generic;
using SELVEVIK.Tools;
using UnityEngine;

public class PointerToObjectManager : MonoBehaviour
{
    private static PointerToObjectManager _instance;
    public PointerToObject PrefabGO;
    public bool IsVRUi;

    public Transform PointersHolder;
    public static PointerToObjectManager Instance
    {
        get
        {
            // A cached manager that is no longer active is dropped so the lookup below can find an
            // active one; FindObjectOfType can still return null.
            if (_instance && !_instance.gameObject.activeInHierarchy)
            {
                _instance = null;
            }
            if (!_instance)
            {
                _instance = FindObjectOfType<PointerToObjectManager>();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    public void SetPointersState(IEnumerable<GameObject> objects, bool state)
    {
        if (state)
        {
            ActivatePointers(objects);
        }
        else
        {
            DeactivatePointers();
        }
    }

    public List<PointerToObject> ActivePointers;

    /// <summary>
    /// Pointers are added to those already active rather than replacing them; null or destroyed
    /// targets are skipped.
    /// </summary>
    private void ActivatePointers(IEnumerable<GameObject> objects)
    {
        foreach (var gameObject in objects)
        {
            if (gameObject)
            {
                var pointer = Instantiate(PrefabGO, PointersHolder);
                ActivePointers.Add(pointer);
                pointer.LookAtObject = gameObject.transform;
                pointer.ManagerRef = this;
                // VR UI forces every pointer it creates to be always shown.
                if (IsVRUi)
                {
                    pointer.alwaysShow = true;
                }
                pointer.gameObject.SetActive(true);
            }
        }
    }

    private void DeactivatePointers()
    {
        if (ActivePointers.Count == 0)
        {
            return;
        }
        // Each pointer's GameObject is destroyed, then the list is emptied so the next activation
        // starts fresh.
        for (int i = ActivePointers.Count - 1; i >= 0; i--)
        {
            Destroy(ActivePointers[i].gameObject);
        }
        ActivePointers.Clear();
    }
    void OnEnable()
    {
        Instance = this;
    }
}

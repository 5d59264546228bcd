/*
 * Keeps a content transform, AttachedTransform, aligned with a tracked image target. On the first
 * detection, a helper Placer object placed at this manager's pose takes the content as a child to
 * record its local offsets. The Placer then moves to the detected pose and releases the content.
 * Later pose updates re-child the content with those offsets and move the Placer again, but only
 * while RuntimeXrManager reports AR content placement.
 */
using System.Collections.Generic;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using SELVEVIK.XR;
using UnityEngine;

[ExecuteAlways]
public class ImageTargetManager : MonoBehaviour
{
    /// <summary>
    /// Start adds each instance and OnDestroy removes it.
    /// </summary>
    public static List<ImageTargetManager> AllImageTargetManagers = new List<ImageTargetManager>();

    public Texture2D TextureRef;
    [ReadOnly]
    public string ImageTargetName;
    public Vector2 PhysicalSize = Vector2.one;
    public bool IsActive;
    public Transform AttachedTransform;
    public bool WasInit;
    [HideInInspector]
    public GameObject Placer;

    /// <summary>
    /// Content pose relative to the Placer, recorded by OnTargetFound and reapplied on each pose
    /// update.
    /// </summary>
    public Vector3 PosOffest;
    public Vector3 RotationOffest;

    public void Init()
    {
        if (!Placer)
        {
            CreatePlacer();
        }   
        WasInit = true;
    }

    void CreatePlacer()
    {
        Placer = new GameObject(name+"Placer");
        Placer.transform.position = transform.position;
        Placer.transform.eulerAngles = transform.eulerAngles;
    }


    public void OnTargetFound(Vector3 pos, Vector3 rotation)
    {
        if (!WasInit)
        {
            Init();
        }

        Placer.transform.parent = AttachedTransform.parent;
        Placer.transform.position = transform.position;
        Placer.transform.eulerAngles = transform.eulerAngles;
        AttachedTransform.parent = Placer.transform;
        PosOffest = AttachedTransform.localPosition;
        RotationOffest = AttachedTransform.localEulerAngles;
        // Parent assignment keeps world pose, so moving the Placer carries the child along.
        // Detaching it afterwards leaves the content at the detected pose plus its original offset
        // from this manager.
        Placer.transform.position = pos;
        Placer.transform.eulerAngles = rotation;
        AttachedTransform.parent = Placer.transform.parent;

    }

    

    public void OnPoseUpdated(Vector3 pos, Vector3 rotation)
    {
        if (!RuntimeXrManager.Instance.IsPlacingArContent)
        {
            return;
        }
        
        // A first update counts as the initial detection, so offsets are recorded before use.
        if (!WasInit)
        {
            Init();
            OnTargetFound(pos,rotation);
            return;
        }
        AttachedTransform.parent = Placer.transform;
        AttachedTransform.localPosition = PosOffest;
        AttachedTransform.localEulerAngles = RotationOffest;
        Placer.transform.position = pos;
        Placer.transform.eulerAngles = rotation;
        AttachedTransform.parent = Placer.transform.parent;
        
        
        // Only ever enables the mesh here; nothing in this method hides it.
        if (RuntimeXrManager.Instance.IsPlacingArContent && RuntimeXrManager.DoAutoPlace && AttachedTransform.GetComponent<MeshRenderer>())
        {
            AttachedTransform.GetComponent<MeshRenderer>().enabled = true;
        }
    }

    public void ToggleActive()
    {
        IsActive = !IsActive;
    }
    // Update is called once per frame
    void Update()
    {
        
        
        // With ExecuteAlways this also runs in the editor, mirroring the texture's name or
        // clearing it.
        if (!TextureRef)
        {
            ImageTargetName = "";
            return;
        }
        if (TextureRef.name != ImageTargetName)
        {
            ImageTargetName = TextureRef.name;
        }
        
    }

    public void Start()
    {
        AllImageTargetManagers.Add(this);
        // Falls back to the first SceneRoot in ApplicationConfig, else one found in the scene;
        // with neither it stays null.
        if (!AttachedTransform)
        {
            SceneRoot sc = new SceneRoot();
            if (ApplicationConfig.AllSceneRoots.Count>0)
            {
                sc = ApplicationConfig.AllSceneRoots[0];
            }
            else
            {
                sc = (SceneRoot)FindObjectOfType(typeof(SceneRoot));
            }

            if (sc)
            {
                AttachedTransform = sc.transform;
            }
            
        }
        RuntimeXrManager.Instance.OnArPlacementEventBool.AddListener(OnARPlacement);
    }

    void OnARPlacement(bool state)
    {
        
    }

    public void OnDestroy()
    {
        AllImageTargetManagers.Remove(this);
    }
}

/*
 * Keeps a box object fitted around some content and toggles its rotation and scale handles.
 * Because of ExecuteAlways, Update also runs in the editor. While IsActive is true, Update sizes,
 * centres and rotates BoundBoxGameObject. It then syncs ContentHolder's active state with IsActive
 * and refreshes the handles when the two differ. SetState and ToggleState change IsActive and
 * refresh the handles at once, and UpdateControllers decides each handle from the per-axis
 * constraints and ShowHandels.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Tools;

[ExecuteAlways]
public class BoundingBoxControl : MonoBehaviour
{
    public RotationConstraints RotationConstraints;

    public ScaleConstraints ScaleConstraints;

    public bool IsActive;

    public bool ShowHandels;

    public GameObject BoundBoxGameObject;

    public GameObject BoxHolder;

    public bool DoOverride;

    public BoxCollider BoxOverride;

    public float BoxBoundsScale = 1;

    public List<GameObject> RotationXControllers;

    public List<GameObject> RotationYControllers;

    public List<GameObject> RotationZControllers;

    public List<GameObject> ScaleControllers;

    public GameObject ContentHolder;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (IsActive)
        {
            Bounds bounds;
            GameObject boundsHolder = this.BoxHolder;
            // With DoOverride the size comes from BoxOverride's own size times its local scale, so
            // parent scaling is not included and BoxBoundsScale is ignored; e.g. size (1,2,1) with
            // local scale (2,2,2) gives (2,4,2).
            if (DoOverride)
            {
                bounds = BoxOverride.bounds;
                boundsHolder = BoxOverride.gameObject;
                BoundBoxGameObject.transform.localScale = new Vector3(BoxOverride.size.x * BoxOverride.transform.localScale.x,
                    BoxOverride.size.y * BoxOverride.transform.localScale.y, BoxOverride.size.z * BoxOverride.transform.localScale.z);
            }
            else
            {
                bounds = Functions.GetMaxBounds(boundsHolder);
                // Without the override, the bounds come from the BoxHolder hierarchy and are
                // scaled uniformly by BoxBoundsScale.
                BoundBoxGameObject.transform.localScale = bounds.size * BoxBoundsScale;
            }
            BoundBoxGameObject.transform.position = bounds.center;
            // Only the holder's rotation is copied; size and centre still come from the bounds
            // computed above.
            BoundBoxGameObject.transform.eulerAngles = boundsHolder.transform.eulerAngles;
            // Copies the parent's local scale, so this component needs a parent transform.
            transform.localScale = transform.parent.localScale;
        }

        // activeInHierarchy also depends on ancestors, so while an ancestor is inactive and
        // IsActive is true this branch runs every frame.
        if (ContentHolder.activeInHierarchy != IsActive)
        {
            ContentHolder.SetActive(IsActive);
            UpdateControllers();
        }

        
    }

    public void ToggleState()
    {
        SetState(!IsActive);
    }

    public void SetState(bool state)
    {
        if (state != this.IsActive)
        {
            this.IsActive = state;
            UpdateControllers();
        }
    }

    /// <summary>
    /// Only stores the flag; handles change the next time UpdateControllers runs, for example
    /// through SetState or the sync in Update.
    /// </summary>
    public void SetShowHandles(bool state)
    {
        this.ShowHandels = state;
    }

    /// <summary>
    /// A handle is active only when its axis constraint (or scale Enable) is set and ShowHandels is
    /// true.
    /// </summary>
    public void UpdateControllers()
    {
        foreach (GameObject obj in this.RotationXControllers)
        {
            obj.SetActive(this.RotationConstraints.X && this.ShowHandels);
        }

        foreach (GameObject obj in this.RotationYControllers)
        {
            obj.SetActive(this.RotationConstraints.Y && this.ShowHandels);
        }

        foreach (GameObject obj in this.RotationZControllers)
        {
            obj.SetActive(this.RotationConstraints.Z && this.ShowHandels);
        }

        foreach (GameObject obj in this.ScaleControllers)
        {
            obj.SetActive(this.ScaleConstraints.Enable && this.ShowHandels);
        }
    }
}

/*
 * Shows or hides one 3D tooltip per configured entry. Each tooltip is cloned from the
 * ToolTipHolder3DRef template, aimed at the entry's AttachTo transform and given the entry's Name
 * as its text. SetState creates missing clones only when turning on, then activates or deactivates
 * every existing clone and places its connector at ManualOffset. After turning on, it schedules
 * SetTooltiplocations half a second later to apply the offsets again.
 */
using SELVEVIK.UI;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ToolTipComponent
{
    public string Name;
    public Transform AttachTo;
    public Vector3 ManualOffset = new Vector3(0, 0.3f, 0);
    [ReadOnly]
    public ToolTipHolder3D ToolTipHolder3DRef;
}

[ExecuteInEditMode]
public class ComponentsToolTipHolder : MonoBehaviour
{
    public List<ToolTipComponent> ToolTipComponentList;
    public ToolTipOffsetMode PlacementMode;

    [ReadOnly]
    public ToolTipHolder3D ToolTipHolder3DRef;

    [ContextMenu("Add Selected GameObjects to list")]
    void AddSelected()
    {

    }

    public void SetState(bool state)
    {
        foreach (var comp in ToolTipComponentList)
        {
            if (state == true)
            {
                if (comp.ToolTipHolder3DRef == null)
                {
                    comp.ToolTipHolder3DRef = Instantiate(ToolTipHolder3DRef, transform);
                    comp.ToolTipHolder3DRef.transform.localScale = new Vector3(1, 1, 1);
                    comp.ToolTipHolder3DRef.AttachToHolder.AttachedToObject = comp.AttachTo;
                    comp.ToolTipHolder3DRef.ToolTipConnector.Target = comp.AttachTo.gameObject;
                    comp.ToolTipHolder3DRef.ToolTipRef.ToolTipText = comp.Name;
                }
            }

            if (comp.ToolTipHolder3DRef != null)
            {

                comp.ToolTipHolder3DRef.gameObject.SetActive(state);
                comp.ToolTipHolder3DRef.ToolTipConnector.transform.localPosition = comp.ManualOffset;
            }

        }

        if (state == true)
        {
            // Invoke finds the method by its name string, so renaming SetTooltiplocations breaks
            // this delayed call without any compile error.
            Invoke("SetTooltiplocations", 0.5f);
        }
    }

    public void SetTooltiplocations()
    {
        foreach (var comp in ToolTipComponentList)
        {
            comp.ToolTipHolder3DRef.ToolTipConnector.transform.localPosition = comp.ManualOffset;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnEnable()
    {

    }
}

using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;

/// <summary>
/// The 3D tooltip template's root: the parts ComponentsToolTipHolder fills on each copy, the
/// follower that keeps it at its part, the connector to the part and the tooltip's text.
/// </summary>
public class ToolTipHolder3D : MonoBehaviour
{
    public AttachTo AttachToHolder;
    public ToolTipConnector ToolTipConnector;
    public ToolTip ToolTipRef;
}

/*
 * Component that exposes a shared static list of anchors, empty at start.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldAnchor : MonoBehaviour
{
    public static List<WorldAnchor> AllWorldAnchors = new List<WorldAnchor>();
}

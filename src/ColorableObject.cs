using UnityEngine;

/// <summary>
/// Marks an interactable part whose colour the user may change: its material is listed under
/// that material, where the parts without it are listed under none.
/// </summary>
public class ColorableObject : MonoBehaviour
{
}

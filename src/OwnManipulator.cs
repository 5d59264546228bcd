using UnityEngine;

/// <summary>
/// Marks an ObjectManipulator in the remote support content that keeps its own hosting:
/// ArStandaloneAppManager leaves it out when it gathers the content's manipulators.
/// </summary>
public class OwnManipulator : MonoBehaviour
{
}

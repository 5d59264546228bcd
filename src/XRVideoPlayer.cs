using UnityEngine; // For Unity core classes

/// <summary>
/// Component with empty Start and Update methods, so it has no behaviour yet.
/// </summary>
public class XRVideoPlayer : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}

using UnityEngine;

/// <summary>
/// An empty component.
/// </summary>
public class ManipulateTool : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

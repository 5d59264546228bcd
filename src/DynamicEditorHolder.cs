using UnityEngine;

/// <summary>
/// Has no fields; its Start and Update have empty bodies.
/// </summary>
public class DynamicEditorHolder : MonoBehaviour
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

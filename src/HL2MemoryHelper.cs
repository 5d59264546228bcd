using  UnityEngine;

/// <summary>
/// Component with empty Start and Update, so attaching it adds no behaviour.
/// </summary>
public class HL2MemoryHelper : MonoBehaviour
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

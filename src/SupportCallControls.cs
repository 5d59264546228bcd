using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the clear-mesh button only when the debug setting allows it; it is never hidden here.
/// </summary>
public class SupportCallControls : MonoBehaviour
{
    public Button meshClearBtn;

    // Start is called before the first frame update
    void Start()
    {
        if (DebugConfig.ShowClearMeshBtn)
        {
            meshClearBtn.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}

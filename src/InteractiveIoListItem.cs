using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row for one interactive step; selecting it reports to the manager.
/// </summary>
public class InteractiveIoListItem : MonoBehaviour
{
    public InteractiveIO ThisInteractiveIo;
    public Text StepNameText;


    public InteractiveIoListManager ManagerRef;
    // Start is called before the first frame update
    void Start()
    {
        StepNameText.text = ThisInteractiveIo.ActionName;
    }

    public void OnSelected()
    {
        ManagerRef.OnItemSelected(this);
    }

    // Update is called once per frame
    void Update()
    {

    }
}

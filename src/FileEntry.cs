using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row for one document; Path holds the full file path.
/// </summary>
public class FileEntry : MonoBehaviour
{
    public Text FileName;

    public UnityEngine.Events.UnityEvent OnPressedEvent;
    public string Path;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void OnPressedFn()
    {
        OnPressedEvent.Invoke();
    }
    // Update is called once per frame
    void Update()
    {

    }
}

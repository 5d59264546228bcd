using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A list row that reports its Id when it is removed.
/// </summary>
public class ListItem : MonoBehaviour
{
    public Text ItemName;
    public int Id;

    public UnityEventInt OnRemoveEvent;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void OnRemove()
    {
        OnRemoveEvent.Invoke(Id);
    }
}

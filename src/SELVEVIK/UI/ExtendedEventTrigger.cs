using UnityEngine.EventSystems;

namespace SELVEVIK.UI
{
  /// <summary>
  /// An event trigger with a public IsMouseOver flag that other code can set or read.
  /// </summary>
  public class ExtendedEventTrigger : EventTrigger
  {
    public bool IsMouseOver;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
  }
}

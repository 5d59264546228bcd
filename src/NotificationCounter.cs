using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class NotificationCounter : MonoBehaviour
{
    public UnityEventBool OnNotificationEventBool;
    public TextMeshProUGUI Counter;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows n and signals true only for counts above zero.
    /// </summary>
    public void SetCounter(int n)
    {
        Counter.text = $"{n}";
        OnNotificationEventBool.Invoke(n > 0);
    }
}

using UnityEngine;

/// <summary>
/// Scene object that hands the app bar and its buttons the managers they talk to. The first one to
/// wake is the instance.
/// </summary>
public class RefsHolder : MonoBehaviour
{
    public static RefsHolder instance;

    public NotificationsManager notificationsManager;
    public VersoinUi versionUi;
    public RecordingManager recordingManager;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
}

/*
 * Shows an online or offline label and colour, checking once on enable and then polling every two
 * seconds after a five-second delay. A live socket manager's connection state decides, and device
 * internet reachability is used when there is none. The result is also stored in the static
 * IsOnline, shared by every instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OnlineIndicator : MonoBehaviour
{
    public static bool          IsOnline = true;
    [SerializeField] private FrontlineText        onlineText;
    [SerializeField] private FrontlineCustomImage onlineColorImage;
    
    [SerializeField] private FrontlineButton onlineButton;

    private void OnEnable()
    {
        CheckNetwork();
        if(gameObject.activeInHierarchy)
        StartCoroutine( UpdateIndicator());
    }
    private void OnDisable()
    {
        StopCoroutine( UpdateIndicator());
    }

    System.Collections.IEnumerator UpdateIndicator()
    {  
        // The first poll comes five seconds after enable; the check in OnEnable covers the wait.
        yield return new WaitForSeconds(5);
        while (true)
        {
            CheckNetwork();
            yield return new WaitForSeconds(2);

        }
    }
    private void CheckNetwork()
    {
        // A live socket manager decides; device reachability is only consulted when
        // no manager exists.
        if (SocketNetworkManager.Instance)
        {
            IsOnline = SocketNetworkManager.Instance.isConnected;
        }
        else
        {
            IsOnline = (Application.internetReachability != NetworkReachability.NotReachable);
        }

        SetOnlineIndicator(IsOnline);
    }
    void SetOnlineIndicator(bool isOnline)
    {
  
        // The label is optional, but the colour image must be assigned.
        if (onlineText)
        {
            onlineText.text = isOnline ? "Online" : "Offline";
        }
        onlineColorImage.color = isOnline ? Color.green : Color.red;
      
  
    } 
}

/*
 * One row of the connection-limit table; setFromData fills it from a server entry, shows its
 * disconnect button and clears isTitle so the panel removes the row on its next rebuild.
 */
using TMPro;
using UnityEngine;

public class TooManyUsersUserLine : MonoBehaviour
{
    public TooManyUsersPanel tooManyUsersPanel;
    public TextMeshProUGUI DeviceTypeTxt;
    public TextMeshProUGUI IPTxt;
    public TextMeshProUGUI LoginDateText;
    public FrontlineButton DisconnectBtn;
    public int idx;
    public bool isTitle = false;

    //Used when data is received from the server.
    public void setFromData(TooManyUsersResponse userData)
    {
        DeviceTypeTxt.text = userData.DeviceType;
        DeviceTypeTxt.fontStyle = FontStyles.Normal;
        IPTxt.text = userData.IP;
        IPTxt.fontStyle = FontStyles.Normal;
        // ToLocalTime treats a DateTime of unspecified kind as UTC before converting it.
        LoginDateText.text = userData.LastLoginDate.ToLocalTime().ToString();
        LoginDateText.fontStyle = FontStyles.Normal;
        DisconnectBtn.gameObject.SetActive(true);
        isTitle = false;
    }

    public void OnDisconnectUserClicked()
    {
        tooManyUsersPanel.OnDisconnectUserClicked(idx);
    }
}

/*
 * Shows the connection-limit dialog. setFromData writes the description and rebuilds one row per
 * active device by cloning the title row, and a row's disconnect button reports its index back
 * through this panel to LoginManager.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class TooManyUsersResponse
{
    public string DeviceIdentifier;
    public System.DateTime LastLoginDate;
    public string IP;
    public string DeviceType;
}

public class TooManyUsersPanel : MonoBehaviour
{
    public LoginManager loginManager;
    public TextMeshProUGUI DescriptionText;
    public TooManyUsersUserLine TitlesLine;
    public GameObject mainPanel;
    public GameObject backPanel;

    public void PanelAnim(bool isOpen)
    {
        // Opening starts from zero scale and grows to 1 with easeOutExpo; closing starts at 1 and
        // shrinks to 0 with easeInExpo, both over 0.5 s.
        mainPanel.transform.localScale = isOpen ? Vector3.zero : Vector3.one;
        iTween.ScaleTo(mainPanel, iTween.Hash(
            "x", isOpen ? 1 : 0,
            "y", isOpen ? 1 : 0,
            "z", isOpen ? 1 : 0,
            "time", 0.5f, "easetype", isOpen ? iTween.EaseType.easeOutExpo : iTween.EaseType.easeInExpo
        ));
    }

    public void ShowPanel()
    {
        backPanel.gameObject.SetActive(true);
        PanelAnim(isOpen: true);
    }

    public void setFromData(string userName, List<TooManyUsersResponse> usersData)
    {
        if (DescriptionText)
        {
            DescriptionText.text = $"It seems that user\n<b>{userName}</b>\nalready has <b>{usersData.Count}</b> active connections, the current attempted connection exceeds the limit for the account. \n\nActive devices:";
        }

        Transform titlesLineTransform = TitlesLine.transform.parent;
        List<TooManyUsersUserLine> destroyLines = new List<TooManyUsersUserLine>();
        // Rows whose isTitle is false are clones from an earlier call; they are collected and
        // destroyed while the title row stays. Destroy takes effect at the end of the frame.
        foreach (TooManyUsersUserLine tooManyUsersUserLine in titlesLineTransform.GetComponentsInChildren<TooManyUsersUserLine>()
         )
        {
            if (tooManyUsersUserLine.isTitle)
                continue;
            destroyLines.Add(tooManyUsersUserLine);
        }

        foreach (TooManyUsersUserLine destroyLine in destroyLines)
        {
            Destroy(destroyLine.gameObject);
        }

        int size = usersData.Count;
        if (size > 0)
        {
            for (int i = 0; i < size; i++)
            {
                var ManageUserDataLineClone = Instantiate(TitlesLine);
                ManageUserDataLineClone.gameObject.SetActive(true);
                // idx is the row's index in usersData, e.g. the third device gets 2, and is passed
                // back to OnTooManyUsersDismissed.
                ManageUserDataLineClone.idx = i;
                // Passing false to SetParent keeps the clone's local layout values instead of
                // preserving its world position.
                ManageUserDataLineClone.transform.SetParent(titlesLineTransform, false);
                ManageUserDataLineClone.setFromData(usersData[i]);
            }
        }
    }

    public void Dismiss()
    {
        PanelAnim(isOpen:false);
        backPanel.gameObject.SetActive(false);
    }

    public void OnDisconnectUserClicked(int idx)
    {
        loginManager.OnTooManyUsersDismissed(idx);
    }
}

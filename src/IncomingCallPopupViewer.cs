/*
 * Shows an incoming call popup. It draws the caller's icon and full name, plays the dialing sound,
 * and runs an endless text animation until the object is destroyed, when the sound is stopped.
 * Accept and decline clicks are forwarded to the events supplied with the viewer.
 */
using System.Collections;
using SELVEVIK.Data.Users;
using TMPro;
using UnityEngine;
using SELVEVIK.Tools;

public class IncomingCallPopupData
{
    public AppUser callingUser;
}

public class IncomingCallPopupEvents
{
    public System.Action OnAccept;
    public System.Action OnDecline;
}

public class IncomingCallPopupViewer : Viewer<IncomingCallPopupData, IncomingCallPopupEvents>
{
    [SerializeField] private Viewer<UserIconData, NoEvents> userIconViewer;
    [SerializeField] private FrontlineText callingUser;
    [SerializeField] private FrontlineText incomingCallText;
    [SerializeField] private FrontlineButton acceptButton;
    [SerializeField] private FrontlineButton declineButton;
    
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip dialingSound;
    
    /// <summary>
    /// data.callingUser must be set. The icon is built from its initials, avatar colour, picture
    /// and id, always as a non-guest with the default status colour.
    /// </summary>
    public override void Draw(IncomingCallPopupData data)
    {
        userIconViewer.Draw(new UserIconData
        {
            Initials = data.callingUser.GetInitials(),
            BackgroundColor = Functions.GetColor(data.callingUser.AvatarBackground),
            IconUrl = data.callingUser.UserIcon,
            UserId = data.callingUser.id,
            IsGuest = false,
            OnlineStatusColor = default
        });
        
        callingUser.text = data.callingUser.GetFullName(true);
        audioSource.clip = dialingSound;
        audioSource.Play();
        StartCoroutine(IncomingCallAnimation());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        audioSource.Stop();
    }

    protected override void InitEvents()
    {
        acceptButton.clicked += () => events.OnAccept?.Invoke();
        declineButton.clicked += () => events.OnDecline?.Invoke();
        
    }

    /// <summary>
    /// The coroutine loops until it stops along with the object. Each second it adds a space in
    /// front and a dot at the end, so the text runs "incoming call", " incoming call.", "  incoming
    /// call..", "   incoming call..." and then starts over.
    /// </summary>
    private IEnumerator IncomingCallAnimation()
    {
        const string message = "incoming call";
        while (true)
        {
            incomingCallText.text = message;
            yield return new WaitForSeconds(1);
            for (int i = 0; i < 3; i++)
            {
                incomingCallText.text = " " + incomingCallText.text + ".";
                yield return new WaitForSeconds(1);
            }
        }
    }
    
}

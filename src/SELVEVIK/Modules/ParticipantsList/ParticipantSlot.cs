/*
 * Draws one participant row: avatar, name, host, "you" and guest tags, a dialing indicator and the
 * admission and remove buttons. Draw stores the participant and the remove flag and then sets each
 * part in order. SetButtons runs last because the buttons and the hover state depend on what Draw
 * stored. Button clicks are relayed through events that the Set… methods overwrite, and the remove
 * button reuses the deny event. While a participant is dialing, hovering swaps the dialing text
 * for the end-call button. The dialing coroutine keeps its dot count and timer on the Participant
 * object itself. Icon loads are cached by user id and applied only if the slot still shows that
 * user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontline.Data;
using Frontline.ScriptableData.Variables;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELVEVIK.Modules.ParticipantsList
{
    public class ParticipantSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private GameObject         hostIndication;
        [SerializeField] private TextMeshProUGUI    dialingIndication;
        [SerializeField] private Image              avatar;
        [SerializeField] private TextMeshProUGUI    userName;
        [SerializeField] private TextMeshProUGUI    userAcronyms;
        [SerializeField] private GameObject         youIndication;
        [SerializeField] private GameObject         guestIndication;
        [SerializeField] private GameObject         admitButtonsHolder;
        [SerializeField] private GameObject         userTagsHolder;
        [SerializeField] private FrontlineButton    endCallButton;
        [SerializeField] private FrontlineButton    approveButton;
        [SerializeField] private FrontlineButton    denyButton;
        [SerializeField] private FrontlineButton    removeButton;
        [SerializeField] private Color              guestColor;
        
        [SerializeField] 
        private ScriptableVariable<bool> isImmersiveRoomOpen;
        

        /// <summary>
        /// Stored by Draw so that SetButtons can read it.
        /// </summary>
        private bool canDrawRemoveButton;

        // Participants Data
        private Participant participant;

        // Texts
        private const string DIALING_TEXT = "Dialing";

        /// <summary>
        /// Maps a user id to the local path returned by LoadImageFromUrl, so a later draw of the
        /// same user passes that path instead of the remote icon URL. The map belongs to this slot
        /// instance.
        /// </summary>
        private Dictionary<string, string> participantsIconLocalUrls = new Dictionary<string, string>();

        // Events
        public event Action OnEndCallButtonClicked;
        public event Action OnApproveButtonClicked;
        public event Action OnDenyButtonClicked;

        private void Awake()
        {
            // The lambdas read the events at click time, so handlers replaced later through the
            // setters need no rewiring.
            endCallButton.clicked += () => OnEndCallButtonClicked?.Invoke();
            approveButton.clicked += () => OnApproveButtonClicked?.Invoke();
            denyButton.clicked    += () => OnDenyButtonClicked?.Invoke();
            // The remove button raises the deny event, so its click reaches the same handler as
            // deny.
            removeButton.clicked  += () => OnDenyButtonClicked?.Invoke();
        }


        private Option<bool> IsHost => from p in Option.Some(participant)
            select p.IsHost;

        /// <summary>
        /// Draws participant data in the view
        /// </summary>
        /// <param name="data">Participant data to draw</param>
        public void Draw(Participant data, bool canDrawRemoveButton)
        {
            participant             = data;
            this.canDrawRemoveButton = canDrawRemoveButton;

            string participantName = participant.GetFullNameOrGuest();

            name                      = "Participant Slot - " + participantName;
            userAcronyms.text         = ""; // Initialize acronyms to empty to prevent seeing old initials when changes appear
            SetAvatar();
            Option.Do(IsHost,         hostIndication.SetActive);
            // Shown only when this row is the active user.
            youIndication.SetActive(participant.UserId     == ApplicationConfig.ActiveUser.id);
            // A guest who is also the active user shows only the "you" tag.
            guestIndication.SetActive(participant.IsGuest &&!youIndication.activeSelf);
            // Reads the activeSelf flags just set above, so these lines must stay after the tag
            // updates. The holder shows if any tag is on.
            userTagsHolder.SetActive(hostIndication.activeSelf ||youIndication.activeSelf||guestIndication.activeSelf);
            userName.text             = participantName;

            // Each Draw restarts or stops the animation, so a recycled slot never keeps an earlier
            // participant's dots.
            if (participant.IsDialing)
            {
                StartDialingAnimation();
            }
            else
            {
                StopDialingAnimation();
            }

            SetButtons();
        }

        /// <summary>
        /// Activates/Deactivates the end call and approve/deny admission buttons
        /// </summary>
        private void SetButtons()
        {
            // Resets hover, since a recycled slot may have been hovered. For a dialing participant
            // this also shows the dialing text again.
            SetHoverState(false);
            
            approveButton.gameObject.SetActive(participant.IsWaitingForApproval);
            denyButton.  gameObject.SetActive(participant.IsWaitingForApproval);
            admitButtonsHolder.gameObject.SetActive(participant.IsWaitingForApproval);
            // Every condition must hold: the flag, an open immersive room, not the host, not the
            // active user and not awaiting approval. For example, a waiting guest gets approve and
            // deny but no remove.
            removeButton.gameObject.SetActive(canDrawRemoveButton && isImmersiveRoomOpen.Value &&!participant.IsHost &&participant.UserId != ApplicationConfig.ActiveUser.id &&!participant.IsWaitingForApproval);
        }

        /// <summary>
        /// Sets EndCall button action
        /// </summary>
        public void SetOnEndCallButtonClicked(Action action)
        {
            // Assignment replaces any handler already on the event, including ones added with +=.
            OnEndCallButtonClicked = action;
        }

        /// <summary>
        /// Sets Approve button action
        /// </summary>
        public void SetOnApproveButtonClicked(Action action)
        {
            OnApproveButtonClicked = action;
        }

        /// <summary>
        /// Sets Deny button action
        /// </summary>
        public void SetOnDenyButtonClicked(Action action)
        {
            OnDenyButtonClicked = action;
        }

        /// <summary>
        /// Starts the '...' text over the avatar
        /// </summary>
        private void StartDialingAnimation()
        {
            dialingIndication.gameObject.SetActive(true);
            // StopAllCoroutines stops every coroutine on this behaviour, so at most one dialing
            // animation runs.
            StopAllCoroutines();
            StartCoroutine(DialingAnimation());
        }

        /// <summary>
        /// Stops the '...' text over the avatar
        /// </summary>
        private void StopDialingAnimation()
        {
            dialingIndication.gameObject.SetActive(false);
            StopAllCoroutines();
        }

        /// <summary>
        /// Creates de '...' animation on text
        /// </summary>
        private IEnumerator DialingAnimation()
        {
            // Resumes from the dots already in the participant's DialingText, with Reduce
            // supplying 0 as the fallback. For example, "Dialing.." gives 2.
            int dotsMax = participant
                .DialingText
                .Some()
                .Select(s => s.Count(c => c == '.'))
                .Reduce(() => 0);

            // The timer lives on the participant, so it starts over at zero on each restart.
            participant.DialingSeconds = 0f;
            
            while (true)
            {
                string dots = string.Join(string.Empty, Enumerable.Repeat('.', dotsMax));
                participant.DialingText = DIALING_TEXT + dots;
                dialingIndication.text = participant.DialingText;

                // Waits half a second by adding frame deltas to the stored timer.
                while (participant.DialingSeconds < 0.5f)
                {
                    participant.DialingSeconds += Time.deltaTime;
                    yield return null;
                }

                participant.DialingSeconds = 0f;
                // The count cycles 0, 1, 2, 3, 0, so 3 becomes 4 % 4 = 0. Counting the extra
                // WaitForSeconds, each step lasts about one second.
                dotsMax                    = (dotsMax + 1) % 4;
                yield return new WaitForSeconds(0.5f);
            }
        }

        private void SetAvatar()
        {
            avatar.sprite = null; // Initialize sprite to null to prevent seeing old initials in non-guest user who were previously set as guest
            // This background color is kept only while initials are shown. A guest or a custom
            // icon overrides it.
            avatar.color  = participant.AvatarBackground.GetColor();
            userAcronyms.text  = participant.GetInitials();

            if (participant.IsGuest)
            {
                avatar.color   = guestColor;
                avatar.sprite  = Functions.instance.guestAvatar;
            }
            else
            {
                // A non-empty icon other than "default" replaces the initials with a loaded image.
                // Otherwise the initials remain.
                if (!string.IsNullOrEmpty(participant.UserIcon) && participant.UserIcon != "default")
                {
                    avatar.color   = Color.white;
                    userAcronyms.text   = "";
                    string participantId = participant.UserId;
                    // Passes the cached local path when one exists and the participant's UserIcon
                    // otherwise.
                    Functions.LoadImageFromUrl(
                        participantsIconLocalUrls
                            .LookUp(participantId)
                            .Reduce(() => participant.UserIcon),
                        pair =>
                        {
                            // The callback may arrive after this slot was redrawn for someone
                            // else. The path is cached either way, but the sprite is set only if
                            // the slot still shows the same user.
                            participantsIconLocalUrls[participantId] = pair.path;
                            if (participant.UserId == participantId)
                            {
                                avatar.sprite = pair.sprite;
                            }
                        });
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            SetHoverState(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SetHoverState(false);
        }

        /// <summary>
        /// Change button states whether the button is hover or not
        /// </summary>
        private void SetHoverState(bool isHover)
        {
            // Only a dialing participant reacts to hover. For anyone else, both the dialing text
            // and the end-call button stay hidden.
            if (participant.IsDialing)
            {
                dialingIndication.gameObject.SetActive(!isHover);
                endCallButton.    gameObject.SetActive(isHover);
            }
            else
            {
                dialingIndication.gameObject.SetActive(false);
                endCallButton.    gameObject.SetActive(false);
            }
        }
    }
}

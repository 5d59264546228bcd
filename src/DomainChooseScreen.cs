/*
 * Builds and manages the workspace picker: SetDomains receives active and invited workspaces,
 * keeps unfiltered copies, filters them by the search text and creates one DomainLine per match.
 * Typing in the search field calls RefreshDomains, which runs SetDomains again from those stored
 * copies with the same callbacks. Clicking a line disables every button and calls the stored join
 * callback with a completion action that re-enables them. Creating a workspace goes through
 * NewDomainScreen, whose data.domain is later handed to the stored create callback.
 */
using MaterialUI;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class DomainChooseScreen : MonoBehaviour
{
    public RegisteManager registeManager;
    public Button createNewButton;
    public DomainLine domainLine;
    /// <summary>
    /// Email of the user for whom the list was built; NewDomainScreen reads it when it writes the
    /// verification text.
    /// </summary>
    public string domainUser { get; set; }
    [SerializeField] private FrontlineInputField searchInputField;

    /// <summary>
    /// Lines keyed by Workspace.Name so that click handlers and the completion callbacks can find a
    /// line from its Workspace.
    /// </summary>
    private Dictionary<string, DomainLine> domainLines = new Dictionary<string, DomainLine>();
    public Transform domainLinesContainer;
    public NewDomainScreen newDomainScreen;
    public Button verifyDomainButton;
    public GameObject noWorkspaceText;
    
    /// <summary>
    /// The UnityAction argument is a completion callback the receiver must invoke to re-enable the
    /// buttons that onDomainJoinClicked or onDomainCreateApproveClicked disabled.
    /// </summary>
    public delegate void ActionWithCB(Workspace str, UnityEngine.Events.UnityAction cb);
    
    private ActionWithCB joinCb = null;
    private ActionWithCB createCb = null;
    
    /// <summary>
    /// Unfiltered lists from the last SetDomains call, so each search change can filter from the
    /// full set again.
    /// </summary>
    private List<Workspace> originalActiveDomains;
    private List<Workspace> originalInvitedDomains;

    public void OnEnable()
    {
        if (searchInputField)
        {
            // Subscribed only while enabled, and removed in OnDisable, so a hidden screen does not
            // rebuild its list.
            searchInputField.onValueChanged += RefreshDomains;
        }
    }

    public void OnDisable()
    {
        if (searchInputField)
        {
            searchInputField.onValueChanged -= RefreshDomains;
        }
    }

    void SelectFirstDomain() {
        if (domainLines.Count == 0)
        {
            return;
        }

        Dictionary<string, DomainLine>.KeyCollection.Enumerator enumerator = domainLines.Keys.GetEnumerator();
        if (enumerator.MoveNext())
        {
            string key = enumerator.Current;

            // No need to pass cb since we don't have to change state after selection
            onDomainJoinClicked(domainLines[key].domain);
        }
    }

    void RefreshDomains(string val)
    {
        SetDomains(originalActiveDomains, originalInvitedDomains, joinCb, createCb, domainUser);
    }

    List<Workspace> FilterDomains(List<Workspace> domains, string searchTerm)
    {
        // Matching is a case-insensitive substring test, so "lab" matches "My Lab", and an empty
        // search term matches every workspace.
        searchTerm = searchTerm.ToLower();
        return domains.FindAll(domain => domain.DisplayName.ToLower().Contains(searchTerm));
    }

    List<Workspace> FilteredDomains(List<Workspace> domains, ref List<Workspace> invitedDomains)
    {
        // store original set in case anythin change. we can always reset all domains under search
        originalActiveDomains = domains != null ? new List<Workspace>(domains) : new List<Workspace>();
        // Null lists become empty lists, so filtering and counting never see null.
        originalInvitedDomains = invitedDomains != null ? new List<Workspace>(invitedDomains) : new List<Workspace>();

        // For example, 2 active plus 2 invited gives 4, which is over 3, so the search field is
        // shown.
        int numWorkspaces = originalActiveDomains.Count + originalInvitedDomains.Count;

        // make the search input appear only when there are a lot of domains
        searchInputField.gameObject.SetActive(numWorkspaces > 3);

        domains = FilterDomains(originalActiveDomains, searchInputField.text);
        // The filtered invited list goes back to the caller through the ref parameter, while the
        // filtered active list is the return value.
        invitedDomains = FilterDomains(originalInvitedDomains, searchInputField.text);

        return domains;
    }

    public void SetDomains(List<Workspace> domains, List<Workspace> invitedDomains, ActionWithCB joinCb, ActionWithCB createCb, string domainUser)
    {
        // Must run first: it also stores the originals that RefreshDomains reuses.
        domains = FilteredDomains(domains, ref invitedDomains);
        foreach (Transform t in domainLinesContainer.transform)
        {
            // Destroy takes effect at the end of the frame, so the old lines are cleared from the
            // dictionary right away instead of being counted.
            Destroy(t.gameObject);
        }
        domainLines.Clear();

        this.domainUser = domainUser;

        if (createNewButton)
        {
            // The create button is shown only when a create callback was given.
            createNewButton.gameObject.SetActive(createCb != null);
        }
        this.joinCb = joinCb;
        this.createCb = createCb;

        if (domains != null)
        {
            foreach (Workspace domainInstance in domains)
            {
                DomainLine line = Instantiate(domainLine);
                line.name = domainLine.name + " - " + domainInstance.Name;
                line.gameObject.SetActive(true);
                line.set(domainInstance, onDomainJoinClicked);
                line.transform.SetParent(domainLinesContainer);
                line.transform.localScale = Vector3.one;
                line.transform.localPosition = Vector3.zero;
                line.transform.localEulerAngles = Vector3.zero;
                // If a Name appears twice, the dictionary keeps only the last line, but every
                // created line stays in the container.
                domainLines[domainInstance.Name] = line;
            }
        }

        if (invitedDomains != null)
        {
            foreach (Workspace invitedDomain in invitedDomains)
            {
                DomainLine line = Instantiate(domainLine);
                line.name = domainLine.name + " - " + invitedDomain.Name;
                line.gameObject.SetActive(true);
                // The true flag gives invited workspaces the join label and colour instead of
                // launch.
                line.set(invitedDomain, onDomainJoinClicked, true);
                line.transform.SetParent(domainLinesContainer);
                line.transform.localScale = Vector3.one;
                line.transform.localPosition = Vector3.zero;
                line.transform.localEulerAngles = Vector3.zero;
                domainLines[invitedDomain.Name] = line;
            }
        }

        // Based on the dictionary count, so it reflects the filtered result.
        noWorkspaceText.SetActive(domainLines.Count == 0);
    }

    public void onDomainJoinClicked(Workspace domain)
    {
        // Every button is disabled and the clicked line dims through setSelected until joinCb
        // calls back. When joinCb is null, nothing turns them back on.
        setAllLineButtonsState(false);
        domainLines[domain.Name].setSelected(true);
        joinCb?.Invoke(domain, () =>
        {
            setAllLineButtonsState(true);
            domainLines[domain.Name].setSelected(false);
        });
    }

    public void setAllLineButtonsState(bool state)
    {
        if (createNewButton)
        {
            createNewButton.interactable = state;
        }

        foreach (KeyValuePair<string, DomainLine> pair in domainLines)
        {
            pair.Value.setBtnInteractible(state);
        }
    }

    public void onDomainCreateClicked()
    {
        LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.CREATE_NEW_DOMAIN, true);
    }

    public void onDomainCreateApproveClicked()
    {
        verifyDomainButton.interactable = false;

        // Uses the workspace that NewDomainScreen.onCreateBtnClick stored in its shared data, so
        // that method must run first.
        createCb?.Invoke(newDomainScreen.data.domain, () =>
        {
            verifyDomainButton.interactable = true;
        });
    }

    public void onBackClick()
    {
        // Clearing the search text means the next SetDomains shows the full list.
        searchInputField.text = "";
        LoginPagesManager.instance.LoadBack();
    }

    public void onDomainVerifyBackClick()
    {
        searchInputField.text = "";
        LoginPagesManager.instance.LoadBack();
    }
}

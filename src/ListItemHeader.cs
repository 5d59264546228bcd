/*
 * Runs a collapsible folder header in a list. Child 0 is the header row, and every child from
 * index 1 onward is content that opening or closing shows or hides, firing OnOpen or OnClose.
 * SetSearchState(true) saves the open state in PreSearchState and forces the header open. While
 * searching, Update recounts visible content rows each frame and fires OnShow or OnEmptyHide when
 * the result changes. Ending the search restores the saved open state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ListItemHeader : MonoBehaviour
{
    /// <summary>
    /// CheckIsVisible needs the count to exceed this value, not just reach it. With the default of
    /// 1, two visible rows are needed before the header counts as visible.
    /// </summary>
    public int MinActiveGO = 1;
    //Activate if it has valid child;
    public bool IsActive = true;


    //Relevent only if this is a drop down;
    public bool IsOpen = true;

    //Search Setups
    public UnityEvent OnEmptyHide;
    public UnityEvent OnShow;
    public bool PreSearchState = true;

    //Button event
    public UnityEvent OnOpen;
    public UnityEvent OnClose;

    //access via code
    public Text HeaderText;

    //Visibility for Search
    public bool IsSearching;

    // Start is called before the first frame update
    void Start()
    {
    }
    public void SetHeaderText(string t)
    {
        HeaderText.text = t;
    }

    public void ToggleIsOpen()
    {
        SetHeaderState(!IsOpen);
        // Rebuilds canvas layouts at once, so row heights match the new child activity before
        // CheckIsVisible reads them.
        Canvas.ForceUpdateCanvases();
    }

    private void SetHeaderState(bool state)
    {
        IsOpen = state;
        UpdateItemState(IsOpen);
    }

    private void UpdateItemState(bool state)
    {
        // Starts at 1 so the header row at child 0 stays visible while the folder is collapsed.
        for (int i = 1; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(state);
        }
        if (state)
        {
            OnOpen.Invoke();
        }
        else
        {
            OnClose.Invoke();
        }

    }

    public bool IsRoot;

    public void SetSearchState(bool state)
    {
        if (IsSearching != state)
        {
            IsSearching = state;

            if (state)
            {
                // The state is saved before forcing the header open, so
                // SetHeaderState(PreSearchState) can restore it when the search ends.
                PreSearchState = IsOpen;
                SetHeaderState(true);
            }
            else
            {
                SetHeaderState(PreSearchState);

                if (IsRoot)
                {
                    transform.GetChild(0).gameObject.SetActive(true);
                }
            }

        }
    }

    private void Update()
    {
        if (IsSearching)
        {
            // Compares against the stored flag, so UpdateState runs only when visibility changes,
            // not every frame.
            if (IsActive != CheckIsVisible())
            {
                IsActive = CheckIsVisible();
                UpdateState();
            }
        }
        else
        {
            // Outside a search a header is always active. This resets a header that a search left
            // hidden.
            if (!IsActive)
            {
                IsActive = true;
                UpdateState();
            }
        }

    }

    private void UpdateState()
    {
        if (IsActive)
        {
            OnShow.Invoke();
        }
        else
        {
            // A hidden header fires OnEmptyHide while searching or when it is not a root. A root
            // header outside a search still fires OnShow.
            if (IsSearching)
            {
                OnEmptyHide.Invoke();
                return;
            }

            if (IsRoot == false)
            {
                OnEmptyHide.Invoke();
                return;
            }
            else
            {
                OnShow.Invoke();
            }
        }
    }

    public bool CheckIsVisible()
    {
        if (IsSearching == false)
            return true;

        int counter = 0;
        int toFind = MinActiveGO;
        for (int i = 1; i < transform.childCount; i++)
        {
            Transform currentChild = transform.GetChild(i);
            if (currentChild.gameObject.activeSelf)
            {

                // Rows 2 units tall or less are treated as collapsed and are not counted.
                if (currentChild.GetComponent<RectTransform>().rect.height > 2)
                {
                    counter++;
                }
            }

            // Returns as soon as the count passes the threshold, without checking the remaining
            // children.
            if (counter > toFind)
                return true;
        }

        return false;
    }
}

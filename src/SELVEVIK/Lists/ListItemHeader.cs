/*
 * Controls a collapsible group in a list, where child 0 is left alone and every later child counts
 * as an item. ToggleIsOpen and SetSearchState show or hide those items. During a search, Update
 * hides the whole group through OnEmptyHide when too few items stay visible, and shows it again
 * through OnShow once enough return.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    public class ListItemHeader : MonoBehaviour
    {
        public UnityEvent OnEmptyHide;
        public UnityEvent OnShow;

        public UnityEvent OnOpen;
        public UnityEvent OnClose;

        public Text   HeaderText;
        public int    MinActiveGO = 1;
        public bool   IsSearching;
        public bool   IsActive     = true;  
        public bool   IsOpen       = true;
        public bool   IsRoot;
        public bool   PreSearchState = true;


        void Start() { }

        public void SetHeaderText(string t)
        { HeaderText.text = t; }

        public void ToggleIsOpen()
        {
            SetHeaderState(!IsOpen);
            // Forces the canvases to update immediately, so the layout reflects the change now
            // rather than at the end of the frame.
            Canvas.ForceUpdateCanvases();
        }

        private void SetHeaderState(bool state)
        {
            IsOpen = state;
            UpdateItemState(IsOpen);
        }

        private void UpdateItemState(bool state)
        {
            for (int i = 1; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(state);
            }

            if (state)
                OnOpen.Invoke();
            else
                OnClose.Invoke();
        }

        public void SetSearchState(bool state)
        {
            if (IsSearching != state)
            {    
                IsSearching = state;

                if (state)
                {
                    // Entering a search remembers whether the group was open and forces it open so
                    // matching items can show. Leaving a search restores that state, and a root
                    // group also re-enables child 0.
                    PreSearchState = IsOpen;
                    SetHeaderState(true);
                }
                else
                {
                    SetHeaderState(PreSearchState);                 
                    
                    if (IsRoot)
                        transform.GetChild(0).gameObject.SetActive(true);
                }
            }
        }

        void Update()
        {
            if (IsSearching)
            {
                // CheckIsVisible is evaluated every frame while searching, and the events fire
                // only when its result changes.
                if (IsActive != CheckIsVisible())
                {
                    IsActive = CheckIsVisible();
                    UpdateState();
                }
            }
            else
            {
                if (!IsActive)
                {
                    IsActive = true;
                    UpdateState();
                }
            }
        }

        void UpdateState()
        {
            if (IsActive)
                OnShow.Invoke();
            else
            {
                if (IsSearching)
                {
                    OnEmptyHide.Invoke();
                }
                else
                {
                    if (IsRoot == false)
                        OnEmptyHide.Invoke();
                    else
                        OnShow.Invoke();
                }
            }
        }

        public bool CheckIsVisible()
        {
            if (!IsSearching)
                return true;

            int ActiveCount = 0;
            int ValueToSee  = MinActiveGO;

            for (int i = 1; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);

                if (child.gameObject.activeSelf)
                {
                    // Children 2 units tall or less count as hidden even when they are active.
                    if (child.GetComponent<RectTransform>().rect.height > 2)
                        ActiveCount++;
                }


                // The count must exceed MinActiveGO. With the default of 1, two visible items are
                // needed, so a group with only one visible item is hidden.
                if (ActiveCount > ValueToSee)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

/*
 * Runs a tabbed menu. Start records the first content panel's anchored position, wires each tab
 * button to mark itself selected, then presses the first tab, so both arrays need at least one
 * entry. SelectContent shows one panel by moving every panel to x = -1000 and putting the chosen
 * one at the recorded position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace Assets.UItest
{
    public class MenuManager : MonoBehaviour
    {
        [SerializeField] private GameObject[] ContentArea;
        [SerializeField] private Button[] Tabs;
        private Vector2 OriginalPos;
        private GameObject activeController;

        private void Start()
        {
            OriginalPos = ContentArea[0].GetComponent<RectTransform>().anchoredPosition;
            foreach (Button tab in Tabs)
            {
                tab.onClick.AddListener(delegate () {
                    this.OnTabPressed(tab);
                });
            }
            // Invoke fires every click listener on the first tab, which leaves it as the only
            // non-interactable tab.
            Tabs[0].onClick?.Invoke();// set first tab to be open by default
        }

        public void SelectContent(GameObject content)
        {
            DeselectAllContents();
            content.GetComponent<RectTransform>().anchoredPosition = OriginalPos;
            activeController = content;
        }
        public void OnTabPressed(Button btn)
        {
            foreach (var item in Tabs)
            {
                item.interactable = true;
            }
            btn.interactable = false;
        }

        public void DeselectAllContents()
        {
            foreach (var content in ContentArea)
            {
                content.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, 0);
            }
        }

    }
}

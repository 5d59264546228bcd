/*
 * A panel whose height limit switches between MinSize.y and MaxSize.y by setting
 * CopyPreferedSize.MaxSize together with ForceUpdate. A FrontlineButton toggle drives the switch,
 * and its rotation is set to 180° when enlarged and 0° when minimized. Awake subscribes, enlarges
 * directly, then sets the button on without notifying so the handler is not run a second time. If
 * no button is assigned, Awake returns early and toggleButtonTransform stays unset, while
 * EnlargeHeight and MinimizeHeight still rotate that transform.
 */
using UnityEngine;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Tools;
using TMPro;

namespace SELVEVIK.UI
{
    public class NodeTextPanel : Panel
    {
        [SerializeField]
        private FrontlineButton togglePanelSizeButton;

        private RectTransform toggleButtonTransform;

        public CopyPreferedSize CopyPreferedSize;

        public Vector2 MinSize;

        public Vector2 MaxSize;

        private bool isMaximized;

        private void Awake()
        {
            if (!togglePanelSizeButton)
            {
                return;
            }

            togglePanelSizeButton.onValueChanged += TogglePanel;

            toggleButtonTransform = togglePanelSizeButton.GetComponent<RectTransform>();
            TogglePanel(true);
            togglePanelSizeButton.SetIsOnWithoutNotify(true);
        }

        

        private void TogglePanel(bool state)
        {
            if(state)
            {
                EnlargeHeight();
            }
            else
            {
                MinimizeHeight();
            }
        }
        
        public void EnlargeHeight()
        {
            CopyPreferedSize.MaxSize = MaxSize.y;
            CopyPreferedSize.ForceUpdate = true;
            
            SetToggleButtonRotation(180);
            
            isMaximized = true;
        }

        public void MinimizeHeight()
        {
            CopyPreferedSize.MaxSize = MinSize.y;
            CopyPreferedSize.ForceUpdate = true;

            SetToggleButtonRotation(0);

            isMaximized = false;
        }

        private void SetToggleButtonRotation(float rotationAngle)
        {
            // Sets world Euler angles, so x and y are reset to zero as well as z being set.
            toggleButtonTransform.transform.eulerAngles = new Vector3
            {
                x = 0,
                y = 0,
                z = rotationAngle
            };
        }
    }
}

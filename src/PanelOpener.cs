/*
 * Slides a panel off to the left and back when this object's button is clicked, and rotates an
 * icon to match. SetPanel acts only when the requested state differs from the current one and no
 * slide is running. It raises OnOpen or OnClose at once, before any animation ends. The panel
 * starts open.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelOpener : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private RectTransform panel;

    public float panelWidth;
    
    private Button button;

    public UnityEvent OnOpen, OnClose;

    private bool isOpen = true;

    private bool animating;
    
    private void Awake()
    {
        if(TryGetComponent(out button))
            button.onClick.AddListener(TogglePanel);
        
        UpdateDetails();
    }

    public void UpdateDetails()
    {
        // Reads the width after a one-second delay, calling the method by name, so until then
        // panelWidth keeps its serialized value.
        Invoke("UpdateDetailsFn", 1f);
    }

    public void UpdateDetailsFn()
    {
        panelWidth = panel.sizeDelta.x;        
    }

    private void TogglePanel()
    {
        SetPanel(!isOpen);
    }
    void SetPanel(bool isOpen, bool animate = true)
    {
        if(animating)
            return;
        
        if (this.isOpen != isOpen)
        {
            this.isOpen = isOpen;

            // When closed, the panel moves left by its full width and the icon turns 180 degrees.
            float targetPanelX = isOpen ? 0 : -panelWidth;
            float targetIconRotation = isOpen ? 0 : 180;

            if (animate)
            {
                animating = true;
                
                float startPanelX = panel.anchoredPosition.x;
                float startIconRotation = icon.transform.eulerAngles.z;
                
                float currPercent = 0;
                
                // Tweens a progress value from 0 to 1 over 0.3 s and blends from the start values.
                // Closing a 300-wide panel from x 0, the halfway point gives x -150 and 90
                // degrees.
                DOTween.To(() => currPercent, (x) => currPercent = x, 1, 0.3f)
                    .OnUpdate(() =>
                    {
                        panel.anchoredPosition =
                            new Vector2(startPanelX + currPercent * (targetPanelX - startPanelX),
                                panel.anchoredPosition.y);

                        icon.transform.eulerAngles = new Vector3(0,
                            0,
                            startIconRotation + currPercent * (targetIconRotation - startIconRotation));
                    })
                    .OnComplete(() =>
                    {
                        // Snaps to the exact targets and only then allows another toggle.
                        panel.anchoredPosition =
                            new Vector2(targetPanelX, panel.anchoredPosition.y);

                        icon.transform.eulerAngles = new Vector3(0, 0, targetIconRotation);
                        animating = false;
                    });
            }
            else
            {
                panel.anchoredPosition =
                    new Vector2(targetPanelX, panel.anchoredPosition.y);
                icon.transform.eulerAngles = new Vector3(0, 0, targetIconRotation);
            }
            
            if (isOpen)
                OnOpen.Invoke();
            else
                OnClose.Invoke();
        }
    }
}

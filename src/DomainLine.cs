/*
 * One row in the workspace list. It shows the display name, a Join or Launch label with a matching
 * background colour, and sends its Workspace to the callback given to set when clicked.
 * setSelected changes only the alpha of the button's disabled colour, which is what shows while
 * DomainChooseScreen keeps the buttons disabled.
 */
using SELVEVIK.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DomainLine : MonoBehaviour
{
    public TextMeshProUGUI domainText;
    public TextMeshProUGUI btnText;
    public Image bg;
    public Color joinColor;
    public Color launchColor;
    [HideInInspector] public Workspace domain;
    public FrontlineButton button;

    private UnityAction<Workspace> onClickCb;
    /// <summary>
    /// Captured from the button in Awake so that setSelected(false) restores the alpha the button
    /// started with.
    /// </summary>
    private float origDisabledAlpha = 0.5f;

    void Awake()
    {
        origDisabledAlpha = button.colors.disabledColor.a;
    }

    public void set(Workspace workspace, UnityAction<Workspace> cb, bool isInvite = false)
    {
        domain = workspace;
        domainText.text = workspace.DisplayName;
        onClickCb = cb;

        if (isInvite)
        {
            btnText.text = "Join";
            bg.color = joinColor;
        }
        else
        {
            btnText.text = "Launch";
            bg.color = launchColor;
        }
    }

    public void onBtnClicked()
    {
        onClickCb?.Invoke(domain);
    }

    public void setBtnInteractible(bool state)
    {
        button.interactable = state;
    }

    public void setSelected(bool state)
    {
        Debug.Log(domainText.text + " selected " + state);
        ColorBlock cb = button.colors;
        // The selected line is drawn at alpha 0.15 while disabled; the other disabled lines keep
        // their original alpha.
        cb.disabledColor = new Color(cb.disabledColor.r, cb.disabledColor.g, cb.disabledColor.b, state ? 0.15f : origDisabledAlpha);
        button.colors = cb;
    }
}

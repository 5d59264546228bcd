/*
 * Hides the input panel and create-account text while login is held for a given time, and animates
 * the login button label. A positive waiting time starts a coroutine. It disables the button,
 * cycles the label through dot counts every 1.5 seconds, then restores the label text and
 * re-enables the button.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SSOLoginViewer : Viewer<float, NoEvents>
{
    [SerializeField]
    private GameObject inputsPanel;

    [SerializeField]
    private GameObject createAccountText;

    [SerializeField]
    private FrontlineButton loginButton;

    public override void Draw(float waitingTime)
    {
        inputsPanel.gameObject.SetActive(false);
        createAccountText.gameObject.SetActive(false);

        // Zero or negative time only hides the panels and leaves the button as it is.
        if (waitingTime <= 0)
            return;

        StartCoroutine(DrawWaiting(waitingTime));
    }

    protected override void InitEvents()
    {
    }

    public override NoEvents GetEvents()
    {
        return NoEvents.NONE;
    }

    private IEnumerator DrawWaiting(float approximateWaitingTime)
    {
        this.loginButton.interactable = false;

        TextMeshProUGUI label = this.loginButton.GetComponentInChildren<TextMeshProUGUI>();
        string originalText = label.text;
        string newText = "WAITING";

        float counter = 0;
        int dots = 0;

        // The counter advances 1.5 per pass, so waiting 4 seconds runs passes at 0, 1.5 and 3, and
        // the button unlocks after about 4.5 seconds.
        while (counter < approximateWaitingTime)
        {
            newText = "Waiting";
            // Each dot also adds a leading space. With dots = 2 the label reads "  Waiting..", and
            // dots wraps from 3 back to 0.
            for (int i = 0; i < dots; i++)
                newText = $" {newText}.";

            label.text = newText;
            dots = (dots + 1) % 4;
            counter += 1.5f;

            yield return new WaitForSeconds(1.5f);
        }

        label.text = originalText;
        this.loginButton.interactable = true;
    }
}

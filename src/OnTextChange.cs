/*
 * Polls a TextMeshPro label each frame, and when its text differs from OldText raises
 * OnTextChanged with the text passed through ParseHtmlText. ManualChange raises OnTextManualChange
 * the same way, and both fire only when ApplicationConfig.UseTTSByDefault is set.
 */
using SELVEVIK.Static;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class OnTextChange : MonoBehaviour
{
    public TextMeshProUGUI Text;
    public string OldText;
    public UnityEventText OnTextChanged;
    public UnityEventText OnTextManualChange;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (OldText != Text.text)
        {
            OldText = Text.text;
            InvokeTextChange();
        }
    }

    public void InvokeTextChange()
    {
        if (ApplicationConfig.UseTTSByDefault)
            OnTextChanged.Invoke(Functions.ParseHtmlText(Text.text));
    }
    public void ManualChange()
    {
        if (ApplicationConfig.UseTTSByDefault)
            OnTextManualChange.Invoke(Functions.ParseHtmlText(Text.text));
    }
}

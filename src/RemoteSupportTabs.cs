/*
 * Keeps a tab's label, underline, button and two text colours; only UpdateLine and UpdateTextColor
 * act, applying the given alpha or colour directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemoteSupportTabs : MonoBehaviour
{
    public Color OnTextColor,OffTextColor;
    public TMPro.TextMeshProUGUI Text;
    public CanvasGroup Line;
    public bool IsAssignToMe;
    public Button Button;

    void Start()
    {
        
    }

    public void Set(bool toActive)
    {
    }
    public void UpdateLine(float alpha)
    {
        Line.alpha = alpha;
    }

    public void UpdateTextColor(Color color)
    {
        Text.color = color;
    }
}

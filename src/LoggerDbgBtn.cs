/*
 * Sets a debug-menu button's label and click handler; each Set call adds another listener rather
 * than replacing earlier ones.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoggerDbgBtn : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private Button button;
    public void Set(string text, UnityAction onClick)
    {
        this.text.text = text;
        this.button.onClick.AddListener(onClick);
    }
}

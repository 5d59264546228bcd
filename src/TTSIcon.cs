/*
 * Keeps a UI toggle in step with isTTSActive, once in Start and again on every change.
 * SetIsOnWithoutNotify stops the toggle's listeners from firing and writing the value back, and
 * UIToggle, when assigned, refreshes its text and color.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.UI;
using UnityEngine;
using UnityEngine.UI;

public class TTSIcon : MonoBehaviour
{
    public Toggle ToggleRef;

    public UIToggle UitToggle;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isTTSActive = null;

    void Start()
    {
        isTTSActive.OnValueChanged += OnTTSActiveStateChanged;

        OnTTSActiveStateChanged(isTTSActive.Value);
    }

    void OnDestroy()
    {
        isTTSActive.OnValueChanged -= OnTTSActiveStateChanged;
    }

    void OnTTSActiveStateChanged(bool isTTSActive)
    {
        ToggleRef.SetIsOnWithoutNotify(isTTSActive);
        if (UitToggle)
        {
            UitToggle.UpdateText();
            UitToggle.UpdateColor();
        }

    }
}

/*
 * Builds a runtime debug panel by cloning toggle, button and input prefabs under one container. At
 * Start it fills a resolution dropdown and adds a toggle for each listed bool variable that writes
 * back to that variable. The dropdown lists the platform's reported resolutions or, if none are
 * reported, scaled copies of the current screen size. Its handler looks up the chosen index in the
 * same list the labels came from.
 */
using Frontline.ScriptableData.Variables;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoggerDbgMgr : MonoBehaviour
{
    [SerializeField]
    private Transform contentContainer;
    [SerializeField]
    private List<ScriptableVariable<bool>> boolVariables = new List<ScriptableVariable<bool>>();
    [SerializeField]
    private LoggerDbgBtn btnPrefab;
    [SerializeField]
    private LoggerDbgToggle togglePrefab;
    [SerializeField]
    private TMP_InputField inputPrefab;
    [SerializeField]
    private TMP_Dropdown resDropdown;
    private List<Vector2> defaultResolutions = new();


    public void AddCheckOption(string text, UnityAction<bool> onChange, bool initialVal = false)
    {
        var option = Instantiate(togglePrefab, contentContainer);
        // The clone is activated explicitly, so it shows even if the prefab asset is inactive.
        option.gameObject.SetActive(true);
        option.Set(text, onChange, initialVal);
    }

    public void AddBtnOption(string text, UnityAction onClick)
    {
        var option = Instantiate(btnPrefab, contentContainer);
        option.gameObject.SetActive(true);
        option.Set(text, onClick);
    }

    public void AddInputOption(string text, System.Action<string> onTextChange)
    {
        var option = Instantiate(inputPrefab, contentContainer);
        option.gameObject.SetActive(true);
        // The callback is tied to onEndEdit, so it fires once editing finishes rather than on
        // every keystroke.
        option.onEndEdit.AddListener((s) => onTextChange.Invoke(s));
        option.placeholder.GetComponent<TextMeshProUGUI>().text = text;
    }

    public TMP_InputField AddInputOptionAndReturn(string text, System.Action<string> onTextChange)
    {
        var option = Instantiate(inputPrefab, contentContainer);
        option.gameObject.SetActive(true);
        option.onEndEdit.AddListener((s) => onTextChange.Invoke(s));
        // Unlike AddInputOption, the field starts non-interactable and is returned, so the caller
        // can set its text or enable it later.
        option.interactable = false;
        option.placeholder.GetComponent<TextMeshProUGUI>().text = text;
        return option;
    }

    private void Start()
    {
        List<string> resolutionOptions = new();
        
        if (Screen.resolutions != null && Screen.resolutions.Length > 0)
        {
            foreach (var res in Screen.resolutions)
            {
                resolutionOptions.Add(string.Format("{0}x{1}", res.width, res.height));
            }
        }
        else
        {
            var screenW = (float)Screen.width;
            var screenH = (float)Screen.height;
            // The fallback scales the screen size in 0.2 steps below 2; for example, a 1920x1080
            // screen yields 384x216 first, then 768x432.
            for (float a = 0.2f; a < 2; a += 0.2f)
            {
                defaultResolutions.Add(new Vector2(screenW * a, screenH * a));
            }
            foreach (var res in defaultResolutions)
            {
                resolutionOptions.Add(string.Format("{0}x{1}", res.x, res.y));
            }
        }
        resDropdown.AddOptions(resolutionOptions);
        resDropdown.onValueChanged.AddListener((opt) =>
        {
            // A negative index is ignored; otherwise the index is used directly on whichever list
            // built the labels.
            if (opt < 0) return;
            int resWidth, resHeight;
            if (Screen.resolutions != null && Screen.resolutions.Length > 0)
            {
                resWidth = Screen.resolutions[opt].width;
                resHeight = Screen.resolutions[opt].height;
            }
            else
            {
                // Scaled fallback sizes can be fractional, so they are floored to whole pixels.
                resWidth =  Mathf.FloorToInt(defaultResolutions[opt].x);
                resHeight = Mathf.FloorToInt(defaultResolutions[opt].y);
            }
            Debug.Log(string.Format("setting resolution to {0}x{1}",
                                        resWidth,
                                        resHeight));
            Debug.Log(string.Format("Screen.SetResolution() by {0} fullScreen:{1}",name,Screen.fullScreen));
            // Only the size changes; the current fullscreen mode is kept.
            Screen.SetResolution(resWidth, resHeight, Screen.fullScreen);
        });
        AddBoolVariables();   
    }

    private void AddBoolVariables()
    {
        boolVariables.ForEach(AddBoolVariable);
    }

    private void AddBoolVariable(ScriptableVariable<bool> boolVariable)
    {
        // The toggle starts at the variable's current value and writes each change back to it,
        // with the asset's name as the label.
        AddCheckOption(boolVariable.name, (val) => boolVariable.Value = val, boolVariable.Value);   
    }
}

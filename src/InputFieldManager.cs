/*
 * Gives keyboard navigation across the scene's text inputs: Tab and Shift+Tab move focus, while
 * Return or keypad Enter presses buttons tagged autoBtn. InputWrapper hides whether a field is a
 * TextMeshPro or legacy InputField, trying the TMP field first in each member and logging an error
 * when neither is set. InputFieldsManager gathers wrappers in Start and sorts them by position.
 * When isStatic is false it rescans active fields on each Tab before choosing the next visible
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class InputWrapper
{
    public TMP_InputField tmproInput;
    public UnityEngine.UI.InputField uiInput;
    /// <summary>
    /// Applied by SetShowCaret to whichever field is wrapped.
    /// </summary>
    public int caretWidth;

    public InputWrapper(TMP_InputField tmproInput, int caretWidth = 1)
    {
        this.tmproInput = tmproInput;
        this.caretWidth = caretWidth;
    }

    public InputWrapper(UnityEngine.UI.InputField uiInput, int caretWidth = 1)
    {
        this.uiInput = uiInput;
        this.caretWidth = caretWidth;
    }

    /// <summary>
    /// Matches the exact runtime type, so a subclass of either field type hits the error branch and
    /// leaves both fields null.
    /// </summary>
    public InputWrapper(MonoBehaviour input, int caretWidth = 1)
    {
        if (input.GetType() == typeof(TMP_InputField))
        {
            this.tmproInput = (TMP_InputField) input;
        }
        else if (input.GetType() == typeof(UnityEngine.UI.InputField))
        {
            this.uiInput = (UnityEngine.UI.InputField) input;
        }
        else
        {
            Debug.LogError($"Unknown type for input {input.GetType()}");
        }

        this.caretWidth = caretWidth;
    }

    public bool IsFocused
    {
        get
        {
            if (tmproInput != null)
            {
                return tmproInput.isFocused;
            }
            else if (uiInput != null)
            {
                return uiInput.isFocused;
            }
            else
            {
                Debug.LogError("No Valid Input field set!");
                // Reports false when nothing is wrapped, so SwitchInput treats it as unfocused.
                return false;
            }
        }
    }

    /// <summary>
    /// Falls back to white when no child text component is found; alpha is always forced to 1.
    /// </summary>
    public Color GetTextColor()
    {
        var col = Color.white;
        if (tmproInput != null)
        {
            var text = this.tmproInput.transform.GetComponentInChildren<TextMeshProUGUI>();
            if (text)
            {
                col = text.color;
            }
        }
        else if (uiInput != null)
        {
            var text = this.uiInput.transform.GetComponentInChildren<UnityEngine.UI.Text>();
            if (text)
            {
                col = text.color;
            }
        }
        else
        {
            Debug.LogError("No Valid Input field set!");
        }

        col.a = 1;
        return col;
    }

    public void SetShowCaret(bool show)
    {
        if (tmproInput != null)
        {
            // Keeps the caret's RGB and only sets its alpha to 1 or 0, then applies caretWidth.
            tmproInput.caretColor = new Color(tmproInput.caretColor.r, tmproInput.caretColor.g, tmproInput.caretColor.b,
                show ? 1 : 0);
            tmproInput.caretWidth = caretWidth;
        }
        else if (uiInput != null)
        {
            uiInput.caretColor = new Color(uiInput.caretColor.r, uiInput.caretColor.g, uiInput.caretColor.b,
                show ? 1 : 0);
            uiInput.caretWidth = caretWidth;
        }
        else
        {
            Debug.LogError("No Valid Input field set!");
        }
    }

    public void SetCaretColor(Color color)
    {
        if (tmproInput != null)
        {
            tmproInput.caretColor = color;
        }
        else if (uiInput != null)
        {
            uiInput.caretColor = color;
        }
        else
        {
            Debug.LogError("No Valid Input field set!");
        }
    }

    public void Select()
    {
        if (tmproInput != null)
        {
            tmproInput.Select();
        }
        else if (uiInput != null)
        {
            uiInput.Select();
        }
        else
        {
            Debug.LogError("No Valid Input field set!");
        }
    }

    /// <summary>
    /// Returns null, after logging, when no field is wrapped; the gameObject property below does
    /// the same.
    /// </summary>
    public Transform transform
    {
        get
        {
            if (tmproInput != null)
            {
                return tmproInput.transform;
            }
            else if (uiInput != null)
            {
                return uiInput.transform;
            }
            else
            {
                Debug.LogError("No Valid Input field set!");
                return null;
            }
        }
    }

    public GameObject gameObject
    {
        get
        {
            if (tmproInput != null)
            {
                return tmproInput.gameObject;
            }
            else if (uiInput != null)
            {
                return uiInput.gameObject;
            }
            else
            {
                Debug.LogError("No Valid Input field set!");
                return null;
            }
        }
    }
}

public class InputFieldsManager : MonoBehaviour
{
    /// <summary>
    /// Kept in the order FindAllInputsInScene sorts, which SwitchInput relies on for Tab order.
    /// </summary>
    private List<InputWrapper> allInputs = new List<InputWrapper>();
    /// <summary>
    /// When true the list built in Start is reused; when false each SwitchInput rescans.
    /// </summary>
    public bool isStatic = true;
    public int defaultCaretWidth = 3;

    void Start()
    {
        FindAllInputsInScene(true);
    }

    public void FindAllInputsInScene(bool findAll)
    {
        // findAll walks every root of the active scene, including inactive objects; otherwise
        // FindObjectsOfType returns only active ones.
        allInputs.Clear();

        List<TMP_InputField> allTMPro;
        if (findAll)
        {
            allTMPro = GetAllObjectsOfType<TMP_InputField>();
        }
        else
        {
            allTMPro = new List<TMP_InputField>(FindObjectsOfType(typeof(TMP_InputField)) as TMP_InputField[]);
        }

        List<UnityEngine.UI.InputField> all;
        if (findAll)
        {
            all = GetAllObjectsOfType<UnityEngine.UI.InputField>();
        }
        else
        {
            all = new List<UnityEngine.UI.InputField>(FindObjectsOfType(typeof(UnityEngine.UI.InputField)) as UnityEngine.UI.InputField[]);
        }
        // TMP fields are added first here, but the sort below sets the final order.
        allInputs.AddRange(allTMPro.Select(e => new InputWrapper(e, defaultCaretWidth)));
        allInputs.AddRange(all.Select(e => new InputWrapper(e, defaultCaretWidth)));

        // Orders by larger y first, then larger x first: fields at y 200 and y 100 go 200 then
        // 100, and two at the same y with x 50 and x 300 go 300 then 50.
        allInputs.Sort((InputWrapper il, InputWrapper ir) =>
        {
            if (il.transform.position.y > ir.transform.position.y)
            {
                return -1;
            }
            else if (il.transform.position.y < ir.transform.position.y)
            {
                return 1;
            }
            else
            {
                if (il.transform.position.x > ir.transform.position.x)
                {
                    return -1;
                }
                else if (il.transform.position.x < ir.transform.position.x)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        });

        // Every collected field gets a visible caret of defaultCaretWidth.
        foreach (InputWrapper input in allInputs)
        {
            input.SetShowCaret(true);
        }
    }

    /// <summary>
    /// Only the active scene's roots are searched, with inactive children included by the true
    /// argument.
    /// </summary>
    private static List<T> GetAllObjectsOfType<T>()
    {
        List<T> allInputs = new List<T>();
        foreach (var obj in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            foreach (var e in obj.GetComponentsInChildren<T>(true))
            {
                allInputs.Add(e);
            }
        }

        return allInputs;
    }

    public void SwitchInput(bool reverse = false)
    {
        if (!isStatic)
        {
            FindAllInputsInScene(false);
        }

        // Candidates must be active in the hierarchy and not under a CanvasGroup with alpha 0.
        List<InputWrapper> actives = new List<InputWrapper>(allInputs);
        actives = actives.FindAll(input => input.gameObject && input.gameObject.activeInHierarchy);
        actives = actives.FindAll(e => IsVisible(e.gameObject));
        if (actives.Count > 0)
        {
            // Stays 0 when no field is focused, so the first candidate is selected in either
            // direction.
            var focusedIndex = 0;
            for (var i = 0; i < actives.Count; i++)
            {
                var active = actives[i];
                if (active.IsFocused)
                {
                    focusedIndex = i + (reverse ? -1 : 1);
                    break;
                }
            }

            // Wraps backward: reverse from index 0 gives -1, which becomes Count - 1; the modulo
            // below wraps forward, e.g. Count 3 with focus at 2 gives 3 % 3 = 0.
            if (focusedIndex < 0)
            {
                focusedIndex = actives.Count + focusedIndex;
            }

            actives[focusedIndex % actives.Count].Select();
        }
    }

    public bool IsVisible(GameObject gameObj)
    {
        // Walks up through every parent; only an alpha of exactly 0 counts as hidden, so 0.01
        // still passes.
        while (gameObj != null)
        {
            if (gameObj.TryGetComponent(out CanvasGroup canvasGroup) && canvasGroup.alpha == 0)
            {
                return false;
            }

            var next = gameObj.transform.parent;
            gameObj = next != null ? next.gameObject : null;
        }

        return true;
    }

    public void ClickButton()
    {
        // Invokes onClick of each active Button tagged autoBtn; an exception from one is logged
        // and the loop continues with the rest.
        var btns = FindObjectsOfType<Button>();
        foreach (var btn in btns)
        {
            try
            {
                if (btn.gameObject.CompareTag("autoBtn"))
                {
                    Debug.Log("Clicking " + btn.gameObject.name);
                    btn.onClick.Invoke();
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Either Shift key reverses the direction.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                SwitchInput(true);
            }
            else
            {
                SwitchInput(false);
            }
        }

        // Checked apart from the Tab handling, so both can fire in the same frame.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            ClickButton();
        }
    }
}

/*
 * Presents one named option as a toggle, which SetGroup can place in a ToggleGroup. When the
 * toggle turns on, the on-icon is shown and OnOptionChosen fires; turning it off returns early, so
 * the icon is not hidden here.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnumOptionViewer : MonoBehaviour
{
    [SerializeField] private TMP_Text optionName;
    [SerializeField] private Toggle toggle;
    [SerializeField] private GameObject isOnIcon;
    public event Action OnOptionChosen;

    private void Start()
    {
        toggle.onValueChanged.AddListener(val =>
        {
            if (!val)
            {
                return;
            }
            if (isOnIcon.activeSelf == false)
            {
                isOnIcon.SetActive(true);
            }
            OnOptionChosen?.Invoke();
        });
    }
    
    public Toggle Toggle => toggle;
    public GameObject OnIcon => isOnIcon;

    public void SetGroup(ToggleGroup group)
    {
        toggle.group = group;
    }
    public void SetName(string name)
    {
        optionName.text = name;
    }
}

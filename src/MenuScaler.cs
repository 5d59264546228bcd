/*
 * Widens and narrows a side menu as the pointer enters and leaves it. It tweens the width of each
 * listed RectTransform between two sizes and shows or hides extra objects to match. A lock toggle
 * saved in PlayerPrefs keeps the menu from shrinking. On mobile the lock is cleared, the menu
 * starts narrow and it never widens. isMaximized becomes false at once when shrinking starts, but
 * becomes true only when a widening tween completes.
 */
using System.Collections.Generic;
using DG.Tweening;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuScaler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private FrontlineButton        lockMenuSizeButton;
    [SerializeField] private ScriptableVariable<bool> isMainMenuVisible;
    [SerializeField] private List<RectTransform>    changeSizeObjects;
    [SerializeField] private List<GameObject>       changeVisibilityObjects;
    
    [SerializeField] private float minimizedMenuSize = 37f;
    [SerializeField] private float maximizedMenuSize = 150;
    public bool isMaximized { get; private set; }
    
    public float                animationDuration = 0.2f;
    private bool                lockState;

    void Start()
    {
        // Stored as 1 for locked and 0 otherwise, and a missing key reads as unlocked.
        lockState = PlayerPrefs.GetInt("LockMenuSizeButtonState", 0) == 1;
      
        if (ApplicationConfig.IsMobile())
        {
            // Also writes 0 to the saved setting, so the instant zero-duration shrink below is not
            // stopped by the lockState check.
            OnLockMenuSizeButtonClicked(false);
            SetLockState(false);
            OnMenuMinimize(0f);
        }
        else
        {
            lockMenuSizeButton.isOn = lockState;
            lockMenuSizeButton.onValueChanged += OnLockMenuSizeButtonClicked;
        }
    }

    public void SetLockState(bool state)
    {
        lockState = state;
    }

    private void OnLockMenuSizeButtonClicked(bool state)
    {
        lockState = state;
        PlayerPrefs.SetInt("LockMenuSizeButtonState", lockState ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void OnMenuMinimize(float animationDuration)
    {
        // Either the stored flag or the toggle's current state blocks shrinking. Only the width
        // tweens to minimizedMenuSize, and the height (y) is kept.
        if (lockState || lockMenuSizeButton.isOn) return;
        isMaximized = false;
        
        foreach (var rectTransform in changeSizeObjects)
        {
            DOTween.To(() => rectTransform.sizeDelta, (x) => rectTransform.sizeDelta = x,
                        new Vector2(minimizedMenuSize, rectTransform.sizeDelta.y), animationDuration);
        }

        ToggleObjectsVisibility(false);
    }

    private void OnMenuMaximize(float animationDuration)
    {
        if (ApplicationConfig.IsMobile()) return;
        
        foreach (var rectTransform in changeSizeObjects)
        {
            // Each tween sets isMaximized when it finishes. While the tween runs, OnPointerEnter
            // still sees false, so entering again starts new tweens.
            DOTween.To(() => rectTransform.sizeDelta, (x) => rectTransform.sizeDelta = x,
                new Vector2(maximizedMenuSize, rectTransform.sizeDelta.y), animationDuration)
                .OnComplete(() => isMaximized = true);
        }

        ToggleObjectsVisibility(true);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isMaximized) return;
        OnMenuMaximize(animationDuration);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Shrinks only after a full widening has finished, so leaving during the animation leaves
        // the menu wide.
        if (isMainMenuVisible.Value && isMaximized && !lockState)
            OnMenuMinimize(animationDuration);
    }

    private void ToggleObjectsVisibility(bool state)
    {
        changeVisibilityObjects.ForEach((x) => x.SetActive(state));
    }
}

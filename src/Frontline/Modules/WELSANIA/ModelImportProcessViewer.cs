/*
 * Progress popup for model import: it listens for progress reports and a scene-loaded event,
 * animates the popup in and out with DOTween, and shows the elapsed time. A progress between 0 and
 * 1 opens it once, guarded by isPopupVisible. Progress at or above 1, or the done event, closes
 * it. Update advances the timer only while isTimerRunning is set, and the show and hide paths
 * toggle that flag.
 */
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Frontline.Modules.WELSANIA
{
    public class ModelImportProcessViewer : MonoBehaviour
    {
        [Header("UI Elements")]
        [SerializeField] private GameObject contentHolder;
        [SerializeField] private FrontlineText progressText;
        [SerializeField] private FrontlineText timePassedText;
        [SerializeField] private Slider progressSlider;
        
        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventListener<string,float> modelImportProgressEvent;
        [SerializeField] private ScriptableEventListener doneLoadingDigitalTwinSceneEvent;
        
        private bool isPopupVisible = false;
        private float timePassed = 0f;
        private bool isTimerRunning = false;

        private void Awake()
        {
            InitEvents();
            ToggleVisibility(false);
        }

        private void InitEvents()
        {
            modelImportProgressEvent.Connect(this,OnModelImportProgress);
            doneLoadingDigitalTwinSceneEvent.Connect(this,OnModelImportFinished);
        }

        private void Update()
        {
            if (isTimerRunning)
            {
                timePassed += Time.deltaTime;
                UpdateTimePassedText();
            }
        }
        
        /// <summary>
        /// A value of exactly 0 never opens the popup, so an initial report of 0 keeps it hidden.
        /// Title and slider are updated on every report, even while the popup is hidden.
        /// </summary>
        private void OnModelImportProgress(string title, float progress)
        {
            if (!isPopupVisible && progress > 0f && progress < 1f)
            {
                ToggleVisibility(true);
                isPopupVisible = true;
                ResetTimer();
            }

            progressText.text = title;
            progressSlider.value = progress;

            if (progress >= 1f)
            {
                ToggleVisibility(false);
                isPopupVisible = false;
                StopTimer();
            }
        }

        private void OnModelImportFinished()
        {
            ToggleVisibility(false);
            isPopupVisible = false;
            StopTimer();   
        }

        private void ToggleVisibility(bool state)
        {
            // Killing running tweens first stops an unfinished hide from deactivating the holder
            // through its OnComplete right after a new show.
            contentHolder.transform.DOKill();
            
            if (state)
            {
                contentHolder.SetActive(true);
                // SetUpdate(true) makes the tween run independently of Time.timeScale.
                contentHolder.transform.DOScale(Vector3.one, .5f).From(0f).SetEase(Ease.OutBack).SetUpdate(true);
                StartTimer();
            }
            else
            {
                contentHolder.transform.DOScale(Vector3.zero, .3f).SetEase(Ease.InBack).OnComplete(()=> contentHolder.SetActive(false)).SetUpdate(true);
                StopTimer();
            }

           
        }
        
        private void StartTimer()
        {
            timePassed = 0f;
            isTimerRunning = true;
        }

        private void StopTimer()
        {
            isTimerRunning = false;
        }

        /// <summary>
        /// Unlike StartTimer, this also redraws the text at once, so the popup opens showing
        /// "00:00" instead of waiting for the next Update.
        /// </summary>
        private void ResetTimer()
        {
            timePassed = 0f;
            isTimerRunning = true;
            UpdateTimePassedText();
        }

        /// <summary>
        /// Shows whole minutes and the leftover whole seconds, both zero-padded: 125.7 s gives 2
        /// and 5, shown as "02:05".
        /// </summary>
        private void UpdateTimePassedText()
        {
            int minutes = Mathf.FloorToInt(timePassed / 60F);
            int seconds = Mathf.FloorToInt(timePassed % 60F);

            timePassedText.text = $"{minutes:00}:{seconds:00}";
        }
    }
}

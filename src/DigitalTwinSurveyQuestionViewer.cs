/*
 * Draws a row of star icons from a slider value and reports slider changes through OnValueChanged.
 * Each enable resets the slider to 3.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using JetBrains.Annotations;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DigitalTwinSurveyQuestionViewer : MonoBehaviour
{
    [SerializeField] public Slider slider;
    [SerializeField] private FrontlineText title;
    [SerializeField] private List<FrontlineIcon> stars;
    private const float DefaultRating = 3;
    public event Action<float> OnValueChanged;

    private void Start()
    {
        slider.onValueChanged.AddListener(DrawStars);
        // OnEnable runs before Start, so the first reset to 3 happens before these listeners exist
        // and is reported explicitly below.
        slider.onValueChanged.AddListener((value) => { OnValueChanged?.Invoke(value); });
        DrawStars(slider.value);
        OnValueChanged?.Invoke(slider.value);
    }

    private void OnEnable()
    {
        ResetRating();
    }

    public void SetTitle(string text)
    {
        title.text = text;
    }

    private void ResetRating()
    {
        // Runs on every enable, so a reshown question starts at 3; after Start, both listeners
        // fire if this changes the value.
        slider.value = DefaultRating;
    }

    private void DrawStars(float value)
    {
        for (int i = 0; i < stars.Count; i++)
        {
            // Star i is selected when the rounded value exceeds i: a value of 3.4 rounds to 3,
            // which lights the first three stars.
            stars[i].Icon = Mathf.Round(value) > i? (AppIcons.Type.RatingSelected) : (AppIcons.Type.RatingUnselected);
            stars[i].ApplyStyle();
        }
    }


}

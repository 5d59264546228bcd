/*
 * Shows a named progress bar: Draw copies the name into the label and the value into the slider.
 * OnAwake subscribes to the digital twin loading event, so each progress update redraws the bar
 * from its Status and Progress.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LoadingBarData
{
    public string OperationName;
    public float value;
}
public class LoadingBarViewer : Viewer<LoadingBarData, NoEvents>
{
    [SerializeField] private FrontlineText operationName;
    [SerializeField] private Slider slider;
    [SerializeField] private ScriptableEventListener<ItemLoadEventData> digitalTwinLoadingProgressEvent;
    
    protected override void OnAwake()
    {
        base.OnAwake();
        digitalTwinLoadingProgressEvent.Connect(this, OnItemLoadingProgress);
    }

    public override void Draw(LoadingBarData data)
    {
        // Unity's Slider clamps the assigned value to its minimum and maximum.
        slider.value = data.value;
        operationName.text = data.OperationName;
    }

    protected override void InitEvents()
    {
    }

    private void OnItemLoadingProgress(ItemLoadEventData data)
    {
        Draw(new LoadingBarData()
        {
            OperationName = data.Status,
            value = data.Progress
        });
    }
}

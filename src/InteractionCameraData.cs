/*
 * Holds the serializable camera track for one stage of a compound interaction and plays it back by
 * time. InteractionCameraData stores a start location and an ordered list of segments, and it
 * builds an InteractionCamera from itself. The player resolves shared variables for the camera
 * manager, the lock and the builder state. On each ProcessTime call it finds the segment covering
 * the time, eases from the previous camera target to that segment's target and hands the pose to
 * the camera manager. Playback runs only while the camera is locked or the animation builder is
 * open.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Interactions;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Tools;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Представляет собой данные для одного из этапов Compound Interaction
/// Отвечает за сохранение и восстановление состояний камеры и её анимации
/// </summary>
public class InteractionCameraData : InteractionBaseData
{
    /// <summary>
    /// Начальная точка перемещения камеры
    /// </summary>
    public SerializedTransform cameraStartLocation = new SerializedTransform();
    /// <summary>
    /// Distance paired with cameraStartLocation; it becomes the start distance when no earlier
    /// moving segment precedes the active one.
    /// </summary>
    public float ZDistance;

    /// <summary>
    /// Последовательность сегментов движения камеры
    /// </summary>
    public List<InteractionCameraDataSegment> CameraDataSegments = new List<InteractionCameraDataSegment>();

    /// <summary>
    /// Конструктор по умолчанию требуется для сериализации
    /// </summary>
    public InteractionCameraData() { }

    /// <summary>
    /// Each call builds a new player initialised from this data.
    /// </summary>
    public override InteractionBase GetInteraction()
    {
        return new InteractionCamera(this);
    }

    public override (SerializedTransform, float) GetCameraStartLocation()
    {
        return (cameraStartLocation, ZDistance);
    }

    /// <summary>
    /// Returns itself so code holding the base data type can reach the segments.
    /// </summary>
    public override InteractionCameraData GetCameraData()
    {
        return this;
    }
}

/// <summary>
/// Представляет отдельный сегмент движения камеры
/// Содержит информацию о целевой позиции, повороте и параметрах анимации
/// </summary>
[UnityEngine.Scripting.Preserve]
public sealed class InteractionCameraDataSegment
{
    /// <summary>
    /// Целевая позиция камеры
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(SELVEVIK.Runtime.JsonUtils.Vector3Converter))]
    public Vector3 TargetPosition;

    /// <summary>
    /// Целевой поворот камеры
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(SELVEVIK.Runtime.JsonUtils.QuaternionConverter))]
    public Quaternion TargetRotation;

    /// <summary>
    /// Дистанция камеры до модели
    /// </summary>
    public float ZDistance;

    /// <summary>
    /// Время анимации перехода
    /// </summary>
    public float AnimationTime;

    /// <summary>
    /// Флаг, указывающий, являются ли координаты относительными модели
    /// </summary>
    public bool IsRelativeToModel;

    /// <summary>
    /// Флаг, указывающий, является ли сегмент активным (нужно ли перемещать камеру)
    /// </summary>
    public bool IsCameraMove;

    /// <summary>
    /// Конструктор по умолчанию требуется для сериализации
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    public InteractionCameraDataSegment()
    {
        TargetPosition = Vector3.zero;
        TargetRotation = Quaternion.identity;
        ZDistance = 0;
        AnimationTime = 0f;
        IsRelativeToModel = false;
        IsCameraMove = false;
    }

    /// <summary>
    /// Конструктор с параметрами
    /// </summary>
    public InteractionCameraDataSegment(Vector3 targetPosition, Quaternion targetRotation,
                                       float zDistance, float animationTime, bool isRelativeToModel, bool isCameraMove)
    {
        TargetPosition = targetPosition;
        TargetRotation = targetRotation;
        ZDistance = zDistance;
        AnimationTime = animationTime;
        IsRelativeToModel = isRelativeToModel;
        IsCameraMove = isCameraMove;
    }

    /// <summary>
    /// Equality looks only at target position, rotation and distance; AnimationTime and both flags
    /// are ignored, and ZDistance is compared with Mathf.Approximately.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is not InteractionCameraDataSegment other) return false;

        return TargetPosition == other.TargetPosition && TargetRotation == other.TargetRotation
                && Mathf.Approximately(ZDistance, other.ZDistance);
    }
}


/// <summary>
/// Класс управления анимацией камеры в режиме просмотра интеракций
/// Отвечает за восстановление состояния камеры по времени и анимацию перемещения
/// </summary>
public class InteractionCamera : InteractionBase
{
    /// <summary>
    /// Исходная позиция камеры перед воспроизведением анимации
    /// </summary>
    private SerializedTransform cameraStartLocation;
    /// <summary>
    /// Дистанция камеры до модели
    /// </summary>
    private float zDistance;

    /// <summary>
    /// Список сегментов движения камеры
    /// </summary>
    private List<InteractionCameraDataSegment> cameraDataSegments;

    /// <summary>
    /// These shared variables are resolved by name from the global scriptable data in Init.
    /// </summary>
    private ScriptableVariable<bool> isCameraLocked;
    private ScriptableVariable<SELVEVIK.RuntimeManagment.camera> mainCameraManager;
    private ScriptableVariable<bool> isAnimationBuilderOpen;
    /// <summary>
    /// Model that relative segments are placed against; when it is null, relative coordinates are
    /// used as world ones.
    /// </summary>
    private GameObject mainModel;

    public InteractionCamera(InteractionCameraData data)
    {
        Init(data);
    }

    public override void Init(InteractionBaseData baseData)
    {
        base.Init(baseData);

        Frontline.ScriptableData.GlobalScriptableData.TryToGetScriptableVariable("Main Camera Manager", out mainCameraManager);
        Frontline.ScriptableData.GlobalScriptableData.TryToGetScriptableVariable("Is Camera Locked", out isCameraLocked);
        Frontline.ScriptableData.GlobalScriptableData.TryToGetScriptableVariable("Is Animation Builder Open Variable", out isAnimationBuilderOpen);
        mainModel = GetMainModel();

        InteractionCameraData cameraData = ((InteractionCameraData)baseData);
        cameraStartLocation = cameraData.cameraStartLocation;
        zDistance = cameraData.ZDistance;

        // Subscribed before the segment checks, so lock changes are handled even when no segments
        // are kept.
        isCameraLocked.OnValueChanged += OnCameraLockChanged;

        // With a null or empty list, cameraDataSegments is not assigned, which makes
        // ShouldSkipProcessTime true and GetInteractionTime return 0.
        if (cameraData.CameraDataSegments == null)
        {
            Debug.LogError("CameraDataSegments is null");
            return;
        }
        if (cameraData.CameraDataSegments.Count <= 0)
            return;
        cameraDataSegments = cameraData.CameraDataSegments;
    }

    /// <summary>
    /// Unlocking cancels any movement in progress. Locking re-applies the pose at the stage's full
    /// duration, which is the last segment's end, or its start when isReverse mirrors the time.
    /// </summary>
    private void OnCameraLockChanged(bool state)
    {
        if (!state)
        {
            StopCamera();
            return;
        }

        ProcessTime(GetInteractionTime());
    }

    private GameObject GetMainModel()
    {
        GameObject mainModel = null;
        SELVEVIK.UIData.GetMainModel().Match(
            model => { mainModel = model; },
            () => { Debug.LogError("No model found"); }
        );

        return mainModel;
    }

    public override void ForceRender()
    {
    }

    public void StopCamera()
    {
        mainCameraManager.Value.CancelMovement();
    }

    public override void ProcessTime(float time, bool isReset = false)
    {
        if (ShouldSkipProcessTime())
            return;

        // Reverse playback mirrors the time: with a total of 6, time 1 becomes 5. Clamping keeps
        // out-of-range times on the first or last segment.
        float totalTime = GetInteractionTime();
        if (isReverse)
            time = totalTime - time;
        time = Mathf.Clamp(time, 0f, totalTime);

        var (foundSegmentIdx, segmentTime) = FindSegmentBinary(time);
        // A miss returns -1, and index 0 is also rejected here, so the first segment never moves
        // the camera. Segments with IsCameraMove false leave the camera where it is.
        if (foundSegmentIdx <= 0 || !cameraDataSegments[foundSegmentIdx].IsCameraMove)
            return;

        Vector3 startPosition;
        Quaternion startRotation;
        float startZDistance;

        (startPosition, startRotation, startZDistance) = GetStartLocation(foundSegmentIdx);

        Vector3 endPosition = cameraDataSegments[foundSegmentIdx].TargetPosition;
        Quaternion endRotation = cameraDataSegments[foundSegmentIdx].TargetRotation;
        float segmentDuration = cameraDataSegments[foundSegmentIdx].AnimationTime;

        // A zero-length segment is skipped because InOutLerp divides by the duration.
        if (segmentDuration == 0f)
            return;

        float t = InOutLerp(segmentTime, segmentDuration);

        Vector3 localPosition = Vector3.Lerp(startPosition, endPosition, t);
        Quaternion localRotation = Quaternion.Lerp(startRotation, endRotation, t);
        float cameraZDistance = Mathf.Lerp(startZDistance, cameraDataSegments[foundSegmentIdx].ZDistance, t);

        ApplyTransform(foundSegmentIdx, localPosition, localRotation, cameraZDistance);
    }

    private bool ShouldSkipProcessTime()
    {
        // Playback needs segments and either the animation builder open or the camera locked.
        return cameraDataSegments == null || cameraDataSegments.Count == 0 || (!isAnimationBuilderOpen.Value && !isCameraLocked.Value);
    }

    /// <summary>
    /// Quadratic ease-in-out: the first half rises as 0.5*(2t/d)^2, and the second half mirrors it.
    /// With a duration of 2, time 0.5 gives 0.125, time 1 gives 0.5 and time 1.5 gives 0.875.
    /// </summary>
    private float InOutLerp(float time, float duration)
    {
        if ((time /= duration * 0.5f) < 1)
        {
            return 0.5f * time * time;
        }
        return -0.5f * ((--time) * (time - 2) - 1);
    }

    /// <summary>
    /// Relative segments are converted from the model's local space to world space before the move,
    /// and the rotation is passed as Euler angles.
    /// </summary>
    private void ApplyTransform(int segmentIdx, Vector3 localPosition, Quaternion localRotation, float zDistance)
    {
        if (cameraDataSegments[segmentIdx].IsRelativeToModel && mainModel != null)
        {
            Vector3 worldPosition = mainModel.transform.TransformPoint(localPosition);
            Quaternion worldRotation = mainModel.transform.rotation * localRotation;

            mainCameraManager.Value.MoveToLocation(worldPosition, worldRotation.eulerAngles, zDistance, rotation: true);
        }
        else
        {
            mainCameraManager.Value.MoveToLocation(localPosition, localRotation.eulerAngles, zDistance, rotation: true);
        }
    }

    /// <summary>
    /// The start pose is the target of the nearest earlier segment that moves the camera. Failing
    /// that, it is the stored start location with the stage's zDistance. Failing that, it is the
    /// camera manager's current pose, with its camera's local z as the distance.
    /// </summary>
    private (Vector3 position, Quaternion rotation, float zDistance) GetStartLocation(int foundSegmentIdx)
    {
        var lastCameraSegment = cameraDataSegments
            .Take(foundSegmentIdx)
            .Reverse()
            .FirstOrDefault(segment => segment.IsCameraMove);

        if (lastCameraSegment != null)
        {
            return (lastCameraSegment.TargetPosition, lastCameraSegment.TargetRotation, lastCameraSegment.ZDistance);
        }

        if (cameraStartLocation != null)
            return ((Vector3)cameraStartLocation.position, Quaternion.Euler((Vector3)cameraStartLocation.euler), zDistance);

        Transform camTransform = mainCameraManager.Value.transform;
        return (camTransform.position, camTransform.rotation, mainCameraManager.Value.MainCamera.transform.localPosition.z);
    }

    /// <summary>
    /// Binary search over cumulative start times, where each probe sums the durations of the
    /// segments before mid. With durations 1, 2 and 3 and time 2, the first probe is index 1,
    /// spanning 1..3, which gives (1, 1). A time on a shared boundary matches whichever
    /// neighbouring segment is probed first.
    /// </summary>
    private (int foundSegmentIdx, float segmentTime) FindSegmentBinary(float time)
    {
        int left = 0;
        int right = cameraDataSegments.Count - 1;

        while (left <= right)
        {
            int mid = left + (right - left) / 2;
            float segmentStartTime = cameraDataSegments.Take(mid).Sum(seg => seg.AnimationTime);
            float segmentEndTime = segmentStartTime + cameraDataSegments[mid].AnimationTime;

            if (time >= segmentStartTime && time <= segmentEndTime)
            {
                return (mid, time - segmentStartTime);
            }

            if (time < segmentStartTime) right = mid - 1;
            else left = mid + 1;
        }

        return (-1, 0f); // Если ничего не найдено
    }

    public override float GetInteractionTime()
    {
        // The total duration is the sum of all segment times, or 0 when no segments were kept.
        return cameraDataSegments?.Sum(seg => seg.AnimationTime) ?? 0f;
    }

    public override HashSet<GameObject> GetObjects()
    {
        return null;
    }

    public override (SerializedTransform, float) GetCameraStartLocation()
    {
        return (cameraStartLocation, zDistance);
    }
}

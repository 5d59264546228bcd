/*
 * Edits a Vector3 through three NumberSliders and applies it to MainTarget and any grouped pivots,
 * either as a position or as Euler angles, in local or world space depending on isLocal. Slider
 * changes go through OnValueChange into the target and then out as onValueChanged. The reverse
 * path, UpdateValuesFromTarget, fills the sliders without notification, so reading a target never
 * writes it back. Assigning MainTarget or GroupedPivots refreshes the sliders and, for positions,
 * rescales drag sensitivity. Offsets are added when writing and removed when reading, and an
 * optional coroutine keeps the sliders following the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SELVEVIK;
using SELVEVIK.Tools;
using UnityEngine;

public class Vector3Slider : MonoBehaviour
{
    #region variables

    private Transform _mainTarget;
    private List<Transform> _groupedPivots = null;
    public Transform MainTarget
    {
        get => _mainTarget;
        set
        {
            _mainTarget = value;
            // Changing the main target empties the grouped-pivot list in place, so pivots must be
            // assigned after the target.
            _groupedPivots?.Clear();

            if (type == Type.POSITION)
                SetSensitivityByModel();

            UpdateValuesFromTarget();
        }
    }

    public List<Transform> GroupedPivots
    {
        get => _groupedPivots;
        set
        {
            _groupedPivots = value;
            if (type == Type.POSITION)
                SetSensitivityByModel();

            UpdateValuesFromTarget();
        }
    }

    public enum Type
    {
        POSITION,
        ROTATION,
    }

    [SerializeField] protected NumberSlider xSlider;
    [SerializeField] protected NumberSlider ySlider;
    [SerializeField] protected NumberSlider zSlider;

    private List<NumberSlider> sliders;
    [SerializeField] private Type type;
    [SerializeField] protected bool isLocal = true;

    protected Vector3 previousValue = Vector3.zero;

    #endregion

    #region events

    public event Action onValueChanged;
    public event Action onValueChangeEnd;
    public event Action onDragStart;
    public event Action onDragEnd;

    #endregion

    #region functions

    void Awake()
    {
        // The list is built here, so SetSensitivityByModel does no rescaling for a target assigned
        // before Awake.
        sliders = new List<NumberSlider>()
        {
            xSlider,
            ySlider,
            zSlider
        };
        foreach (var slider in sliders)
        {
            slider.onValueChanged += (f => OnValueChange());
            slider.onValueChangeEnd += (e => OnValueChangeEnd());

            slider.SetEditable(type == Type.POSITION || type == Type.ROTATION);
            slider.onDragStart += OnDragStart;
            slider.onDragEnd += OnDragEnd;
        }
        
    }
    
    public Vector3 GetVector()
    {
        return new Vector3(xSlider.Value, ySlider.Value, zSlider.Value);
    }

    protected Quaternion rotationOffset;
    protected Vector3 positionOffset;
    public Vector3 GetVectorWithOffset()
    {
        var vec = new Vector3(xSlider.Value, ySlider.Value, zSlider.Value);
        switch(type)
        {
            case Type.POSITION:
                // Example: with positionOffset (0,1,0), a target at (2,3,0) shows (2,2,0), and
                // writing (2,2,0) back puts the target at (2,3,0).
                return vec + positionOffset;
            case Type.ROTATION:
                // This is the inverse of the read path. Reading shows target × offset and writing
                // sets Euler(slider) × inverse(offset), so an unedited round trip returns the
                // original rotation.
                Quaternion quaternion = Quaternion.Euler(vec) * Quaternion.Inverse(rotationOffset);
                return quaternion.eulerAngles;
            default:
                return vec;
        }
    }

    protected void SetVector(Vector3 vec)
    {
        // The without-notify setters keep a read from the target from triggering OnValueChange and
        // writing back.
        xSlider.SetValueWithoutNotify(vec.x);
        ySlider.SetValueWithoutNotify(vec.y);
        zSlider.SetValueWithoutNotify(vec.z);
    }
    public bool Interactable
    {
        // Reports the x slider only; the setter keeps all three sliders equal.
        get => xSlider.Interactable;
        set
        {
            xSlider.Interactable = value;
            ySlider.Interactable = value;
            zSlider.Interactable = value;
        }
    }
    
    public void OnPasteVectors(Vector3 vec)
    {
        // Assigns Value on each slider instead of the without-notify setter that SetVector uses.
        xSlider.Value = vec.x;
        ySlider.Value = vec.y;
        zSlider.Value = vec.z;   
    }
    
    void OnValueChangeEnd()
    {
        onValueChangeEnd?.Invoke();
    }

    void OnValueChange()
    {
        SetValuesToTarget();
        onValueChanged?.Invoke();
    }

    void SetValuesToTarget()
    {
        switch (type)
        {
            case Type.POSITION:
                SetPositionValuesToTarget();
                break;
            case Type.ROTATION:
                SetRotationsValuesToTarget();
                break;
        }
    }

    protected virtual void SetRotationsValuesToTarget()
    {
        if(isLocal)
        {
            _mainTarget.localEulerAngles = GetVectorWithOffset();                        
            // Every grouped pivot receives the same absolute angles as the main target, not angles
            // relative to its own rotation.
            _groupedPivots?.ForEach((pivot)=>pivot.localEulerAngles = GetVectorWithOffset());
        }
        else
        {
            _mainTarget.eulerAngles = GetVectorWithOffset();
            _groupedPivots?.ForEach((pivot)=>pivot.eulerAngles = GetVectorWithOffset());                
        }
        
    }
    
    private void SetPositionValuesToTarget()
    {
        if (isLocal)
        {
            _mainTarget.localPosition = GetVectorWithOffset();
            _groupedPivots?.ForEach((pivot) => pivot.localPosition = GetVectorWithOffset());
        }
        else
        {
            _mainTarget.position = GetVectorWithOffset();
            _groupedPivots?.ForEach((pivot) => pivot.position = GetVectorWithOffset());
        }
    }

    protected virtual void UpdateValuesFromTarget()
    {
        switch (type)
        {
            case Type.POSITION:
                UpdatePositionValuesFromTarget();
                break;
            case Type.ROTATION:
                UpdateRotationValuesFromTarget();
                break;
        }
    }

    protected virtual void UpdateRotationValuesFromTarget()
    {
        Quaternion q = isLocal ? _mainTarget.localRotation * rotationOffset : _mainTarget.rotation * rotationOffset;
        SetVector(q.eulerAngles);
    }

    private void UpdatePositionValuesFromTarget()
    {
        Vector3 pos = isLocal ? _mainTarget.localPosition - positionOffset : _mainTarget.position - positionOffset;
        SetVector(pos);
    }

    private void SetSensitivityByModel()
    {
        // The expected value given to each slider is the magnitude of the target's full size.
        var objectFullSize = _mainTarget.GetObjectFullSize();
        var expectedValue = objectFullSize.size.magnitude;

        if(sliders == null)
            return;
        foreach (var slider in sliders)
        {
            slider.SetDragSensitivityByExpectedValue(expectedValue);
        }
    }

    public void SetOffsets(Vector3? positionOffset = null, Quaternion? rotationOffset = null)
    {
        // Omitted arguments reset to a zero offset and the identity rotation; the previous offsets
        // are not kept.
        this.positionOffset = positionOffset ?? Vector3.zero;
        this.rotationOffset = rotationOffset ?? Quaternion.identity;
    }
    #endregion
    #region utilities
    
    private Coroutine followTargetCo = null;

    // Deactivation stops the coroutine, so its handle no longer refers to a running loop.
    private void OnDisable()
    {
        followTargetCo = null;
    }

    public void SetFollowTarget(bool follow)
    {
        // StartCoroutine cannot run on an inactive object, so requests made while the object is
        // inactive are ignored.
        if(!gameObject.activeInHierarchy)
            return;
        if (follow)
        {
            if (followTargetCo == null)
                followTargetCo = StartCoroutine(FollowTargetLoop());
            else
                Debug.LogWarning("Already following");
        }
        else
        {
            if (followTargetCo != null)
            {
                StopCoroutine(followTargetCo);
                followTargetCo = null;
            }
        }
    }
    
    
    IEnumerator FollowTargetLoop()
    {
        while (true)
        {
            // Transform.hasChanged is not reset here, so once it is set the sliders refresh every
            // frame until other code clears the flag.
            if (_mainTarget && _mainTarget.hasChanged)
            {
                UpdateValuesFromTarget();
            }

            yield return null;
        }
    }

    private void OnDragStart()
    {
        onDragStart?.Invoke();
    }
    
    private void OnDragEnd()
    {
        onDragEnd?.Invoke();
    }
    #endregion
}

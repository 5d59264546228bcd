// Stand-in for iTween: tweens of a GameObject's position, rotation and scale described by a hash of
// arguments. Each tween is an iTween component on the object that moves it each frame (eased, after
// its delay, on the scaled or the unscaled clock), sends its oncomplete message at the end and
// removes itself. A new tween of the same kind on an object replaces the running one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInExpo,
        easeOutExpo,
    }

    private enum Kind
    {
        Move,
        Rotate,
        RotateAdd,
        Scale,
    }

    private Kind m_Kind;
    private Dictionary<string, object> m_Args;
    private Vector3 m_From;
    private Vector3 m_To;
    private Vector3 m_Applied;
    private float m_Time;
    private float m_Delay;
    private float m_Elapsed;
    private bool m_Local;
    private bool m_Started;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.Move, args);

    public static void RotateTo(GameObject target, Vector3 rotation, float time) => RotateTo(target, Hash("rotation", rotation, "time", time));

    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, Kind.Rotate, args);

    public static void RotateAdd(GameObject target, Hashtable args) => Launch(target, Kind.RotateAdd, args);

    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, Kind.Scale, args);

    /// <summary>Stops the object's tweens where they are.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Remove();
        }
    }

    /// <summary>Stops every tween.</summary>
    public static void Stop()
    {
        foreach (iTween tween in FindObjectsOfType<iTween>(true))
        {
            tween.Remove();
        }
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        foreach (iTween running in target.GetComponents<iTween>().Where(t => t.m_Kind == kind))
        {
            running.Remove();
        }
        iTween tween = target.AddComponent<iTween>();
        tween.m_Kind = kind;
        tween.m_Args = args.Keys.Cast<object>().ToDictionary(k => k.ToString().ToLowerInvariant(), k => args[k]);
        tween.m_Time = tween.Float("time", 1f);
        tween.m_Delay = tween.Float("delay", 0f);
        tween.m_Local = tween.m_Args.TryGetValue("islocal", out object local) ? (bool)local : kind == Kind.Scale;
    }

    private void Update()
    {
        m_Elapsed += Bool("ignoretimescale") ? Time.unscaledDeltaTime : Time.deltaTime;
        if (m_Elapsed < m_Delay)
        {
            return;
        }
        if (!m_Started)
        {
            m_Started = true;
            Begin();
        }
        float t = m_Time > 0f ? Mathf.Clamp01((m_Elapsed - m_Delay) / m_Time) : 1f;
        Apply(EaseCurve.Evaluate(EaseOf(), t));
        if (t >= 1f)
        {
            Remove();
            if (m_Args.TryGetValue("oncomplete", out object message))
            {
                GameObject receiver = m_Args.TryGetValue("oncompletetarget", out object target) ? (GameObject)target : gameObject;
                receiver.SendMessage((string)message, m_Args.TryGetValue("oncompleteparams", out object value) ? value : null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>Reads the start from the object and the end from the arguments (a whole vector, or single axes).</summary>
    private void Begin()
    {
        switch (m_Kind)
        {
            case Kind.Move:
                m_From = m_Local ? transform.localPosition : transform.position;
                m_To = End("position", m_From, t => m_Local ? t.localPosition : t.position);
                break;
            case Kind.Rotate:
                m_From = m_Local ? transform.localEulerAngles : transform.eulerAngles;
                m_To = End("rotation", m_From, t => m_Local ? t.localEulerAngles : t.eulerAngles);
                m_To = new Vector3(m_From.x + Mathf.DeltaAngle(m_From.x, m_To.x), m_From.y + Mathf.DeltaAngle(m_From.y, m_To.y), m_From.z + Mathf.DeltaAngle(m_From.z, m_To.z));
                break;
            case Kind.RotateAdd:
                m_From = Vector3.zero;
                m_To = End("amount", Vector3.zero, null);
                break;
            case Kind.Scale:
                m_From = transform.localScale;
                m_To = End("scale", m_From, t => t.localScale);
                break;
        }
    }

    private void Apply(float eased)
    {
        Vector3 value = Vector3.LerpUnclamped(m_From, m_To, eased);
        switch (m_Kind)
        {
            case Kind.Move when m_Local:
                transform.localPosition = value;
                break;
            case Kind.Move:
                transform.position = value;
                break;
            case Kind.Rotate when m_Local:
                transform.localRotation = Quaternion.Euler(value);
                break;
            case Kind.Rotate:
                transform.rotation = Quaternion.Euler(value);
                break;
            case Kind.RotateAdd:
                transform.Rotate(value - m_Applied, m_Args.TryGetValue("space", out object space) ? (Space)space : Space.Self);
                m_Applied = value;
                break;
            case Kind.Scale:
                transform.localScale = value;
                break;
        }
    }

    private Vector3 End(string vectorKey, Vector3 current, Func<Transform, Vector3> fromTransform)
    {
        if (m_Args.TryGetValue(vectorKey, out object whole))
        {
            return whole is Transform t ? fromTransform(t) : (Vector3)whole;
        }
        return new Vector3(Float("x", current.x), Float("y", current.y), Float("z", current.z));
    }

    private Ease EaseOf()
    {
        object ease = m_Args.TryGetValue("easetype", out object value) ? value : EaseType.easeOutExpo;
        switch (ease is EaseType type ? type : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString()))
        {
            case EaseType.linear: return Ease.Linear;
            case EaseType.easeInExpo: return Ease.InExpo;
            default: return Ease.OutExpo;
        }
    }

    /// <summary>Stops at once (no more updates this frame) and goes.</summary>
    private void Remove()
    {
        enabled = false;
        Destroy(this);
    }

    private float Float(string key, float fallback) => m_Args.TryGetValue(key, out object value) ? Convert.ToSingle(value) : fallback;

    private bool Bool(string key) => m_Args.TryGetValue(key, out object value) && (bool)value;
}

// Replacement for the LeanTween library (not its code), written from the scripts' calls: tweens
// advance with the host's frames and end with the objects they move.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject m_target;
    internal readonly float m_time;
    internal Action m_begin;
    internal Action<float> m_apply;
    internal Action<float> m_onUpdate;
    private Action m_onComplete;
    private Func<float, float> m_ease = t => t;
    private float m_elapsed;
    private int m_loops = 1;
    private bool m_begun;

    internal LTDescr(GameObject target, float time)
    {
        m_target = target;
        m_time = time;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        m_onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }

    public LTDescr setEaseInOutSine()
    {
        m_ease = t => (float)(1 - Math.Cos(Math.PI * t)) / 2;
        return this;
    }

    public LTDescr setEaseOutCirc()
    {
        m_ease = t => (float)Math.Sqrt(1 - (t - 1) * (t - 1));
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        m_elapsed = -delay;
        return this;
    }

    /// <summary>
    /// The number of runs from the same start; -1 repeats for ever.
    /// </summary>
    public LTDescr setRepeat(int repeat)
    {
        m_loops = repeat;
        return this;
    }

    /// <summary>
    /// Advances the tween; true once it has finished.
    /// </summary>
    internal bool Step(float deltaTime)
    {
        if ((m_elapsed += deltaTime) < 0)
            return false;
        if (!m_begun)
        {
            m_begun = true;
            m_begin?.Invoke();
        }
        float t = m_time <= 0 ? 1 : Math.Min(m_elapsed / m_time, 1);
        m_apply(m_ease(t));
        if (t < 1)
            return false;
        if (m_loops < 0 || --m_loops > 0)
        {
            m_elapsed -= m_time;
            return false;
        }
        m_onComplete?.Invoke();
        return true;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> s_tweens = new List<LTDescr>();

    private static LTDescr Add(LTDescr tween)
    {
        s_tweens.Add(tween);
        return tween;
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        var tween = new LTDescr(gameObject, time);
        tween.m_apply = e => tween.m_onUpdate?.Invoke(from + (to - from) * e);
        return Add(tween);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        var from = Vector3.zero;
        return Add(new LTDescr(gameObject, time) { m_begin = () => from = t.position, m_apply = e => t.position = Vector3.LerpUnclamped(from, to, e) });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        var from = Vector3.zero;
        return Add(new LTDescr(gameObject, time) { m_begin = () => from = t.localPosition, m_apply = e => t.localPosition = Vector3.LerpUnclamped(from, to, e) });
    }

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        float from = 0;
        return Add(new LTDescr(gameObject, time) { m_begin = () => from = t.localScale.x, m_apply = e => t.localScale = new Vector3(from + (to - from) * e, t.localScale.y, t.localScale.z) });
    }

    /// <summary>
    /// Turns by add degrees about a world axis.
    /// </summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var t = gameObject.transform;
        var from = Quaternion.identity;
        return Add(new LTDescr(gameObject, time) { m_begin = () => from = t.rotation, m_apply = e => t.rotation = Quaternion.AngleAxis(add * e, axis) * from });
    }

    /// <summary>
    /// Turns by add degrees about the object's own axis.
    /// </summary>
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var t = gameObject.transform;
        var from = Quaternion.identity;
        return Add(new LTDescr(gameObject, time) { m_begin = () => from = t.localRotation, m_apply = e => t.localRotation = from * Quaternion.AngleAxis(add * e, axis) });
    }

    public static void cancel(GameObject gameObject) => s_tweens.RemoveAll(tween => ReferenceEquals(tween.m_target, gameObject));

    internal static void Step(float deltaTime)
    {
        foreach (var tween in s_tweens.ToArray())
        {
            if (s_tweens.Contains(tween) && (tween.m_target == null || tween.Step(deltaTime)))
                s_tweens.Remove(tween);
        }
    }
}

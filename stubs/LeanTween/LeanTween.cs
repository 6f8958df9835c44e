// Stand-in for LeanTween: value, move, moveY and alpha tweens with easing and delay, advanced by
// Engine each frame; a finished tween, or one whose object is gone, is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutQuad, easeInOutQuad }

public class LTDescr
{
    internal GameObject target;
    internal float startTime, duration, delay;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action begin;
    internal Action<float> apply;
    bool begun;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setDelay(float d) { delay = d; return this; }

    internal bool Tick()
    {
        float elapsed = Time.time - startTime - delay;
        if (elapsed < 0) return true;
        if (!begun) { begun = true; if (begin != null) begin(); }
        float p = duration <= 0 ? 1 : Mathf.Clamp(elapsed / duration, 0, 1);
        float e = ease == LeanTweenType.easeOutQuad ? 1 - (1 - p) * (1 - p)
            : ease == LeanTweenType.easeInOutQuad ? (p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p)) : p;
        apply(e);
        return p < 1;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject target, float time, Action<float> apply, Action begin = null)
    {
        LTDescr d = new LTDescr { target = target, startTime = Time.time, duration = time, apply = apply, begin = begin };
        tweens.Add(d);
        return d;
    }

    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        return Add(go, time, e => callback(Mathf.Lerp(from, to, e)));
    }

    public static LTDescr value(GameObject go, Action<Color> callback, Color from, Color to, float time)
    {
        return Add(go, time, e => callback(Color.Lerp(from, to, e)));
    }

    public static LTDescr value(GameObject go, Action<Vector2> callback, Vector2 from, Vector2 to, float time)
    {
        return Add(go, time, e => callback(Vector3.Lerp(from, to, e)));
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        Vector3 from = go.transform.position;
        return Add(go, time, e => go.transform.position = Vector3.Lerp(from, to, e), () => from = go.transform.position);
    }

    public static LTDescr moveY(GameObject go, float to, float time)
    {
        float from = go.transform.position.y;
        return Add(go, time, e => { Vector3 p = go.transform.position; go.transform.position = new Vector3(p.x, Mathf.Lerp(from, to, e), p.z); },
            () => from = go.transform.position.y);
    }

    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        UnityEngine.UI.Image img = rt.GetComponent<UnityEngine.UI.Image>();
        float from = img.color.a;
        return Add(rt.gameObject, time, e => { Color c = img.color; c.a = Mathf.Lerp(from, to, e); img.color = c; }, () => from = img.color.a);
    }

    public static bool isTweening(GameObject go) { return tweens.Exists(t => t.target == go); }

    public static void cancel(GameObject go) { tweens.RemoveAll(t => t.target == go); }

    public static void cancelAll() { tweens.Clear(); }

    internal static void Tick()
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            try
            {
                if (!t.target || !t.Tick()) tweens.Remove(t);
            }
            catch (Exception e)
            {
                tweens.Remove(t);
                Console.WriteLine("Exception in a tween on " + t.target.name + ": " + e.GetType().Name + ": " + e.Message);
            }
        }
    }
}

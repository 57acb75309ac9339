/*
 * Stand-in for LeanTween (the tween engine plug-in): the tweens src/ starts reach their end value
 * after their time, easing on the way, then call setOnComplete; setOnUpdate gets each value. A
 * hidden runner component (created on first use, kept across scenes) steps them every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutCubic, easeInOutCubic, easeInOutQuad }

public class LTDescr
{
    internal GameObject target;
    internal float time, passed;
    internal bool ignoreTimeScale;
    internal Func<float, float> apply; // sets the value at eased progress k, returns it
    LeanTweenType ease = LeanTweenType.linear;
    Action onComplete;
    Action<float> onUpdate;

    public LTDescr setEase(LeanTweenType e) { ease = e; return this; }
    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
    public LTDescr setOnUpdate(Action<float> a) { onUpdate = a; return this; }
    public LTDescr setIgnoreTimeScale(bool b) { ignoreTimeScale = b; return this; }

    // Advances by dt; true once done (the end value set and onComplete called).
    internal bool Step(float dt)
    {
        passed += dt;
        float k = time <= 0 ? 1 : Mathf.Clamp01(passed / time);
        float v = apply(Ease(k));
        onUpdate?.Invoke(v);
        if (k < 1) return false;
        onComplete?.Invoke();
        return true;
    }

    float Ease(float k)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutCubic: return 1 - (1 - k) * (1 - k) * (1 - k);
            case LeanTweenType.easeInOutCubic: return k < .5f ? 4 * k * k * k : 1 - (float)Math.Pow(2 - 2 * k, 3) / 2;
            case LeanTweenType.easeInOutQuad: return k < .5f ? 2 * k * k : 1 - (2 - 2 * k) * (2 - 2 * k) / 2;
            default: return k;
        }
    }
}

public class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTweenRunner runner;

    static float Lerp(float a, float b, float k) => a + (b - a) * k;
    static Vector3 Lerp(Vector3 a, Vector3 b, float k) => new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));

    static LTDescr Add(GameObject go, float time, Func<float, float> apply)
    {
        if (runner == null)
        {
            GameObject host = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(host);
            runner = host.AddComponent<LeanTweenRunner>();
        }
        LTDescr d = new LTDescr { target = go, time = time, apply = apply };
        tweens.Add(d);
        return d;
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        Transform t = go.transform; float from = t.localPosition.x;
        return Add(go, time, k => { Vector3 p = t.localPosition; p.x = Lerp(from, to, k); t.localPosition = p; return p.x; });
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        Transform t = go.transform; float from = t.localPosition.y;
        return Add(go, time, k => { Vector3 p = t.localPosition; p.y = Lerp(from, to, k); t.localPosition = p; return p.y; });
    }

    // Moves the anchored position's y, as LeanTween does for a RectTransform.
    public static LTDescr moveY(RectTransform rt, float to, float time)
    {
        float from = rt.anchoredPosition.y;
        return Add(rt.gameObject, time, k => { Vector2 p = rt.anchoredPosition; p.y = Lerp(from, to, k); rt.anchoredPosition = p; return p.y; });
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform; Vector3 from = t.localPosition;
        return Add(go, time, k => { t.localPosition = Lerp(from, to, k); return k; });
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform; Vector3 from = t.localScale;
        return Add(go, time, k => { t.localScale = Lerp(from, to, k); return k; });
    }

    public static LTDescr value(GameObject go, float from, float to, float time) => Add(go, time, k => Lerp(from, to, k));

    // Drops every tween on go without completing it.
    public static void cancel(GameObject go) => tweens.RemoveAll(d => d.target == go);

    internal static void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d)) continue; // cancelled by an earlier callback this frame
            if (d.target == null || d.Step(d.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime))
                tweens.Remove(d);
        }
    }
}

class LeanTweenRunner : MonoBehaviour
{
    void Update() => LeanTween.Update();
}

// Stand-in for the iTween tweening library (not the real library): each tween is an iTween component on its target, advanced in its own Update.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only four ease types, unlike iTween, which has many more; Ease treats any value it does not
    /// match as linear.
    /// </summary>
    public enum EaseType { easeInExpo, easeOutExpo, linear, easeOutBack }

    /// <summary>
    /// No plain loop type, unlike iTween, which also has loop; this stub can only stop or
    /// ping-pong.
    /// </summary>
    public enum LoopType { none, pingPong }

    enum Kind { Value, Move, Scale, Rotate, Color }

    Kind m_Kind;
    Hashtable m_Args;
    float m_Time, m_Delay, m_Waited, m_RunningTime, m_Percentage;
    EaseType m_Ease;
    LoopType m_Loop;
    bool m_Local, m_Unscaled, m_Running, m_Seen, m_Reverse, m_Restarting, m_Disposed;
    float[] m_From, m_To, m_Current = new float[4];

    #region API
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable(args.Length / 2);
        // An odd trailing argument is silently dropped here, unlike iTween, which logs an error
        // and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) hash.Add(args[i], args[i + 1]);
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        if (!args.Contains("easetype")) args["easetype"] = EaseType.linear;
        Launch(target, args, Kind.Value);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Clean(args), Kind.Move); }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Clean(args), Kind.Scale); }

    // Sets the given scale at once and tweens back to the scale the object had.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        args = Clean(args);
        var t = target.transform;
        var original = t.localScale;
        t.localScale = VectorArg(args, "scale", original);
        args["scale"] = original;
        Launch(target, args, Kind.Scale);
    }

    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Clean(args), Kind.Rotate); }

    public static void ColorTo(GameObject target, Color color, float time) { ColorTo(target, Hash("color", color, "time", time)); }
    public static void ColorTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        if (Get(args, "includechildren", true))
            foreach (Transform child in target.transform) ColorTo(child.gameObject, (Hashtable)args.Clone());
        if (!args.Contains("easetype")) args["easetype"] = EaseType.linear;
        Launch(target, args, Kind.Color);
    }

    public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
    public static void FadeTo(GameObject target, Hashtable args) { ColorTo(target, AlphaToA(args)); }

    public static void MoveUpdate(GameObject target, Vector3 position, float time) { MoveUpdate(target, Hash("position", position, "time", time)); }
    public static void MoveUpdate(GameObject target, Hashtable args)
    {
        args = Clean(args);
        var t = target.transform;
        bool local = Get(args, "islocal", false);
        var current = local ? t.localPosition : t.position;
        var next = Damp(current, VectorArg(args, "position", current), UpdateTime(args));
        if (local) t.localPosition = next; else t.position = next;
    }

    public static void ScaleUpdate(GameObject target, Vector3 scale, float time) { ScaleUpdate(target, Hash("scale", scale, "time", time)); }
    public static void ScaleUpdate(GameObject target, Hashtable args)
    {
        args = Clean(args);
        var t = target.transform;
        t.localScale = Damp(t.localScale, VectorArg(args, "scale", t.localScale), UpdateTime(args));
    }

    public static void ColorUpdate(GameObject target, Color color, float time) { ColorUpdate(target, Hash("color", color, "time", time)); }
    public static void ColorUpdate(GameObject target, Hashtable args)
    {
        args = Clean(args);
        if (Get(args, "includechildren", true))
            foreach (Transform child in target.transform) ColorUpdate(child.gameObject, args);
        var current = GetColor(target);
        if (current == null) return;
        var c = current.Value;
        var to = ColorArg(args, c);
        float time = UpdateTime(args);
        SetColor(target, new Color(Damp(c.r, to.r, time), Damp(c.g, to.g, time), Damp(c.b, to.b, time), Damp(c.a, to.a, time)));
    }

    public static void FadeUpdate(GameObject target, Hashtable args) { ColorUpdate(target, AlphaToA(args)); }

    // Removes every tween on the object; safe from inside a tween's own callbacks.
    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>()) tween.Dispose();
    }
    #endregion

    #region Launch and arguments
    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        var tween = target.AddComponent<iTween>();
        tween.m_Kind = kind;
        tween.m_Args = args;
        tween.m_Time = Get(args, "time", 1f);
        tween.m_Delay = Get(args, "delay", 0f);
        tween.m_Ease = Get(args, "easetype", EaseType.easeOutExpo);
        tween.m_Loop = Get(args, "looptype", LoopType.none);
        tween.m_Local = Get(args, "islocal", false);
        tween.m_Unscaled = Get(args, "ignoretimescale", false);
        // A zero-length tween without delay or loop applies its end value at once.
        if (tween.m_Time <= 0f && tween.m_Delay <= 0f && tween.m_Loop == LoopType.none)
        {
            tween.TweenStart();
            tween.m_Percentage = 1f;
            if (tween.m_Running) tween.TweenComplete();
        }
    }

    // Keys to lower case, ints and doubles to floats (as iTween does).
    static Hashtable Clean(Hashtable args)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry e in args)
        {
            var v = e.Value;
            if (v is int i) v = (float)i;
            else if (v is double d) v = (float)d;
            clean[e.Key.ToString().ToLowerInvariant()] = v;
        }
        return clean;
    }

    static Hashtable AlphaToA(Hashtable args)
    {
        args = Clean(args);
        if (args.Contains("alpha")) args["a"] = args["alpha"];
        return args;
    }

    static T Get<T>(Hashtable args, string key, T fallback)
    {
        var v = args[key];
        if (v == null) return fallback;
        if (v is T t) return t;
        return (T)Convert.ChangeType(v, typeof(T));
    }

    static Vector3 VectorArg(Hashtable args, string key, Vector3 current)
    {
        if (args[key] is Vector3 v) return v;
        return new Vector3(Get(args, "x", current.x), Get(args, "y", current.y), Get(args, "z", current.z));
    }

    static Color ColorArg(Hashtable args, Color current)
    {
        if (args["color"] is Color c) return c;
        return new Color(Get(args, "r", current.r), Get(args, "g", current.g), Get(args, "b", current.b), Get(args, "a", current.a));
    }

    static float UpdateTime(Hashtable args) { return Get(args, "time", 1f) * 0.05f; }

    static Color? GetColor(GameObject go)
    {
        var renderer = go.GetComponent<Renderer>();
        if (renderer != null) return renderer.material.color;
        var light = go.GetComponent<Light>();
        if (light != null) return light.color;
        return null;
    }

    static void SetColor(GameObject go, Color c)
    {
        var renderer = go.GetComponent<Renderer>();
        if (renderer != null) { renderer.material.color = c; return; }
        var light = go.GetComponent<Light>();
        if (light != null) light.color = c;
    }
    #endregion

    #region Running
    void Update()
    {
        if (m_Disposed) return;
        float dt = m_Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!m_Running)
        {
            if (m_Waited < m_Delay)
            {
                if (m_Seen) m_Waited += dt;
                m_Seen = true;
                if (m_Waited >= m_Delay) TweenStart();
                return;
            }
            TweenStart();
            if (!m_Running) return;
        }
        if (m_Reverse ? m_Percentage > 0f : m_Percentage < 1f)
        {
            Apply();
            Callback("onupdate");
            if (!m_Running) return;
            m_RunningTime += dt;
            float p = m_Time > 0f ? m_RunningTime / m_Time : 1f;
            m_Percentage = m_Reverse ? 1f - p : p;
        }
        else TweenComplete();
    }

    void TweenStart()
    {
        if (!m_Restarting)
        {
            ConflictCheck();
            if (m_Disposed) return;
            GenerateTargets();
        }
        m_Restarting = false;
        m_Running = true;
    }

    void TweenComplete()
    {
        m_Running = false;
        m_Percentage = m_Percentage > 0.5f ? 1f : 0f;
        Apply();
        if (m_Kind == Kind.Value) Callback("onupdate");
        if (m_Loop == LoopType.none || m_Disposed) Dispose();
        else TweenLoop();
        Callback("oncomplete");
    }

    void TweenLoop()
    {
        m_Reverse = !m_Reverse;
        m_RunningTime = 0f;
        m_Restarting = true;
        m_Waited = 0f;
        m_Seen = true;
        if (m_Delay <= 0f) TweenStart();
    }

    // A newer tween of the same kind on the object replaces a running one; an identical one gives way.
    void ConflictCheck()
    {
        foreach (var other in gameObject.GetComponents<iTween>())
        {
            // Value tweens only call back; like iTween's, they never stop one another.
            if (other == this || !other.m_Running || other.m_Kind != m_Kind || m_Kind == Kind.Value) continue;
            if (SameArgs(other.m_Args)) { Dispose(); return; }
            other.Dispose();
        }
    }

    bool SameArgs(Hashtable other)
    {
        if (other.Count != m_Args.Count) return false;
        foreach (DictionaryEntry e in m_Args)
            if (!other.Contains(e.Key) || !Equals(other[e.Key], e.Value)) return false;
        return true;
    }

    void GenerateTargets()
    {
        var t = transform;
        switch (m_Kind)
        {
            case Kind.Value:
                m_From = ToArray(m_Args["from"]);
                m_To = ToArray(m_Args["to"]);
                break;
            case Kind.Move:
                var position = m_Local ? t.localPosition : t.position;
                m_From = ToArray(position);
                m_To = ToArray(VectorArg(m_Args, "position", position));
                break;
            case Kind.Scale:
                m_From = ToArray(t.localScale);
                m_To = ToArray(VectorArg(m_Args, "scale", t.localScale));
                break;
            case Kind.Rotate:
                var euler = m_Local ? t.localEulerAngles : t.eulerAngles;
                m_From = ToArray(euler);
                m_To = ToArray(VectorArg(m_Args, "rotation", euler));
                for (int i = 0; i < 3; ++i) m_To[i] = Clerp(m_From[i], m_To[i], 1f);
                break;
            case Kind.Color:
                var color = GetColor(gameObject) ?? new Color(0f, 0f, 0f, 0f);
                m_From = ToArray(color);
                m_To = ToArray(ColorArg(m_Args, color));
                break;
        }
    }

    void Apply()
    {
        for (int i = 0; i < 4; ++i)
            m_Current[i] = m_Percentage == 1f ? m_To[i] : Ease(m_Ease, m_From[i], m_To[i], m_Percentage);
        var v = new Vector3(m_Current[0], m_Current[1], m_Current[2]);
        var t = transform;
        switch (m_Kind)
        {
            case Kind.Move: if (m_Local) t.localPosition = v; else t.position = v; break;
            case Kind.Scale: t.localScale = v; break;
            case Kind.Rotate: if (m_Local) t.localRotation = Quaternion.Euler(v); else t.rotation = Quaternion.Euler(v); break;
            case Kind.Color: SetColor(gameObject, new Color(m_Current[0], m_Current[1], m_Current[2], m_Current[3])); break;
        }
    }

    void Callback(string key)
    {
        var callback = m_Args[key];
        if (callback == null) return;
        switch (callback)
        {
            case string method:
                var target = m_Args[key + "target"] as GameObject ?? gameObject;
                // Any "params" argument is ignored, unlike iTween, which sends it along with the
                // message.
                target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
                break;
            case Action action: action(); break;
            case Action<float> f: f(m_Current[0]); break;  // a value tween's onupdate
        }
    }

    void Dispose()
    {
        if (m_Disposed) return;
        m_Disposed = true;
        m_Running = false;
        Destroy(this);
    }
    #endregion

    #region Maths
    static float[] ToArray(object v)
    {
        switch (v)
        {
            case Vector3 v3: return new[] { v3.x, v3.y, v3.z, 0f };
            case Color c: return new[] { c.r, c.g, c.b, c.a };
            default: return new[] { Convert.ToSingle(v), 0f, 0f, 0f };
        }
    }

    static Vector3 Damp(Vector3 current, Vector3 target, float time)
    {
        return new Vector3(Damp(current.x, target.x, time), Damp(current.y, target.y, time), Damp(current.z, target.z, time));
    }

    // Unity's SmoothDamp from rest for one frame, as iTween's *Update calls use it; a time of 0 sets the target.
    static float Damp(float current, float target, float smoothTime)
    {
        if (smoothTime <= 0f) return target;
        float omega = 2f / smoothTime;
        float x = omega * Time.deltaTime;
        float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
        float change = current - target;
        float output = target + (change + omega * change * Time.deltaTime) * exp;
        return (target - current > 0f) == (output > target) ? target : output;
    }

    // Shortest way round between two angles in degrees.
    static float Clerp(float start, float end, float value)
    {
        const float half = 180f;
        if (end - start < -half) return start + (360f - start + end) * value;
        if (end - start > half) return start - (360f - end + start) * value;
        return start + (end - start) * value;
    }

    static float Ease(EaseType type, float start, float end, float v)
    {
        const float s = 1.70158f;
        float d = end - start;
        switch (type)
        {
            case EaseType.easeInExpo: return d * MathF.Pow(2f, 10f * (v - 1f)) + start;
            case EaseType.easeOutExpo: return d * (-MathF.Pow(2f, -10f * v) + 1f) + start;
            case EaseType.easeOutBack: v -= 1f; return d * (v * v * ((s + 1f) * v + s) + 1f) + start;
            default: return start + d * v;  // linear
        }
    }
    #endregion
}

// Stand-in for the NGUI toolkit's interaction parts (not the real library): buttons, button messages, grid, input, popup list, event delegates, spring panel.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public void Execute()
    {
        if (mCallback != null) { mCallback(); return; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
        var method = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        try { method.Invoke(mTarget, null); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (var d in list)
            if (d.mCallback == callback) return d;
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray()) d.Execute();
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>
    /// Runs only if the component is enabled. NGUI's UIButton also checks isEnabled, which requires
    /// an enabled collider.
    /// </summary>
    void OnClick()
    {
        if (current != null || !enabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    /// <summary>
    /// Only the click trigger is handled here. NGUI's UIButtonMessage can also send on press,
    /// release, double-click and hover.
    /// </summary>
    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        if (target == null) target = gameObject;
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    void Start()
    {
        Reposition();
    }

    // Places the active children in child order in one row (or column), keeping their z.
    public void Reposition()
    {
        int x = 0;
        var t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            var child = t.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, 0f, z)
                : new Vector3(0f, 0f - cellHeight * x, z);
            ++x;
        }
    }
}

/// <summary>
/// Holds only the label. NGUI's UIInput also keeps the typed value and raises onSubmit and
/// onChange.
/// </summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] protected string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            if (value == null || current == this) return;
            var before = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = before; }
        }
    }
}

// NGUI springs a dragged panel back into place: switched on, it eases its object back to where it rested.
public class SpringPanel : MonoBehaviour
{
    const float Strength = 8f;
    Vector3 m_Target;

    /// <summary>
    /// The target is fixed at the Awake position. NGUI's SpringPanel has a public target set
    /// through SpringPanel.Begin.
    /// </summary>
    void Awake() { m_Target = transform.localPosition; }

    void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, m_Target, Mathf.Clamp01(Strength * Time.deltaTime));
        if ((transform.localPosition - m_Target).magnitude < 0.5f)
        {
            transform.localPosition = m_Target;
            enabled = false;
        }
    }
}

using UnityEngine;
using System;

/// <summary>
/// Base of the UI panels: open and close, and a lock so that one button push is handled at a time.
/// </summary>
public class UIController : MonoBehaviour
{
    public event Action OnClose;

    private bool m_ButtonLock = false;

    public bool ButtonLock { get { return m_ButtonLock; } set { m_ButtonLock = value; } }

    /// <summary>
    /// The UIRoot above this panel, or null.
    /// </summary>
    public UIRoot Root
    {
        get { return NGUITools.FindInParents<UIRoot>(gameObject); }
    }

    public virtual void Open()
    {
        gameObject.SetActive(true);
        ButtonLock = false;
        OnEnter();
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
        if (OnClose != null)
        {
            OnClose();
        }
    }

    protected virtual void OnEnter()
    {
    }

    /// <summary>
    /// Ignored while locked; otherwise locks and runs the action. The caller releases the lock.
    /// </summary>
    protected void OnButtonPush(Action action)
    {
        if (ButtonLock)
        {
            return;
        }
        ButtonLock = true;
        action();
    }
}

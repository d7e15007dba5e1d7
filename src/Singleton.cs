using UnityEngine;

/// <summary>
/// One instance per manager type: the last one to awake, or the one found in the scene.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    public static T I
    {
        get
        {
            // A destroyed instance compares equal to null, so it is looked up again.
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Like I, but creates an object holding T when the scene has none.
    /// </summary>
    public static T GetInstance()
    {
        if (I == null)
        {
            m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
        }
        return m_Instance;
    }

    protected virtual void Awake()
    {
        m_Instance = this as T;
        Init();
    }

    protected virtual void Init()
    {
    }
}

using UnityEngine;

/// <summary>
/// Carries the background along with the run, so it keeps its place in front of the camera.
/// </summary>
public class BackgroundPlayer : MonoBehaviour
{
    [SerializeField]
    private Transform m_Target;

    private Vector3 m_Offset;

    private void Awake()
    {
        m_Offset = transform.position - m_Target.position;
    }

    /// <summary>
    /// Back to the start place relative to the target, so a reset in mid-run (a theme change)
    /// does not leave the background behind.
    /// </summary>
    public void Reset()
    {
        transform.position = m_Target.position + m_Offset;
    }

    public void Move(Vector3 distance)
    {
        transform.position += distance;
    }
}

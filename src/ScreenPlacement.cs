/*
 * Places this object at a screen-anchored world position taken from m_Camera's viewport: a corner,
 * an edge or the centre, plus an m_ScreenPosition offset. The placement runs in Awake. Because of
 * ExecuteInEditMode, Update repeats it in the editor, and it repeats during play only when
 * updateAlways is set. The result is also kept in m_DefaultPosition.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ScreenPlacement : MonoBehaviour
{

    public Camera m_Camera;
    //UI配置用
    public enum HORIZONTAL_ALIGN
    {
        NONE = 0,
        SCREEN_LEFT,
        SCREEN_RIGHT,
        SCREEN_CENTER
    }
    public enum VERTICAL_ALIGN
    {
        NONE = 0,
        SCREEN_TOP,
        SCREEN_BOTTOM,
        SCREEN_CENTER
    }
    public HORIZONTAL_ALIGN m_HorizontalState;
    public VERTICAL_ALIGN m_VerticalState;
    public Vector3 m_ScreenPosition;

    private Vector2 m_ScreenSize;
    private Vector3 m_ViewportPosition;
    private Vector3 m_WorldPosition;
    public Vector3 m_DefaultPosition;

    [SerializeField]
    private bool updateAlways = false;

    [SerializeField]
    private bool enabledZ = true;

    protected void Awake()
    {
        _Reposition();
    }

    /// <summary>
    /// NONE matches no case and keeps 0, so it behaves like left or bottom.
    /// </summary>
    private void _Reposition()
    {
        // 配置位置のチェック
        float h_parameter = 0;
        float v_parameter = 0;
        switch (m_HorizontalState)
        {
            case HORIZONTAL_ALIGN.SCREEN_RIGHT:
                h_parameter = 1;
                break;
            case HORIZONTAL_ALIGN.SCREEN_CENTER:
                h_parameter = 0.5f;
                break;
            case HORIZONTAL_ALIGN.SCREEN_LEFT:
                h_parameter = 0;
                break;
        }

        switch (m_VerticalState)
        {
            case VERTICAL_ALIGN.SCREEN_TOP:
                v_parameter = 1;
                break;
            case VERTICAL_ALIGN.SCREEN_CENTER:
                v_parameter = 0.5f;
                break;
            case VERTICAL_ALIGN.SCREEN_BOTTOM:
                v_parameter = 0;
                break;
        }

        // 配置
        if (m_Camera == null)
        {
            return;
        }
        m_ViewportPosition =  new Vector3(h_parameter, v_parameter, 0);
        // Viewport (1, 1) is the top-right corner. With offset (-50, -30), that corner's world x
        // and y shift by those amounts.
        m_WorldPosition = m_Camera.ViewportToWorldPoint(m_ViewportPosition);
        if (enabledZ) {
            // The z comes from the offset alone, not from the camera. An offset z of 0 gives z =
            // -500.
            m_DefaultPosition = new Vector3(m_WorldPosition.x + m_ScreenPosition.x, m_WorldPosition.y + m_ScreenPosition.y, m_ScreenPosition.z - 500);
        } else {
            // Keeps the current z so only x and y follow the screen.
            m_DefaultPosition = new Vector3(m_WorldPosition.x + m_ScreenPosition.x, m_WorldPosition.y + m_ScreenPosition.y, transform.position.z);
        }
        transform.position = m_DefaultPosition;
    }

    protected void Update()
    {
        // In the editor this repositions on every update, so inspector changes show at once.
        if (!Application.isPlaying || updateAlways)
        {
            _Reposition();
        }
    }
}

/*
 * Lets a grid panel be dragged horizontally and reports how far it moved when the press ends.
 * OnPress records the panel's starting local x and the time on press-down. OnDrag moves the panel
 * by the pointer's world-space movement between events. On release, OnRelease receives the
 * distance moved, or zero if the press lasted too long.
 */
using UnityEngine;

public class DraggablePanel : MonoBehaviour
{
    /// <summary>
    /// どのくらい時間が経ってたら、引きずりによるスワイプを無効とみなすかの閾値
    /// </summary>
    private const float SWIPE_TIME_MARGIN = 0.75f;

    public delegate void OnReleaseDelegate(float moveDiff);
    /// <summary>
    /// Called once per release with the local-x distance. For example, a press at x=0 released at
    /// x=-120 within 0.75 s passes -120.
    /// </summary>
    public OnReleaseDelegate OnRelease;
    private float startPosition;
    private float startTime;
    /// <summary>
    /// Vector2.zero marks "no previous touch", so the first OnDrag after a press only records a
    /// position.
    /// </summary>
    private Vector2 m_PrevTouchPosition     = Vector2.zero;
    private bool m_ScrollLock = false;

    public bool ScrollLock{set{m_ScrollLock = value;} get{return m_ScrollLock;} }

    [SerializeField]
    private GameObject m_GridPanel;


    public void OnPress(bool isDown)
    {
        // Clearing the previous touch on both press and release keeps the next drag from jumping
        // by the distance since the last gesture.
        m_PrevTouchPosition     = Vector2.zero;

        if (isDown)
        {
                startTime = Time.time;
                startPosition = m_GridPanel.transform.localPosition.x;
        }
        else
        {
            // ボタンを押していた間に、どれくらい動いたか計算
            var moveDiff = m_GridPanel.transform.localPosition.x - startPosition;

            // ボタン操作にかかった時間を計算
            var passedTime = Time.time - startTime;

            // 一定時間押してたら、引きずりを無視したとみなす
            if (passedTime > SWIPE_TIME_MARGIN)
            {
                moveDiff = 0;
            }

            startTime = 0;
            startPosition = 0;

            if (OnRelease != null)
            {
                OnRelease(moveDiff);
            }
        }
    }


    public void OnDrag( Vector2 delta )
    {
        // A touch exactly at screen (0,0) counts as no previous touch. While ScrollLock is set,
        // the panel stays put but positions are still tracked.
        if ( m_PrevTouchPosition != Vector2.zero && false == m_ScrollLock )
        {
            Vector2 beforePos   = UICamera.currentCamera.ScreenToWorldPoint( m_PrevTouchPosition );
            Vector2 afterPos    = UICamera.currentCamera.ScreenToWorldPoint( UICamera.lastTouchPosition );

            // Screen positions are converted to world points so the panel follows the finger one
            // to one, whatever the camera scale.
            float totalMoveAmount = m_GridPanel.transform.position.x + (afterPos.x - beforePos.x);

            m_GridPanel.transform.position = new Vector3(totalMoveAmount, m_GridPanel.transform.position.y, m_GridPanel.transform.position.z);
        }
        m_PrevTouchPosition = UICamera.lastTouchPosition;
    }
}

using UnityEngine;

public class DraggablePanelContents : MonoBehaviour
{
    public DraggablePanel m_DraggablePanel;
	/// <summary>
	/// Callback that handles press notifications.
	/// </summary>
	void OnPress (bool pressed)
	{
		// Forwards NGUI events from child widgets to the panel.
		if (enabled && NGUITools.GetActive(gameObject) && m_DraggablePanel != null )
		{
			m_DraggablePanel.OnPress(pressed);
		}
        // This runs even when the component is disabled or inactive. The spring is re-enabled on
        // release so the panel snaps back.
        if( pressed == false && m_DraggablePanel != null )
        {
            var springPanel = m_DraggablePanel.GetComponent<SpringPanel>();
            if( springPanel != null ){ springPanel.enabled = true; }
        }
	}

	/// <summary>
	/// Callback that handles drag notifications.
	/// </summary>
	void OnDrag (Vector2 delta)
	{
        if (enabled && NGUITools.GetActive(gameObject) && m_DraggablePanel != null)
        {
            m_DraggablePanel.OnDrag(delta);
		}
    }
}

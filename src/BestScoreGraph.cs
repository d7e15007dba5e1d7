using UnityEngine;

/// <summary>
/// One mode's row in the best score panel: score, bar, cleared mark, or a lock while the mode is
/// not yet open.
/// </summary>
public class BestScoreGraph : MonoBehaviour
{
    [SerializeField] private UILabel m_ScoreLabel;
    [SerializeField] private UISprite m_Bar;
    [SerializeField] private GameObject m_ClearedMark;
    [SerializeField] private GameObject m_LockSprite;

    public void Show(int score, float ratio, bool cleared)
    {
        gameObject.SetActive(true);
        m_ScoreLabel.text = score.ToString();
        m_Bar.fillAmount = ratio;
        m_ClearedMark.SetActive(cleared);
        m_LockSprite.SetActive(false);
    }

    public void Lock()
    {
        gameObject.SetActive(true);
        m_ScoreLabel.text = "---";
        m_Bar.fillAmount = 0.0f;
        m_ClearedMark.SetActive(false);
        m_LockSprite.SetActive(true);
    }

    /// <summary>
    /// Inactive, so the grid leaves no gap for it.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

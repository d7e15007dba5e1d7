using UnityEngine;

/// <summary>
/// Result or game-over panel made by UIManager: score, rank and the high-score mark.
/// </summary>
public class UIResultClear : MonoBehaviour
{
    [SerializeField] private UILabel m_ScoreLabel;
    [SerializeField] private UILabel m_RankLabel;
    [SerializeField] private GameObject m_HighScoreMark;

    public void SetScoreAndRank(string score, int rank, bool isHighScore)
    {
        SetScoreAndRank(score, rank.ToString(), isHighScore);
    }

    public void SetScoreAndRank(string score, string rank, bool isHighScore)
    {
        m_ScoreLabel.text = score;
        m_RankLabel.text = rank;
        m_HighScoreMark.SetActive(isHighScore);
    }
}

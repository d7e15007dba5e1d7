/*
 * Shows best scores per game mode as bars and unlocks modes in order. Hard shows only after Normal
 * is cleared, Extreme only after Hard is cleared. Once the bars are filled in, the grid is
 * repositioned and the panel pops in with a scale animation.
 */
using UnityEngine;

public class UIBestScore : UIController
{
    [SerializeField] private GameObject m_ScaleObject;
    [SerializeField] private UIGrid m_Grid;
    [SerializeField] private BestScoreGraph m_Normal;
    [SerializeField] private BestScoreGraph m_Hard;
    [SerializeField] private BestScoreGraph m_Extreme;

    public override void Open()
    {
        int score = CustomSaveData.GetBestScore(GameMode.Normal);
        int maxScore = GameController.I.GetMaxPoint(GameMode.Normal);
        // The bar ratio is best divided by maximum. A score of 450 out of 900 fills half the bar.
        m_Normal.Show(score, (float)score / (float)maxScore, CustomSaveData.IsCleared(GameMode.Normal));

        if (CustomSaveData.IsCleared(GameMode.Normal))
        {
            score = CustomSaveData.GetBestScore(GameMode.Hard);
            maxScore = GameController.I.GetMaxPoint(GameMode.Hard);
            m_Hard.Show(score, (float)score / (float)maxScore, CustomSaveData.IsCleared(GameMode.Hard));
        }
        else
        {
            m_Hard.Lock();
        }
        if (CustomSaveData.IsCleared(GameMode.Hard))
        {
            score = CustomSaveData.GetBestScore(GameMode.Extreme);
            // Extreme has no maximum here, so it always shows a full bar and is never marked
            // cleared.
            m_Extreme.Show(score, 1.0f, false);
        }
        else
        {
            m_Extreme.Hide();
        }
        // Runs after the Show, Lock or Hide calls, so the grid can lay out the rows whose
        // visibility just changed.
        m_Grid.Reposition();

        base.Open();

        m_ScaleObject.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
        // ignoretimescale lets the pop-in play even while the game is paused by a zero time scale.
        iTween.ScaleTo(m_ScaleObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.3f, "islocal", true, "ignoretimescale", true));
    }

    public override void Close()
    {
        // Clears the button lock so the next open accepts presses again.
        ButtonLock = false;

        base.Close();
    }

    public void OnPushClose()
    {
        Close();
    }
}

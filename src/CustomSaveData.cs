using System;
using System.Collections.Generic;

/// <summary>
/// The game's own progress: cleared modes, tutorial flag and best score per mode, saved through
/// SaveData under the current save version.
/// </summary>
public static class CustomSaveData
{
    [Serializable]
    public class CustomSaveField
    {
        private List<GameMode> m_ClearedGameModes = new List<GameMode>();
        private bool m_TutorialFinished = false;
        /// <summary>
        /// Indexed by (int)GameMode; missing entries count as 0.
        /// </summary>
        private List<int> m_BestScores = new List<int>();

        public List<GameMode> ClearedGameModes { get { return m_ClearedGameModes; } set { m_ClearedGameModes = value; } }
        public bool TutorialFinished { get { return m_TutorialFinished; } set { m_TutorialFinished = value; } }
        public List<int> BestScores { get { return m_BestScores; } set { m_BestScores = value; } }
    }

    private static CustomSaveField m_Data = new CustomSaveField();
    public static CustomSaveField Data { get { return m_Data; } }

    /// <summary>
    /// Missing data, or data of another save version, starts fresh.
    /// </summary>
    public static void Load()
    {
        m_Data = SaveData.Load<CustomSaveField>() ?? new CustomSaveField();
    }

    public static void Save()
    {
        SaveData.Save(m_Data);
    }

    public static int GetBestScore(GameMode mode)
    {
        int index = (int)mode;
        return index < m_Data.BestScores.Count ? m_Data.BestScores[index] : 0;
    }

    public static void SetBestScore(GameMode mode, int score)
    {
        while (m_Data.BestScores.Count <= (int)mode)
        {
            m_Data.BestScores.Add(0);
        }
        m_Data.BestScores[(int)mode] = score;
    }

    public static bool IsCleared(GameMode mode)
    {
        return m_Data.ClearedGameModes.Contains(mode);
    }

    public static void SetCleared(GameMode mode)
    {
        if (!m_Data.ClearedGameModes.Contains(mode))
        {
            m_Data.ClearedGameModes.Add(mode);
        }
    }
}

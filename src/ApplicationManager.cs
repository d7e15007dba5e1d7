using UnityEngine;
using System.Collections;

/// <summary>
/// Loads the save data at launch and switches between the fortune-telling screen and the game.
/// </summary>
public class ApplicationManager : MonoBehaviour
{
    public enum STATE
    {
        GAME,
        FORTUNETELLING,
    }

    /// <summary>
    /// Language for server queries; languages other than Japanese, Korean and Chinese use English.
    /// </summary>
    public static string CurrentLangQuery
    {
        get
        {
            switch (Property.language)
            {
                case SystemLanguage.Japanese: return "ja";
                case SystemLanguage.Korean: return "kr";
                case SystemLanguage.Chinese: return "ch";
                default: return "en";
            }
        }
    }

    void Awake()
    {
        SaveData.Load();
        CustomSaveData.Load();
    }

    /// <summary>
    /// The install check waits one frame, so UIManager.Start has found the dialog that a reward
    /// shows.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        Singleton<RewardManager>.I.CheckInstalledPackage();
    }

    public void Change(STATE state)
    {
        switch (state)
        {
            case STATE.FORTUNETELLING:
                App.UI.FortuneTelling.Open();
                break;
            case STATE.GAME:
                var fortuneTelling = App.UI.FortuneTelling;
                if (fortuneTelling != null && fortuneTelling.gameObject.activeSelf)
                {
                    fortuneTelling.Close();
                }
                GameController.I.StartTitle();
                break;
        }
    }
}

/*
 * Runs the title screen as a game state. On entry it hides the in-game HUD, builds the header web
 * view and shows the title UI. Only after the show animation finishes does it hook up the menu
 * buttons and dialog close events and settle the BGM. While the title is up, Update moves the
 * player and background in demo mode and lets Escape quit the app. m_SkeltonOpening is set by each
 * dialog-opening button and cleared by any dialog's OnClose, so only one dialog opens at a time.
 * OnExit removes every handler added on entry.
 */
using UnityEngine;

public class GameStateTitle : GameStateBase
{
    /// <summary>
    /// True while a dialog opened from the title is up; it blocks the other dialog buttons and the
    /// Escape quit until OnCloseSkelton clears it.
    /// </summary>
    private bool m_SkeltonOpening;

    public GameStateTitle()
    {
    }

    public override void OnEnter()
    {
        m_SkeltonOpening = false;

        GameRoot.UI.InGame.HideMorph();
        GameRoot.UI.InGame.HideScore();
        GameRoot.UI.InGame.HidePause();
        var title = GameRoot.UI.Title;

        title.CreateHeaderWebView();
        title.Show(() => 
		{
			title.OnClickNormal += OnClickNormal;
			title.OnClickHard += OnClickHard;
            title.OnClickExtreme += OnClickExtreme;
			title.OnClickSecret += OnClickSecret;
			title.OnClickTutorial += OnClickTutorial;
			title.OnClickApps += OnClickApps;
			title.OnClickShare += OnClickShare;
			title.OnClickRanking += OnClickRanking;
            App.UI.TutorialDialog.OnClose += OnCloseSkelton;
            App.UI.BestScore.OnClose += OnCloseSkelton;
            App.UI.SNSMenu.OnClose += OnCloseSkelton;
            App.UI.RecommendApp.OnClose += OnCloseSkelton;
            // RecommendApp gets a second close handler, which rebuilds the header web view that
            // OnClickApps tore down.
            App.UI.RecommendApp.OnClose += OnCloseRecommendApp;

            string lastBGM;
            // Once Normal has been cleared, the title track switches from NORMAL to HARD.
            if (CustomSaveData.IsCleared(GameMode.Normal))
            {
                lastBGM = "HARD";
            }
            else
            {
                lastBGM = "NORMAL";
            }

            // If BGM_00 last played the chosen track, it is unpaused rather than restarted, so the
            // music carries on; otherwise the old track is stopped and the new one started.
            if (lastBGM != App.Sound.GetLastBGMName(SoundManager.SOUND_KIND.BGM_00))
            {
                App.Sound.StopBGM(string.Empty, 0, SoundManager.SOUND_KIND.BGM_00);
                App.Sound.PlayBGM(lastBGM, 1, SoundManager.SOUND_KIND.BGM_00);
            }
            else
            {
                App.Sound.PauseBGM(string.Empty, false, SoundManager.SOUND_KIND.BGM_00);
            }
        });
    }

    public override void OnExit()
    {
        var title = GameRoot.UI.Title;
        title.OnClickNormal -= OnClickNormal;
        title.OnClickHard -= OnClickHard;
        title.OnClickExtreme -= OnClickExtreme;
        title.OnClickSecret -= OnClickSecret;
        title.OnClickTutorial -= OnClickTutorial;
        title.OnClickApps -= OnClickApps;
        title.OnClickShare -= OnClickShare;
        title.OnClickRanking -= OnClickRanking;
        App.UI.TutorialDialog.OnClose -= OnCloseSkelton;
        App.UI.BestScore.OnClose -= OnCloseSkelton;
        App.UI.SNSMenu.OnClose -= OnCloseSkelton;
        App.UI.RecommendApp.OnClose -= OnCloseSkelton;
        App.UI.RecommendApp.OnClose -= OnCloseRecommendApp;
        title.DestroyHeaderWebView();
    }

    void Update()
    {
        GameRoot.Player.Demo(Owner.GetDemoDistanceForDeltaTime());
        GameRoot.BackgroundPlayer.Move(Owner.GetDemoDistanceForDeltaTime());

        // Escape quits only when no title dialog is open, so on that frame Escape is left to the
        // open dialog.
        if (!m_SkeltonOpening && Input.GetKeyDown(KeyCode.Escape))
        {
            Native.applicationQuit();
        }
    }

    void OnClickNormal()
    {
        // Normal may route to the tutorial first, while Hard and Extreme start the game directly.
        Owner.StartGameOrTutorial(GameMode.Normal);
    }

    void OnClickHard()
    {
        Owner.StartGame(GameMode.Hard);
    }

    void OnClickSecret()
    {
    }

    void OnClickExtreme()
    {
        Owner.StartGame(GameMode.Extreme);
    }

    void OnClickTutorial()
    {
        if (m_SkeltonOpening)
        {
            return;
        }
        m_SkeltonOpening = true;
        App.UI.TutorialDialog.ShowYesNo(string.Empty, (button) =>
        {
            if (button == DIALOG_BUTTON.YES)
            {
                Owner.StartTutorial();
            }
        });
    }

    void OnClickApps()
    {
        if (m_SkeltonOpening)
        {
            return;
        }
        m_SkeltonOpening = true;
        // The header web view is destroyed while the recommend-app screen is open, and
        // OnCloseRecommendApp rebuilds it.
        GameRoot.UI.Title.DestroyHeaderWebView();
        App.UI.RecommendApp.Open();
    }

	void OnClickShare()
    {
        if (m_SkeltonOpening)
        {
            return;
        }
        m_SkeltonOpening = true;
        App.UI.SNSMenu.Open();
    }

    void OnClickRanking()
    {
        if (m_SkeltonOpening)
        {
            return;
        }
        m_SkeltonOpening = true;
        App.UI.BestScore.Open();
    }

    void OnCloseSkelton()
    {
        m_SkeltonOpening = false;
    }

    void OnCloseRecommendApp()
    {
        GameRoot.UI.Title.CreateHeaderWebView();
    }
}

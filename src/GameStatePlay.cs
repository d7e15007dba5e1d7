using UnityEngine;
using Message;

/// <summary>
/// The game itself: opening effects, the run, morph and pinch input, passing or hitting
/// gimmicks, level up through the ring, clear, game over and the pause, retry and title buttons.
/// </summary>
public class GameStatePlay : GameStateBase
{
    /// <summary>
    /// True while morph and pinch are taken: from the opening's end to game over or clear.
    /// </summary>
    private bool m_Playing;
    /// <summary>
    /// True while the player moves: from "Go" to game over or clear.
    /// </summary>
    private bool m_Running;
    private bool m_Paused;
    private bool m_Resume;
    private bool m_Retry;

    /// <summary>
    /// Set before entering to go on with a run that is already reset, skipping the opening.
    /// </summary>
    public bool Resume { set { m_Resume = value; } }

    public override void OnEnter()
    {
        m_Playing = false;
        m_Running = false;
        m_Paused = false;
        Native.enableAds(false);
        // Picks the music up again if a pause left it paused.
        App.Sound.PauseBGM(string.Empty, false, SoundManager.SOUND_KIND.BGM_00);

        Owner.OnClickMorph += OnClickMorph;
        Owner.OnGimmickEnter += OnGimmickEnter;
        GameRoot.Player.OnRingEnter += OnRingEnter;
        var ui = GameRoot.UI;
        ui.OnClickPause += OnClickPause;
        ui.OnClickPlay += OnClickPlay;
        ui.OnClickRetry += OnClickRetry;
        ui.OnClickTitle += OnClickTitle;

        if (m_Resume)
        {
            // The tutorial's last message was the start signal, so the run goes on at once.
            m_Resume = false;
            ShowControls();
            Run();
            return;
        }

        Owner.Reset();
        ui.InGame.Hide();
        GameRoot.Player.Hide();
        var mode = Owner.Mode;
        // A retry starts from the game itself; only a start from the title closes in on its mode circle.
        bool fromTitle = !m_Retry;
        m_Retry = false;
        System.Action appear = () =>
        {
            GameRoot.Player.ShowAppearEffect(() =>
            {
                if (fromTitle)
                {
                    ui.Title.ShowCircleOutEffect(mode, null);
                }
            }, () =>
            {
                ShowControls();
                ui.InGame.FlashReadyGoSprite(Run);
            });
        };
        if (fromTitle)
        {
            ui.Title.ShowCircleInEffect(mode, appear);
        }
        else
        {
            appear();
        }
    }

    public override void OnExit()
    {
        m_Playing = false;
        m_Running = false;
        m_Paused = false;

        Owner.OnClickMorph -= OnClickMorph;
        Owner.OnGimmickEnter -= OnGimmickEnter;
        GameRoot.Player.OnRingEnter -= OnRingEnter;
        var ui = GameRoot.UI;
        ui.OnClickPause -= OnClickPause;
        ui.OnClickPlay -= OnClickPlay;
        ui.OnClickRetry -= OnClickRetry;
        ui.OnClickTitle -= OnClickTitle;
    }

    void Update()
    {
        if (!m_Running || m_Paused)
        {
            return;
        }
        var distance = Owner.GetMoveDistanceForDeltaTime();
        GameRoot.Player.Move(distance);
        GameRoot.BackgroundPlayer.Move(distance);
    }

    private void ShowControls()
    {
        var inGame = GameRoot.UI.InGame;
        inGame.ShowScore();
        inGame.ShowMorph();
        m_Playing = true;
    }

    /// <summary>
    /// The run starts at "Go", and with it the pause button.
    /// </summary>
    private void Run()
    {
        m_Running = true;
        GameRoot.UI.InGame.ShowPause();
    }

    /// <summary>
    /// The controller's SendMessage reaches every state on its object, so a disabled state must
    /// ignore it.
    /// </summary>
    void OnPinch(PinchInfo pi)
    {
        if (!enabled || !m_Playing || m_Paused)
        {
            return;
        }
        // Same step as the tutorial: a magnitude of 25 gives a zoom of -0.1.
        GameRoot.Player.Zoom(-(pi.magnitude / 250f));
    }

    void OnClickMorph(ShapeType shapeType)
    {
        if (!m_Playing || m_Paused)
        {
            return;
        }
        Singleton<SoundPlayer>.I.PlayMorphSE();
        GameRoot.Player.MorphWithEffect(shapeType);
        GameRoot.UI.SetSelectedShape(shapeType);
    }

    void OnGimmickEnter(Gimmick gimmick, GimmickResult gimmickResult)
    {
        switch (gimmickResult)
        {
            case GimmickResult.Through:
                Through();
                break;
            case GimmickResult.Collide:
                Collide();
                break;
        }
    }

    /// <summary>
    /// Reaching the next level's score asks the stage for the level-up roads; only an exact
    /// match counts, so passes before the ring do not ask again.
    /// </summary>
    private void Through()
    {
        Singleton<SoundPlayer>.I.PlayThroughSE();
        Owner.Point++;

        int level = Owner.Level;
        int point = Owner.Point;
        int maxPoint = Owner.GetMaxPoint();
        int best = Owner.GetBestScore();
        var inGame = GameRoot.UI.InGame;
        inGame.SetScore(point, maxPoint, Owner.GetRequiredPoint(level), Owner.GetRequiredPoint(level + 1));
        inGame.SetBestScore(Mathf.Max(best, point), maxPoint, point > best);

        if (Owner.IsClear())
        {
            Clear();
        }
        else if (point == Owner.GetRequiredPoint(level + 1))
        {
            Owner.LevelUpBefore = true;
        }
    }

    /// <summary>
    /// The best score is saved at once; the result panel follows the game-over banner and the
    /// score emphasis.
    /// </summary>
    private void Collide()
    {
        m_Playing = false;
        m_Running = false;
        Singleton<SoundPlayer>.I.PlayCollideSE();

        var inGame = GameRoot.UI.InGame;
        inGame.HideMorph();
        inGame.HidePause();

        int point = Owner.Point;
        bool newRecord = point > Owner.GetBestScore();
        if (newRecord)
        {
            CustomSaveData.SetBestScore(Owner.Mode, point);
            CustomSaveData.Save();
        }

        inGame.FlashGameOverSprite(() =>
        {
            inGame.ShowScoreEmphasize(newRecord, () =>
            {
                var result = GameRoot.UI.Result;
                result.Show();
                if (newRecord)
                {
                    result.ShowNewRecordSprite();
                }
            });
        });
    }

    /// <summary>
    /// Normal unlocks Hard and Hard unlocks Extreme; after the clear dialog the title comes back
    /// behind the clear panel's closing fade.
    /// </summary>
    private void Clear()
    {
        m_Playing = false;
        m_Running = false;

        var mode = Owner.Mode;
        int point = Owner.Point;
        if (point > Owner.GetBestScore())
        {
            CustomSaveData.SetBestScore(mode, point);
        }
        CustomSaveData.SetCleared(mode);
        CustomSaveData.Save();

        var inGame = GameRoot.UI.InGame;
        inGame.HideMorph();
        inGame.HidePause();

        var clear = GameRoot.UI.Clear;
        clear.SetScore(point);
        clear.Show(mode == GameMode.Hard ? GameMode.Extreme : GameMode.Hard, () =>
        {
            // However the clear dialog is closed (Yes, No or its back button), the title comes back.
            var dialog = App.UI.Dialog;
            System.Action backToTitle = null;
            backToTitle = () =>
            {
                dialog.OnClose -= backToTitle;
                clear.Hide(() => Owner.StartTitle());
            };
            dialog.OnClose += backToTitle;
            Singleton<RewardManager>.I.ShowClearDialog(0.5f, App.UI.GetGameMessage(Game_msg.HINT_REVIEW), () => { });
        });
    }

    void OnRingEnter(Ring ring)
    {
        Owner.Level++;
        int level = Owner.Level;

        var player = GameRoot.Player;
        player.LevelUp();
        Singleton<SoundPlayer>.I.PlayLevelUpSE();
        var inGame = GameRoot.UI.InGame;
        inGame.FlashLevelUpSprite();
        Singleton<ThemeManager>.I.UpdateLevel();
        player.UpdateLevel();
        inGame.SetLevel(level, Owner.Point, Owner.GetRequiredPoint(level), Owner.GetRequiredPoint(level + 1));
    }

    /// <summary>
    /// Pausing is taken only while running, so the opening always plays to its end.
    /// </summary>
    void OnClickPause()
    {
        if (!m_Running || m_Paused)
        {
            return;
        }
        m_Paused = true;
        GameRoot.UI.InGame.HidePause();
        GameRoot.UI.ShowPause();
        App.Sound.PauseBGM(string.Empty, true, SoundManager.SOUND_KIND.BGM_00);
    }

    void OnClickPlay()
    {
        if (!m_Paused)
        {
            return;
        }
        m_Paused = false;
        GameRoot.UI.HidePause();
        GameRoot.UI.InGame.ShowPause();
        App.Sound.PauseBGM(string.Empty, false, SoundManager.SOUND_KIND.BGM_00);
    }

    void OnClickRetry()
    {
        GameRoot.UI.HidePause();
        GameRoot.UI.Result.Hide();
        m_Retry = true;
        Owner.StartGame(Owner.Mode);
    }

    void OnClickTitle()
    {
        GameRoot.UI.HidePause();
        GameRoot.UI.Result.Hide();
        Owner.StartTitle();
    }
}

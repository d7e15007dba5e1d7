using System;
using UnityEngine;

/// <summary>
/// Holds the run (mode, level, score) and its rules from the mode data, and switches between the
/// title, tutorial and play states, which are components on the same object.
/// </summary>
public class GameController : GameControllerBase
{
    /// <summary>
    /// Distance per second at speed 1: a 200-unit road takes 2.5 seconds.
    /// </summary>
    const float UNITS_PER_SECOND = 80f;

    [SerializeField]
    private GameRoot m_GameRoot;
    [SerializeField]
    private ModeData m_NormalModeData;
    [SerializeField]
    private ModeData m_HardModeData;
    [SerializeField]
    private ModeData m_ExtremeModeData;

    public event Action<ShapeType> OnClickMorph;
    public event Action<Gimmick, GimmickResult> OnGimmickEnter;

    private GameMode m_Mode = GameMode.Normal;
    private int m_Level = 1;
    private int m_Point;
    private bool m_LevelUpBefore;

    private GameStateTitle m_TitleState;
    private GameStateTutorial m_TutorialState;
    private GameStatePlay m_PlayState;
    private GameStateBase m_CurrentState;

    public GameRoot GameRoot { get { return m_GameRoot; } }

    public GameMode Mode
    {
        get { return m_Mode; }
    }

    public ModeData ModeData { get { return GetModeData(m_Mode); } }

    public int Level
    {
        get { return m_Level; }
        set { m_Level = value; }
    }

    public int Point
    {
        get { return m_Point; }
        set { m_Point = value; }
    }

    /// <summary>
    /// Set when the score reaches the next level; the stage then lays the short road and the ring
    /// road, and clears it.
    /// </summary>
    public bool LevelUpBefore
    {
        get { return m_LevelUpBefore; }
        set { m_LevelUpBefore = value; }
    }

    /// <summary>
    /// Only the current state stays enabled; the others wait disabled.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        m_TitleState = GetComponent<GameStateTitle>();
        m_TutorialState = GetComponent<GameStateTutorial>();
        m_PlayState = GetComponent<GameStatePlay>();
        m_TitleState.enabled = false;
        m_TutorialState.enabled = false;
        m_PlayState.enabled = false;

        m_GameRoot.UI.OnClickMorph += HandleClickMorph;
        m_GameRoot.Player.OnGimmickEnter += HandleGimmickEnter;
    }

    private void OnEnable()
    {
        TouchGesture.OnPinch += HandlePinch;
    }

    private void OnDisable()
    {
        TouchGesture.OnPinch -= HandlePinch;
    }

    private void HandleClickMorph(ShapeType shapeType)
    {
        if (OnClickMorph != null) { OnClickMorph(shapeType); }
    }

    private void HandleGimmickEnter(Gimmick gimmick, GimmickResult result)
    {
        if (OnGimmickEnter != null) { OnGimmickEnter(gimmick, result); }
    }

    /// <summary>
    /// SendMessage reaches every state on this object; the states ignore a pinch unless they are
    /// taking input.
    /// </summary>
    private void HandlePinch(PinchInfo pinchInfo)
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.SendMessage("OnPinch", pinchInfo, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void ChangeState(GameStateBase state)
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.OnExit();
            m_CurrentState.enabled = false;
        }
        m_CurrentState = state;
        m_CurrentState.enabled = true;
        m_CurrentState.OnEnter();
    }

    /// <summary>
    /// Lays a fresh demo stage at level 1 of the current mode, with the player hidden, behind the
    /// title.
    /// </summary>
    public void StartTitle()
    {
        ResetRun();
        Singleton<ThemeManager>.I.UpdateDemo();
        m_GameRoot.Player.UpdateLevel();
        m_GameRoot.Player.Hide();
        m_GameRoot.UI.HidePause();
        Native.enableAds(true);
        ChangeState(m_TitleState);
    }

    /// <summary>
    /// The first Normal start goes through the tutorial until it has been finished once.
    /// </summary>
    public void StartGameOrTutorial(GameMode mode)
    {
        if (!CustomSaveData.Data.TutorialFinished)
        {
            StartTutorial();
        }
        else
        {
            StartGame(mode);
        }
    }

    public void StartGame(GameMode mode)
    {
        m_Mode = mode;
        ChangeState(m_PlayState);
    }

    /// <summary>
    /// The tutorial is a Normal run; it sets its own theme and gimmicks once entered.
    /// </summary>
    public void StartTutorial()
    {
        m_Mode = GameMode.Normal;
        Reset();
        ChangeState(m_TutorialState);
    }

    /// <summary>
    /// Goes on with the run already reset, without the opening effects (after the tutorial).
    /// </summary>
    public void ResumeGame()
    {
        m_PlayState.Resume = true;
        ChangeState(m_PlayState);
    }

    /// <summary>
    /// Level 1 and no score; stage, player, theme and in-game display set up for the current mode.
    /// </summary>
    public void Reset()
    {
        ResetRun();
        Singleton<ThemeManager>.I.UpdateLevel();
        m_GameRoot.Player.UpdateLevel();
        m_GameRoot.UI.Reset();
        m_GameRoot.UI.HidePause();
        Singleton<SoundPlayer>.I.Reset();
    }

    /// <summary>
    /// Level 1, no score, and the stage, player and theme list back at their start.
    /// </summary>
    private void ResetRun()
    {
        m_Level = 1;
        m_Point = 0;
        m_LevelUpBefore = false;
        m_GameRoot.Stage.Reset();
        m_GameRoot.Player.Reset();
        Singleton<ThemeManager>.I.Reset();
    }

    public bool IsClear()
    {
        return ModeData.ClearPoint > 0 && m_Point >= ModeData.ClearPoint;
    }

    public float GetGameSpeed(int level)
    {
        return GetLevelData(level).Speed;
    }

    /// <summary>
    /// Score at which the level is reached. Past the table the last step repeats: with 20 and 30
    /// as the last two entries, the next levels need 40, 50, ...
    /// </summary>
    public int GetRequiredPoint(int level)
    {
        if (level <= 1)
        {
            return 0;
        }
        var list = ModeData.LevelList;
        if (level <= list.Count)
        {
            return list[level - 1].RequiredPoint;
        }
        int last = list[list.Count - 1].RequiredPoint;
        int step = list.Count >= 2 ? last - list[list.Count - 2].RequiredPoint : last;
        return last + Mathf.Max(step, 1) * (level - list.Count);
    }

    public int GetMaxPoint()
    {
        return ModeData.ClearPoint;
    }

    public int GetMaxPoint(GameMode mode)
    {
        return GetModeData(mode).ClearPoint;
    }

    public int GetBestScore()
    {
        return CustomSaveData.GetBestScore(m_Mode);
    }

    public bool IsActiveShape(ShapeType shapeType)
    {
        return ModeData.ActiveShapes.Contains(shapeType);
    }

    public ModeData.LevelData GetLevelData()
    {
        return GetLevelData(m_Level);
    }

    /// <summary>
    /// Levels past the table keep the last entry (its speed and rotation).
    /// </summary>
    private ModeData.LevelData GetLevelData(int level)
    {
        var list = ModeData.LevelList;
        return list[Mathf.Clamp(level - 1, 0, list.Count - 1)];
    }

    /// <summary>
    /// The demo behind the title runs at the level 1 speed of the current mode.
    /// </summary>
    public Vector3 GetDemoDistanceForDeltaTime()
    {
        return Vector3.forward * GetGameSpeed(1) * UNITS_PER_SECOND * Time.deltaTime;
    }

    public Vector3 GetMoveDistanceForDeltaTime()
    {
        return Vector3.forward * GetGameSpeed(m_Level) * UNITS_PER_SECOND * Time.deltaTime;
    }

    /// <summary>
    /// Easy has no data of its own and plays as Normal.
    /// </summary>
    private ModeData GetModeData(GameMode mode)
    {
        switch (mode)
        {
            case GameMode.Hard: return m_HardModeData;
            case GameMode.Extreme: return m_ExtremeModeData;
            default: return m_NormalModeData;
        }
    }
}

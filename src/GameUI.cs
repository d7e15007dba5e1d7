/*
 * Central controller for the game's screens. It exposes the child screens, turns button clicks
 * into events that other code subscribes to, and keeps the morph buttons in step with game state.
 * Awake hides every screen and wires each morph button's OnClick into HandleClickMorph. Reset then
 * reads level, points and active shapes from GameController to fill the in-game display and lay
 * out the buttons. Other methods toggle pause, FPS text, shape selection and blinking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameUI : MonoBehaviour
{
    public event Action OnClickPause;
    public event Action OnClickPlay;
    public event Action OnClickRetry;
    public event Action OnClickTitle;
    public event Action OnClickCheck;
    public event Action<ShapeType> OnClickMorph;

    [SerializeField]
    private GameObject m_PauseUI;

    [SerializeField]
    private TitleUI m_Title;
    [SerializeField]
    private InGameUI m_InGame;
    [SerializeField]
    private TutorialUI m_Tutorial;
    [SerializeField]
    private ResultUI m_Result;
    [SerializeField]
    private ClearUI m_Clear;
    [SerializeField]
    private MessageUI m_Message;

    [SerializeField]
    private UILabel m_PointLabel;
    [SerializeField]
    private UILabel m_LevelLabel;

    [SerializeField]
    private UISprite m_PointGauge;
    [SerializeField]
    private UISprite m_LevelGauge;

    [SerializeField]
    private List<MorphButton> m_MorphButtons;

    [SerializeField]
    private UILabel m_FpsLabel;

    public TitleUI Title { get { return m_Title; } }
    public InGameUI InGame { get { return m_InGame; } }
    public TutorialUI Tutorial { get { return m_Tutorial; } }
    public ResultUI Result { get { return m_Result; } }
    public ClearUI Clear { get { return m_Clear; } }
    public MessageUI Message { get { return m_Message; } }

	private void Awake()
    {
        Title.gameObject.SetActive(false);
        InGame.Deactivate();
        Tutorial.Deactivate();
        HidePause();

        Result.gameObject.SetActive(false);
        Clear.gameObject.SetActive(false);

        foreach (var morphButton in m_MorphButtons)
        {
            // Each button is subscribed once here, so every morph click reaches OnClickMorph
            // through HandleClickMorph.
            morphButton.OnClick += HandleClickMorph;
        }

        // Release builds hide the FPS label here, and SetFps also skips writing to it.
        if (Property.release)
        {
            m_FpsLabel.gameObject.SetActive(false);
        }
    }

    public void HandleClickPlay()
    {
        // The null check makes a click with no subscribers a no-op; the other click handlers below
        // follow the same pattern.
        if (OnClickPlay != null) { OnClickPlay(); }
    }

    public void HandleClickPause()
    {
        if (OnClickPause != null) { OnClickPause(); }
    }

    public void HandleClickRetry()
    {
        if (OnClickRetry != null) { OnClickRetry(); }
    }

    public void HandleClickTitle()
    {
        if (OnClickTitle != null) { OnClickTitle(); }
    }

    public void HandleClickCheck()
    {
        if (OnClickCheck != null) { OnClickCheck(); }
    }

    public void HandleClickMorph(ShapeType shapeType)
    {
        if (OnClickMorph != null) { OnClickMorph(shapeType); }
    }

    public void Reset()
    {
        // All values are read from GameController.I, so it must exist before Reset runs.
        int level = GameController.I.Level;
        int point = GameController.I.Point;
        int currentLevelPoint = GameController.I.GetRequiredPoint(level);
        int nextLevelPoint = GameController.I.GetRequiredPoint(level + 1);
        int maxPoint = GameController.I.GetMaxPoint();
        InGame.Activate();
        InGame.SetLevel(level, point, currentLevelPoint, nextLevelPoint);
        InGame.SetScore(point, maxPoint, currentLevelPoint, nextLevelPoint);
        InGame.SetBestScore(GameController.I.GetBestScore(), maxPoint, false);

        // Centres the active buttons vertically: their y positions are averaged, then every
        // button, active or not, is shifted by minus that average. With active buttons at y 100
        // and 40, originY is 140 and the average is 70, so they end at 30 and -30.
        var originY = 0f;
        var buttonCount = 0;
        foreach (var morphButton in m_MorphButtons)
        {
            if (GameController.I.IsActiveShape(morphButton.ShapeType))
            {
                morphButton.Activate();
                originY += morphButton.transform.localPosition.y;
                ++buttonCount;
            }
            else
            {
                morphButton.Deactivate();
            }
        }
        foreach (var morphButton in m_MorphButtons)
        {
            morphButton.transform.localPosition += Vector3.up * -originY / (float)buttonCount;
        }

        // Each reset starts with Circle as the selected shape.
        SetSelectedShape(ShapeType.Circle);
    }

    public void ShowPause()
    {
        m_PauseUI.SetActive(true);
    }

    public void HidePause()
    {
        m_PauseUI.SetActive(false);
    }

    public void SetFps(int fps)
    {
        SetFps(fps.ToString());
    }

    public void SetFps(string fps)
    {
        if (Property.release) { return; }
        m_FpsLabel.text = fps + " FPS";
    }

    public void SetSelectedShape(ShapeType shapeType)
    {
        // Buttons whose shape matches are selected, and all others are unselected, so only that
        // shape shows as chosen.
        foreach (var morphButton in m_MorphButtons)
        {
            if (morphButton.ShapeType == shapeType)
            {
                morphButton.Select();
            }
            else
            {
                morphButton.Unselect();
            }
        }
    }

    /// <summary>
    /// Only buttons of the given shape blink; every other button has its blink cleared, so one
    /// shape blinks at a time.
    /// </summary>
    public void BlinkShape(ShapeType shapeType)
    {
        foreach (var morphButton in m_MorphButtons)
        {
            if (morphButton.ShapeType == shapeType)
            {
                morphButton.Blink();
            }
            else
            {
                morphButton.ClearBlink();
            }
        }
    }

    public void ClearBlinkShape()
    {
        foreach (var morphButton in m_MorphButtons)
        {
            morphButton.ClearBlink();
        }
    }

    private void BlinkLebelLabel()
    {
        iTween.ValueTo(m_LevelLabel.gameObject,
                       iTween.Hash("from", 0,
                                   "to", 1,
                                   "time", 0.1f,
                                   "loopType", iTween.LoopType.pingPong,
                                   "onupdate", new System.Action<float>(value => {
                                       var color = m_LevelLabel.color;
                                       // Rounding snaps alpha to 0 or 1, so the label flashes on
                                       // and off instead of fading.
                                       color.a = Mathf.Round(value);
                                       m_LevelLabel.color = color;
                                   })));

        StartTimeout(() => {
            // Stops every iTween on the label's object, which ends the endless ping-pong loop,
            // then restores full opacity so the label is not left hidden.
            iTween.Stop(m_LevelLabel.gameObject);
            var color = m_LevelLabel.color;
            color.a = 1f;
            m_LevelLabel.color = color;
        }, 1.5f);
    }

    private void StartTimeout(System.Action callback, float duration)
    {
        // Runs as a coroutine on this component, so the callback fires only if this object stays
        // active for the whole duration; the callback must not be null.
        StartCoroutine(Timeout(callback, duration));
    }

    System.Collections.IEnumerator Timeout(System.Action callback, float duration)
    {
        yield return new WaitForSeconds(duration);
        callback();
    }

    public void ApplyTheme(Theme theme)
    {
        // Only the in-game screen receives the theme.
        InGame.ApplyTheme(theme);
    }
}

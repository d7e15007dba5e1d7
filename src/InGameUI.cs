/*
 * Runs the in-game HUD: three panels (pause, score, morph) that fade by alpha, score, best-score
 * and level labels with fill gauges, and a set of banner sprites played as timed sequences. The
 * Show methods tween a panel's alpha from its current value up to 1, and the Hide methods stop
 * that tween and zero the alpha at once. Awake hides every banner sprite, and each Flash method
 * activates its sprite, animates it through an iTweenUtil chain and deactivates it at the end.
 * SetScore and SetLevel both fill the level gauge through UpdateLevelGauge. ShowScoreEmphasize
 * enlarges the score gauge, waits, and can chain into FlashNewRecordEffect, which in turn calls
 * Flash.
 */
using UnityEngine;

public class InGameUI : MonoBehaviour
{
	[SerializeField] UIWidget		m_PauseWidget;
	[SerializeField] UIWidget		m_ScoreWidget;
	[SerializeField] UIWidget		m_MorphWidget;
	/// <summary>
	/// ShowScoreEmphasize scales and moves this container's transform, then tweens it back to the
	/// position it had before.
	/// </summary>
	[SerializeField]
    // Score
    UIWidget   m_ScoreGaugeContainer;
    [SerializeField]
    UILabel    m_ScoreLabel;
    [SerializeField]
    UISprite   m_ScoreGauge;
    [SerializeField]
    UILabel    m_BestScoreLabel;
    [SerializeField]
    UISprite   m_BestScoreGauge;
    [SerializeField]
    UILabel    m_LevelLabel;
    [SerializeField]
    UISprite   m_LevelGauge;
    [SerializeField]
    // Tutorial
    UISprite   m_TutorialSprite;
    [SerializeField]
    UISprite   m_ReadySprite;
    [SerializeField]
    UISprite   m_GoSprite;
    [SerializeField]
    UISprite   m_StartSprite;
    [SerializeField]
    UISprite   m_LevelUpSprite;
    [SerializeField]
    UISprite   m_NewRecordSprite;
    [SerializeField]
    UISprite   m_GameOverSprite;
    [SerializeField]
    UISprite   m_FlashMask;

    /// <summary>
    /// Every banner sprite and the flash mask start inactive, so nothing shows until a Flash method
    /// activates it.
    /// </summary>
    void Awake()
    {
    	m_TutorialSprite.gameObject.SetActive(false);
        m_ReadySprite.gameObject.SetActive(false);
        m_GoSprite.gameObject.SetActive(false);
        m_StartSprite.gameObject.SetActive(false);
        m_LevelUpSprite.gameObject.SetActive(false);
        m_NewRecordSprite.gameObject.SetActive(false);
        m_GameOverSprite.gameObject.SetActive(false);
        m_FlashMask.gameObject.SetActive(false);
    }

    public void Activate()
    {
    	gameObject.SetActive(true);
    }

    /// <summary>
    /// Hide runs before the object is turned off, so the panel tweens are stopped and alphas are 0.
    /// After the next Activate the panels stay invisible until a Show method is called.
    /// </summary>
    public void Deactivate()
    {
    	Hide();
    	
    	gameObject.SetActive(false);
    }
    
    public void Hide()
    {
        HidePause();
        HideScore();
        HideMorph();
    }
    
    public void ShowPause()
    {
    	// The duration shrinks with the current alpha so the fade keeps one speed and an
    	// interrupted fade continues rather than restarting. From 0 it takes 0.3s, from 0.5 it
    	// takes 0.15s, and from 1 it takes 0s.
    	var start = m_PauseWidget.alpha;
    	iTween.ValueTo(m_PauseWidget.gameObject,
    				   new System.Collections.Hashtable {
    				   		{ "from", start },
    				   		{ "to", 1 },
    				   		{ "time", 0.3f - 0.3f * start },
    				   		{ "onupdate", (System.Action<float>)(value => { m_PauseWidget.alpha = value; }) }
    					});
    }
    
    public void HidePause()
    {
    	// The tween is stopped first. Otherwise a running ValueTo's onupdate would write its alpha
    	// back over the 0 on the next frame.
    	iTween.Stop(m_PauseWidget.gameObject);
        m_PauseWidget.alpha = 0f;
    }

    public void ShowScore()
    {
        var start = m_ScoreWidget.alpha;
        iTween.ValueTo(m_ScoreWidget.gameObject,
                       new System.Collections.Hashtable {
                            { "from", start },
                            { "to", 1 },
                            { "time", 0.3f - 0.3f * start },
                            { "onupdate", (System.Action<float>)(value => { m_ScoreWidget.alpha = value; }) }
                        });
    }
    
    public void HideScore()
    {
    	iTween.Stop(m_ScoreWidget.gameObject);
        m_ScoreWidget.alpha = 0f;
    }

    public void ShowMorph()
    {
        // This works like ShowPause but a full fade takes 0.6s. From alpha 0.5 it takes 0.3s.
        var start = m_MorphWidget.alpha;
        iTween.ValueTo(m_MorphWidget.gameObject,
                       new System.Collections.Hashtable {
                            { "from", start },
                            { "to", 1 },
                            { "time", 0.6f - 0.6f * start },
                            { "onupdate", (System.Action<float>)(value => { m_MorphWidget.alpha = value; }) }
                        });
    }
    
    public void HideMorph()
    {
        iTween.Stop(m_MorphWidget.gameObject);
        m_MorphWidget.alpha = 0f;
    }

    public void SetScore(int score, int maxScore, int prevRequiredScore, int nextRequiredScore)
    {
        m_ScoreLabel.text = score.ToString();
        // A maxScore of 0 or less shows a full gauge and avoids dividing by zero. Otherwise the
        // fill is score/maxScore, so 30 of 120 gives 0.25. The value is not clamped.
        if (maxScore <= 0)
            m_ScoreGauge.fillAmount = 1f;
        else
            m_ScoreGauge.fillAmount = (float)score / (float)maxScore;

        UpdateLevelGauge(score, prevRequiredScore, nextRequiredScore);

        // The label pops to double size over 0.15s, and its oncomplete scales it back to 1 over
        // another 0.15s. A score of 0 skips the pop.
        if (score > 0)
            iTween.ScaleTo(m_ScoreLabel.gameObject,
                           iTween.Hash("x", 2,
                                       "y", 2,
                                       "time", 0.15f,
                                       "oncomplete", (System.Action)(() => {
                                                        iTween.ScaleTo(m_ScoreLabel.gameObject,
                                                                       iTween.Hash("x", 1,
                                                                                   "y", 1,
                                                                                   "time", 0.15f));
                                                    })));
    }

    public void SetBestScore(int score, int maxScore, bool newRecord)
    {
        m_BestScoreLabel.text = score.ToString();
        if (maxScore <= 0)
            m_BestScoreGauge.fillAmount = 1f;
        else
            m_BestScoreGauge.fillAmount = (float)score / (float)maxScore;

        // The gauge is gold while the best score is a new record and grey otherwise.
        m_BestScoreGauge.color = newRecord ? new Color(1f, 0.8f, 0f) : new Color(0.5f, 0.5f, 0.5f);

        // The label pulses the same way as in SetScore, but only for a new record with a positive
        // score.
        if (newRecord && score > 0)
            iTween.ScaleTo(m_BestScoreLabel.gameObject,
                           iTween.Hash("x", 2,
                                       "y", 2,
                                       "time", 0.15f,
                                       "oncomplete", (System.Action)(() => {
                                                        iTween.ScaleTo(m_BestScoreLabel.gameObject,
                                                                       iTween.Hash("x", 1,
                                                                                   "y", 1,
                                                                                   "time", 0.15f));
                                                    })));
    }

    public void SetLevel(int level, int score, int prevRequiredScore, int nextRequiredScore)
    {
        m_LevelLabel.text = level.ToString();
        UpdateLevelGauge(score, prevRequiredScore, nextRequiredScore);

        // Level 1 gets no blink, so only a level reached later flashes the label.
        if (level > 1)
        {
            // Alpha ping-pongs between 0 and 1 every 0.1s. Mathf.Round snaps each value to 0 or 1,
            // so the label blinks hard on and off instead of fading.
            iTween.ValueTo(m_LevelLabel.gameObject,
                           iTween.Hash("from", 0,
                                       "to", 1,
                                       "time", 0.1f,
                                       "loopType", iTween.LoopType.pingPong,
                                       "onupdate", (System.Action<float>)(value => {
                                            Color c = m_LevelLabel.color;
                                            c.a = Mathf.Round(value);
                                            m_LevelLabel.color = c;
                                       })));

            // The pingPong loop never ends by itself. After 1.5s this stops it and restores alpha
            // 1 so the label is not left hidden.
            this.SetTimeout(() => {
                        iTween.Stop(m_LevelLabel.gameObject);
                        Color c = m_LevelLabel.color;
                        c.a = 1f;
                        m_LevelLabel.color = c;
                    }, 1.5f);
        }
    }

    /// <summary>
    /// The fill is how far the score has moved from the previous level threshold toward the next
    /// one. With prev 100, next 200 and score 150 it is 50/100 = 0.5. A nextRequiredScore of 0 or
    /// less gives a full gauge.
    /// </summary>
    private void UpdateLevelGauge(int score, int prevRequiredScore, int nextRequiredScore)
    {
        if (nextRequiredScore <= 0)
            m_LevelGauge.fillAmount = 1f;
        else
            m_LevelGauge.fillAmount = (float)(score - prevRequiredScore) / (float)(nextRequiredScore - prevRequiredScore);
    }

    public void ShowScoreEmphasize(bool newRecord, System.Action callback)
    {
        // Change position & Scale
        var defaultPosition = transform.position;
        // The current position is captured before the move so that backToDefault can return the
        // container to it.
        var scaleTransform = m_ScoreGaugeContainer.transform;
        var currentPosition = scaleTransform.position;
        // The container is scaled up 3x and placed at this UI's own position.
        scaleTransform.localScale = new Vector3(3, 3, 3);
        scaleTransform.position = defaultPosition;

        // Show
        ShowScore();

        // Callback
        System.Action backToDefault = () => {
                                // The callback fires as the return starts, before the 0.3s scale
                                // and move back to normal size and the captured position.
                                if (callback != null)
                                    callback();
                                iTween.ScaleTo(m_ScoreGaugeContainer.gameObject,
                                               new Vector3(1, 1, 1), 0.3f);
                                iTween.MoveTo(m_ScoreGaugeContainer.gameObject,
                                              currentPosition, 0.3f);
                             };

        // Animation
        System.Action action = () => {
                        // This runs 0.5s after the call. On a new record, backToDefault goes to
                        // FlashNewRecordEffect, which calls it after that effect's 1.2s hold.
                        // Otherwise it runs 1s later, 1.5s after the call.
                        if (newRecord)
                            FlashNewRecordEffect(backToDefault);
                        else
                            this.SetTimeout(backToDefault, 1f);
                    };
        
        this.SetTimeout(action, 0.5f);
    }

    public void FlashTutorialSprite(System.Action callback)
    {
        // The sprite appears at the local origin. Its fade-in and vertical scale-from share 0.3s,
        // and it holds for 1.2s. It then fades out while rising to y 160 over 0.2s, is deactivated
        // after a 0.3s wait, and the callback is passed to Play.
        iTweenUtil.Begin(this)
                  .Activate(m_TutorialSprite)
                  .MoveLocalSet(m_TutorialSprite, new Vector3(0f, 0f, 0f))
                  .ValueTo(m_TutorialSprite, 0f, 1f, 0.3f, value => m_TutorialSprite.alpha = value).ScaleFrom(m_TutorialSprite, new Vector3(1, 0, 1), 0.3f)
                  .Wait(1.2f)
                  .ValueTo(m_TutorialSprite, 1f, 0f, 0.2f, value => m_TutorialSprite.alpha = value).MoveLocalTo(m_TutorialSprite, new Vector3(0f, 160f, 0f), 0.2f)
                  .Wait(0.3f)
                  .Deactivate(m_TutorialSprite)
                  .Play(callback);
    }

    public void FlashReadyGoSprite(System.Action callback)
    {
        // Ready fades in and holds for 1.5s. Go is then swapped in, and its zero-duration fade and
        // scale make it appear at full size at once. It holds for 0.5s, then fades out rising to y
        // 160, and is deactivated before the callback is handed to Play.
        iTweenUtil.Begin(this)
                  .Activate(m_ReadySprite)
                  .MoveLocalSet(m_ReadySprite, Vector3.zero)
                  .ValueTo(m_ReadySprite, 0f, 1f, 0.3f, value => m_ReadySprite.alpha = value).ScaleFrom(m_ReadySprite, new Vector3(1, 0, 1), 0.3f)
                  .Wait(1.5f)
                  .Activate(m_GoSprite).Deactivate(m_ReadySprite)
                  .MoveLocalSet(m_GoSprite, Vector3.zero)
                  .ValueTo(m_GoSprite, 0f, 1f, 0f, value => m_GoSprite.alpha = value).ScaleFrom(m_GoSprite, new Vector3(1, 0, 1), 0f)
                  .Wait(0.5f)
                  .ValueTo(m_GoSprite, 1f, 0f, 0.2f, value => m_GoSprite.alpha = value).MoveLocalTo(m_GoSprite, new Vector3(0f, 160f, 0f), 0.2f)
                  .Wait(0.25f)
                  .Deactivate(m_GoSprite)
                  .Play(callback);
    }

    public void FlashStartSprite(System.Action callback)
    {
        // This uses the same timing as the tutorial banner except for a 0.25s final wait.
        iTweenUtil.Begin(this)
                  .Activate(m_StartSprite)
                  .MoveLocalSet(m_StartSprite, Vector3.zero)
                  .ValueTo(m_StartSprite, 0f, 1f, 0.3f, value => m_StartSprite.alpha = value).ScaleFrom(m_StartSprite, new Vector3(1, 0, 1), 0.3f)
                  .Wait(1.2f)
                  .ValueTo(m_StartSprite, 1f, 0f, 0.2f, value => m_StartSprite.alpha = value).MoveLocalTo(m_StartSprite, new Vector3(0f, 160f, 0f), 0.2f)
                  .Wait(0.25f)
                  .Deactivate(m_StartSprite)
                  .Play(callback);
    }

    public void FlashLevelUpSprite()
    {
        // No MoveLocalSet is used, so the sprite shows wherever it was left. Play gets no
        // callback, so callers cannot chain on its end.
        iTweenUtil.Begin(this)
                  .Activate(m_LevelUpSprite)
                  .ValueTo(m_LevelUpSprite, 0f, 1f, 0.3f, value => m_LevelUpSprite.alpha = value).ScaleFrom(m_LevelUpSprite, new Vector3(1, 0, 1), 0.3f)
                  .Wait(0.7f)
                  .ValueTo(m_LevelUpSprite, 1f, 0f, 0.2f, value => m_LevelUpSprite.alpha = value).ScaleFrom(m_LevelUpSprite, new Vector3(1, 1, 1), 0.2f)
                  .Wait(0.25f)
                  .Deactivate(m_LevelUpSprite)
                  .Play();
    }

    public void FlashNewRecordSprite()
    {
        // The sprite is placed at y 265, while FlashNewRecordEffect uses the same sprite at the
        // centre. Calls that overlap act on one object.
        iTweenUtil.Begin(this)
                  .Activate(m_NewRecordSprite)
                  .MoveLocalSet(m_NewRecordSprite, new Vector3(0f, 265f, 0f))
                  .ValueTo(m_NewRecordSprite, 0f, 1f, 0.3f, value => m_NewRecordSprite.alpha = value).ScaleFrom(m_NewRecordSprite, new Vector3(1, 0, 1), 0.3f)
                  .Wait(0.7f)
                  .ValueTo(m_NewRecordSprite, 1f, 0f, 0.2f, value => m_NewRecordSprite.alpha = value).ScaleFrom(m_NewRecordSprite, new Vector3(1, 1, 1), 0.2f)
                  .Wait(0.25f)
                  .Deactivate(m_NewRecordSprite)
                  .Play();
    }

    public void FlashNewRecordEffect(System.Action callback)
    {
        // Flash and the new-record sound are queued before the sprite's fade-in. The callback sits
        // after the 1.2s hold and before the fade-out, so the emphasized gauge starts returning
        // while the sprite is still fading.
        iTweenUtil.Begin(this)
                  .Activate(m_NewRecordSprite)
                  .MoveLocalSet(m_NewRecordSprite, new Vector3(0f, 0f, 0f))
                  .Action(Flash)
                  .Action(Singleton<SoundPlayer>.I.PlayNewRecordSE)
                  .ValueTo(m_NewRecordSprite, 0f, 1f, 0.3f, value => m_NewRecordSprite.alpha = value).ScaleFrom(m_NewRecordSprite, new Vector3(1, 0, 1), 0.3f, iTween.EaseType.easeOutBack)
                  .Wait(1.2f)
                  .Action(callback)
                  .ValueTo(m_NewRecordSprite, 1f, 0f, 0.2f, value => m_NewRecordSprite.alpha = value).ScaleFrom(m_NewRecordSprite, new Vector3(1, 1, 1), 0.2f, iTween.EaseType.easeOutBack)
                  .Wait(0.25f)
                  .Deactivate(m_NewRecordSprite)
                  .Play();
    }

    public void FlashGameOverSprite(System.Action callback)
    {
        // Stop comes right after activation, before any tweens are queued.
        iTweenUtil.Begin(this)
                  .Activate(m_GameOverSprite)
                  .Stop(m_GameOverSprite)
                  .MoveLocalSet(m_GameOverSprite, Vector3.zero)
                  .ValueTo(m_GameOverSprite, 0f, 1f, 0.3f, value => m_GameOverSprite.alpha = value).ScaleFrom(m_GameOverSprite, new Vector3(1, 0, 1), 0.3f)
                  .Wait(1.2f)
                  .ValueTo(m_GameOverSprite, 1f, 0f, 0.2f, value => m_GameOverSprite.alpha = value).MoveLocalTo(m_GameOverSprite, new Vector3(0f, 160f, 0f), 0.2f)
                  .Wait(0.25f)
                  .Deactivate(m_GameOverSprite)
                  .Play(callback);
    }

    public void Flash()
    {
        // The mask fades to full in 0.1s and holds for 0.1s. It fades out over 1s, then a 1.05s
        // wait comes before it is deactivated.
        iTweenUtil.Begin(this)
                  .Activate(m_FlashMask)
                  .ValueTo(m_FlashMask, 0f, 1f, 0.1f, value => m_FlashMask.alpha = value)
                  .Wait(0.1f)
                  .ValueTo(m_FlashMask, 1f, 0f, 1f, value => m_FlashMask.alpha = value)
                  .Wait(1.05f)
                  .Deactivate(m_FlashMask)
                  .Play();
    }

    /// <summary>
    /// Only the score and level gauge colours follow the theme. The best-score gauge colour is set
    /// by SetBestScore.
    /// </summary>
    public void ApplyTheme(Theme theme)
    {
        m_ScoreGauge.color = theme.GimmickColor;
        m_LevelGauge.color = theme.GhostThroughColor;
    }
}

/*
 * Plays the stage-clear presentation and its exit transition. Show first forces every widget back
 * to a fixed starting state, so the sequence looks the same on every call. It then queues fades,
 * waits, moves, scales and sound cues on one iTweenUtil chain and hands the callback to Play at
 * its end. Hide covers the screen with the foreground mask, hides the content and runs its
 * callback while covered, then uncovers and deactivates the object. SetScore only writes the label
 * text.
 */
using UnityEngine;

public class ClearUI : MonoBehaviour
{
    [SerializeField]
    private UISprite m_BackgroundMask;
    [SerializeField]
    private UISprite m_ForegroundMask;
    [SerializeField]
    private UIWidget m_Container;
    [SerializeField]
    private UIWidget m_ClearContainer;
    [SerializeField]
    private UIWidget m_ScoreContainer;
    [SerializeField]
    private UIWidget m_HardContainer;
    [SerializeField]
    private UIWidget m_ExtremeContainer;
    [SerializeField]
    private UILabel m_ScoreLabel;

    public void SetScore(int score)
    {
        m_ScoreLabel.text = score.ToString();
    }

    public void Show(GameMode unlockedMode, System.Action callback)
    {
        gameObject.SetActive(true);

        var animTime = 2f;
        var interval = 1f;

        m_Container.alpha = 1;
        m_BackgroundMask.alpha = 0;
        m_ForegroundMask.alpha = 0;
        m_ClearContainer.alpha = 0f;
        var clearContainerTransform = m_ClearContainer.transform;
        clearContainerTransform.localPosition = Vector3.zero;
        clearContainerTransform.localScale = new Vector3(4f, 4f, 4f);
        m_ScoreContainer.alpha = 0f;
        m_ScoreLabel.transform.localScale = Vector3.one;
        m_HardContainer.alpha = 0f;
        // Both unlock panels start centred; the chosen one later slides to x 280, opposite the
        // clear panel's slide to -280, so the two end up side by side.
        m_HardContainer.transform.localPosition = Vector3.zero;
        m_ExtremeContainer.alpha = 0f;
        m_ExtremeContainer.transform.localPosition = Vector3.zero;

        // Any mode other than Extreme falls back to the Hard unlock panel.
        var unlockContainer = unlockedMode == GameMode.Extreme ? m_ExtremeContainer : m_HardContainer;
        
        iTweenUtil.Begin(this)
            .ValueTo(m_BackgroundMask, 0f, 1f, animTime, value => m_BackgroundMask.alpha = value)
            .Wait(interval + animTime)
            .Action(() => Singleton<SoundPlayer>.I.PlayClearSE())
            .ValueTo(m_ClearContainer, 0f, 1f, 0.3f, value => {
                m_ClearContainer.alpha = value;
                // The scale shrinks as the fade runs: value 0 gives 4, 0.5 gives 2.5 and 1 gives
                // 1, which matches the starting scale of 4 set above.
                var t = 4f - 3f * value;
                clearContainerTransform.localScale = new Vector3(t, t, t);
            })
            .Wait(interval * 1.5f)
            .Action(() => m_ScoreContainer.alpha = 1)
            .MoveLocalTo(m_ClearContainer, new Vector3(-280, 0, 0), 0.5f, iTween.EaseType.easeOutExpo)
            .ScaleTo(m_ScoreLabel, new Vector3(1.5f, 1.5f, 1.5f), 0.25f)
            .Action(() => Singleton<SoundPlayer>.I.PlayClearSE())
            .Wait(0.25f)
            .ScaleTo(m_ScoreLabel, Vector3.one, 0.25f)
            .Wait(interval * 0.9f)
            .Action(() => unlockContainer.alpha = 1)
            .MoveLocalTo(unlockContainer, new Vector3(280f, 0, 0), 0.5f, iTween.EaseType.easeOutExpo)
            .Action(() => Singleton<SoundPlayer>.I.PlayClearSE())
            .Wait(0.55f)
            .Play(callback);
    }

    public void Hide(System.Action callback)
    {
        var time = 0.5f;
        m_ForegroundMask.alpha = 0f;
        iTween.ValueTo(m_ForegroundMask.gameObject, new System.Collections.Hashtable() {
            { "from", 0 },
            { "to", 1 },
            { "time", time },
            { "onupdate", new System.Action<float>(value => {
                m_ForegroundMask.alpha = value;
            })}
        });

        // Fires at 0.55 s, just after the 0.5 s fade-in ends, so the content hides and the
        // callback runs while the mask fully covers the screen.
        this.SetTimeout(() => {
            m_BackgroundMask.alpha = 0;
            m_Container.alpha = 0f;
            if (callback != null) { callback(); }
            iTween.ValueTo(m_ForegroundMask.gameObject, new System.Collections.Hashtable() {
                { "from", 1 },
                { "to", 0 },
                { "time", time },
                { "onupdate", new System.Action<float>(value => {
                    m_ForegroundMask.alpha = value;
                })}
            });

            // Waits for the 0.5 s fade-out plus a small margin, so the fade finishes before the
            // object is deactivated.
            this.SetTimeout(() => {
                gameObject.SetActive(false);
            }, 0.5f + 0.05f);
        }, time + 0.05f);
    }
}

/*
 * Drives the title screen. It shows mode buttons according to which game modes the save data marks
 * as cleared, fades the title and controls in, and plays circle animations when a mode is chosen.
 * Button clicks reach the Handle methods, which raise matching events for subscribers. The three
 * circle widgets are shared by the effects: Show places them on their buttons one frame later,
 * ShowCircleInEffect moves one circle to this object's position while fading the container, and
 * ShowCircleOutEffect grows and fades it. A separate pair of methods creates and removes a web
 * view strip sized as a fraction of the screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

public class TitleUI : MonoBehaviour
{
    [SerializeField] private UIWidget m_Container;
    [SerializeField] private UIWidget m_ControlContainer;

    [SerializeField] private UISprite m_Title;
    [SerializeField] private UIButton m_NormalButton;
    [SerializeField] private UIButton m_HardButton;
    [SerializeField] private UIButton m_ExtremeButton;
    [SerializeField] private UIButton m_SecretButton;

    [SerializeField] private UISprite m_NormalCircle;
    [SerializeField] private UISprite m_HardCircle;
    [SerializeField] private UISprite m_ExtremeCircle;

    [SerializeField] private UIWidget m_DefaultContainer;

    public event Action OnClickNormal;
    public event Action OnClickHard;
    public event Action OnClickSecret;
    public event Action OnClickExtreme;
    public event Action OnClickTutorial;
    public event Action OnClickApps;
    public event Action OnClickShare;
    public event Action OnClickRanking;

    private WebViewObject m_WebView;

    /// <summary>
    /// All four mode buttons start hidden, and UpdateButtons, called from Show, decides which ones
    /// appear.
    /// </summary>
    private void Awake()
    {
        m_NormalButton.gameObject.SetActive(false);
        m_HardButton.gameObject.SetActive(false);
        m_SecretButton.gameObject.SetActive(false);
        m_ExtremeButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each handler checks for null because an event with no subscribers is null, and invoking it
    /// would throw.
    /// </summary>
    public void HandleClickNormal()
    {
        if (OnClickNormal != null)
        {
            OnClickNormal.Invoke();
        }
    }

    public void HandleClickHard()
    {
        if (OnClickHard != null)
        {
            OnClickHard.Invoke();
        }
    }

    public void HandleClickSecret()
    {
        if (OnClickSecret != null)
        {
            OnClickSecret.Invoke();
        }
    }

    public void HandleClickExtreme()
    {
        if (OnClickExtreme != null)
        {
            OnClickExtreme.Invoke();
        }
    }

    public void HandleClickTutorial()
    {
        if (OnClickTutorial != null)
        {
            OnClickTutorial.Invoke();
        }
    }

    public void HandleClickApps()
    {
        if (OnClickApps != null)
        {
            OnClickApps.Invoke();
        }
    }

    public void HandleClickShare()
    {
        if (OnClickShare != null)
        {
            OnClickShare.Invoke();
        }
    }

    public void HandleClickRanking()
    {
        if (OnClickRanking != null)
        {
            OnClickRanking.Invoke();
        }
    }

    public void Show(Action callback)
    {
        gameObject.SetActive(true);

        var DURATION = 1.0f;

        m_Title.alpha = 0.0f;
        // The container is set back to full alpha because ShowCircleInEffect fades it to 0.
        // Without this reset, a repeated Show would stay invisible.
        m_Container.alpha = 1.0f;
        m_ControlContainer.alpha = 0.0f;
        UpdateButtons();
        UpdateCircleAlpha(0.0f);
        // Circles are moved to their buttons only on the next frame, after UpdateButtons has
        // changed which buttons are active and where the anchor sits.
        this.WaitNextFrame(() =>
        {
            ResetCircles();
        });

        // The update lambda sets the title, the control container and all circles to one shared
        // alpha. The chain waits DURATION + 0.05 s before Play runs the callback.
        iTweenUtil.Begin(this)
            .ValueTo(m_Title, 0.0f, DURATION, DURATION, (value) =>
            {
                m_Title.alpha = value;
                m_ControlContainer.alpha = value;
                UpdateCircleAlpha(value);
            })
            .Wait(DURATION + 0.05f)
            .Play(callback);
    }

    public void ShowCircleInEffect(GameMode gameMode, Action callback)
    {
        // Every circle is deactivated first, so only the chosen mode's circle is visible during
        // the move.
        DeactivateCircles();

        var DURATION = 1.0f;
        var WAIT = 0.05f;

        // GetCircle maps any mode other than Hard or Extreme to the Normal circle.
        var circle = GetCircle(gameMode);
        circle.gameObject.SetActive(true);
        circle.transform.localScale = Vector3.one;

        var goalPosition = gameObject.transform.position;
        iTween.MoveTo(circle.gameObject, goalPosition, DURATION);

        // The container fades out in 0.3 s, well before the 1 s move ends. The callback fires at
        // 1.05 s, after both have finished.
        iTween.ValueTo(m_Container.gameObject, new Hashtable
        {
            {"from", 1},
            {"to", 0},
            {"time", 0.3f},
            {"onupdate", (Action<float>)((value) => 
            {
                m_Container.alpha = value;
            })}
        });

        this.SetTimeout(callback, DURATION + WAIT);
    }

    public void ShowCircleOutEffect(GameMode gameMode, Action callback)
    {
        var circle = GetCircle(gameMode);
        var circleTransform = circle.transform;
        iTween.ValueTo(circle.gameObject, new Hashtable
        {
            { "from", 1 },
            { "to", 0 },
            { "time", 0.2f },
            { "easetype", iTween.EaseType.easeOutExpo },
            { "onupdate", (Action<float>)((value) =>
            {
                // Scale is 2 − value while value falls from 1 to 0. For example, 1 gives 1, 0.5
                // gives 1.5 and 0 gives 2, so the circle doubles in size as it fades out.
                var s = 2.0f - 1.0f * value;
                circleTransform.localScale = new Vector3(s, s, s);
                circle.alpha = value;
            })}
        });

        // The callback waits 0.35 s, which is longer than the 0.2 s tween.
        this.SetTimeout(callback, 0.35f);
    }

    private void UpdateButtons()
    {
        // Button visibility depends only on the save data's set of cleared modes, read each time
        // Show runs.
        var clearedModes = CustomSaveData.Data.ClearedGameModes;

        // Clearing Hard unlocks Extreme. The right anchor of the default container then moves from
        // 1.0 to 0.6666, which makes room for the extra button.
        if (clearedModes.Contains(GameMode.Hard))
        {
            m_ExtremeButton.gameObject.SetActive(true);
            m_ExtremeCircle.gameObject.SetActive(true);
            m_DefaultContainer.rightAnchor.Set(0.6666f, 0.0f);
        }
        else
        {
            m_ExtremeButton.gameObject.SetActive(false);
            m_ExtremeCircle.gameObject.SetActive(false);
            m_DefaultContainer.rightAnchor.Set(1.0f, 0.0f);
        }

        // Clearing Normal swaps the Secret button for the Hard button, so the two are never shown
        // together.
        var isNormalCleared = clearedModes.Contains(GameMode.Normal);
        m_HardButton.gameObject.SetActive(isNormalCleared);
        m_HardCircle.gameObject.SetActive(isNormalCleared);
        m_SecretButton.gameObject.SetActive(!isNormalCleared);

        // Normal is shown in every case.
        m_NormalButton.gameObject.SetActive(true);
        m_NormalCircle.gameObject.SetActive(true);
    }

    /// <summary>
    /// Alpha 0 and scale 1 undo what the in and out effects leave behind: the moved position, a
    /// scale of up to 2, and a faded container.
    /// </summary>
    private void ResetCircles()
    {
        m_NormalCircle.transform.position = m_NormalButton.transform.position;
        m_NormalCircle.alpha = 0.0f;
        m_NormalCircle.transform.localScale = Vector3.one;

        m_HardCircle.transform.position = m_HardButton.transform.position;
        m_HardCircle.alpha = 0.0f;
        m_HardCircle.transform.localScale = Vector3.one;

        m_ExtremeCircle.transform.position = m_ExtremeButton.transform.position;
        m_ExtremeCircle.alpha = 0.0f;
        m_ExtremeCircle.transform.localScale = Vector3.one;
    }

    private void UpdateCircleAlpha(float alpha)
    {
        m_NormalCircle.alpha = alpha;
        m_HardCircle.alpha = alpha;
        m_ExtremeCircle.alpha = alpha;
    }

    private UIWidget GetCircle(GameMode gameMode)
    {
        switch (gameMode)
        {
            case GameMode.Extreme: return m_ExtremeCircle;
            case GameMode.Hard: return m_HardCircle;
            default: return m_NormalCircle;
        }
    }

    private void DeactivateCircles()
    {
        m_NormalCircle.gameObject.SetActive(false);
        m_HardCircle.gameObject.SetActive(false);
        m_ExtremeCircle.gameObject.SetActive(false);
    }

    public void CreateHeaderWebView()
    {
        // No web view is created for the T_STORE market or when there is no network connection. In
        // those cases m_WebView keeps its previous value.
        if (GameControllerBase.GetMarketKind() == GameControllerBase.MARKET.T_STORE)
        {
            return;
        }

        if (Native.IsConnectedNetwork())
        {
            var direction = "portrait";

            if (App.GameControl.LandscapeMode)
            {
                direction = "landscape";
            }

            var marketName = GameControllerBase.MarketName();
            // The request tells the server the screen orientation, market name and language
            // through query parameters.
            m_WebView = App.CreateWebView(
                Property.ApiUrl + "ads/create?app=" + Property.BundleIdentifier + "&window=" + direction + "&market=" + marketName + "&version=2&lang=" + ApplicationManager.CurrentLangQuery,
                OnWebViewEvent,
                true);

            // The strip height is 16.5% of the screen. For example, a height of 1920 gives
            // (int)316.8 = 316, and the margin is 1920 − 316 = 1604. With AddisUp set, that large
            // margin goes in the second SetMargins argument, otherwise in the fourth, so the view
            // fills a 316-pixel strip at one edge.
            if (m_WebView != null)
            {
                float ratio = 0.165f;
                var height = (int)(Screen.height * ratio);

                if (App.GameControl.AddisUp)
                {
                    m_WebView.SetMargins(0, Screen.height - height, 0, 0);
                }
                else
                {
                    m_WebView.SetMargins(0, 0, 0, Screen.height - height);
                }
            }
        }
    }

    /// <summary>
    /// Only the web view's GameObject is destroyed, and only if one was created earlier.
    /// </summary>
    public void DestroyHeaderWebView()
    {
        if (m_WebView != null)
        {
            Destroy(m_WebView.gameObject);
        }
    }

    /// <summary>
    /// A message containing "http" anywhere is passed to Application.OpenURL, and any other message
    /// is ignored.
    /// </summary>
    private void OnWebViewEvent(string message)
    {
        if (message.Contains("http"))
        {
            Application.OpenURL(message);
        }
    }
}

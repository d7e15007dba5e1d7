using UnityEngine;
using System;

/// <summary>
/// Shortcuts to the managers the screens share.
/// </summary>
public static class App
{
    private static UIManager m_UI;
    private static ApplicationManager m_State;

    public static GameControllerBase GameControl { get { return GameController.I; } }

    /// <summary>
    /// The scene holds a portrait and a landscape copy of the UI; this is the one for the current
    /// orientation.
    /// </summary>
    public static UIManager UI
    {
        get
        {
            if (m_UI == null)
            {
                string displayMode = GameControl.LandscapeMode ? " Landscape" : " Portrait";
                foreach (UIManager manager in UnityEngine.Object.FindObjectsOfType<UIManager>())
                {
                    if (manager.name.Contains(displayMode))
                    {
                        m_UI = manager;
                        break;
                    }
                }
            }
            return m_UI;
        }
    }

    public static ApplicationManager State
    {
        get
        {
            if (m_State == null)
            {
                m_State = UnityEngine.Object.FindObjectOfType<ApplicationManager>();
            }
            return m_State;
        }
    }

    public static SoundManager Sound { get { return Singleton<SoundManager>.I; } }

    public static WebViewObject CreateWebView(string url, Action<string> callback, bool transparent)
    {
        var webView = new GameObject("WebViewObject").AddComponent<WebViewObject>();
        webView.Init(callback, transparent);
        webView.LoadURL(url);
        webView.SetVisibility(true);
        return webView;
    }
}

using UnityEngine;
using System;

/// <summary>
/// Shortcuts to the managers the screens share.
/// </summary>
public static class App
{
    private static UIManager s_UI;
    private static ApplicationManager s_State;

    public static GameControllerBase GameControl { get { return GameController.I; } }

    /// <summary>
    /// The scene holds a portrait and a landscape copy of the UI; this is the one for the current
    /// orientation.
    /// </summary>
    public static UIManager UI
    {
        get
        {
            if (s_UI == null)
            {
                string displayMode = GameControl.LandscapeMode ? " Landscape" : " Portrait";
                foreach (UIManager manager in UnityEngine.Object.FindObjectsOfType<UIManager>())
                {
                    if (manager.name.Contains(displayMode))
                    {
                        s_UI = manager;
                        break;
                    }
                }
            }
            return s_UI;
        }
    }

    public static ApplicationManager State
    {
        get
        {
            if (s_State == null)
            {
                s_State = UnityEngine.Object.FindObjectOfType<ApplicationManager>();
            }
            return s_State;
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

using UnityEngine;

/// <summary>
/// App-promotion panel: shows its own web view while open; a link in it opens the browser.
/// </summary>
public class UIRecommendApp : UIController
{
    private WebViewObject m_WebView;

    public override void Open()
    {
        base.Open();

        m_WebView = App.CreateWebView(
            Property.ApiUrl + "ads/create?app=" + Property.BundleIdentifier + "&window=recommend&market=" + GameControllerBase.MarketName() + "&version=2&lang=" + ApplicationManager.CurrentLangQuery,
            (url) =>
            {
                if (url.Contains("http"))
                {
                    Application.OpenURL(url);
                }
            },
            true);
        // Leaves the bottom of the screen to the panel's close button.
        m_WebView.SetMargins(0, 0, 0, (int)(Screen.height * 0.165f));
    }

    public override void Close()
    {
        if (m_WebView != null)
        {
            Destroy(m_WebView.gameObject);
            m_WebView = null;
        }
        base.Close();
    }

    void OnPushClose()
    {
        Close();
    }
}

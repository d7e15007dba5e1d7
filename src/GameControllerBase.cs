using System;
using UnityEngine;
using Message;

/// <summary>
/// The parts of the game controller that the shared screens use: market, screen and ad layout
/// settings, and the Google+ share text.
/// </summary>
public class GameControllerBase : Singleton<GameController>
{
    public enum MARKET
    {
        GOOGLE_PLAY,
        T_STORE,
    }

    private string m_GooglePlusMessage = string.Empty;

    public bool LandscapeMode { get { return Settings.Landscape; } }

    public bool AddisUp { get { return Settings.AdsUp; } }

    /// <summary>
    /// Built by the OnRequestCreate...GooglePlusMessage messages, which must be sent before it is
    /// read.
    /// </summary>
    public string GooglePlusMessage { get { return m_GooglePlusMessage; } }

    /// <summary>
    /// An unknown market setting counts as Google Play.
    /// </summary>
    public static MARKET GetMarketKind()
    {
        MARKET market;
        return Enum.TryParse(Settings.Market, true, out market) ? market : MARKET.GOOGLE_PLAY;
    }

    public static string MarketName()
    {
        return GetMarketKind() == MARKET.T_STORE ? "tstore" : "google";
    }

    private void OnRequestCreateGooglePlusMessage()
    {
        m_GooglePlusMessage = CreateSNSMessage(App.UI.GetGameMessage(Game_msg.COMMON_SNS_MSG));
    }

    /// <summary>
    /// The result text takes the last score as {0} and the mode's best score as {1}.
    /// </summary>
    private void OnRequestCreateResultGooglePlusMessage()
    {
        var text = App.UI.GetGameMessage(Game_msg.RESULT_SNS_00_MSG);
        m_GooglePlusMessage = CreateSNSMessage(string.Format(text, I.Point, I.GetBestScore()));
    }

    private string CreateSNSMessage(string text)
    {
        return text + " " + App.UI.GetGameMessage(Game_msg.SNS_HASH_TAG) + "\n" + App.UI.GetGameMessage(Game_msg.ANDROID_URL);
    }
}

using UnityEngine;

/// <summary>
/// Share menu: posts the common share message to Twitter, LINE or WhatsApp, or opens the Google+
/// panel. Each post stamps the post date that the SNS reward checks on a later resume; LINE and
/// WhatsApp post only when their app is installed.
/// </summary>
public class UISNS : UIController
{
    private string CreateMessage()
    {
        return App.UI.GetGameMessage(Message.Game_msg.COMMON_SNS_MSG) + " " +
               App.UI.GetGameMessage(Message.Game_msg.SNS_HASH_TAG) + " " +
               App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL);
    }

    void OnPushTwitter()
    {
        Singleton<RewardManager>.I.UpdateSNSPostDate();
        Native.SNSTrackPageView("/twitter");
        App.UI.PostTwitter(CreateMessage());
    }

    void OnPushLine()
    {
        if (Native.checkInstallPackage("jp.naver.line.android"))
        {
            Singleton<RewardManager>.I.UpdateSNSPostDate();
        }
        Native.SNSTrackPageView("/line");
        App.UI.PostLine(CreateMessage());
    }

    void OnPushWhatsApp()
    {
        if (Native.checkInstallPackage("com.whatsapp"))
        {
            Singleton<RewardManager>.I.UpdateSNSPostDate();
        }
        Native.SNSTrackPageView("/whatsapp");
        App.UI.PostWhatsApp(CreateMessage());
    }

    /// <summary>
    /// Signs in first when needed; the Google+ panel posts and stamps the date itself.
    /// </summary>
    void OnPushGooglePlus()
    {
        if (!Native.isConnectedGooglePlus())
        {
            Native.signInGooglePlus();
        }
        App.UI.GooglePlus.Open();
    }

    void OnPushClose()
    {
        Close();
    }
}

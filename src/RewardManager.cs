/*
 * Drives the reward prompts and reward grants, using timestamps and counts kept in
 * SaveData.SystemSaveData. UpdateSNSPostDate stamps a post time. When the app resumes,
 * OnApplicationPause checks how long it was away and calls AddSNSReward, which applies a per-day
 * limit before AddReward. CheckInstalledPackage compares a native app count with the saved count.
 * The dialog methods wait in coroutines before showing yes/no prompts. Pausing schedules a
 * reminder local notification.
 */
using UnityEngine;
using System.Collections;

public class RewardManager : Singleton<RewardManager>
{
    [SerializeField]
    private int RewardIntervalBootCount;

    [SerializeField]
    private float SNSFeedRewardIntervalDay = 1f;

    [SerializeField]
    private int SNSFeedRewardSuccessSeconds = 20;

    [SerializeField]
    private float LocalPushNotificationIntervalDay;

    [SerializeField]
    private int RewardCountForSNSFeed = 3;

    [SerializeField]
    private int RewardCountForReview = 3;

    [SerializeField]
    private int RewardCountForInstall = 3;

    private bool m_IsRewardDialogDisplayed = false;

    private bool m_IsPushedSNSButton = false;

    /// <summary>
    /// Runs the callback at once and returns false, so no hint is ever shown.
    /// </summary>
    public bool ShowInstallHint(OnPressedOK action)
    {
        action.Invoke();
        return false;
    }

    /// <summary>
    /// A saved count of 0 is taken as the first run and only stores the baseline. Later, a rise
    /// grants a reward, for example from 2 to 3. A drop is ignored and leaves the saved count
    /// unchanged.
    /// </summary>
    public void CheckInstalledPackage()
    {
        var count = Native.getInstalledBrarovikApplicationCount();
        if( SaveData.SystemSaveData.InstalledAppCount == 0 )
        {
            SaveData.SystemSaveData.InstalledAppCount = count;
        }
        else if( count > SaveData.SystemSaveData.InstalledAppCount )
        {
            SaveData.SystemSaveData.InstalledAppCount = count;

            AddReward(RewardCountForInstall, "install");
        }
        SaveData.Save();
    }

    public void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            if (App.UI != null)
            {
                // Converts days to seconds. An interval of 1.5 gives a delay of 129600.
                int delay = (int)( LocalPushNotificationIntervalDay * 60f * 60f * 24f );
                Native.registerLocalNotification(0, App.UI.GetGameMessage(Message.Game_msg.GAME_TITLE), App.UI.GetGameMessage(Message.Game_msg.REMIND), delay);
            }
        }
        else
        {
            // Leaving to post and returning after more than SNSFeedRewardSuccessSeconds counts as
            // a completed post. A quicker return clears the post date so no reward follows. When
            // no post is pending, the post date is MinValue, the elapsed time is huge, and
            // AddSNSReward returns at its own MinValue check.
            if ((System.DateTime.Now - SaveData.SystemSaveData.SNSPostDate).TotalSeconds > SNSFeedRewardSuccessSeconds)
            {
                AddSNSReward();
            }
            else
            {
                SaveData.SystemSaveData.SNSPostDate = System.DateTime.MinValue;
            }
        }
    }

    public void ShowReviewRewardDialog(float delay, string message, System.Action action)
    {
        StartCoroutine(_ShowReviewRewardDialog(delay, message, action));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a zero time scale holds the dialog back.
    /// </summary>
    IEnumerator _ShowReviewRewardDialog(float delay, string message, System.Action action)
    {
        yield return new WaitForSeconds(delay);

        App.UI.Dialog.ShowYesNo(message, (button) => {
            if (button == DIALOG_BUTTON.YES)
            {
                Application.OpenURL("market://details?id=" + Property.BundleIdentifier);
                Singleton<GooglePlayGameService>.GetInstance().UnlockAchievement("YOUR_ACHIEVEMENT_ID", 100.0f);
            }
        });
    }

    public void ShowClearDialog(float delay, string message, System.Action action)
    {
        StartCoroutine(_ShowClearDialog(delay, message, action));
    }

    /// <summary>
    /// On YES, opens the store page, saves, and grants the review reward before the callback. Both
    /// YES and NO invoke the callback.
    /// </summary>
    IEnumerator _ShowClearDialog(float delay, string message, System.Action action)
    {
        yield return new WaitForSeconds(delay);

        App.UI.Dialog.ShowYesNo(message, (button) => {
            if (button == DIALOG_BUTTON.YES)
            {
                Application.OpenURL("market://details?id=" + Property.BundleIdentifier);
                CustomSaveData.Save();
                AddReward(RewardCountForReview, "review");
                action.Invoke();
            }
            if (button == DIALOG_BUTTON.NO)
            {
                action.Invoke();
            }
        });
    }

    /// <summary>
    /// Saved at once so the timestamp survives if the app is killed while in the background.
    /// </summary>
    public void UpdateSNSPostDate()
    {
        SaveData.SystemSaveData.SNSPostDate = System.DateTime.Now;
        SaveData.Save();
    }

    private void AddSNSReward()
    {
        // MinValue means no post is pending.
        if( SaveData.SystemSaveData.SNSPostDate == System.DateTime.MinValue )
        {
            return;
        }
        // The first reward ever only starts the interval clock and is granted straight away.
        if( SaveData.SystemSaveData.SNSRewardDate == System.DateTime.MinValue )
        {
            SaveData.SystemSaveData.SNSRewardDate = System.DateTime.Now;
        }
        else
        {
            // With SNSFeedRewardIntervalDay = 1, a second reward within 86400 seconds of the last
            // one is refused, and the pending post date is kept.
            int intervalSecond = (int)( 3600f * 24f * SNSFeedRewardIntervalDay );
            if( ( System.DateTime.Now - SaveData.SystemSaveData.SNSRewardDate ).TotalSeconds < intervalSecond )
            {
                return;
            }
        }

        // Clearing the post date stops the same post from being rewarded on the next resume.
        SaveData.SystemSaveData.SNSPostDate = System.DateTime.MinValue;
        SaveData.SystemSaveData.SNSRewardDate = System.DateTime.Now;
        SaveData.Save();
        AddReward(RewardCountForSNSFeed, "sns");
    }

    /// <summary>
    /// Logs a page view under "/reward/" plus the kind, saves, and shows the share hint message
    /// with an empty OK callback.
    /// </summary>
    public void AddReward(int RewardCount, string kind)
    {
        Native.TrackPageView("/reward/" + kind);

        CustomSaveData.Save();

        App.UI.Dialog.ShowOK(App.UI.GetGameMessage(Message.Game_msg.HINT_SHARE), () =>{});
    }
}

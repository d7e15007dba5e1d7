/*
 * Screen controller that turns ads off while it is open and back on when it closes. Close also
 * tells the UI that the fortune camera has ended. The close button does not close the screen
 * directly; it switches the application state to GAME.
 */
using UnityEngine;

public class UIFortuneTelling : UIController
{
    [SerializeField] private UIButton m_ToTitleButton;
    [SerializeField] private UISprite m_BackgroundSprite;

    public override void Open()
    {
        float width = 800.0f;
        if (App.GameControl.LandscapeMode) {
            width = 480.0f;
        }
        base.Open();

        float backY = Root.manualHeight / 2.0f - 24;
        float rate = (float)Screen.width / (float)Screen.height;
        Native.enableAds(false);
    }

    public override void Close()
    {
        base.Close();
        // Ads come back on after base.Close.
        Native.enableAds(true);
        App.UI.SetUICameraFortuneEnd(true);
    }

    void OnPushClose()
    {
        // Goes through the state change rather than calling Close.
        App.State.Change(ApplicationManager.STATE.GAME);
    }
}

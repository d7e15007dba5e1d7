/*
 * Google+ panel whose buttons follow the native connection state, checked again on every frame. In
 * normal mode it shows share, sign-out and disconnect while connected, and closes itself once the
 * connection drops. In result mode it offers only share. Sharing asks the game controller to build
 * the message, records the post time for RewardManager, and posts.
 */
using UnityEngine;

public class UIGooglePlus : UIController
{
    [SerializeField] private GameObject m_SignInButton;
    [SerializeField] private GameObject m_ShareButton;
    [SerializeField] private GameObject m_SignOutButton;
    [SerializeField] private GameObject m_DisconnectButton;

    private bool m_ResultMode = false;
    private bool m_Connected = false;

    public bool ResultMode { set { m_ResultMode = value; } }

    public override void Open()
    {
        App.UI.DispFade(0.7f);

        base.Open();
        UpdateButtonState();
    }

    public override void Close()
    {
        App.UI.DispFade(0.0f);

        base.Close();
    }

    /// <summary>
    /// Checks again every frame, so a sign-in or sign-out that completes outside the panel changes
    /// the buttons right away.
    /// </summary>
    void Update()
    {
        UpdateButtonState();
    }

    void OnPushClose()
    {
        Close();
    }

    void OnPushSignIn()
    {
        Native.signInGooglePlus();
    }

    public void OnPushShare()
    {
        // Does nothing while not connected, so no post time is recorded for a share that cannot
        // happen.
        if (!Native.isConnectedGooglePlus()) {
            return;
        }
		Native.SNSTrackPageView("/google");
        // Unity's SendMessage runs the handler immediately, so GooglePlusMessage is filled before
        // it is read below.
        if (m_ResultMode) {
            App.GameControl.SendMessage("OnRequestCreateResultGooglePlusMessage");
        } else {
            App.GameControl.SendMessage("OnRequestCreateGooglePlusMessage");
        }
        // Stamping the post time lets RewardManager reward the share when the app resumes.
        Singleton<RewardManager>.I.UpdateSNSPostDate();
        App.UI.PostGooglePlus(App.GameControl.GooglePlusMessage);
    }

    void OnPushSignOut()
    {
        m_Connected = false;
        Native.signOutGooglePlus();

        OnPushClose();
    }

    void OnPushDisconnect()
    {
        m_Connected = false;
        Native.disconnectedGooglePlus();

        OnPushClose();
    }

    void UpdateButtonState()
    {
        m_Connected = Native.isConnectedGooglePlus();

        // The sign-in button is always hidden here, whatever the connection state.
        NGUITools.SetActive(m_SignInButton, false);
        NGUITools.SetActive(m_ShareButton, m_Connected);
        if (!m_ResultMode) {
            NGUITools.SetActive(m_SignOutButton, m_Connected);
            NGUITools.SetActive(m_DisconnectButton, m_Connected);
            // Since this also runs from Update, the panel closes on the first frame it finds no
            // connection, including right after Open.
            if (!m_Connected) {
                OnPushClose();
            }
        } else {
            NGUITools.SetActive(m_SignOutButton, false);
            NGUITools.SetActive(m_DisconnectButton, false);
        }
    }
}

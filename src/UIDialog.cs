/*
 * A shared dialog with three modes: OK only, Yes/No, or text with no buttons. Each Show method
 * opens the dialog, stores the callback for that mode, sets the text and toggles the buttons. The
 * button handlers record the choice, close, and then call the stored callback. OnPushClose instead
 * shrinks the dialog and closes it when the animation ends, without calling any callback.
 */
using UnityEngine;

public class UIDialog : UIController
{
    /// <summary>
    /// A callback stays set until the next ShowOK or ShowYesNo call replaces it.
    /// </summary>
    OnPressedOK actionOnOK;
    OnPressedYesNo actionOnYesNo;

    [SerializeField] private GameObject m_ScaleObject;

    [SerializeField] private DIALOG_BUTTON m_SelectedButton;
    [SerializeField] private GameObject m_ButtonOK;
    [SerializeField] private GameObject m_ButtonYes;
    [SerializeField] private GameObject m_ButtonNo;
    [SerializeField] private GameObject m_ButtonBack;

    // 共通メッセージ用UILabel
    [SerializeField] private UILabel m_CommonMessage;

    public override void Open()
    {
        base.Open();
        // Resets after base.Open so a reopened dialog does not report the previous choice.
        m_SelectedButton = DIALOG_BUTTON.NONE;

        m_ScaleObject.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
        iTween.ScaleTo(m_ScaleObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.3f, "islocal", true, "ignoretimescale", true));
    }

    public override void Close()
    {
        ButtonLock = false;

        base.Close();
    }

    /// <summary>
    /// The button is recorded and the dialog closed before the callback runs, so a callback may show
    /// this dialog again.
    /// </summary>
    void OnPushNo()
    {
        m_SelectedButton = DIALOG_BUTTON.NO;
        Close();
        if (actionOnYesNo != null) {
            actionOnYesNo.Invoke(m_SelectedButton);
        }
    }

    /// <summary>
    /// Same order as OnPushNo: record, close, then call back.
    /// </summary>
    void OnPushYes()
    {
        m_SelectedButton = DIALOG_BUTTON.YES;
        Close();
        if (actionOnYesNo != null) {
            actionOnYesNo.Invoke(m_SelectedButton);
        }
    }

    /// <summary>
    /// Closes before calling back, so the callback can open this dialog again with ShowOK.
    /// </summary>
    void OnPushOK()
    {
        m_SelectedButton = DIALOG_BUTTON.OK;
        Close();
        if (actionOnOK != null) {
           actionOnOK.Invoke();
        }
    }

    void OnPushClose()
    {
        OnButtonPush(() =>
        {
            // Close runs only when the shrink animation completes, through oncomplete on this
            // GameObject.
            iTween.ScaleTo(m_ScaleObject, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.3f, "islocal", true,"oncomplete", "Close", "oncompletetarget", this.gameObject, "ignoretimescale", true));
        });
    }

    public void ShowOK(string message, OnPressedOK onOK = null)
    {
        // Open comes first, so the Show methods can change button states after it.
        Open();
        actionOnOK = onOK;
        m_CommonMessage.text = message;
        m_ButtonYes.SetActive(false);
        m_ButtonNo.SetActive(false);
        m_ButtonOK.SetActive(true);
    }

    public void ShowYesNo(string message, OnPressedYesNo onYesNo = null)
    {
        Open();
        actionOnYesNo = onYesNo;
        m_CommonMessage.text = message;
        m_ButtonYes.SetActive(true);
        m_ButtonNo.SetActive(true);
        m_ButtonOK.SetActive(false);
    }

    public void ShowMessage(string message)
    {
        // Hides Yes, No and OK, so the dialog stays open until code closes it or OnPushClose runs.
        Open();
        m_CommonMessage.text = message;
        m_ButtonYes.SetActive(false);
        m_ButtonNo.SetActive(false);
        m_ButtonOK.SetActive(false);
    }
}

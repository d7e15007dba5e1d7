/*
 * Shows and hides the result panel with a fade-in, along with a new-record marker that callers
 * switch on separately.
 */
using UnityEngine;

public class ResultUI : MonoBehaviour
{
    [SerializeField] private GameObject m_NewRecordSprite;

    public void Show()
    {
        gameObject.SetActive(true);
        // Alpha is reset to 0 before fading, so every Show fades in from transparent, even after
        // an earlier show.
        iTweenUtil.FadeSet(gameObject, 0.0f);
        iTween.FadeTo(gameObject, 1.0f, 0.3f);
    }

    public void Hide()
    {
        // The new-record marker is cleared on every hide, so it never carries over to the next
        // result.
        HideNewRecordSprite();

        // Running tweens are stopped before the object is deactivated.
        iTween.Stop(gameObject);
        gameObject.SetActive(false);
    }

    public void ShowNewRecordSprite()
    {
        m_NewRecordSprite.SetActive(true);
    }

    public void HideNewRecordSprite()
    {
        m_NewRecordSprite.SetActive(false);
    }
}

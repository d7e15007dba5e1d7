/*
 * Switches a page indicator between two child sprites that Awake looks up by name. SetNowPage
 * shows exactly one of them: the current-page sprite when true, the normal sprite when false.
 */
using UnityEngine;

class PageIcon : MonoBehaviour
{
    private GameObject m_IconNowPage;                // 現在の画像
    private GameObject m_IconPage;                   // 通常の画像

    private void Awake()
    {
        m_IconNowPage = transform.FindChild("Sprite (icon_nowpage)").gameObject;
        m_IconPage = transform.FindChild("Sprite (icon_page)").gameObject;
    }

    public void SetNowPage(bool is_nowpage)
    {
        NGUITools.SetActive(m_IconNowPage, is_nowpage);
        NGUITools.SetActive(m_IconPage, !is_nowpage);
    }
}

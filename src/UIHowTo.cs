/*
 * Shows a paged help screen. On first entry it builds m_MaxPanelNum help pages and a matching row
 * of page icons, and later entries reuse them. Only one page and one highlighted icon are active
 * at a time, picked by m_PanelIndex modulo the page count. Drag releases on m_DraggablePanel step
 * forward or back.
 */
using UnityEngine;

public class UIHowTo : UIController {

	private struct PanelAndPageIconPair {
		public UIPanel m_Panel;
		public PageIcon[] m_PageIcons;
	}

	[SerializeField] private GameObject m_HowToPanel_Prefab_Landscape;
	[SerializeField] private GameObject m_NextButton_Prefab;
	[SerializeField] private GameObject m_PrevButton_Prefab;
	[SerializeField] private GameObject m_PageIcon_Prefab_Landscape;
	/// <summary>
	/// Number of pages and icons to create; the arrays are sized from it and the page arithmetic
	/// divides by it.
	/// </summary>
	[SerializeField] private int m_MaxPanelNum;
	[SerializeField] private UIGrid m_IndexGroup;
	[SerializeField] private GameObject m_PanelGroup;
	[SerializeField] private DraggablePanel m_DraggablePanel;
	// A release that moved the page group further than this (local x) turns one page.
	[SerializeField] private float m_SwipeThreshold = 50;

	/// <summary>
	/// Page counter. Next moves raise it without bound, so the shown page is this value modulo
	/// m_MaxPanelNum.
	/// </summary>
	private int m_PanelIndex;
	private PanelAndPageIconPair[] m_HowToPanels;
	private PageIcon[] m_PageIcons;

	[SerializeField] private float m_LandScpePageIcon_Y = -400;
	private string m_SpriteName = "help";

	protected override void OnEnter() {
		// ヘルプパネル生成
		if (m_HowToPanels == null) {
			// Panels are built only once; later entries reuse them and keep the current page.
			m_HowToPanels = new PanelAndPageIconPair[m_MaxPanelNum];

			for (int i = 0; i < m_MaxPanelNum; ++i) {
				var panel = NGUITools.AddChild(m_PanelGroup, m_HowToPanel_Prefab_Landscape);
				if (panel == null) {
					continue;
				}
				
					var Sprite_Obj = panel.transform.FindChild("Sprite");
					Sprite_Obj.gameObject.SetActive(true);              //スプライト on
					
					UISprite sprite_comp = Sprite_Obj.gameObject.GetComponent<UISprite>();
					if (sprite_comp != null) {
						// Page i gets a two-digit zero-padded suffix, e.g. i = 3 gives "help03";
						// in any language but Japanese every page gets the single "help_en" sprite
						// instead.
						string sprite_name = m_SpriteName + i.ToString ("D2");
						if (Property.language != SystemLanguage.Japanese)
						{
							sprite_name = m_SpriteName + "_en";
						}
						UISpriteData sprite_info = sprite_comp.atlas.GetSprite(sprite_name);
						sprite_comp.spriteName = sprite_name;
					}

				panel.transform.localPosition = Vector3.zero;
				panel.transform.localScale = Vector3.one;

				m_PanelIndex = 0;
				NGUITools.SetActive(panel, (i == 0));
				m_HowToPanels[i].m_Panel = panel.GetComponent<UIPanel>();
			}
		}

		// ページアイコン生成
		if (m_PageIcons == null) {
			m_PageIcons = new PageIcon[m_MaxPanelNum];

			for (int i = 0; i < m_MaxPanelNum; ++i) {
				var pageIcon = NGUITools.AddChild(m_IndexGroup.gameObject, m_PageIcon_Prefab_Landscape);
				m_PageIcons[i] = pageIcon.GetComponent<PageIcon>();
			}

			// Highlights the first icon to match the first page, which is the only one left active
			// above.
			m_PageIcons[0].SetNowPage(true);

			m_IndexGroup.Reposition();
		}

		// A swipe to the left shows the next page, to the right the previous one.
		m_DraggablePanel.OnRelease = (moveDiff) => {
			if (moveDiff < -m_SwipeThreshold) {
				OnPushNextHowTo();
			} else if (moveDiff > m_SwipeThreshold) {
				OnPushPrevHowTo();
			}
		};
	}

	private void OnCompleteMoveHowTwo () {
		ButtonLock = false;
	}

	/// <summary>
	/// Does nothing before OnEnter has built the pages; skips any page lacking a panel, a "Button
	/// Close" child or a UIButtonMessage.
	/// </summary>
	public void SetCloseButtonCallbackTarget(GameObject target)
	{

		if( m_HowToPanels != null){
		for (int i = 0; i < m_HowToPanels.GetLength(0); ++i) {

			if ( m_HowToPanels[i].m_Panel == null ) {
				continue;
			}

			var button = m_HowToPanels[i].m_Panel.transform.FindChild ("Button Close");
			
			if( button == null)
				continue;
			
			var button_msg = button.gameObject.GetComponent<UIButtonMessage>();
			
			if (button_msg == null) {
				continue;
			}
			
			button_msg.target = target;
		}
		}
	}
	
	private void OnPushNextHowTo () {

		OnButtonPush(()=>{

		m_PanelIndex++;

		// 前のインデックスを非表示にしておく
		for (int i = 0; i < m_MaxPanelNum; ++i)
		{
			// Hides every page and icon first. With 3 pages, a counter going from 2 to 3 shows
			// page 0 again.
			m_HowToPanels[i].m_Panel.gameObject.SetActive(false);
			m_PageIcons[i].SetNowPage(false);
		}

		m_HowToPanels[m_PanelIndex % m_MaxPanelNum].m_Panel.gameObject.SetActive(true);
		m_PageIcons[m_PanelIndex % m_MaxPanelNum].SetNowPage(true);
		});
		ButtonLock = false;
	}

	private void OnPushPrevHowTo () {

		OnButtonPush(()=>{
		
		// Wrapped into 0..m_MaxPanelNum-1, so going before the first page shows the last one.
		m_PanelIndex = ((m_PanelIndex - 1) % m_MaxPanelNum + m_MaxPanelNum) % m_MaxPanelNum;

		for (int i = 0; i < m_MaxPanelNum; ++i)
		{
			m_HowToPanels[i].m_Panel.gameObject.SetActive(i == m_PanelIndex);
			m_PageIcons[i].SetNowPage(i == m_PanelIndex);
		}});
		ButtonLock = false;
	}
}

/*
 * Picks a theme for each level, demo round or tutorial and passes it to the player, stage,
 * background and UI of the GameRoot on this object. Reset must run before UpdateLevel because it
 * loads the game theme list from the current mode data and zeroes both last-drawn indices.
 */
using UnityEngine;

public class ThemeManager : Singleton<ThemeManager> {
	[SerializeField]
	ThemeList m_DemoThemeList;
	[SerializeField]
	Theme m_TutorialTheme;
	GameRoot m_GameRoot;
	public GameRoot GameRoot {
		// Looks up the component once, then reuses the cached reference.
		get { return m_GameRoot ?? (m_GameRoot = GetComponent<GameRoot>()); }
	}
	
	const int MAX_DRAW_THEME_COUNT = 3;
	Theme m_CurrentTheme;
	public Theme CurrentTheme {
		get { return m_CurrentTheme; }
	}
	
	ThemeList m_GameThemeList;
	int m_GameThemeIndex;
	int m_DemoThemeIndex;
	
	public void Reset() {
		m_GameThemeList = GameController.I.ModeData.ThemeList;
		m_GameThemeIndex = 0;
		m_DemoThemeIndex = 0;
	}
	
	public void UpdateLevel() {
		// update theme
		if (GameController.I.Mode == GameMode.Extreme) {
			// Draws a random theme, and on a repeat redraws up to MAX_DRAW_THEME_COUNT times, so
			// the same theme can still come back.
			int i = Random.Range(0, m_GameThemeList.List.Count);
			if (i == m_GameThemeIndex) {
				for (int n=0; n<MAX_DRAW_THEME_COUNT; n++) {
					i = Random.Range(0, m_GameThemeList.List.Count);
					if (i != m_GameThemeIndex)
						break;
				}
			}
			ApplyTheme(m_GameThemeList.List[i]);
			m_GameThemeIndex = i;
		} else {
			// Other modes cycle by level: with four themes, level 5 gives (5-1)%4 = 0, the first
			// theme.
			ApplyTheme(m_GameThemeList.List[(GameController.I.Level - 1) % m_GameThemeList.List.Count]);
		}
	}
	
	public void UpdateDemo() {
		// draw theme
		int i = Random.Range(0, m_DemoThemeList.List.Count);
		if (i == m_DemoThemeIndex) {
			for (int n=0; n<MAX_DRAW_THEME_COUNT; n++) {
				i = Random.Range(0, m_DemoThemeList.List.Count);
				if (i != m_DemoThemeIndex)
					break;
			}
		}
		ApplyTheme(m_DemoThemeList.List[i]);
		m_DemoThemeIndex = i;
	}
	
	public void ApplyTutorialTheme() {
		ApplyTheme(m_TutorialTheme);
	}
	
	void ApplyTheme(Theme theme) {
		m_CurrentTheme = theme;
		
		GameRoot.Player.ApplyTheme(m_CurrentTheme);
		GameRoot.Stage.ApplyTheme(m_CurrentTheme);
		GameRoot.Background.ApplyTheme(m_CurrentTheme);
		GameRoot.UI.ApplyTheme(m_CurrentTheme);
		GameRoot.BackgroundPlayer.Reset();
	}
}

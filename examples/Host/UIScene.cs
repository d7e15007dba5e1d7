// Scene "UI": the portrait and the landscape UI root with UIManager, its camera, anchors, panels, fade and the result prefabs.
using UnityEngine;
using static Build;

static class UIScene
{
	/// <summary>
	/// Made on the first read of Atlas and kept for every later read.
	/// </summary>
	static UIAtlas s_Atlas;

	// The one atlas every sprite draws from (an asset, not in the scene).
	public static UIAtlas Atlas
	{
		get
		{
			if (s_Atlas == null)
			{
				var go = Obj("Atlas");
				s_Atlas = go.AddComponent<UIAtlas>();
				// Only these eight names are put in the atlas's sprite list; other sprite names
				// used below, such as "fortune_bg", are not in it.
				foreach (var name in new[] { "help00", "help01", "help02", "help_en", "button", "white", "black", "title" })
					s_Atlas.spriteList.Add(new UISpriteData { name = name });
				Template(go);
			}
			return s_Atlas;
		}
	}

	public static void Build()
	{
		// The test ad is built without a parent and registered under "Prefabs/UI/TestAdd" for
		// Resources to return.
		var testAdd = Sprite(null, "TestAdd", "test_ad", 640, 100).gameObject;
		Label(testAdd, "Label", "TEST AD");
		Resources.Register("Prefabs/UI/TestAdd", Template(testAdd));

		// App.UI picks a manager whose name contains " Portrait" or " Landscape", so these root
		// names must keep those words after a space.
		Root("UI Root Portrait", "Portrait", 0, 1080, 1920);
		Root("UI Root Landscape", "Landscape", 5000, 1920, 1080);
	}

	static void Root(string name, string orientation, float x, int width, int height)
	{
		var root = UIRootWithCamera(name, x, height, out var camera);
		camera.depth = 1;	// the panels and the fade are drawn over the game's own UI
		var manager = Add<UIManager>(root);
		// The manager is given the camera's GameObject, not the Camera component.
		Set(manager, "m_UICamera", camera.gameObject);

		// The panels are laid out for a portrait screen 1920 high; a landscape screen shows them scaled down
		// (set once they are built, since parenting keeps an object's world scale).
		var center = Obj("Anchor Center", root);
		// A portrait screen 1920 high gives a scale of 1; a landscape screen 1080 high gives
		// 0.5625.
		float scale = Mathf.Min(1f, height / 1920f);
		Anchor(Obj("Anchor Bottom", root), camera, ScreenPlacement.VERTICAL_ALIGN.SCREEN_BOTTOM);
		Anchor(Obj("Anchor Top", root), camera, ScreenPlacement.VERTICAL_ALIGN.SCREEN_TOP);

		// Full-screen panels are sized in unscaled units: for landscape, 1920 / 0.5625 truncates
		// to 3413 and 1080 / 0.5625 gives 1920, which the centre scale brings back to 1920 by
		// 1080.
		FortuneTelling(center, "Panel FortuneTelling " + orientation, (int)(width / scale), (int)(height / scale));
		RecommendApp(center, (int)(width / scale), (int)(height / scale));
		SNS(center);
		Dialog(center, "Panel TutorialDialog", "Sprite Tutorial");
		Dialog(center, "Panel Dialog", null);
		BestScore(center);
		HowTo(center);
		GooglePlus(center);
		NameAlert(center);
		// Setting looks up "Panel HowTo" under the centre anchor, so it must run after HowTo; in
		// the other order the lookup finds nothing and GetComponent fails.
		Setting(center);
		center.transform.localScale = new Vector3(scale, scale, 1f);

		// A black full-screen sprite on the root itself, so the centre scale does not apply to it.
		var fade = Widget(Sprite(root, "Fade", "black", width, height), width, height, 100).gameObject;
		Add<UIPanel>(fade).depth = 10;	// over the panels, but under the Google+ panel that it dims the screen for
		// It starts transparent, so the screen shows at launch.
		Add<AnimatedAlpha>(fade).alpha = 0f;
		// The collider spans the screen but starts disabled, so the transparent fade takes no
		// touches.
		Collider(fade, width, height).enabled = false;
		var animation = Add<Animation>(fade);
		// Each clip lasts 0.5: FadeIn takes alpha from 1 to 0 and FadeOut from 0 to 1.
		animation.AddClip(FadeClip(1f, 0f), "FadeIn");
		animation.AddClip(FadeClip(0f, 1f), "FadeOut");
		Set(manager, "m_FadeUI", fade);

		// Portrait and landscape get separate prefab objects built alike; the result screens
		// differ only in the title sprite.
		Set(manager, "m_ResultClearUI_Prefab_Portrait", ResultPrefab("Result Portrait", "result"));
		Set(manager, "m_ResultClearUI_Prefab_Landscape", ResultPrefab("Result Landscape", "result"));
		Set(manager, "m_GameOverUI_Prefab_Portrait", ResultPrefab("GameOver Portrait", "gameover"));
		Set(manager, "m_GameOverUI_Prefab_Landscape", ResultPrefab("GameOver Landscape", "gameover"));
	}

	static void Anchor(GameObject anchor, Camera camera, ScreenPlacement.VERTICAL_ALIGN vertical)
	{
		// Centred across the screen and held to its top or bottom by the root's camera; Z
		// placement is turned off.
		var placement = Add<ScreenPlacement>(anchor);
		placement.m_Camera = camera;
		placement.m_HorizontalState = ScreenPlacement.HORIZONTAL_ALIGN.SCREEN_CENTER;
		placement.m_VerticalState = vertical;
		Set(placement, "enabledZ", false);
	}

	static AnimationClip FadeClip(float from, float to)
	{
		var clip = new AnimationClip();
		// The curve drives AnimatedAlpha.alpha on the same object (an empty path) from `from` at
		// time 0 to `to` at 0.5.
		clip.SetCurve("", typeof(AnimatedAlpha), "alpha", AnimationCurve.Linear(0f, from, 0.5f, to));
		return clip;
	}

	// A panel under the centre anchor, inactive until opened, with its controller and, behind its
	// own widgets, a collider over the whole screen that keeps touches from what lies under it.
	static T Panel<T>(GameObject center, string name, int depth = 1) where T : Component
	{
		var go = Inactive(Obj(name, center));
		Add<UIPanel>(go).depth = depth;
		var blocker = Obj("Blocker", go);
		// At the landscape scale of 0.5625 the 4000-unit blocker still spans 2250 units, more than
		// the 1920-unit screen width.
		Widget(Add<UIWidget>(blocker), 4000, 4000, -100);
		Collider(blocker, 4000, 4000);
		return Add<T>(go);
	}

	static void FortuneTelling(GameObject center, string name, int width, int height)
	{
		var panel = Panel<UIFortuneTelling>(center, name);
		var go = panel.gameObject;
		Set(panel, "m_BackgroundSprite", Sprite(go, "Sprite Background", "fortune_bg", width, height));
		// Buttons here send their message to the panel object itself, so its controller handles
		// the close.
		var close = Button(go, "Button Close", go, "OnPushClose", "button_totitle", 0, -600);
		Set(panel, "m_ToTitleButton", close.GetComponent<UIButton>());
	}

	static void RecommendApp(GameObject center, int width, int height)
	{
		var go = Panel<UIRecommendApp>(center, "Panel RecommendApp").gameObject;
		Sprite(go, "Sprite Background", "recommend_bg", width, height);
		Button(go, "Button Close", go, "OnPushClose", "button_close", 0, -700);
	}

	static void SNS(GameObject center)
	{
		var go = Panel<UISNS>(center, "Panel SNS").gameObject;
		Sprite<UISlicedSprite>(go, "Sprite Window", "window", 800, 1000);
		Button(go, "Button Twitter", go, "OnPushTwitter", "sns_twitter", 0, 300);
		Button(go, "Button LINE", go, "OnPushLine", "sns_line", 0, 150);
		Button(go, "Button WhatsApp", go, "OnPushWhatsApp", "sns_whatsapp", 0, 0);
		Button(go, "Button GooglePlus", go, "OnPushGooglePlus", "sns_googleplus", 0, -150);
		Button(go, "Button Close", go, "OnPushClose", "button_close", 0, -400);
	}

	static void Dialog(GameObject center, string name, string picture)
	{
		var dialog = Panel<UIDialog>(center, name, 5);	// dialogs come up over the side panels
		var go = dialog.gameObject;
		var scale = Obj("Scale", go);
		Set(dialog, "m_ScaleObject", scale);
		Sprite<UISlicedSprite>(scale, "Sprite Window", "window", 800, 600);
		// Only the tutorial dialog is given the picture; the message label then shares its height.
		if (picture != null) Sprite(scale, picture, "dialog_tutorial", 600, 200, 0, 100);
		// Empty at build time, so `show` lists no message until text is set.
		Set(dialog, "m_CommonMessage", Label(scale, "Label Message", "", 0, 100));
		Set(dialog, "m_ButtonOK", Button(scale, "Button OK", go, "OnPushOK", "button_ok", 0, -180));
		Set(dialog, "m_ButtonYes", Button(scale, "Button Yes", go, "OnPushYes", "button_yes", -180, -180));
		Set(dialog, "m_ButtonNo", Button(scale, "Button No", go, "OnPushNo", "button_no", 180, -180));
		// The back button is the smaller one, 80 by 80, at the window's top right.
		Set(dialog, "m_ButtonBack", Button(scale, "Button Back", go, "OnPushClose", "button_back", 350, 250, 80, 80));
	}

	static void BestScore(GameObject center)
	{
		var panel = Panel<UIBestScore>(center, "Panel BestScore");
		var go = panel.gameObject;
		var scale = Obj("Scale", go);
		Set(panel, "m_ScaleObject", scale);
		Sprite<UISlicedSprite>(scale, "Sprite Window", "window", 900, 1000);
		// Rows are 200 apart in the order Normal, Hard, Extreme, starting from (-300, 250) inside
		// the scaled window.
		var grid = Add<UIGrid>(Obj("Grid", scale, -300, 250));
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = 200;
		Set(panel, "m_Grid", grid);
		Set(panel, "m_Normal", Graph(grid.gameObject, "Normal"));
		Set(panel, "m_Hard", Graph(grid.gameObject, "Hard"));
		Set(panel, "m_Extreme", Graph(grid.gameObject, "Extreme"));
		Button(scale, "Button Close", go, "OnPushClose", "button_close", 0, -420);
	}

	static BestScoreGraph Graph(GameObject grid, string mode)
	{
		var go = Obj(mode, grid);
		var graph = Add<BestScoreGraph>(go);
		// The sprite name comes from the mode name, so "Extreme" gives "mode_extreme".
		Sprite(go, "Sprite Mode", "mode_" + mode.ToLowerInvariant(), 200, 80);
		Set(graph, "m_ScoreLabel", Label(go, "Label Score", "0", 450, 0));
		var bar = Sprite<UIFilledSprite>(go, "Bar", "bar", 400, 40, 300, -50);
		// The bar starts empty; `show` prints its fill because its fill is below 1.
		bar.fillAmount = 0f;
		Set(graph, "m_Bar", bar);
		Set(graph, "m_ClearedMark", Sprite(go, "Sprite Cleared", "cleared", 100, 100, 550, 0).gameObject);
		Set(graph, "m_LockSprite", Sprite(go, "Sprite Lock", "lock", 100, 100, 300, 0).gameObject);
		return graph;
	}

	static void HowTo(GameObject center)
	{
		var howTo = Panel<UIHowTo>(center, "Panel HowTo", 3);	// over the settings that open it
		var go = howTo.gameObject;

		var group = Obj("Panel Group", go);
		var dragArea = Obj("Drag Area", go);
		// Depth -1 keeps the drag area behind the page buttons, which still take their taps first.
		Widget(Add<UIWidget>(dragArea), 1000, 1400, -1);	// behind the page's buttons
		Collider(dragArea, 1000, 1400);
		var draggable = Add<DraggablePanel>(group);
		Set(draggable, "m_GridPanel", group);
		// The spring is added but left disabled.
		Add<SpringPanel>(group).enabled = false;
		Add<DraggablePanelContents>(dragArea).m_DraggablePanel = draggable;

		// The page is built without a parent and only serves as the landscape page prefab; its
		// picture starts inactive.
		var help = Obj("Help");
		Add<UIPanel>(help).depth = 3;	// a page is drawn with the how-to panel that holds it
		var picture = Sprite(help, "Sprite", "help00", 1000, 1400);
		Inactive(picture.gameObject);
		Collider(picture.gameObject, 1000, 1400);
		// The picture also passes drags to the draggable group, so swiping over a page moves the
		// pages.
		Add<DraggablePanelContents>(picture.gameObject).m_DraggablePanel = draggable;
		Button(help, "Button Close", go, "Close", "button_close", 0, -750);
		Set(howTo, "m_HowToPanel_Prefab_Landscape", Template(help));

		var icon = Obj("PageIcon");
		icon.AddComponent(typeof(UIHowTo).Assembly.GetType("PageIcon"));  // PageIcon is internal to the game assembly
		Inactive(Sprite(icon, "Sprite (icon_nowpage)", "icon_nowpage", 30, 30).gameObject);
		Sprite(icon, "Sprite (icon_page)", "icon_page", 30, 30);
		Set(howTo, "m_PageIcon_Prefab_Landscape", Template(icon));

		// The prefab arrows are built without a parent but still send to this panel; fixed arrows
		// are also placed at x -450 and 450.
		Set(howTo, "m_NextButton_Prefab", Template(Button(null, "Button Next", go, "OnPushNextHowTo", "arrow_next", 0, 0, 100, 100)));
		Set(howTo, "m_PrevButton_Prefab", Template(Button(null, "Button Prev", go, "OnPushPrevHowTo", "arrow_prev", 0, 0, 100, 100)));
		Button(go, "Button Next", go, "OnPushNextHowTo", "arrow_next", 450, 0, 100, 100);
		Button(go, "Button Prev", go, "OnPushPrevHowTo", "arrow_prev", -450, 0, 100, 100);

		// Page icons are laid out 40 apart, starting at (-40, -820) near the bottom.
		var grid = Add<UIGrid>(Obj("Grid PageIcon", go, -40, -820));
		grid.cellWidth = 40;
		Set(howTo, "m_IndexGroup", grid);
		Set(howTo, "m_PanelGroup", group);
		Set(howTo, "m_DraggablePanel", draggable);
		// Three pages at most.
		Set(howTo, "m_MaxPanelNum", 3);
	}

	static void GooglePlus(GameObject center)
	{
		var panel = Panel<UIGooglePlus>(center, "Panel GooglePlus", 20);	// over the fade it dims the screen with
		var go = panel.gameObject;
		Sprite<UISlicedSprite>(go, "Sprite Window", "window", 800, 900);
		Set(panel, "m_SignInButton", Button(go, "Button SignIn", go, "OnPushSignIn", "gplus_signin", 0, 250));
		Set(panel, "m_ShareButton", Button(go, "Button Share", go, "OnPushShare", "gplus_share", 0, 100));
		Set(panel, "m_SignOutButton", Button(go, "Button SignOut", go, "OnPushSignOut", "gplus_signout", 0, -50));
		Set(panel, "m_DisconnectButton", Button(go, "Button Disconnect", go, "OnPushDisconnect", "gplus_disconnect", 0, -200));
		Button(go, "Button Close", go, "OnPushClose", "button_close", 0, -380);
	}

	static void NameAlert(GameObject center)
	{
		var go = Panel<UIAlertName>(center, "Panel NameAlert", 5).gameObject;
		Sprite<UISlicedSprite>(go, "Sprite Window", "window", 800, 500);
		Label(go, "Label Message", "Please enter a valid name", 0, 120);
		// The name input sits on a tiled sprite with a collider for taps; its label starts empty.
		var input = Add<UIInputSaved>(Sprite<UITiledSprite>(go, "Input Name", "input_bg", 600, 80).gameObject);
		Collider(input.gameObject, 600, 80);
		input.label = Label(input.gameObject, "Label", "");
		Button(go, "Button OK", go, "OnPushNameAlertOKButton", "button_ok", 0, -150);
	}

	// Settings: the language popup (opened by a button) and the way to the how-to pages.
	static void Setting(GameObject center)
	{
		var go = Panel<UISetting>(center, "Panel Setting").gameObject;
		Sprite<UISlicedSprite>(go, "Sprite Window", "window", 800, 800);
		var popup = Inactive(Sprite(go, "Popup Language", "popup_bg", 400, 80, 0, 100).gameObject);
		Add<LanguageSelection>(popup);
		Collider(popup, 400, 80);
		// This button has no message target; UIButtonActivate makes the inactive popup active when
		// it is tapped.
		Add<UIButtonActivate>(Button(go, "Button Language", null, null, "button_language", 0, 250)).target = popup;
		// A message would not reach the inactive how-to panel; the button's onClick calls it directly.
		Button(go, "Button HowTo", null, null, "button_howto", 0, -100).GetComponent<UIButton>().onClick
			.Add(new EventDelegate(center.transform.Find("Panel HowTo").GetComponent<UIHowTo>(), "Open"));
		Button(go, "Button Close", go, "Close", "button_close", 0, -300);
	}

	static GameObject ResultPrefab(string name, string title)
	{
		var go = Obj(name);
		Add<UIPanel>(go);
		var result = Add<UIResultClear>(go);
		// The title sprite is "result" or "gameover"; the score and rank labels start empty.
		Sprite(go, "Sprite Title", title, 600, 150, 0, 300);
		Set(result, "m_ScoreLabel", Label(go, "Label Score", "", 0, 100));
		Set(result, "m_RankLabel", Label(go, "Label Rank", "", 0, 0));
		// The high score mark sits beside the score label, at the same height.
		Set(result, "m_HighScoreMark", Sprite(go, "Sprite HighScore", "highscore", 200, 80, 250, 100).gameObject);
		return Template(go);
	}
}

// The game's own UI root (part of scene "Game"): GameUI with the title, in-game, tutorial, result, clear, message and pause parts.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Build;

static class GameUIScene
{
	static readonly ShapeType[] Shapes = (ShapeType[])Enum.GetValues(typeof(ShapeType));

	public static GameUI Build()
	{
		// Screen size is read once here, and every position derived from it below is fixed at
		// build time.
		int width = Screen.width, height = Screen.height;
		// The root sits at x -5000, clear of the UI scene's roots at 0 and 5000.
		var root = UIRootWithCamera("UI Root Game", -5000, height, out var camera);

		var go = Obj("GameUI", root);
		var ui = Add<GameUI>(go);
		Set(ui, "m_Title", Title(go));
		var inGame = InGame(go, width, height, out var morphButtons);
		Set(ui, "m_InGame", inGame);
		Set(ui, "m_MorphButtons", morphButtons);
		// These read back the label and gauges that InGame stored on InGameUI, so GameUI and
		// InGameUI hold the same widgets. InGame must run first.
		Set(ui, "m_PointLabel", Get<UILabel>(inGame, "m_ScoreLabel"));
		Set(ui, "m_PointGauge", Get<UISprite>(inGame, "m_ScoreGauge"));
		Set(ui, "m_LevelLabel", Get<UILabel>(inGame, "m_LevelLabel"));
		Set(ui, "m_LevelGauge", Get<UISprite>(inGame, "m_LevelGauge"));
		Set(ui, "m_Tutorial", Tutorial(go, width));
		Set(ui, "m_Result", Result(go));
		Set(ui, "m_Clear", Clear(go, width, height));
		Set(ui, "m_Message", Message(go, width));
		Set(ui, "m_PauseUI", PauseUI(go, width, height));
		// The FPS label is pinned at offset (150, -40) from the top-left corner.
		Set(ui, "m_FpsLabel", Pin(Label(go, "Label FPS", ""), camera, 150, -40));
		// The path follows the names given in InGame (InGameUI, Pause, Button Pause). Renaming any
		// of them makes Find return null, and this line then throws.
		Pin(go.transform.Find("InGameUI/Pause/Button Pause").GetComponent<UISprite>(), camera, 90, -90);
		return ui;
	}

	// Pinned to the screen's top-left corner (plus an offset) whatever the screen's size, as the corner widgets are.
	static T Pin<T>(T widget, Camera camera, float x, float y) where T : UIWidget
	{
		var placement = Add<ScreenPlacement>(widget.gameObject);
		placement.m_Camera = camera;
		placement.m_HorizontalState = ScreenPlacement.HORIZONTAL_ALIGN.SCREEN_LEFT;
		placement.m_VerticalState = ScreenPlacement.VERTICAL_ALIGN.SCREEN_TOP;
		placement.m_ScreenPosition = new Vector3(x, y, 0);
		Set(placement, "enabledZ", false);
		return widget;
	}

	/// <summary>
	/// Reads an instance field declared non-public on the target's own type. GetField returns null
	/// for a wrong name or for a private field of a base class, and the call then throws
	/// NullReferenceException.
	/// </summary>
	static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
	}

	static TitleUI Title(GameObject parent)
	{
		var go = Obj("TitleUI", parent);
		var title = Add<TitleUI>(go);
		var container = Container(go, "Container");
		Set(title, "m_Container", container);
		Set(title, "m_Title", Sprite(container.gameObject, "Sprite Title", "title", 800, 300, 0, 500));
		var controls = Container(container.gameObject, "Controls");
		Set(title, "m_ControlContainer", controls);
		// Normal, Hard and Secret sit in Default. Extreme sits directly in Controls at (380, 170).
		var modes = Container(controls.gameObject, "Default", 0, -150, 1080, 300);
		Set(title, "m_DefaultContainer", modes);
		Set(title, "m_NormalButton", ModeButton(modes.gameObject, go, "Normal", -250, 0));
		Set(title, "m_HardButton", ModeButton(modes.gameObject, go, "Hard", 250, 0));
		// Secret shares Hard's position at (250, 0).
		Set(title, "m_SecretButton", ModeButton(modes.gameObject, go, "Secret", 250, 0));
		Set(title, "m_ExtremeButton", ModeButton(controls.gameObject, go, "Extreme", 380, 170));
		var tutorial = Button(controls.gameObject, "Button Tutorial", go, "HandleClickTutorial", "button_tutorial", -360, -500, 160, 160);
		Button(controls.gameObject, "Button Apps", go, "HandleClickApps", "button_apps", -120, -500, 160, 160);
		Button(controls.gameObject, "Button Share", go, "HandleClickShare", "button_share", 120, -500, 160, 160);
		Button(controls.gameObject, "Button Ranking", go, "HandleClickRanking", "button_ranking", 360, -500, 160, 160);

		// The buttons' fade-in tween of the title, left switched off (the title fades its containers itself).
		var tween = Add<TweenAlpha>(tutorial);
		tween.from = 0f;
		tween.enabled = false;
		Set(Add<GameTitleUI>(go), "m_ButtonTweenAlpha", tween);

		Set(title, "m_NormalCircle", Sprite(go, "Circle Normal", "circle_normal", 300, 300));
		Set(title, "m_HardCircle", Sprite(go, "Circle Hard", "circle_hard", 300, 300));
		Set(title, "m_ExtremeCircle", Sprite(go, "Circle Extreme", "circle_extreme", 300, 300));
		return title;
	}

	static UIButton ModeButton(GameObject parent, GameObject title, string mode, float x, float y)
	{
		// The mode name gives both the handler and the sprite, e.g. "Hard" gives HandleClickHard
		// and button_hard. Clicks are sent to the title object.
		return Button(parent, "Button " + mode, title, "HandleClick" + mode, "button_" + mode.ToLowerInvariant(), x, y, 300, 300).GetComponent<UIButton>();
	}

	static InGameUI InGame(GameObject parent, int width, int height, out List<MorphButton> morphButtons)
	{
		var go = Obj("InGameUI", parent);
		var inGame = Add<InGameUI>(go);

		var pause = Container(go, "Pause");
		Set(inGame, "m_PauseWidget", pause);
		Button(pause.gameObject, "Button Pause", parent, "HandleClickPause", "button_pause", 0, 0, 120, 120);

		var score = Container(go, "Score");
		Set(inGame, "m_ScoreWidget", score);
		// y = height / 2 - 150, which is 810 on a 1920-high screen.
		var gauges = Container(score.gameObject, "Score Gauge", 0, height / 2f - 150, 700, 200);
		Set(inGame, "m_ScoreGaugeContainer", gauges);
		var g = gauges.gameObject;
		Set(inGame, "m_ScoreLabel", Label(g, "Label Score", "0", 0, 40));
		Set(inGame, "m_ScoreGauge", Sprite<UIFilledSprite>(g, "Gauge Score", "gauge", 600, 30, 0, 0));
		Set(inGame, "m_BestScoreLabel", Label(g, "Label Best", "0", 250, 40));
		Set(inGame, "m_BestScoreGauge", Sprite<UIFilledSprite>(g, "Gauge Best", "gauge", 600, 30, 0, -40));
		Set(inGame, "m_LevelLabel", Label(g, "Label Level", "1", -300, 40));
		Set(inGame, "m_LevelGauge", Sprite<UIFilledSprite>(g, "Gauge Level", "gauge", 600, 20, 0, -80));

		var morph = Container(go, "Morph");
		Set(inGame, "m_MorphWidget", morph);
		morphButtons = new List<MorphButton>();
		// colors[i] goes with Shapes[i]. With more shape types than colours, the indexing throws.
		var colors = new[] { new Color(1f, 0.4f, 0.4f), new Color(0.4f, 0.6f, 1f), new Color(1f, 0.8f, 0.2f),
			new Color(0.4f, 1f, 0.5f), new Color(0.8f, 0.4f, 1f), new Color(1f, 0.5f, 0.9f) };
		for (int i = 0; i < Shapes.Length; i++)
		{
			// x = width / 2 - 100, which is 440 on a 1080-wide screen. y = 375 - 150 * i gives
			// 375, 225, 75, -75, -225 and -375 for six shapes, centred on 0.
			var panel = Sprite(morph.gameObject, "Button " + Shapes[i], "morph_panel", 140, 140, width / 2f - 100, 375 - 150 * i);
			Collider(panel.gameObject, 140, 140);
			var button = Add<MorphButton>(panel.gameObject);
			Set(button, "m_ShapeType", Shapes[i]);
			Set(button, "m_Panel", panel);
			Set(button, "m_Shape", Sprite(panel.gameObject, "Sprite Shape", "shape_" + Shapes[i].ToString().ToLowerInvariant(), 100, 100));
			Set(button, "m_Color", colors[i]);
			morphButtons.Add(button);
		}

		// One small sprite per shape, in PlayerIndicator's order (from Cross on); it names them <Shape>_Default / <Shape>_Selected.
		var indicatorObject = Obj("Indicator", morph.gameObject, 0, height / 2f - 300);
		var indicators = new List<UISprite>();
		var indicated = ShapeType.Cross;
		// x = -125 + 50 * i spans -125 to 125 for six shapes. Each sprite is named after the shape
		// reached by GetNext from Cross, not after Shapes[i].
		for (int i = 0; i < Shapes.Length; i++, indicated = indicated.GetNext())
			indicators.Add(Sprite(indicatorObject, "Indicator " + (i + 1), indicated + "_Default", 40, 40, -125 + 50 * i, 0));
		Set(Add<PlayerIndicator>(indicatorObject), "m_IndicatorSprites", indicators);

		Set(inGame, "m_TutorialSprite", Sprite(go, "Sprite Tutorial", "tutorial", 600, 200));
		Set(inGame, "m_ReadySprite", Sprite(go, "Sprite Ready", "ready", 600, 200));
		Set(inGame, "m_GoSprite", Sprite(go, "Sprite Go", "go", 600, 200));
		Set(inGame, "m_StartSprite", Sprite(go, "Sprite Start", "start", 600, 200));
		Set(inGame, "m_LevelUpSprite", Sprite(go, "Sprite LevelUp", "levelup", 600, 200, 0, 300));
		Set(inGame, "m_NewRecordSprite", Sprite(go, "Sprite NewRecord", "newrecord", 600, 200));
		Set(inGame, "m_GameOverSprite", Sprite(go, "Sprite GameOver", "gameover", 600, 200));
		// The flash covers the screen size read at build time.
		Set(inGame, "m_FlashMask", Sprite(go, "Flash", "white", width, height));
		return inGame;
	}

	static TutorialUI Tutorial(GameObject parent, int width)
	{
		var go = Obj("TutorialUI", parent);
		var tutorial = Add<TutorialUI>(go);

		var pinch = Container(go, "Pinch", 0, -300, 800, 200);
		// The pinch hint fades in once over 0.3 seconds.
		var pinchAlpha = Tween<TweenAlpha>(pinch.gameObject, 0.3f, UITweener.Style.Once);
		pinchAlpha.from = 0f;
		Set(tutorial, "m_PinchTweenAlpha", pinchAlpha);
		// The arrows slide inward: the left one from -300 to -150, the right one from 300 to 150.
		PinchArrow(tutorial, pinch.gameObject, "Left", -300, -150);
		PinchArrow(tutorial, pinch.gameObject, "Right", 300, 150);

		var guide = Inactive(Obj("Morph Guide", go));
		Set(tutorial, "m_MorphGuide", guide);
		var guides = new List<TutorialUI.ShapeGuide>();
		foreach (var shape in Shapes)
			guides.Add(new TutorialUI.ShapeGuide { ShapeType = shape, GuideSprite = Sprite(guide, "Guide " + shape, "guide_" + shape.ToString().ToLowerInvariant(), 140, 140).gameObject });
		Set(tutorial, "m_ShapeGuides", guides);

		// The top bar is at y 650 and 250 high. The centre bar is at y 0 and 400 high. Both span
		// the screen's width.
		MessageBox(go, "Top Message", 650, width, 250, out var top, out var topBackground, out var topMessage);
		Set(tutorial, "m_TopMessageContainer", top);
		Set(tutorial, "m_TopMessageBackground", topBackground);
		Set(tutorial, "m_TopMessage", topMessage);
		MessageBox(go, "Center Message", 0, width, 400, out var center, out var centerBackground, out var centerMessage);
		Set(tutorial, "m_CenterMessageContainer", center);
		Set(tutorial, "m_CenterMessageBackground", centerBackground);
		Set(tutorial, "m_CenterMessage", centerMessage);
		return tutorial;
	}

	// An arrow that slides from `from` to `to` (x) and fades out, over and over, while the pinch hint shows.
	static void PinchArrow(TutorialUI tutorial, GameObject pinch, string side, float from, float to)
	{
		var arrow = Sprite(pinch, "Pinch " + side, "arrow", 120, 120, from, 0);
		var position = Tween<TweenPosition>(arrow.gameObject, 1f, UITweener.Style.Loop);
		position.from = new Vector3(from, 0, 0);
		position.to = new Vector3(to, 0, 0);
		var alpha = Tween<TweenAlpha>(arrow.gameObject, 1f, UITweener.Style.Loop);
		alpha.from = 1f;
		alpha.to = 0f;
		Set(tutorial, "m_Pinch" + side + "TweenPosition", position);
		Set(tutorial, "m_Pinch" + side + "TweenAlpha", alpha);
		Set(tutorial, "m_Pinch" + side + "Arrow", arrow);
	}

	/// <summary>
	/// Every tween is left disabled, so none plays until it is enabled.
	/// </summary>
	static T Tween<T>(GameObject go, float duration, UITweener.Style style) where T : UITweener
	{
		var tween = Add<T>(go);
		tween.duration = duration;
		tween.style = style;
		tween.enabled = false;
		return tween;
	}

	// A message bar: container widget, coloured background, message sprite ("Message_<type>").
	static void MessageBox(GameObject parent, string name, float y, int width, int height, out UIWidget container, out UIWidget background, out UISprite message)
	{
		container = Container(parent, name, 0, y, width, height);
		background = Sprite(container.gameObject, "Background", "white", width, height);
		message = Sprite(container.gameObject, "Message", "Message_Introduction", 900, 150);
	}

	static ResultUI Result(GameObject parent)
	{
		var go = Obj("ResultUI", parent);
		var result = Add<ResultUI>(go);
		Sprite(go, "Sprite Result", "result", 800, 400, 0, 200);
		// The new-record mark starts inactive.
		Set(result, "m_NewRecordSprite", Inactive(Sprite(go, "Sprite NewRecord", "newrecord", 400, 120, 0, 450).gameObject));
		// Retry and Title send to parent, the GameUI object, rather than to ResultUI.
		Button(go, "Button Retry", parent, "HandleClickRetry", "button_retry", -200, -200);
		Button(go, "Button Title", parent, "HandleClickTitle", "button_title", 200, -200);
		return result;
	}

	static ClearUI Clear(GameObject parent, int width, int height)
	{
		var go = Obj("ClearUI", parent);
		var clear = Add<ClearUI>(go);
		// Both masks cover the whole screen. The background mask is made first and the foreground
		// mask last.
		Set(clear, "m_BackgroundMask", Sprite(go, "Mask Background", "black", width, height));
		var container = Container(go, "Container");
		Set(clear, "m_Container", container);
		var c = container.gameObject;
		var clearText = Container(c, "Clear", 0, 0, 600, 200);
		Sprite(clearText.gameObject, "Sprite Clear", "clear", 600, 200);
		Set(clear, "m_ClearContainer", clearText);
		var score = Container(c, "Score", 280, 0, 400, 200);
		Set(clear, "m_ScoreContainer", score);
		Set(clear, "m_ScoreLabel", Label(score.gameObject, "Label Score", "0"));
		var hard = Container(c, "Unlock Hard", 0, -300, 500, 200);
		Sprite(hard.gameObject, "Sprite Unlock", "unlock_hard", 500, 200);
		Set(clear, "m_HardContainer", hard);
		// Both unlock containers share the position (0, -300).
		var extreme = Container(c, "Unlock Extreme", 0, -300, 500, 200);
		Sprite(extreme.gameObject, "Sprite Unlock", "unlock_extreme", 500, 200);
		Set(clear, "m_ExtremeContainer", extreme);
		Set(clear, "m_ForegroundMask", Sprite(go, "Mask Foreground", "white", width, height));
		return clear;
	}

	static MessageUI Message(GameObject parent, int width)
	{
		var go = Obj("MessageUI", parent);
		var message = Add<MessageUI>(go);
		MessageBox(go, "Center Message", 0, width, 400, out var center, out var background, out var sprite);
		// The centre bar starts inactive.
		Inactive(center.gameObject);
		Set(message, "m_CenterMessageContainer", center);
		Set(message, "m_CenterMessageBackground", background);
		Set(message, "m_CenterMessage", sprite);
		return message;
	}

	static GameObject PauseUI(GameObject parent, int width, int height)
	{
		var go = Obj("PauseUI", parent);
		// A black mask at half alpha dims the game behind the pause menu. The buttons send to
		// parent.
		Sprite(go, "Mask", "black", width, height).alpha = 0.5f;
		Sprite(go, "Sprite Pause", "pause", 600, 200, 0, 300);
		Button(go, "Button Play", parent, "HandleClickPlay", "button_play", 0, 0);
		Button(go, "Button Retry", parent, "HandleClickRetry", "button_retry", -200, -250);
		Button(go, "Button Title", parent, "HandleClickTitle", "button_title", 200, -250);
		return go;
	}
}

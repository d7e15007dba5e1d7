// `show`: the screen as text — visible widgets, tappable objects, web views, then the player, the stage and the game.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Writes the screen as text in a fixed order: widgets under each active UI root, then the URL of
/// each web view, then one line for the player, one per road, the theme and the game.
/// </summary>
static class ScreenText
{
	/// <summary>
	/// The invariant culture prints numbers with a dot whatever the machine's locale, so the output
	/// of two runs can be compared.
	/// </summary>
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	/// <summary>
	/// Instance members of any visibility, so a private OnClick handler still marks its object as
	/// tappable.
	/// </summary>
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public static void Show()
	{
		Console.WriteLine("--- screen ---");
		// The root objects are copied into a list before the walk; only objects without a parent
		// are looked at here.
		foreach (var go in EngineHost.SceneObjects.Where(o => o.transform.parent == null).ToList())
		{
			// Inactive roots and roots without a UIRoot are skipped; the empty starting path marks
			// the root itself, which is never listed as a button.
			if (go.activeSelf && go.GetComponent<UIRoot>() != null) Widgets(go.transform, "");
		}
		foreach (var web in UnityEngine.Object.FindObjectsOfType<WebViewObject>())
		{
			Console.WriteLine("webview " + web.Url);
		}
		Game();
	}

	// Depth first in child order; paths start below the UI root.
	static void Widgets(Transform t, string path)
	{
		foreach (var rect in t.GetComponents<UIWidget>())
		{
			float alpha = rect.finalAlpha;
			// Disabled widgets, widgets whose final alpha is 0 or below, and labels with no text
			// print nothing.
			if (!rect.enabled || alpha <= 0f || (rect is UILabel empty && string.IsNullOrEmpty(empty.text))) continue;
			// Alpha is shown only below 0.995: 0.5 prints " alpha 0.50", while 0.996 would round
			// to 1.00 and so stays silent.
			string faded = alpha < 0.995f ? " alpha " + alpha.ToString("0.00", Inv) : "";
			// Line breaks in the text are written as \n, so each label stays on one output line.
			if (rect is UILabel label) Console.WriteLine("label " + path + " \"" + label.text.Replace("\n", "\\n") + "\"" + faded);
			else if (rect is UISprite sprite)
			{
				// Fill is shown for Filled sprites or any partial fill, so a bar at a quarter
				// prints " fill 0.25".
				string fill = sprite.type == UISprite.Type.Filled || sprite.fillAmount < 1f ? " fill " + sprite.fillAmount.ToString("0.00", Inv) : "";
				Console.WriteLine("sprite " + path + " " + sprite.spriteName + fill + faded);
			}
		}
		// Tappable: something takes the touch, or a drawn widget's collider stops it (a panel's
		// invisible blocker is left out).
		var collider = t.GetComponent<BoxCollider>();
		// Any MonoBehaviour on the object that declares OnClick, OnPress or OnDrag, found by
		// reflection, counts as taking the touch.
		bool takesTouch = t.GetComponents<MonoBehaviour>().Any(b => new[] { "OnClick", "OnPress", "OnDrag" }.Any(m => b.GetType().GetMethod(m, Any) != null));
		// A collider alone counts only on an object with a UISprite, which leaves out a panel's
		// Blocker, since that has a plain UIWidget.
		if (path != "" && UICamera.Visible(t.gameObject) && (takesTouch || (collider != null && collider.enabled && t.GetComponent<UISprite>() != null)))
		{
			// "(covered)" means the UICamera hit test returns some other object at this one's
			// place.
			Console.WriteLine("button " + path + (UICamera.Hit(t.gameObject) != t.gameObject ? " (covered)" : ""));
		}
		for (int i = 0; i < t.childCount; i++)
		{
			var child = t.GetChild(i);
			// Inactive children and everything under them are skipped; paths join names with
			// slashes, such as "Panel Setting/Button Close".
			if (child.gameObject.activeSelf) Widgets(child, path == "" ? child.name : path + "/" + child.name);
		}
	}

	static void Game()
	{
		var player = UnityEngine.Object.FindObjectOfType<Player>();
		if (player != null)
		{
			// GetComponentsInChildren leaves out inactive objects by default, so an inactive shape
			// also prints "(hidden)".
			var shown = player.GetComponentsInChildren<PlayerShape>().Length > 0;
			var ghost = player.GetComponentInChildren<PlayerGhost>();
			var camera = player.transform.Find("Main Camera");
			// The roll is rounded to tenths and then taken modulo 360: 359.97 rounds to 360.0,
			// which becomes 0, so nothing is printed.
			float roll = camera == null ? 0f : Mathf.Round(camera.localEulerAngles.z * 10f) / 10f % 360f;
			Console.WriteLine("player shape " + player.CurrentShapeType + (shown ? "" : " (hidden)") + " scale " + player.CurrentScale.ToString("0.00", Inv)
				+ " pos " + Vec(player.transform.position)
				+ (ghost == null ? "" : " ghost " + ghost.ShapeType + " scale " + ghost.transform.localScale.x.ToString("0.00", Inv))
				+ (roll == 0f ? "" : " camera roll " + Num(roll)));
		}
		// Roads are listed by ascending z; the printed length is ten times the z scale, so a scale
		// of 2 prints "length 20.0".
		foreach (var road in UnityEngine.Object.FindObjectsOfType<Road>().OrderBy(r => r.transform.position.z))
		{
			var line = "road z " + Num(road.transform.position.z) + " length " + Num(road.transform.localScale.z * 10);
			foreach (var gimmick in road.GetComponentsInChildren<Gimmick>()) line += " gimmick " + gimmick.GimmickType + " at z " + Num(gimmick.transform.position.z);
			if (road.GetComponentsInChildren<Ring>().Length > 0) line += " ring";
			int figures = road.GetComponentsInChildren<Figure>().Length;
			if (figures > 0) line += " figures " + figures;
			Console.WriteLine(line);
		}
		var themes = UnityEngine.Object.FindObjectOfType<ThemeManager>();
		if (themes != null && themes.CurrentTheme != null) Console.WriteLine("theme " + themes.CurrentTheme.name);
		var game = GameController.I;
		if (game != null)
		{
			// GameController keeps only the current state enabled, so the first enabled one is the
			// current state.
			var state = game.GetComponents<GameStateBase>().FirstOrDefault(s => s.enabled);
			Console.WriteLine("game mode " + game.Mode + " level " + game.Level + " point " + game.Point
				+ " state " + (state == null ? "none" : state.GetType().Name));
		}
	}

	/// <summary>
	/// One decimal, in the invariant culture.
	/// </summary>
	static string Num(float v) => v.ToString("0.0", Inv);

	static string Vec(Vector3 v) => "(" + Num(v.x) + "," + Num(v.y) + "," + Num(v.z) + ")";
}

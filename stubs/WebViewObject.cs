// Stand-in for the web view plug-in (not the real plug-in): keeps URL, margins and visibility; the host can follow the first link of the loaded page.
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

	public string Url;
	public int[] Margins = new int[4];
	public bool Visible;
	private Action<string> m_Callback;

	public void Init(Action<string> callback, bool transparent)
	{
		m_Callback = callback;
	}

	public void LoadURL(string url)
	{
		// Only records the URL, unlike the plug-in, which loads the page into the view.
		Url = url;
		Console.WriteLine("[WebView] load " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Margins = new[] { left, top, right, bottom };
		Console.WriteLine("[WebView] margins " + string.Join(",", Margins));
	}

	public void SetVisibility(bool visible)
	{
		Visible = visible;
	}

	public void FollowLink()
	{
		string page;
		try { page = s_Http.GetStringAsync(Url).GetAwaiter().GetResult(); }
		catch (Exception e) { Console.WriteLine("[WebView] error " + e.Message); return; }
		var m = Regex.Match(page, "href=\"([^\"]*)\"");
		if (!m.Success) { Console.WriteLine("[WebView] no link"); return; }
		var link = System.Net.WebUtility.HtmlDecode(m.Groups[1].Value);
		Console.WriteLine("[WebView] link " + link);
		if (m_Callback != null) m_Callback(link);
	}

	void OnDestroy()
	{
		Console.WriteLine("[WebView] closed");
	}
}

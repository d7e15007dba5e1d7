// Stand-in for the game's ad server (not the real server): a small HTTP server on 127.0.0.1 answering ads/intchk and ads/create.
using System;
using System.Net;
using System.Text;
using System.Threading;

public static class AdServer
{
	static HttpListener s_Listener;
	static int s_Port;

	public static void Start(int port)
	{
		lock (typeof(AdServer))
		{
			if (s_Listener != null) return;
			s_Port = port;
			var url = $"http://127.0.0.1:{port}/";
			s_Listener = new HttpListener();
			s_Listener.Prefixes.Add(url);
			s_Listener.Start();
			var listener = s_Listener;
			new Thread(() => Serve(listener)) { IsBackground = true, Name = "AdServer" }.Start();
			Console.WriteLine("[AdServer] listening on " + url);
		}
	}

	public static void Stop()
	{
		lock (typeof(AdServer))
		{
			if (s_Listener == null) return;
			s_Listener.Close();
			s_Listener = null;
		}
	}

	static void Serve(HttpListener listener)
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; }
			try { Answer(ctx); }
			catch (Exception) { }
		}
	}

	static void Answer(HttpListenerContext ctx)
	{
		var path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
		string body, type = "text/html";
		int status = 200;
		if (ctx.Request.HttpMethod != "GET") { status = 404; body = "not found"; }
		else if (path == "/ads/intchk") { body = "{\"status\":\"" + Settings.AdStatus + "\"}"; type = "application/json"; }
		else if (path == "/ads/create")
		{
			var app = Uri.EscapeDataString(ctx.Request.QueryString["app"] ?? "");
			body = $"<html><body><a href=\"http://127.0.0.1:{s_Port}/ads/click?app={app}\">Try our other games!</a></body></html>";
		}
		else if (path == "/ads/click") { body = "<html><body>Thanks for your visit.</body></html>"; }
		else { status = 404; body = "not found"; }
		var bytes = Encoding.UTF8.GetBytes(body);
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = type + "; charset=utf-8";
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.Close();
	}
}

// Stand-in for the phone's environment (not a real device): what the phone and its servers would report, read once from environment variables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class Settings
{
	public static string SaveFolder = Str("GAME_SAVE_DIR", Path.Combine(Path.GetTempPath(), "game-save"));
	public static string Language = Str("GAME_LANGUAGE", "Japanese");
	public static bool Landscape = Bool("GAME_LANDSCAPE", false);
	public static bool AdsUp = Bool("GAME_ADS_UP", false);
	public static bool Network = Bool("GAME_NETWORK", true);
	public static string AdStatus = Str("GAME_AD_STATUS", "DISABLE");
	public static int InstalledAppCount = int.Parse(Str("GAME_INSTALLED_APPS", "0"));
	public static List<string> InstalledPackages = Str("GAME_PACKAGES", "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
	public static bool GooglePlusSignedIn = Bool("GAME_GOOGLEPLUS", false);
	public static string Market = Str("GAME_MARKET", "GOOGLE_PLAY");
	public static int AdServerPort = int.Parse(Str("GAME_AD_PORT", "18231"));
	public static string ApiUrl => $"http://127.0.0.1:{AdServerPort}/";
	public static string SaveVersion = Str("GAME_SAVE_VERSION", "1");

	static string Str(string name, string def)
	{
		var v = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(v) ? def : v;
	}

	static bool Bool(string name, bool def)
	{
		var v = Environment.GetEnvironmentVariable(name);
		if (string.IsNullOrEmpty(v)) return def;
		v = v.Trim().ToLowerInvariant();
		return v == "1" || v == "true" || v == "yes";
	}
}

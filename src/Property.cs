using UnityEngine;

/// <summary>
/// Build-wide values: save version, build flags, the phone's language and the app's server.
/// </summary>
public static class Property
{
    public static string SAVE_VERSION { get { return Settings.SaveVersion; } }

    public static readonly bool release = false;
    public static readonly bool debugLog = true;

    public static SystemLanguage language { get { return Application.systemLanguage; } }

    public static string BundleIdentifier { get { return "com.example.shapegame"; } }

    public static string ApiUrl { get { return Settings.ApiUrl; } }
}

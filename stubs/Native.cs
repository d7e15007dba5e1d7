// Stand-in for the phone's native bridge (not the real plug-in): keeps the Google+ state, prints each call, reports network and installed apps from Settings.
using System;

/// <summary>
/// Each call is logged as one console line with its arguments; the sign-in, sign-out and disconnect
/// calls set GooglePlusConnected, which starts at Settings.GooglePlusSignedIn, and applicationQuit
/// only raises QuitRequested.
/// </summary>
public static class Native
{
	public static bool GooglePlusConnected = Settings.GooglePlusSignedIn;
	public static bool QuitRequested;

	static void Print(string name, params object[] args)
	{
		Console.WriteLine(("[Native] " + name + "(" + string.Join(", ", args) + ")").Replace("\r", " ").Replace("\n", " "));
	}

	public static bool IsConnectedNetwork() { Print("IsConnectedNetwork"); return Settings.Network; }
	public static int getInstalledBrarovikApplicationCount() { Print("getInstalledBrarovikApplicationCount"); return Settings.InstalledAppCount; }
	public static bool checkInstallPackage(string package) { Print("checkInstallPackage", package); return Settings.InstalledPackages.Contains(package); }

	public static void registerLocalNotification(int id, string title, string message, int delay)
	{
		Print("registerLocalNotification", id, title, message, delay);
	}

	public static void enableAds(bool enable) { Print("enableAds", enable); }

	// Polled every frame while the Google+ panel is open, so it prints only when the answer changes.
	static bool? s_LastGooglePlusAnswer;
	public static bool isConnectedGooglePlus()
	{
		if (s_LastGooglePlusAnswer != GooglePlusConnected) { Print("isConnectedGooglePlus", GooglePlusConnected); }
		s_LastGooglePlusAnswer = GooglePlusConnected;
		return GooglePlusConnected;
	}
	public static void signInGooglePlus() { Print("signInGooglePlus"); GooglePlusConnected = true; }
	public static void signOutGooglePlus() { Print("signOutGooglePlus"); GooglePlusConnected = false; }
	public static void disconnectedGooglePlus() { Print("disconnectedGooglePlus"); GooglePlusConnected = false; }
	public static void postGooglePlus(string message) { Print("postGooglePlus", message); }

	public static void OpenURL(string url) { Print("OpenURL", url); }
	public static void OpenWhatsAppURL(string url) { Print("OpenWhatsAppURL", url); }
	public static void SNSTrackPageView(string page) { Print("SNSTrackPageView", page); }
	public static void TrackPageView(string page) { Print("TrackPageView", page); }

	public static void applicationQuit() { Print("applicationQuit"); QuitRequested = true; }
}

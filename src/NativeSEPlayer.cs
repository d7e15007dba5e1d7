/*
 * Loads and plays short sound effects through an Android Java class, tracking a native id for each
 * asset path. Load registers a path and stores the id that the native side returns, OnLoaded marks
 * that id ready, and Play goes ahead only once both have happened. All state is static and shared,
 * and Awake must run first to create the plugin; until then Load and Play make no native calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class NativeSEPlayer : MonoBehaviour {

	private const int MaxStreams = 3;

	static GameObject instance;
	static AndroidJavaObject plugin = null;
	/// <summary>
	/// Maps the relative path given to Load to the id string returned by native Load.
	/// </summary>
	static Dictionary<string,string> loadingPathIDs = new Dictionary<string, string>();
	static HashSet<string> loadedIDs = new HashSet<string>();

	public void Awake()
	{
		plugin = new AndroidJavaObject ("SoundEffect.SoundEffectPlayer");
		Initialize ();
		instance = gameObject;
	}

	public static void Initialize() {
		loadingPathIDs.Clear ();
		loadedIDs.Clear ();
		if (plugin != null) {
			plugin.CallStatic ("Initialize", MaxStreams);
		}
	}

	public static void Load(string path) {

		Debug.Log ("Load Path:" + path);

		if (loadingPathIDs.ContainsKey (path)) {
			return;
		}

		if (plugin != null) {
			// Nativeの関数呼び、idを返してもらう
			var soundId = plugin.CallStatic<string> ("Load", System.IO.Path.Combine (Application.temporaryCachePath, path));
			loadingPathIDs.Add (path, soundId);

			Debug.Log ("soundID:" + soundId);
		}
	}

	public static void Play(string path, float volume = 1.0f, int priority = 1, int loop = 0, float rate = 1.0f) {

		if (loadingPathIDs.ContainsKey (path)) {
			// The id is parsed before the ready check, so a non-numeric id throws here.
			int soundId = int.Parse(loadingPathIDs [path]);
			if (!loadedIDs.Contains (loadingPathIDs [path])) {
				Debug.LogWarning ("Not Prepare to Play:" + soundId);
				return;
			}
			if (plugin != null) {
				Debug.Log ("Call Native Play");
				plugin.CallStatic<string> ("Play", soundId, volume, priority, loop, rate);
			}
		} else {
			Debug.LogWarning ("Not Loading yet:" + path);
			return;
		}
	}

	public void OnLoaded(string soundId) {
		Debug.Log ("Prepare to Play SoundEffect:" + soundId);
		loadedIDs.Add (soundId);
	}
}

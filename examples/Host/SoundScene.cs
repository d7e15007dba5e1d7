// Scene "Sound": SoundManager with its sources, SoundPlayer and the native effect player, rewards and the games service.
using UnityEngine;
using static Build;

static class SoundScene
{
	/// <summary>
	/// Builds the sound objects and fills the private fields of SoundManager, SoundPlayer and
	/// RewardManager by name through Set.
	/// </summary>
	public static void Build()
	{
		var soundManager = Obj("SoundManager");
		var manager = Add<SoundManager>(soundManager);
		// The clip list comes from the Resources path "Data/SoundList".
		Set(manager, "m_SoundList", Resources.Load<SoundList>("Data/SoundList"));
		// The four BGM sources loop; the SE source made below does not.
		Set(manager, "m_BGM00Source", Source(soundManager, "BGM00", true));
		Set(manager, "m_BGM01Source", Source(soundManager, "BGM01", true));
		Set(manager, "m_BGM02Source", Source(soundManager, "BGM02", true));
		Set(manager, "m_BGM03Source", Source(soundManager, "BGM03", true));
		Set(manager, "m_SESource", Source(soundManager, "SE", false));

		var playerObject = Obj("SoundPlayer");
		var player = Add<SoundPlayer>(playerObject);
		foreach (var field in new[] { "through1", "through2", "through3", "through4", "through5", "through6", "through7", "through8", "through9",
			"collide", "morph", "levelUp", "ready", "newrecord", "notice" })
		{
			// Each clip is named after its field in lower case, so "levelUp" becomes "levelup",
			// and each gets the length argument 0.5.
			Set(player, field, AudioClip.Create(field.ToLowerInvariant(), 0.5f));
		}
		Set(player, "unityAudio", Add<AudioSource>(playerObject));

		Add<NativeSEPlayer>(Obj("NativeSEPlayer"));

		var reward = Add<RewardManager>(Obj("RewardManager"));
		Set(reward, "RewardIntervalBootCount", 5);
		Set(reward, "SNSFeedRewardIntervalDay", 1f);
		Set(reward, "SNSFeedRewardSuccessSeconds", 20);
		Set(reward, "LocalPushNotificationIntervalDay", 1f);
		Set(reward, "RewardCountForSNSFeed", 3);
		Set(reward, "RewardCountForReview", 3);
		Set(reward, "RewardCountForInstall", 3);

		// Each manager gets its own root object.
		Add<GooglePlayGameService>(Obj("GooglePlayGameService"));
	}

	/// <summary>
	/// Returns the child object rather than its AudioSource, so the manager's source fields receive
	/// GameObjects.
	/// </summary>
	static GameObject Source(GameObject parent, string name, bool loop)
	{
		var go = Obj(name, parent);
		var source = Add<AudioSource>(go);
		source.loop = loop;
		return go;
	}
}

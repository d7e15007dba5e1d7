/*
 * Plays the game's sound effects by name through NativeSEPlayer. Init only sets a flag; the next
 * Update unpacks each clip's .wav file to the cache and registers it with NativeSEPlayer.Load. It
 * uses the same "name.wav" strings that the play methods pass, so the two must stay in step.
 * Pass-through sounds step up across nine clips as PlayThroughSE is called again and again, and
 * Reset starts the sequence over.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundPlayer : Singleton<SoundPlayer> {

	[SerializeField] AudioClip through1, through2, through3, through4, through5, through6, through7, through8, through9;
	[SerializeField] AudioClip collide, morph, levelUp, ready, newrecord, notice;
	[SerializeField] AudioSource unityAudio;
	/// <summary>
	/// Defers unpacking to Update, so that it runs once after Init.
	/// </summary>
	bool m_LoadNextUpdate = false;

	// 通過音
	int m_ThroughIndex = 1;	// 通過音のSEのIndex(連続部枯れた数によって変化)

	protected override void Init() {
		m_LoadNextUpdate = true;
	}
		
	public void Reset() {
		m_ThroughIndex = 1;
	}

	void Update() {
		if (m_LoadNextUpdate) {
			m_LoadNextUpdate = false;

			// 解凍
			List<string> FilesToUnpack = new List<string> {  
				through1.name + ".wav", 
				through2.name + ".wav",
				through3.name + ".wav",
				through4.name + ".wav",
				through5.name + ".wav",
				through6.name + ".wav",
				through7.name + ".wav",
				through8.name + ".wav",
				through9.name + ".wav",
				collide.name + ".wav",
				morph.name + ".wav",
				levelUp.name + ".wav",
				ready.name + ".wav",
				newrecord.name + ".wav",
				notice.name + ".wav"
			};
			// Unpack must finish before Load, because native Load reads from the cache path that
			// Unpack writes to.
			StreamingAssetsUtil.Unpack (FilesToUnpack);

			// Android用
			foreach (var file in FilesToUnpack) {
				NativeSEPlayer.Load (file);
			}
		}
	}

	// 呼び分け
	public void PlayThroughSE() {
		// Clamps at 9: the tenth call finds 10, sets it back to 9 and plays through9 again, so the
		// index never goes above 10.
		if (m_ThroughIndex >= 9) {
			m_ThroughIndex = 9;
		}
		switch (m_ThroughIndex) {
		case 1:
			NativeSEPlayer.Play (through1.name + ".wav");
			break;
		case 2:
			NativeSEPlayer.Play (through2.name + ".wav");
			break;
		case 3:
			NativeSEPlayer.Play (through3.name + ".wav");
			break;
		case 4:
			NativeSEPlayer.Play (through4.name + ".wav");
			break;
		case 5:
			NativeSEPlayer.Play (through5.name + ".wav");
			break;
		case 6:
			NativeSEPlayer.Play (through6.name + ".wav");
			break;
		case 7:
			NativeSEPlayer.Play (through7.name + ".wav");
			break;
		case 8:
			NativeSEPlayer.Play (through8.name + ".wav");
			break;
		case 9:
			NativeSEPlayer.Play (through9.name + ".wav");
			break;

		}
		m_ThroughIndex++;
	}

	/// <summary>
	/// Reuses the first pass-through clip.
	/// </summary>
	public void PlayClearSE() {
		NativeSEPlayer.Play (through1.name + ".wav");
	}

	public void PlayCollideSE() {
		NativeSEPlayer.Play (collide.name + ".wav");
	}

	public void PlayMorphSE() {
		NativeSEPlayer.Play (morph.name + ".wav");
	}

	public void PlayLevelUpSE() {
		NativeSEPlayer.Play (levelUp.name + ".wav");
	}

	public void PlayReadySE() {
		NativeSEPlayer.Play (ready.name + ".wav");
	}

	public void PlayNewRecordSE() {
		NativeSEPlayer.Play (newrecord.name + ".wav");
	}

	public void PlayNoticeSE() {
		NativeSEPlayer.Play (notice.name + ".wav");
	}
}

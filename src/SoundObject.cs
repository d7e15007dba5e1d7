/*
 * Runs one playing sound through a small state machine. Init clones a source object, Play starts a
 * clip in PLAY or FADE_IN, and the owner's per-frame Update call moves the volume along fades
 * until Release destroys the clone and Clear returns the slot to READY. Stop fades out, Fade2BGM
 * fades out and restarts the same source with a new clip, and Pause remembers the state to resume
 * into. Init accepts only a READY slot.
 */
using UnityEngine;

public class SoundObject {
	public enum STATE {
		READY,
		FADE_IN,
		PLAY,
		FADE_OUT,
		PAUSE,
		FADE2_OUT,
		NUM,
	}
	public SoundObject() {
		Clear();
	}
	
	/// <summary>
	/// NUM marks a slot with no kind, so kind searches skip free slots.
	/// </summary>
	SoundManager.SOUND_KIND m_SoundKind = SoundManager.SOUND_KIND.NUM;
	GameObject m_Object = null;
	AudioSource m_AudioSource = null;
	STATE m_State = STATE.READY;
	STATE m_PrevState = STATE.READY;
	float m_Volume = 0.0f;
	float m_VolumeMax = 0.0f;
	float m_Pitch = 1.0f;
	float m_FadeTimeMax = 0.0f;
	/// <summary>
	/// m_FadeTime counts down from m_FadeTimeMax, and fades scale m_VolumeMax by the ratio of the
	/// two.
	/// </summary>
	float m_FadeTime = 0.0f;
	bool m_OneShotFlag = false;
	float m_PlayTime = 0.0f;
	float m_TimeLength = 0.0f;
	AudioClip m_Fade2Clip = null;
	string m_Key = string.Empty;

	public void Clear() {
		m_SoundKind = SoundManager.SOUND_KIND.NUM;
		m_Object = null;
		m_AudioSource = null;
		m_State = STATE.READY;
		m_PrevState = STATE.READY;
		m_Volume = 0;
		m_VolumeMax = 0;
		m_Pitch = 1.0f;
		m_FadeTime = 0;
		m_FadeTimeMax = 0;
		m_OneShotFlag = false;
		m_PlayTime = 0;
		m_TimeLength = 0.0f;
		m_Fade2Clip = null;
		m_Key = string.Empty;
	}
	
	public bool Init (GameObject obj) {
		if (m_State != STATE.READY) {
			return false;
		}

		if (obj == null) {
			return false;
		}
		
		// Each Init makes a new clone of the layer object; the state stays READY until Play.
		m_Object = GameObject.Instantiate (obj) as GameObject;
		if (m_Object == null) {
			return false;
		}

		m_AudioSource = m_Object.GetComponent<AudioSource> ();
		if (m_AudioSource == null) {
			return false;
		}

		return true;
	}
	
	public void Release() {
		if (m_AudioSource != null) {
			m_AudioSource.Stop ();
			m_AudioSource = null;
		}
		if (m_Object != null) {
			GameObject.Destroy (m_Object);
			m_Object = null;
		}
		
		Clear();
	}

	public int GetHandle () {
		// An empty slot reports 0; otherwise the handle is the clone's instance ID.
		if (m_Object == null) {
			return 0;
		}
		
		return m_Object.GetInstanceID();
	}
	
	public void Pause (bool flg) {
		if (flg == true) {
			if (IsReady ()) {
				return;
			}
			
			// Saved once, so pausing again does not overwrite the state to resume into.
			if (m_State != STATE.PAUSE) {
				m_PrevState = m_State;
			}
			if (m_AudioSource.isPlaying == true) {
				m_AudioSource.Pause ();
			}
			SetState (STATE.PAUSE);
		}
		else {
			if (m_State != STATE.PAUSE) {
				return;
			}
			// Playback resumes only when the source is not already playing; otherwise the slot
			// stays in PAUSE.
			if (m_AudioSource.isPlaying == false) {
				m_AudioSource.Play ();
				SetState (m_PrevState);
				m_PrevState = STATE.READY;
			}
		}
	}
	
	public bool IsReady() {
		if (m_State == STATE.READY) {
			return true;
		} else {
			return false;
		}
	}
	
	public bool IsSoundKind(SoundManager.SOUND_KIND kind) {
		if (m_SoundKind == kind) {
			return true;
		}
		return false;
	}
	
	public bool IsSoundName(string str) {
		if (IsReady () == true) {
			return false;
		}
		
		if (m_Key == str) {
			return true;
		}

		return false;
	}
	
	public bool IsPlayCheck (string str, ref float time) {

		if (IsReady () == true) {
			return false;
		}

		
		if (m_Key == str) {
			time = GetPlayTime ();
			return true;
		}

		if (m_Fade2Clip != null && m_Key == str) {
			time = GetPlayTime ();
			return true;
		}

		return false;
	}
	
	public float GetPlayTime() {
		return m_PlayTime;
	}
	
	public bool Play (SoundManager.SOUND_KIND kind, string key, AudioClip clip, float fadeTime, float volume, bool loop) {
		
		m_SoundKind = kind;
		m_FadeTime = fadeTime;
		m_FadeTimeMax = m_FadeTime;
		m_VolumeMax = volume;
		m_Volume = m_VolumeMax;
		m_Key = key;
		
		m_AudioSource.clip = clip;
		m_AudioSource.volume = m_Volume;
		m_AudioSource.pitch = m_Pitch;
		m_AudioSource.loop = loop;
		SetState(STATE.PLAY);
		// A positive fade starts the source at volume 0 in FADE_IN; zero or less plays at once at
		// full volume, which also keeps the fade divisions away from zero.
		if (m_FadeTime > 0.0f) {
			m_AudioSource.volume = 0;
			SetState (STATE.FADE_IN);
		}
		
		// One-shot effects end by comparing m_PlayTime with the clip length instead of by the
		// source's state.
		if (kind == SoundManager.SOUND_KIND.SE && loop == false) {
			m_OneShotFlag = true;
			m_PlayTime = 0.0f;
			m_TimeLength = clip.length;
			m_AudioSource.PlayOneShot(clip, m_Volume);
		} else {
			m_AudioSource.Play();
		}
		return true;
	}
	
	public bool Stop (SoundManager.SOUND_KIND kind, float fadeTime) {
		if (IsReady () == true) {
			return false;
		}
		if (IsSoundKind (kind) == false) {
			return false;
		}
		
		if (fadeTime <= 0.0f) {
			//fadeTime 値が 0 以下なら即停止する
			Release ();
			return true;
		}
		
		m_FadeTime = fadeTime;
		m_FadeTimeMax = m_FadeTime;
		// The fade starts from the current level, so a sound halfway through its fade-in fades out
		// from where it is.
		m_VolumeMax = m_Volume;
		SetState (STATE.FADE_OUT);
		
		return true;
	}

	/// <summary>
	/// ボリュームを取得
	/// </summary>
	/// <returns>The volume.</returns>
	public float GetVolume() {
		return m_AudioSource.volume;
	}
	
	public bool SetVolume (float volume) {
		if (IsReady ()) {
			return false;
		}
		
		// Setting the maximum as well means a fade in progress continues scaled to the new level.
		m_VolumeMax = volume;
		m_Volume = volume;
		m_AudioSource.volume = m_Volume;
		return true;
	}
	
	public bool SetPitch (float pitch) {
		if (IsReady ()) {
			return false;
		}
		
		//上限下限に注意！！
		if (pitch > 3.0f) {
			pitch = 3.0f;
			if(Property.debugLog) Debug.LogWarning ("SetPitch pitch Error!!!" + pitch);
		}
		if (pitch < -3.0f) {
			pitch = -3.0f;
			if(Property.debugLog) Debug.LogWarning ("SetPitch pitch Error!!!" + pitch);
		}
		
		m_Pitch = pitch;
		m_AudioSource.pitch = m_Pitch;
		return true;
	}
	
	public bool Fade2BGM (string str, AudioClip clip, float fadeTime, float volume, SoundManager.SOUND_KIND kind) {

		SoundManager soundManager = App.Sound;

		// With no fade, the slot is released and rebuilt on the layer's source, playing the new
		// clip at full volume at once.
		if (fadeTime <= 0.0f) {
			Release ();
			this.Init (soundManager.GetAudioSource (kind));
			this.Play (kind, str, clip, fadeTime, volume, true);
			return true;
		}

		if (!IsReady () && !IsSoundKind (kind)) {
			Release ();
			this.Init (soundManager.GetAudioSource (kind));
			this.Play (kind, str, clip, fadeTime, volume, true);
			return true;
		}
		
		// The new clip waits in m_Fade2Clip while the current one fades out; m_Key already names
		// the new clip, so CheckPlay treats it as active during the fade-out.
		m_FadeTime = fadeTime;
		m_FadeTimeMax = m_FadeTime;
		m_VolumeMax = volume;
		m_Fade2Clip = clip;
		m_Key = str;
		SetState (STATE.FADE2_OUT);
		
		return true;
	}
	
	public void Update () {
		
		switch (m_State) {
		case STATE.FADE_IN:
			ExecFadeIn ();
			break;
			
		case STATE.PLAY:
			ExecPlay ();
			break;
			
		case STATE.FADE_OUT:
			ExecFadeOut ();
			break;
			
		case STATE.FADE2_OUT:
			ExecFade2Out ();
			break;
		}
	}
	
	bool CheckSound () {

		// One-shots end when their tracked time reaches the clip length, other non-looping sounds
		// end when the source stops, and looping ones never end here; true tells the caller to
		// skip the rest of its frame.
		if (m_OneShotFlag == true) {
			if (m_PlayTime >= m_TimeLength) {
				Release ();
				return true;
			}
		} else if (m_AudioSource.loop == false) {
			if (m_AudioSource.isPlaying == false) {
				Release ();
				return true;
			}
		}
		
		return false;
	}
	
	void ExecFadeIn () {
		if (CheckSound () == true) {
			return;
		}

		m_FadeTime -= Time.deltaTime;
		if (m_FadeTime < 0.0f) {
			m_FadeTime = 0.0f;
		}

		// Example: a 2 s fade with 1.5 s left gives (2 - 1.5) / 2 = 0.25 of the target volume.
		float v = (m_FadeTimeMax - m_FadeTime) / m_FadeTimeMax;
		m_Volume = m_VolumeMax * v;
		m_AudioSource.volume = m_Volume;

		if (m_FadeTime <= 0.0f) {
			SetState (STATE.PLAY);
		}
		
		return;
	}
	
	void ExecPlay () {
		if (m_OneShotFlag == true) {
			// Only one-shots count time, capped at the clip length so CheckSound releases them in
			// the same frame.
			m_PlayTime += Time.deltaTime;
			if (m_PlayTime >= m_TimeLength) {
				m_PlayTime = m_TimeLength;
			}
		}
		if (CheckSound () == true) {
			return;
		}
		
		return;
	}
	
	
	void ExecFadeOut () {
		if (CheckSound () == true) {
			return;
		}

		m_FadeTime -= Time.deltaTime;
		if (m_FadeTime < 0.0f) {
			m_FadeTime = 0.0f;
		}
		
		// Example: a 2 s fade with 0.5 s left gives 0.25 of the level the fade began at.
		float v = m_FadeTime / m_FadeTimeMax;
		m_Volume = m_VolumeMax * v;
		m_AudioSource.volume = m_Volume;
		
		if (m_FadeTime <= 0.0f) {
			Release ();
		}
		
		return;
	}
	
	void ExecFade2Out () {
		if (CheckSound () == true) {
			return;
		}

		m_FadeTime -= Time.deltaTime;
		if (m_FadeTime < 0.0f) {
			m_FadeTime = 0.0f;
		}
		
		float v = m_FadeTime / m_FadeTimeMax;
		m_Volume = m_VolumeMax * v;
		m_AudioSource.volume = m_Volume;
		
		if (m_FadeTime <= 0.0f) {
			// The new clip plays on the same source and fades in over the same duration as the
			// fade-out, up to the volume given to Fade2BGM.
			if ( !Play( m_SoundKind, m_Key, m_Fade2Clip, m_FadeTimeMax, m_VolumeMax, true) ) {
				Release ();
			}
		}
		
		return;
	}
	
	void SetState (STATE state) {
		m_State = state;
	}
	
	public void SetKind () {
	}
}

/*
 * Loads audio clips from Resources into separate effect and music tables, then plays them through
 * a fixed pool of 64 SoundObject slots that Update ticks every frame. Each playback clones the
 * source object of its layer, and the caller gets the clone's instance ID as a handle for later
 * volume, pitch, pause and stop calls. There are four music layers, and the last name requested on
 * each is remembered so keyless stop and pause calls can find it. Save-data switches make music
 * and effect calls return early.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SoundManager : Singleton<SoundManager>
{
	public const int ERROR_HANDLE = -1;
	private const int BufferSize = 64;

	/// <summary>
	/// サウンドリソース格納
	/// </summary>
	[SerializeField]
	private SoundList m_SoundList;

	/// <summary>
	/// タイプ別のレイヤー
	/// ※BGMとSE(効果音だけでなくキャラの声を含む)・・・それぞれ音量調整が必要なため。
	/// </summary>
	[SerializeField]
	private GameObject	m_BGM00Source;
	[SerializeField]
	private GameObject	m_BGM01Source;
	[SerializeField]
	private GameObject	m_BGM02Source;
	[SerializeField]
	private GameObject	m_BGM03Source;
	[SerializeField]
	private GameObject	m_SESource;

	/// <summary>
	/// Filled by Load; each value holds the clip, the volume and the key's string hash.
	/// </summary>
	private Dictionary<string, SoundSetting> m_SEs = new Dictionary<string, SoundSetting> ();
	private Dictionary<string, SoundSetting> m_BGMs = new Dictionary<string, SoundSetting> ();

	public enum SOUND_KIND {
		BGM_00,
		BGM_01,
		BGM_02,
		BGM_03,
		MAX_BGM_NUM,
		/// <summary>
		/// SE shares the value of MAX_BGM_NUM, so the four BGM layers index 0 to 3 and the effect
		/// layer is 4.
		/// </summary>
		SE = MAX_BGM_NUM,
		NUM,
	}
	/// <summary>
	/// A slot in READY state is free and any other state is in use.
	/// </summary>
	public SoundObject[] m_Object = new SoundObject[BufferSize];
	/// <summary>
	/// One entry per music layer, indexed by SOUND_KIND; entries start null and StopAll resets them
	/// to empty strings.
	/// </summary>
	private string[] m_LastBGMName = new string[(int)SoundManager.SOUND_KIND.MAX_BGM_NUM];

	[System.Serializable]
	public class SoundKeyValuePair: System.IComparable<SoundKeyValuePair> {
		public string ID;
		public AudioClip	Object;
		public float		Volume;
		public bool			Loop;
		public int			UniqueNumber;

		public SoundKeyValuePair()
		{
			ID			= string.Empty;
			Object		= null;
			Volume		= 1.0f;
			Loop		= false;
			UniqueNumber = -1;
		}

		public string GetID()
		{
			return ID;
		}

		public int CompareTo( SoundKeyValuePair other )
		{
			return ID.CompareTo(other.ID);
		}
	}

	public GameObject GetAudioSource (SOUND_KIND kind) {
		// Indexing by kind means NUM, one past SE, falls outside the array and throws.
		GameObject[] gameObjects = {
			m_BGM00Source,
			m_BGM01Source,
			m_BGM02Source,
			m_BGM03Source,
			m_SESource,
		};
		
		return gameObjects[(int)kind];
	}

	public GameObject GetSESource ()
	{
		return m_SESource;
	}

	protected override void Init ()
	{
		base.Init ();

		// Fills every slot up front, since GetWork, CheckPlay, Stop and StopAll call into slots
		// without a null check.
		for (int i = 0; i < m_Object.Length; ++i) {
			m_Object[i] = new SoundObject();
		}
	}

	void Start()
	{
		if (m_SoundList == null) {
			return;
		}

		// Entries of type BGM go to the music table and all others to the effect table; Load skips
		// entries whose clip is not found.
		foreach( var element in m_SoundList.Param ) {
			if (element.SoundType == SoundList.SOUND_TYPE.BGM) {
				LoadBGM (element.SoundKey, element.AssetPath, element.Volume);
			} else {
				LoadSE (element.SoundKey, element.AssetPath, element.Volume);
			}
		}
	}
		
	// Update is called once per frame
    void Update () {
		for (int i = 0; i < m_Object.Length; ++i) {
			if (m_Object[i] == null) {
				continue;
			}
			
			SoundObject work = m_Object[i];
			if (work == null) {
				continue;
			}
			work.Update ();
		}
	}

	private SoundObject GetWork () {
		// Returns the lowest-index free slot, or null once all 64 are busy, which callers turn
		// into a failure result.
		for (int i = 0; i < m_Object.Length; ++i) {
			if (m_Object[i].IsReady ()) {
				return m_Object[i];
			}
		}
		return null;
	}

	string GetBGMKey (int handle) 
	{
		// Matches against the key hash that Load stored, not against a slot handle; the first
		// match wins and null means none.
		return m_BGMs.Where (entry => entry.Value.UniqueNumber == handle)
					 .Select (entry => entry.Key)
					 .FirstOrDefault ();
	}

	private SoundSetting GetSoundSetting (string key, SOUND_KIND kind)
	{
		// SE looks up effects and every other kind looks up music.
		if (kind == SOUND_KIND.SE) {
			if (!m_SEs.ContainsKey (key)) {
				return null;
			}
			return m_SEs[key];			
		} else {
			if (!m_BGMs.ContainsKey (key)) {
				return null;
			}
			return m_BGMs[key];
		}
	}

	/// <summary>
	/// Every check returns ERROR_HANDLE on failure; a key already active in any slot is refused, so
	/// one key never plays twice at once, and the sound always loops.
	/// </summary>
	private int PlaySound (string key, SOUND_KIND kind, float fadeTime = 1.0f)
	{
		if( CheckPlay(key) == true ){
			return ERROR_HANDLE;
		}

		SoundObject work = GetWork ();
		if (work == null) {
			return ERROR_HANDLE;
		}

		SoundSetting setting = GetSoundSetting (key, kind);
		if (setting == null) {
			return ERROR_HANDLE;
		}
		if (setting.Clip == null) {
			return ERROR_HANDLE;
		}

		var source = GetAudioSource (kind);
		if (source == null) {
			return ERROR_HANDLE;
		}

		if (work.Init (source) == false) {
			return ERROR_HANDLE;
		}
		if (work.Play (kind, key, setting.Clip, fadeTime, setting.Volume, true) == false) {
			return ERROR_HANDLE;
		}

		return work.GetHandle ();
	}

	#region BGM
	public int PlayBGM (string str, float fadeTime = 1.0f, SOUND_KIND kind = SOUND_KIND.BGM_00)
	{
		if( SaveData.SystemSaveData.BGEnabled == false ){
			return ERROR_HANDLE;
		}

		// Recorded before playback, so the layer remembers this key even when PlaySound then
		// refuses it.
		m_LastBGMName[(int)kind] = str;

		return PlaySound (str, kind, fadeTime);
	}

	public bool FadeBGM (int uniqueNumber, float fadeTime = 1.0f)
	{
		// The number must be a key hash as Load stored it; the fade then runs on BGM_00, the
		// default layer.
		string key = GetBGMKey (uniqueNumber);
		if (key == null) {
			return false;
		}
		return FadeBGM (key, fadeTime);
	}

	public bool FadeBGM (string key, float fadeTime = 1.0f, SOUND_KIND kind = SOUND_KIND.BGM_00)
	{
		if (SaveData.SystemSaveData.BGEnabled == false) {
			return false;
		}

		m_LastBGMName[(int)kind] = key;

		// Returns false if the new key is already active, leaving whatever plays untouched.
		if (CheckPlay (key) == true) {
			return false;
		}

		SoundSetting setting = GetSoundSetting (key, kind);
		if (setting == null) {
			return false;
		}
		if (setting.Clip == null) {
			return false;
		}

		// The first slot active on this layer cross-fades to the new clip; free slots never match
		// because Clear sets their kind to NUM.
		for (int i = 0; i < m_Object.Length; ++i) {
			if (m_Object[i].IsSoundKind (kind)) {
				return m_Object[i].Fade2BGM (key, setting.Clip, fadeTime, setting.Volume, kind);
			}
		}
		
		// With nothing on the layer, the clip starts fresh and fades in over fadeTime; true is
		// returned whatever PlayBGM gives back.
		PlayBGM (key, fadeTime, kind);

		return true;
	}


	public bool StopBGM (string key = "", float fadeTime = 1.0f, SOUND_KIND kind = SOUND_KIND.BGM_00)
	{
		// An empty key means the layer's last name, which is then cleared so a later keyless call
		// has nothing to stop.
		if( key == string.Empty ){
			key = m_LastBGMName[(int)kind];
			m_LastBGMName[(int)kind] = string.Empty;
		}

		if( CheckPlay( key ) == false ){
			return false;
		}

		SoundSetting setting = GetSoundSetting (key, kind);
		if (setting == null) {
			return false;
		}
		if (setting.Clip == null) {
			return false;
		}

		// Only a slot on this layer playing this key is stopped; a fadeTime of 0 releases it at
		// once.
		for( int i = 0 ; i < m_Object.Length ; ++i ) {
			if( m_Object[i].IsSoundKind(kind) && m_Object[i].IsSoundName( key ) ){
				return m_Object[i].Stop(kind, fadeTime);
			}
		}
		return false;
	}

	public bool PauseBGM (string key = "", bool pause = false, SOUND_KIND kind = SOUND_KIND.BGM_00)
	{
		if( SaveData.SystemSaveData.BGEnabled == false ){
			return false;
		}

		// Unlike StopBGM, the remembered name is read but kept.
		if( key == string.Empty ){
			key = m_LastBGMName[(int)kind];
		}

		if( CheckPlay( key ) == false ){
			return false;
		}

		SoundSetting setting = GetSoundSetting (key, kind);
		if (setting == null) {
			return false;
		}
		if (setting.Clip == null) {
			return false;
		}

		for( int i = 0 ; i < m_Object.Length ; ++i ) {
			if( m_Object[i].IsSoundKind(kind) && m_Object[i].IsSoundName( key ) ){
				// pause=false resumes, so the default argument resumes rather than pauses.
				m_Object[i].Pause( pause );
				return true;
			}
		}

		return false;
	}

	public string GetLastBGMName(SOUND_KIND kind = SOUND_KIND.BGM_00)
	{
		return m_LastBGMName[(int)kind];
	}
	#endregion
	#region SE

	/// <summary>
	/// Every failure returns 0 rather than ERROR_HANDLE. No CheckPlay is made, so the same effect
	/// key can run in several slots at once.
	/// </summary>
	public int PlaySE (string key, float volume = -1.0f, float fadeTime = 0.0f, bool loop = false)
	{
		if( SaveData.SystemSaveData.SEEnabled == false ){
			return 0;
		}

		SoundSetting setting = GetSoundSetting (key, SOUND_KIND.SE);
		if (setting == null) {
			return 0;
		}
		if (setting.Clip == null) {
			return 0;
		}

		SoundObject newWork = GetWork ();
		if (newWork == null) {
			return 0;
		}

		if (newWork.Init (m_SESource) == false) {
			return 0;
		}
		if (newWork.Play (SOUND_KIND.SE, key, setting.Clip, fadeTime, setting.Volume, loop) == false) {
			return 0;
		}

		return newWork.GetHandle ();
	}

	private SoundObject GetSoundObject (int handle)
	{
		// Linear search over all slots; the first slot whose clone has this instance ID wins.
		for (int i = 0; i < m_Object.Length; ++i) {
			if (m_Object[i] == null) {
				continue;
			}
			if (m_Object[i].GetHandle () == handle) {
				return m_Object[i];
			}
		}
		return null;
	}

	public bool StopSE (int handle, float fade = 0.0f)
	{
		SoundObject work = GetSoundObject (handle);
		if (work == null) {
			return false;
		}
		work.Stop (SOUND_KIND.SE, fade);

		return true;
	}

	/// <summary>
	/// 音量をセット
	/// </summary>
	/// <returns><c>true</c>, if volume was set, <c>false</c> otherwise.</returns>
	/// <param name="handle">Handle.</param>
	/// <param name="volume">Volume.</param>
	public bool SetVolume (int handle, float volume)
	{
		SoundObject work = GetSoundObject (handle);
		if (work == null) {
			return false;
		}
		work.SetVolume (volume);

		return true;
	}

	/// <summary>
	/// 音量を取得
	/// </summary>
	/// <returns>The volume.</returns>
	/// <param name="handle">Handle.</param>
	public float GetVolume(int handle) 
	{
		SoundObject work = GetSoundObject (handle);
		if (work == null) {
			return 0.0f;
		}
		return work.GetVolume ();
	}

	/// <summary>
	/// ピッチの値指定
	/// </summary>
	/// <returns><c>true</c>, if pitch was set, <c>false</c> otherwise.</returns>
	/// <param name="handle">Handle.</param>
	/// <param name="pitch">Pitch.</param>
	public bool SetPitch (int handle, float pitch)
	{
		SoundObject work = GetSoundObject (handle);
		if (work == null) {
			return false;
		}
		work.SetPitch (pitch);

		return true;
	}

	public bool SetPitch (string str, float pitch)
	{
		SoundObject work = null;

		for (int i = 0; i < m_Object.Length; ++i) {

			work = m_Object[i];
			if (work == null) {
				continue;
			}

			if (work.IsSoundName (str)) {
				work.SetPitch (pitch);
			}
		}
		
		return false;
	}
		
	public bool PauseSE (int handle, bool pause)
	{
		SoundObject work = GetSoundObject (handle);
		if (work == null) {
			return false;
		}
		work.Pause (pause);

		return true;
	}

	public void StopSE (string str, float fade = 0.0f)
	{
		SoundObject work = null;

		// Stops every active slot with this key whose kind is SE; Stop ignores slots of other
		// kinds.
		for (int i = 0; i < m_Object.Length; ++i) {
			
			work = m_Object[i];
			if (work == null) {
				continue;
			}
			
			if (work.IsSoundName (str)) {
				work.Stop (SOUND_KIND.SE, fade);
			}
		}
	}
	#endregion

	public void PauseAll( bool flg ){
		if( !flg ){
			// flg false brings each remembered name back on BGM_00 through FadeBGM with no fade;
			// flg true stops each at once through StopBGM, which keeps the names because a key is
			// passed.
			foreach (string v in m_LastBGMName ){
				// a layer that never played (null before StopAll)
				if (string.IsNullOrEmpty(v)) {
					continue;
				}
				FadeBGM(v, 0f, SOUND_KIND.BGM_00);
			}
		} else {
			foreach (string v in m_LastBGMName){
				// "" would make StopBGM clear the last name of BGM_00
				if (string.IsNullOrEmpty(v)) {
					continue;
				}
				StopBGM (v, 0f, SOUND_KIND.BGM_00); 
			}
		}
	}

	public void StopAll ()
	{
		// Forgets every layer name and releases all slots at once, destroying their cloned sources
		// with no fades.
		m_LastBGMName = Enumerable.Repeat(string.Empty, (int)SOUND_KIND.MAX_BGM_NUM).ToArray();
		for (int i = 0; i < m_Object.Length; ++i) {
			m_Object[i].Release ();
		}
	}

	public void Stop (SOUND_KIND kind, float fadeTime)
	{
		for (int i = 0; i < m_Object.Length; ++i) {
			m_Object[i].Stop (kind, fadeTime);
		}
	}

	public bool CheckPlay (string str)
	{
		float	time = 0.0f;
		
		for (int i = 0; i < m_Object.Length; ++i) {
			if (m_Object[i].IsPlayCheck (str, ref time) == true) {
				return true;
			}
		}
		
		return false;
	}
	
	public bool CheckPlay (string str, ref float time)
	{
		float		work = 0.0f;
		// Keeps the smallest play time among slots with this key, e.g. 0.8 and 0.3 give 0.3; times
		// of 1000 or more never count and leave time unchanged. Only one-shot effects advance
		// their time, so music slots report 0.
		float		minTime = 1000.0f;
		bool		res = false;
		
		for (int i = 0; i < m_Object.Length; ++i) {
			if (m_Object[i].IsPlayCheck (str, ref work) == true) {
				if( work < minTime ){
					minTime = work;
					time = minTime;
					res = true;
				}
			}
		}

		return res;
	}

	#region load
	public bool LoadBGM (string key, string path, float volume = 1.0f)
	{
		// The final Resources path is "Sound/BGM/" plus path; the overloads without a path use the
		// key as the path.
		return Load(key, "BGM/" + path, ref m_BGMs, volume);
	}

	public bool LoadBGM (string key)
	{
		return Load(key, "BGM/" + key, ref m_BGMs);
	}

	/// <summary>
	/// 効果音のロード
	/// </summary>
	/// <returns><c>true</c>, if se was loaded, <c>false</c> otherwise.</returns>
	/// <param name="key">Key.</param>
	public bool LoadSE (string key)
	{
		return Load(key, "SE/" + key, ref m_SEs);
	}

	/// <summary>
	/// 効果音のロード
	/// </summary>
	/// <returns><c>true</c>, if se was loaded, <c>false</c> otherwise.</returns>
	/// <param name="key">Key.</param>
	public bool LoadSE (string key, string path, float volume = 1.0f)
	{
		return Load(key, "SE/" + path, ref m_SEs, volume);
	}

	private bool Load (string key, string path, ref Dictionary<string, SoundSetting> buff, float volume = 1.0f)
	{
		AudioClip	obj = null;
		bool		res = false;

		obj = Resources.Load ("Sound/" + path, typeof(AudioClip)) as AudioClip;
		if (obj == null) {
			return false;
		}
		SoundSetting setting = new SoundSetting();
		setting.Clip = obj;
		setting.Volume = volume;
		// This string hash is what GetBGMKey matches.
		setting.UniqueNumber = key.GetHashCode ();
		// Dictionary.Add throws on a key already present, so each key can be loaded only once,
		// even after Release.
		buff.Add (key, setting);
		res = true;

		if (res == false) {
			Resources.UnloadAsset (obj);
			obj = null;
			return false;
		}

		obj = null;
		return true;
	}


	public bool ReleaseBGM (string str)
	{
		StopBGM (str, 0.0f);
		return Release(str, ref m_BGMs);
	}

	public bool ReleaseSE (string str)
	{
		StopSE (str, 0.0f);
		return Release(str, ref m_SEs);
	}

	private bool Release(string str, ref Dictionary<string, SoundSetting> buff)
	{
		if (!buff.ContainsKey (str)) {
			return false;
		}

		// The entry stays with a null clip, so later play calls for this key find the setting but
		// fail on the clip check.
		buff[str].Clip = null;
		return true;
	}
	#endregion
}

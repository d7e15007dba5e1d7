// Stand-in for the Unity engine's audio (not the real engine): AudioClip holds a name and length; AudioSource keeps its playing state in game time and prints what would be heard.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, float lengthSeconds) => new AudioClip { name = name, length = lengthSeconds };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		bool m_Playing, m_Paused;
		float m_OneShotLeft;
		AudioClip m_StartedClip;
		string m_LastName;

		public float time { get; set; }
		public bool isPlaying => !m_Paused && (m_Playing || m_OneShotLeft > 0f);

		/// <summary>
		/// Prints a line to the console where Unity would produce sound; nothing is heard.
		/// </summary>
		void Print(string what, string clipName, string extra = "") =>
			Console.WriteLine("[Audio] " + what + " " + clipName + extra + " (" + name + ")");

		public void Play()
		{
			if (clip == null) return;
			if (m_Paused && m_Playing && m_StartedClip == clip)
			{
				UnPause();
				return;
			}
			m_Paused = false;
			m_Playing = true;
			time = 0f;
			m_StartedClip = clip;
			m_LastName = clip.name;
			Print("play", clip.name, loop ? " loop" : "");
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShot == null) return;
			m_Paused = false;
			m_OneShotLeft = Math.Max(m_OneShotLeft, oneShot.length / Math.Max(Math.Abs(pitch), 0.01f));
			m_LastName = oneShot.name;
			Print("play", oneShot.name, " oneshot");
		}

		public void Stop()
		{
			if (isPlaying || m_Paused) Print("stop", m_LastName);
			m_Playing = m_Paused = false;
			m_OneShotLeft = 0f;
			time = 0f;
		}

		public void Pause()
		{
			if (!isPlaying) return;
			m_Paused = true;
			Print("pause", m_LastName);
		}

		public void UnPause()
		{
			if (!m_Paused) return;
			m_Paused = false;
			Print("resume", m_LastName);
		}

		void Update()
		{
			if (m_Paused) return;
			// Playback advances by game frame time scaled by pitch, so it follows Time.deltaTime.
			// Unity's audio clock runs apart from frame time.
			float dt = Time.deltaTime * Math.Abs(pitch);
			m_OneShotLeft = Math.Max(0f, m_OneShotLeft - dt);
			if (!m_Playing || clip == null) return;
			time += dt;
			if (time < clip.length) return;
			if (loop) time = clip.length > 0f ? time % clip.length : 0f;
			else { m_Playing = false; time = 0f; }
		}

		void OnDisable() => Stop();
	}
}

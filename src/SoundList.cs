/*
 * Data asset listing sounds. Each entry holds a type (BGM or SE), a lookup key, an asset path and
 * a volume, all serialized so they can be edited in the inspector.
 */
using System;
using UnityEngine;

public class SoundList : DataClassBase
{
    public enum SOUND_TYPE : int
    {
        BGM = 0,
        SE,
        MAX_NUM,
    }

    [System.Serializable]
    public class InnerClass
    {
        [SerializeField]
        private SOUND_TYPE m_SoundType = SOUND_TYPE.BGM;

        [SerializeField]
        private string m_SoundKey = string.Empty;

        [SerializeField]
        private string m_AssetPath = string.Empty;

        /// <summary>
        /// Defaults to 1.0, full volume, for entries that do not set it.
        /// </summary>
        [SerializeField]
        private float m_Volume = 1.0f;


        public SOUND_TYPE SoundType{ get{ return m_SoundType; } set{ m_SoundType = value; } }
        public string SoundKey { get { return m_SoundKey; } set { m_SoundKey = value; } }
        public string AssetPath { get { return m_AssetPath; } set { m_AssetPath = value; } }
        public float Volume { get { return m_Volume; } set { m_Volume = value; } }
    }

    [SerializeField]
    private InnerClass[] m_Param;
    /// <summary>
    /// Returns the array itself, so changing its elements changes the data held here. It is null if
    /// nothing was ever assigned.
    /// </summary>
    public InnerClass[] Param { get { return m_Param; } }
}

/*
 * Keeps settings and progress fields in one static SystemSaveField and persists them under a key
 * that includes SYSTEM_SAVEDATA_VERSION. An optional custom object is stored under a key that
 * includes Property.SAVE_VERSION. Every save writes that custom key into CustomSaveDataVersion.
 * Load<T> compares the stored key with the current one and returns null when they differ, so
 * custom data from another version is ignored. The system fields still load in that case.
 */
using System;
using UnityEngine;

public static class SaveData
{
    /// <summary>
    /// システムバージョン
    /// </summary>
    private const int SYSTEM_SAVEDATA_VERSION = 10;

    /// <summary>
    /// 設定に関するフィールド
    /// </summary>
    [Serializable]
    public class SystemSaveField
    {
        /// <summary>
        /// Holds the full custom key string, not just a version number. Null until the first Save.
        /// </summary>
        private string m_CustomSaveDataVersion = null;
        /// <summary>
        /// BGのオン・オフ
        /// </summary>
        private bool m_BGMEnabled = true;
        /// <summary>
        /// SEのオン・オフ
        /// </summary>
        private bool m_SEEnabled = true;

        /// <summary>自分の名前
        /// </summary>
        private string m_UserName = null;
        /// <summary>レイドモード時の現在ダメージ
        /// </summary>
        private int m_CurrentRankingPoint = 0;

        /// <summary>
        /// フェイスブックのランキング戦績
        /// </summary>
        private TRACK_RECORD m_TrackRecord = TRACK_RECORD.NONE;

        /// <summary>ランキングの登録をしているかどうか
        /// </summary>
        private bool m_RegisterFlag = false;

        /// <summary>
        /// Unset DateTime fields default to DateTime.MinValue, which RewardManager treats as "not
        /// set".
        /// </summary>
        private DateTime m_OldPlayDate;
        private int m_PlayCount;
        private int m_InstalledAppCount;

        private DateTime m_SNSPostDate;
        private DateTime m_SNSRewardDate;

        public string CustomSaveDataVersion { get { return m_CustomSaveDataVersion; } set { m_CustomSaveDataVersion = value; } }
        public bool BGEnabled { get { return m_BGMEnabled; } set { m_BGMEnabled = value; } }
        public bool SEEnabled { get { return m_SEEnabled; } set { m_SEEnabled = value; } }
        public string UserName { get { return m_UserName; } set { m_UserName = value; } }
        public int CurrentRankingPoint { get { return m_CurrentRankingPoint; } set { m_CurrentRankingPoint = value; } }
        public TRACK_RECORD TrackRecord { get { return m_TrackRecord; } set { m_TrackRecord = value; } }
        public bool RegisterFlag { get { return m_RegisterFlag; } set { m_RegisterFlag = value; } }
        public DateTime OldPlayDate { get { return m_OldPlayDate; } set { m_OldPlayDate = value; } }
        public int PlayCount { get { return m_PlayCount; } set { m_PlayCount = value; } }
        public int InstalledAppCount { get { return m_InstalledAppCount; } set { m_InstalledAppCount = value; } }
        public DateTime SNSPostDate { get { return m_SNSPostDate; } set { m_SNSPostDate = value; } }
        public DateTime SNSRewardDate { get { return m_SNSRewardDate; } set { m_SNSRewardDate = value; } }
    }

    /// <summary>
    /// ランキング戦績用のEnum
    /// </summary>
    public enum TRACK_RECORD {
        /// <summary>
        /// NONE is -1 so that MASTER through TENTH take indices 0 to 10, with MAX_NUM at 11.
        /// </summary>
        NONE = -1,
        MASTER = 0,
        FIRST,
        SECOND,
        THIRD,
        FOURTH,
        FIFTH,
        SIXTH,
        SEVENTH,
        EIGHTH,
        NINTH,
        TENTH,
        MAX_NUM,
    }

    /// <summary>
    /// セーブデータのキー名(バージョンが異なると使われない)
    /// </summary>
    /// <returns>セーブデータのキー名</returns>
    public static string CreateCustomSaveDataKey()
    {
        // If SAVE_VERSION were 3, the result would be "SaveData_3". Changing SAVE_VERSION makes
        // existing custom data unreachable.
        return "SaveData_" + Property.SAVE_VERSION;
    }

    /// <summary>
    /// システムセーブデータのキー名を取得
    /// </summary>
    /// <returns>システムセーブデータのキー名</returns>
    public static string CreateSystemSaveDataKey()
    {
        // Gives "SystemSaveData_10" with the current constant.
        return "SystemSaveData_" + SYSTEM_SAVEDATA_VERSION;
    }

    /// <summary>
    /// セーブデータ
    /// </summary>
    private static SystemSaveField m_SystemSave = new SystemSaveField();
    /// <summary>
    /// A setter can replace the whole field object. Save writes whichever instance is current at
    /// that moment.
    /// </summary>
    public static SystemSaveField SystemSaveData { get { return m_SystemSave; } set { m_SystemSave = value; } }

    /// <summary>
    /// セーブする
    /// </summary>
    public static void Save()
    {
        // Stamping the key before serializing keeps the stored system data pointing at the custom
        // key in use now.
        SystemSaveData.CustomSaveDataVersion = CreateCustomSaveDataKey();
        SerializeHelper.Serialize<SystemSaveField>(CreateSystemSaveDataKey(), m_SystemSave);
        // PlayerPrefs.Save writes the preferences to disk now rather than waiting for the
        // application to quit.
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Writes the system fields first, then the custom object, and flushes once for both.
    /// </summary>
    public static void Save<T>(T custom_savedata) where T : class
    {
        SystemSaveData.CustomSaveDataVersion = CreateCustomSaveDataKey();
        SerializeHelper.Serialize<SystemSaveField>(CreateSystemSaveDataKey(), m_SystemSave);
        SerializeHelper.Serialize<T>(CreateCustomSaveDataKey(), custom_savedata);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// セーブデータをロードする
    /// </summary>
    public static void Load()
    {
        SystemSaveField savedata = SerializeHelper.Deserialize<SystemSaveField>(CreateSystemSaveDataKey());
        // When nothing is stored or deserializing fails, the in-memory defaults stay in place.
        if (savedata != null) {
            m_SystemSave = savedata;
        }
    }
    public static T Load<T>() where T : class
    {
        SystemSaveField savedata = SerializeHelper.Deserialize<SystemSaveField>(CreateSystemSaveDataKey());
        if (savedata != null) {
            m_SystemSave = savedata;
        }

        string key = CreateCustomSaveDataKey();
        // Fresh installs also end here, because the stored key is null, so callers must treat null
        // as "start new custom data".
        if (SystemSaveData.CustomSaveDataVersion != key)
        {
            if (!Property.release)
            {
                Debug.LogError("Save Data Version is Defferent");
            }
            return null;
        }
        return SerializeHelper.Deserialize<T>(key);
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One game mode: its themes, the score that clears it (0: never cleared), the shapes it uses,
/// the level table and the gimmick types drawn at each level.
/// </summary>
public class ModeData : ScriptableObject
{
    /// <summary>
    /// Entry n is level n + 1. RequiredPoint is the score at which the level is reached.
    /// </summary>
    [Serializable]
    public class LevelData
    {
        public float      Speed = 1f;
        public int        RequiredPoint;
        public RotateType RotateType;
    }

    [Serializable]
    public class LevelGimmickType
    {
        public int               Level;
        public List<GimmickType> GimmickTypeList;
    }

    [Serializable]
    public class LevelGimmickTypeData
    {
        public LevelGimmickType[] Param;
    }

    [SerializeField]
    private ThemeList m_ThemeList;
    [SerializeField]
    private int m_ClearPoint;
    [SerializeField]
    private List<ShapeType> m_ActiveShapes = new List<ShapeType>();
    [SerializeField]
    private List<LevelData> m_LevelList = new List<LevelData>();
    [SerializeField]
    private LevelGimmickTypeData m_LevelGimmickTypeList;

    public ThemeList ThemeList { get { return m_ThemeList; } }
    public int ClearPoint { get { return m_ClearPoint; } }
    public List<ShapeType> ActiveShapes { get { return m_ActiveShapes; } }
    public List<LevelData> LevelList { get { return m_LevelList; } }
    public LevelGimmickTypeData LevelGimmickTypeList { get { return m_LevelGimmickTypeList; } }
}

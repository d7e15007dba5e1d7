/*
 * Holds one level's look as inspector-set colours, materials, side flags and a figure type, all
 * exposed read-only. Each theme is an asset in a ThemeList, and a ModeData refers to one list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Look of the stage for one level: colours, road materials, which road sides are shown and the
/// figures beside the road.
/// </summary>
public class Theme : ScriptableObject
{
    /// <summary>
    /// The field defaults of black and white apply until the asset sets other colours.
    /// </summary>
    [SerializeField]
    private Color m_BackgroundColor = Color.black;
    [SerializeField]
    private Color m_FieldColor = Color.white;
    /// <summary>
    /// The ghost colours default to blue for passing through and red for a collision.
    /// </summary>
    [SerializeField]
    private Color m_GhostThroughColor = Color.blue;
    [SerializeField]
    private Color m_GhostCollideColor = Color.red;
    [SerializeField]
    private Color m_GimmickColor = Color.white;
    [SerializeField]
    private Material m_FloorMaterial;
    [SerializeField]
    private Material m_WallMaterial;
    /// <summary>
    /// By default the floor is shown and all three wall sides are off.
    /// </summary>
    [SerializeField]
    private bool m_Floor = true;
    [SerializeField]
    private bool m_WallUp;
    [SerializeField]
    private bool m_WallLeft;
    [SerializeField]
    private bool m_WallRight;
    [SerializeField]
    private FigureType m_FigureType;
    /// <summary>
    /// This starts as an empty list, not null, so readers can loop over it even when no figure
    /// materials are set.
    /// </summary>
    [SerializeField]
    private List<Material> m_FigureMaterialList = new List<Material>();

    public Color BackgroundColor { get { return m_BackgroundColor; } }
    public Color FieldColor { get { return m_FieldColor; } }
    public Color GhostThroughColor { get { return m_GhostThroughColor; } }
    public Color GhostCollideColor { get { return m_GhostCollideColor; } }
    public Color GimmickColor { get { return m_GimmickColor; } }
    public Material FloorMaterial { get { return m_FloorMaterial; } }
    public Material WallMaterial { get { return m_WallMaterial; } }
    public bool Floor { get { return m_Floor; } }
    public bool WallUp { get { return m_WallUp; } }
    public bool WallLeft { get { return m_WallLeft; } }
    public bool WallRight { get { return m_WallRight; } }
    public FigureType FigureType { get { return m_FigureType; } }
    /// <summary>
    /// This returns the stored list itself, so changes made through it change the asset's list.
    /// </summary>
    public List<Material> FigureMaterialList { get { return m_FigureMaterialList; } }
}

/*
 * An ordered list of Theme assets that a ModeData refers to.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemeList : ScriptableObject
{
    [SerializeField]
    private List<Theme> m_List = new List<Theme>();

    public List<Theme> List { get { return m_List; } }
}

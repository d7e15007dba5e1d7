using System;

/// <summary>
/// Cycles through the shapes in their declared order, wrapping at both ends.
/// </summary>
public static class ShapeTypeExtensions
{
    private static readonly ShapeType[] m_Values = (ShapeType[])Enum.GetValues(typeof(ShapeType));

    public static ShapeType GetNext(this ShapeType type)
    {
        int index = Array.IndexOf(m_Values, type);
        return m_Values[(index + 1) % m_Values.Length];
    }

    public static ShapeType GetPrev(this ShapeType type)
    {
        int index = Array.IndexOf(m_Values, type);
        return m_Values[(index + m_Values.Length - 1) % m_Values.Length];
    }
}

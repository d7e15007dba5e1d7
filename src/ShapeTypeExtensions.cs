using System;

/// <summary>
/// Cycles through the shapes in their declared order, wrapping at both ends.
/// </summary>
public static class ShapeTypeExtensions
{
    private static readonly ShapeType[] s_Values = (ShapeType[])Enum.GetValues(typeof(ShapeType));

    public static ShapeType GetNext(this ShapeType type)
    {
        int index = Array.IndexOf(s_Values, type);
        return s_Values[(index + 1) % s_Values.Length];
    }

    public static ShapeType GetPrev(this ShapeType type)
    {
        int index = Array.IndexOf(s_Values, type);
        return s_Values[(index + s_Values.Length - 1) % s_Values.Length];
    }
}

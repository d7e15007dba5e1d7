/*
 * Pairs a shape type with a scale range and tests a player's shape and scale against it.
 */
using System;
using UnityEngine;

[Serializable]
public struct ShapeAnswer
{
    public ShapeType shapeType;

    public ScaleRange scaleRange;

    public ShapeAnswer(ShapeType shapeType, ScaleRange scaleRange)
    {
        this.shapeType = shapeType;
        this.scaleRange = scaleRange;
    }

    public ShapeAnswer(ShapeType shapeType, float min, float max)
    {
        this.shapeType = shapeType;
        this.scaleRange = new ScaleRange(min, max);
    }

    /// <summary>
    /// Correct when the shape type matches and the scale lies within the range, both ends
    /// included.
    /// </summary>
    public bool IsCorrect(ShapeType shapeType, float scale)
    {
        return this.shapeType == shapeType && scaleRange.Contains(scale);
    }

    /// <summary>
    /// True when the type matches and the step from currentScale to nextScale crosses the range's
    /// Average in the direction of change. With Average 2, the steps 1.8→2.1 and 2.2→2.0 lock,
    /// 2.1→2.3 does not, and equal scales never do.
    /// </summary>
    public bool IsLockable(ShapeType shapeType, float currentScale, float nextScale)
    {
        if (shapeType != this.shapeType)
        {
            return false;
        }

        var scaleMiddle = scaleRange.Average;
        var diff = currentScale - nextScale;

        if (diff < 0 && currentScale < scaleMiddle && nextScale >= scaleMiddle ||
            diff > 0 && currentScale > scaleMiddle && nextScale <= scaleMiddle)
        {
            return true;
        }

        return false;
    }
}

/// <summary>
/// Stores a float interval with its midpoint and a bounds-inclusive membership test.
/// </summary>
[System.Serializable]
public struct ScaleRange
{
    public float min;
    public float max;

    public ScaleRange(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    public float Average => (min + max) / 2f;

    /// <summary>
    /// Returns false for every value when min exceeds max, and for NaN.
    /// </summary>
    public bool Contains(float value) => min <= value && value <= max;
}

/*
 * Declares the value types shared across the game: difficulty, shape, figure and rotation choices,
 * numbered gimmick identifiers, a ranking row, dialog buttons with their press callbacks, and the
 * tween enums in the AnimationOrTween namespace. Nothing here holds state or runs logic.
 */
using UnityEngine;

public enum GameMode
{
    Easy,
    Normal,
    Hard,
    Extreme,
}

public enum ShapeType
{
    /// <summary>
    /// Only Circle is pinned to zero. The other shapes follow as 1 to 5 in declaration order.
    /// </summary>
    Circle = 0,
    Square,
    Cross,
    Triangle,
    Hexagon,
    Spark
}

public enum FigureType
{
    None,
    BothSide,
    Random,
}

public enum RotateType
{
    None,
    Right,
    Left,
    RightQuad,
    LeftQuad,
}

public struct RankingData
{
    public int rank;
    public string name;
    /// <summary>
    /// The score and track record are kept as text, not as numbers.
    /// </summary>
    public string score;
    public string track_record;
}

public enum GimmickType
{
    /// <summary>
    /// Each shape takes its own block of ten starting at 100, with variants 1 to 6 at offsets 0 to
    /// 5. The blocks run Circle, Cross, Square, which is not ShapeType's order. For example, (110 -
    /// 100) / 10 gives 1, which is Square in ShapeType, not Cross.
    /// </summary>
    Circle_1 = 100,
    Circle_2 = 101,
    Circle_3 = 102,
    Circle_4 = 103,
    Circle_5 = 104,
    Circle_6 = 105,

    Cross_1 = 110,
    Cross_2 = 111,
    Cross_3 = 112,
    Cross_4 = 113,
    Cross_5 = 114,
    Cross_6 = 115,

    Square_1 = 120,
    Square_2 = 121,
    Square_3 = 122,
    Square_4 = 123,
    Square_5 = 124,
    Square_6 = 125,

    Triangle_1 = 130,
    Triangle_2 = 131,
    Triangle_3 = 132,
    Triangle_4 = 133,
    Triangle_5 = 134,
    Triangle_6 = 135,

    Hexagon_1 = 140,
    Hexagon_2 = 141,
    Hexagon_3 = 142,
    Hexagon_4 = 143,
    Hexagon_5 = 144,
    Hexagon_6 = 145,

    Spark_1 = 150,
    Spark_2 = 151,
    Spark_3 = 152,
    Spark_4 = 153,
    Spark_5 = 154,
    Spark_6 = 155,
}

public enum GimmickResult
{
    Through,
    Collide,
}

public enum DIALOG_BUTTON
{
    NONE,
    OK,
    YES,
    NO,
    /// <summary>
    /// MAX comes after NONE and the three real buttons, so its value of 4 is their count and can
    /// serve as a bound.
    /// </summary>
    MAX,
}

// OnPressedボタン・ダイアログのコールバック
public delegate void OnPressedOK ();
/// <summary>
/// Receives the button that was pressed, so one handler can serve both YES and NO.
/// </summary>
public delegate void OnPressedYesNo (DIALOG_BUTTON button);

namespace AnimationOrTween
{
    /// <summary>
    /// Which direction to animate in.
    /// </summary>

    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// What to do when the animation is finished playing.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// The values match Direction: -1 pairs with Reverse and 1 pairs with Forward.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    /// <summary>
    /// What to do with the object on which the tween is playing.
    /// </summary>

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay,
    }

    /// <summary>
    /// What will trigger the tween.
    /// </summary>

    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
}

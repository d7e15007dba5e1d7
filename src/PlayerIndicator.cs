/*
 * Shows the player's current shape by filling a row of indicator sprites, one per shape type.
 * SetSelectedShape walks the shape cycle from Cross through GetNext and builds a ShapeInfo for
 * each type, with only the matching type marked Selected. Each ShapeInfo gives a sprite name, and
 * the sprites are assigned in cycle order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class PlayerIndicator : MonoBehaviour
{
    public enum ShapeState
    {
        Default,
        Selected
    }

    [Serializable]
    public class ShapeInfo
    {
        public ShapeType ShapeType;
        public ShapeState ShapeState;

        /// <summary>
        /// Combines type and state, for example Cross with Selected gives "Cross_Selected".
        /// </summary>
        public string SpriteName
        {
            get
            {
                return string.Format(
                    "{0}_{1}",
                    ShapeType.ToString(),
                    ShapeState.ToString()
                    );
            }
        }
    }

    [SerializeField] private List<UISprite> m_IndicatorSprites;

    public void SetSelectedShape(ShapeType shapeType)
    {
        var shapeInfos = new List<ShapeInfo>();

        // Cross marks both the start and the end of the walk. The loop stops only once GetNext
        // comes back to Cross, so the list holds one entry per shape in the cycle.
        var senti = ShapeType.Cross;
        var current = senti;

        do
        {
            var shapeInfo = new ShapeInfo();
            shapeInfo.ShapeType = current;
            shapeInfo.ShapeState = (current == shapeType) ?
                ShapeState.Selected :
                ShapeState.Default;

            shapeInfos.Add(shapeInfo);

            current = current.GetNext();
        }
        while (current != senti);

        // Only as many sprites as both lists allow are set. Extra sprites keep their old names,
        // and extra shapes are not shown.
        for (int i = 0, count = m_IndicatorSprites.Count, infoCount = shapeInfos.Count
            ; i < count && i < infoCount
            ; ++i)
        {
            m_IndicatorSprites[i].spriteName = shapeInfos[i].SpriteName;
        }
    }
}

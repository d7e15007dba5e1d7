/*
 * Holds only a serialized TweenAlpha reference for the button and has no logic.
 */
using UnityEngine;

public class GameTitleUI : MonoBehaviour
{
    [SerializeField]
    private TweenAlpha m_ButtonTweenAlpha;
}

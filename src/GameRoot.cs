/*
 * Holds inspector-set references to the player, stage, background, UI and background player, and
 * hands them out read-only; game states reach them through their owner's GameRoot property.
 */
using UnityEngine;

/// <summary>
/// The scene parts the states and the theme manager work on.
/// </summary>
public class GameRoot : MonoBehaviour
{
    /// <summary>
    /// The properties below return these as they are, so an unset slot reads as null.
    /// </summary>
    [SerializeField]
    private Player m_Player;
    [SerializeField]
    private StageManager m_Stage;
    [SerializeField]
    private Background m_Background;
    [SerializeField]
    private GameUI m_UI;
    [SerializeField]
    private BackgroundPlayer m_BackgroundPlayer;

    public Player Player { get { return m_Player; } }
    public StageManager Stage { get { return m_Stage; } }
    public Background Background { get { return m_Background; } }
    public GameUI UI { get { return m_UI; } }
    public BackgroundPlayer BackgroundPlayer { get { return m_BackgroundPlayer; } }
}

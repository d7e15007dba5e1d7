using UnityEngine;

/// <summary>
/// A state of the game controller, a component on its object; only the current state is enabled,
/// so only it updates.
/// </summary>
public class GameStateBase : MonoBehaviour
{
    private GameController m_Owner;

    public GameController Owner
    {
        get { return m_Owner ?? (m_Owner = GetComponent<GameController>()); }
    }

    public GameRoot GameRoot
    {
        get { return Owner.GameRoot; }
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnExit()
    {
    }
}

/*
 * Base for game states: the owning GameMode is assigned through the GameMode property, and
 * subclasses implement Enter, Exit and per-frame Update.
 */
using UnityEngine;

public abstract class GameState : MonoBehaviour
{
    protected GameMode m_pGameMode;

    public GameMode GameMode
    {
        set { m_pGameMode = value;}
        get { return m_pGameMode; }
    }

    public virtual void OnDestroy() {}

    public abstract void Enter();
    public abstract void Exit();
    public abstract void Update();
}

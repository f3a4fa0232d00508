using UnityEngine;

namespace Galnovo
{
    /// <summary>
    /// GameState specialization of states of the game mode
    /// GameMode use a state HSM machine to describe the overall pipeline 
    /// for game initialization with states like preload, play, ...
    /// </summary>
    public abstract class GameState : HsmState
    {
        private GameMode m_owner;

        protected T GetGameMode<T>() where T : GameMode
        {
            return m_owner as T;
        }

        protected override bool Init(InitParam param)
        {
            if (base.Init(param))
            {
                // Owner is the GameObject given to the machine in GameMode.Awake. Init fails when
                // that object has no GameMode.
                m_owner = (Owner as GameObject).GetComponent<GameMode>();
            }

            return m_owner != null;
        }
    }
}

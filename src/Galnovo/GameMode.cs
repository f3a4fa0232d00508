using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galnovo.Relays;

namespace Galnovo
{
    /// <summary>
    /// GameMode is the entry point for game initialization from start menu to gameplay loop
    /// It uses a state machine to describe the overall pipeline with states such as preload or gameplay
    /// The GameMode is loaded as a prefab when loading a level.
    /// </summary>
    public abstract class GameMode : MonoBehaviour
    {
        /// <summary>
        /// Implements the pool object contract. Reset is empty by default, so subclasses holding
        /// state override it to clear that state.
        /// </summary>
        public abstract class InitParam : PoolManager.IObject
        {
            public virtual void Reset() { }
        }

        protected HsmState.Machine m_stateMachine;

        public Relays.IRelayLink<object, HsmState, HsmState> GameStateRelay
        {
            get
            {
                return m_stateMachine.StateRelay;
            }
        }

        public GameState GameState
        {
            get
            {
                // Null when no state is active or the active one is not a GameState.
                return m_stateMachine.CurrentState as GameState;
            }
        }

        public virtual void StartGame(ISceneDesc scene, InitParam param)
        {
            // Enabling the component lets Update start ticking the state machine.
            enabled = true;
        }

        public virtual void StopGame()
        {
            // States are cleared before disabling, so no state is left active once Update stops
            // ticking.
            m_stateMachine.Clear();

            enabled = false;
        }

        /// <summary>
        /// Called when the scene starts to load
        /// </summary>
        public abstract IEnumerator OnLoadStarted(ISceneDesc scene, InitParam param);

        /// <summary>
        /// Called when the scene is fully loaded
        /// </summary>
        public abstract IEnumerator OnSceneLoaded(ISceneDesc scene, InitParam param);

        public static T GetInstance<T>()
            where T : GameMode
        {
            return GameManager.Instance.GetGameMode<T>();
        }

        public T GetGameState<T>() where T : GameState
        {
            return this.GameState as T;
        }

        public T FindStateInStack<T>() where T : GameState
        {
            return FindStateInStack(typeof(T)) as T;
        }

        public GameState FindStateInStack(Type state)
        {
            return m_stateMachine.FindStateInStack(state) as GameState;
        }

        /// <summary>
        /// Post an asynchronous message
        /// </summary>
        /// <param name="message">message to queue</param>
        public void ProcessMessage(HsmMessage message)
        {
            m_stateMachine.ProcessMessage(message);
        }

        /// <summary>
        /// Asynchronous pop and/or push of a state
        /// </summary>
        public void RequestGameState<T>(HsmState.InitParam param = null)
            where T : GameState
        {
            // The state change happens when the machine handles the message, not during this call.
            m_stateMachine.ProcessMessage(
                HsmMessageState.Create(
                    typeof(T),
                    param, null));
        }

        /// <summary>
        /// Asynchronous pop and/or push of a state
        /// </summary>
        public void RequestGameState(Type state, HsmState.InitParam param = null)
        {
            m_stateMachine.ProcessMessage(
                HsmMessageState.Create(
                    state, 
                    param, null));
        }

        protected virtual void Awake()
        {
            // Starts disabled so the state machine does not tick before StartGame.
            enabled = false;

            m_stateMachine = new HsmState.Machine(
                gameObject,
                FormatLog,
                GetLogContext);

            // The initial value comes from preferences; later changes arrive through the console
            // command listener registered below.
            m_stateMachine.LogEnabled = GamePreferences.LogGameState.Value;

            GamePreferences.LogGameState.RegisterCommandListener(OnLogActivationChanged, true);
        }

        protected virtual void Update()
        {
            // Scaled delta time, so a timeScale of zero passes zero to every state.
            m_stateMachine.Update(Time.deltaTime);
        }

        protected virtual void OnDestroy()
        {
            // Unregisters so the preference does not call back into a destroyed mode.
            GamePreferences.LogGameState.RegisterCommandListener(OnLogActivationChanged, false);
        }

        protected virtual void OnDrawGizmos()
        {
            // Null-checked because Awake does not run in edit mode, where gizmos are still drawn.
            m_stateMachine?.OnDrawGizmos();
        }

        protected virtual void OnDrawGizmosSelected()
        {
            m_stateMachine?.OnDrawGizmosSelected();
        }

        protected void OnLogActivationChanged(ConsoleCommand.Parameters parameters)
        {
            // The new on/off flag is read from argument index 1.
            parameters.GetValue(1, out bool value);
            m_stateMachine.LogEnabled = value;
        }

        protected string FormatLog(string message)
        {
            return message;
        }

        protected UnityEngine.Object GetLogContext()
        {
            return this;
        }
    }
}

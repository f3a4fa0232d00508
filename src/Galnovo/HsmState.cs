using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Linq;
using Galnovo.Relays;
using UnityEngine;
using Log = Galnovo.Log;

namespace Galnovo
{
  /// <summary>
  /// <para>This is the base class used for defining states for clients utilizing the HSM structure.</para>
  /// </summary>
  [Serializable]
  public abstract class HsmState : PoolManager.IObject
  {
    /// <summary>
    /// Enumeration of HSM state events.
    /// </summary>
    public enum HsmStateEvent
    {
      ENTER,    /**< Triggered when entering a state. */
      EXIT,     /**< Triggered when exiting a state. */
      INIT,     /**< Triggered when a state is initialized and actively running. */
      RELEASED, /**< Triggered when a state is released from the machine. */
    }

    /// <summary>Delegate for receiving state events.</summary>
    public class StateRelay : Relay<object, HsmState, HsmState> 
    { 
      /// <summary>Constructor.</summary>
      public StateRelay(): base(RelayListenerAttribute.Option.STRONG) {}
    }

    /// <summary>Delegate for receiving HSM state events.</summary>
    public IRelayLink<HsmState, HsmStateEvent> EventRelay => m_eventRelay ?? (m_eventRelay = new Relay<HsmState, HsmStateEvent>());
    /// <summary>Returns if `this` state is the current state.</summary>
    public bool IsActive => m_controller.Machine.CurrentState == this;
    /// <summary>Returns state machine's owner object or null.</summary>
    public object Owner => m_controller.Machine.Owner;
    /// <summary>Determines if the specified type is in the stack or not.</summary>
    /// <param name="T">State to be looked for.</param>
    /// <returns>Returns <c>true</c> if the type was found in the stack. Returns <c>false</c>otherwise.</returns>
    public bool IsStateInStack<T>() where T : HsmState => m_controller.Machine.IsStateInStack<T>();
    /// <summary>Determines if the specified type is in the stack or not.</summary>
    /// <param name="T">State to be looked for.</param>
    /// <returns>Returns <c>true</c> if the type was found in the stack. Returns <c>false</c>otherwise.</returns>
    public bool IsStateInStack(Type state) => m_controller.Machine.IsStateInStack(state);
    /// <summary>Resets HsmState to defaults.</summary>
    public virtual void Reset() => SetDefaultValues();

    /// <summary>Gets the state's initialization parameter(s).</summary>
    protected InitParam Param => m_param;

    [SerializeField]
    private Machine.FriendProxy m_controller = null;
    [SerializeField]
    private Relay<HsmState, HsmStateEvent> m_eventRelay = null;
    [SerializeField]
    private InitParam m_param = null;

    /// <summary>Protected setter for controller.</summary>
    /// <param name="controller">Proxy user to control the flow of the state machine.</param>
    protected void SetController(Machine.FriendProxy controller) => m_controller = controller;

    /// <summary>Changes state from the message.</summary>
    /// <param name="message">Message that triggers the change.</param>
    protected void ChangeState(HsmMessageState message) => ChangeState(message.State, message.Param);

    /// <summary>Changes state (using `this` state as reference).</summary>
    /// <param name="t_State">HsmState to change to.</param>
    /// <param name="param">Optional HsmState init parameters.</param>
    protected void ChangeState<t_State>(InitParam param = null) where t_State : HsmState, new() => ChangeState(typeof(t_State), param);

    /// <summary>Changes state (Using `this` state as reference).</summary>
    /// <param name="state">HsmState to change to.</param>
    /// <param name="param">Optional HsmState init parameters.</param>
    protected void ChangeState(Type state, InitParam param) => m_controller.ChangeState(this, state, param);
    
    /// <summary>Removes this state from the stack.</summary>
    protected void RemoveState() => m_controller.RemoveState(this);

    /// <summary>Sets HsmState defaults.</summary>
    protected virtual void SetDefaultValues()
    {
      // The controller is cleared so a pooled state cannot steer the machine it left.
      m_controller = null;
      m_eventRelay?.RemoveAll();
      // The param is released back to the pool, so the state owns the param it was initialized
      // with.
      PoolManager.Release(ref m_param);
    }

    /// <summary>Virtual method to determine if state initializes successfully.</summary>
    /// <param name="param">Optional initialization parameters.</param>
    /// <returns>Returns <c>true</c> if `this` successfully initializes with it's attached machine proxy.</returns>
    protected virtual bool Init(InitParam param)
    {
      // Listeners get INIT before the param is stored, so Param still holds its earlier value when
      // they run.
      m_eventRelay?.Dispatch(this, HsmStateEvent.INIT);
      m_param = param;
      return true;
    }

    /// <summary>Virtual method that tells how to handle when state is first entered.</summary>
    /// <param name="stateFrom">HsmState told to start procedures.</param>
    protected virtual void Enter(HsmState stateFrom) => m_eventRelay?.Dispatch(this, HsmStateEvent.ENTER);

    /// <summary>Virtual method to allow state to handle what happens during an update cycle for the machine.</summary>
    /// <param name="deltaTime">Delta time used for simulation.</param>
    protected virtual void Update(float deltaTime) { }

    /// <summary>Virtual method to allow state to handle drawing gizmos.</summary>
    protected virtual void OnDrawGizmos() { }

    /// <summary>Virtual method to allow state to handle drawing gizmos that have been currently selected.</summary>
    protected virtual void OnDrawGizmosSelected() { }

    /// <summary>Virtual method to define how state handles exit procedures.</summary>
    /// <param name="stateTo">HsmState to exit to.</param>
    protected virtual void Exit(HsmState stateTo) => m_eventRelay?.Dispatch(this, HsmStateEvent.EXIT);

    /// <summary>Virtual method to define what should happen when a state is released from the machine.</summary>
    protected virtual void Release() => m_eventRelay?.Dispatch(this, HsmStateEvent.RELEASED);

    /// <summary>State intercepts messages before giving it to a newly added state.</summary>
    /// <param name="message">Message being passed to the machine.</param>
    /// <returns>Returns <c>true</c> if the state intercepted and fully processed the message.</returns>
    protected virtual bool InterceptMessage(HsmMessage message) => false;

    /// <summary>State receives a state message when state is added to the stack.</summary>
    /// <param name="message">Message passed when the state is added.</param>
    /// <returns>Returns <c>true</c> if the state intercepted and fully processed the message.</returns>
    protected virtual bool OnMessage(HsmMessage message) => message is HsmMessageState && OnStateMessage(message as HsmMessageState);
    /// <summary>State receives a state message when state is added to the stack.</summary>
    /// <param name="message">Message passed when the state is added.</param>
    /// <returns>Returns <c>true</c> if the state intercepted and fully processed the message.</returns>
    protected virtual bool OnStateMessage(HsmMessageState message) => false;

    /// <summary>Pops state off the stack.</summary>
    protected virtual void PopState() => m_controller.PopState(this);

    /// <summary>Pushes message state onto the stack.</summary>
    /// <param name="message">Message containing state to push.</param>
    protected void PushState(HsmMessageState message) => PushState(message.State, message.Param);
    /// <summary>Publicly available function to push a new state onto the machine's stack for processing.</summary>
    /// <param name="t_State">Type of state to be pushed onto the stack for active processing</param>
    /// <param name="param">Optional HsmType parameter(s) to be passed along to the state as initialization parameters.</param>
    protected void PushState<t_State>(InitParam param = null) where t_State : HsmState, new() => PushState(typeof(t_State), param);
    /// <summary>Privately used function to initialize the state and add it onto the stack for active processing.</summary>
    /// <param name="state">Type of state to be pushed onto the stack for active processing.</param>
    /// <param name="param">Optional HsmType parameter(s) to be passed along to the state as initialization parameters.</param>
    protected void PushState(Type state, InitParam param) => m_controller.PushState(this, state, param);

    /// <summary>Changes root state of the machine.</summary>
    /// <param name="message">Message containing state to be changed into.</param>
    protected void SwitchRootState(HsmMessageState message) => SwitchRootState(message.State, message.Param);
    /// <summary>Changes root state of the machine.</summary>
    /// <param name="t_State">State type to be processed.</param>
    /// <param name="param">Optional HsmType parameter(s) to be passed along to the state as initialization parameters</param>
    protected void SwitchRootState<t_State>(InitParam param = null) where t_State : HsmState, new() => m_controller.Machine.SwitchRootState<t_State>(param);
    /// <summary>Changes root state of the machine.</summary>
    /// <param name="state">State type to be processed.</param>
    /// <param name="param">Optional HsmType parameter(s) to be passed along to the state as initialization parameters</param>
    protected void SwitchRootState(Type state, InitParam param) => m_controller.SwitchRootState(state, param);

    /// <summary>
    /// This class is responsible for handling all states pushed onto the stack for the polymorphic HSM Structure and 
    /// their behavior during messaging and the Update frame. The top will be the current running state and to 
    /// implement new behaviors in the state machine, simply create a new state by extending the HsmState class and 
    /// pushing it onto the stack.
    /// </summary>
    [Serializable]
    public sealed class Machine : IDeserializationCallback
    {
      /// <summary>
      /// Delegate used to obtain unity objects from the context of the Machine.
      /// </summary>
      public delegate UnityEngine.Object LogContextDelegate();
      /// <summary>
      /// Delegate used to obtain formatted log messages from the context of the Machine.
      /// </summary>
      public delegate string LogFormatterDelegate(string message);

      // private variables
      [NonSerialized]
      private Queue<RequestEvent> m_queuedEvent = new Queue<RequestEvent>();
      [NonSerialized]
      private Queue<HsmMessage> m_queuedMessage = new Queue<HsmMessage>();
      [SerializeField]
      private List<HsmState> m_stackedStates = new List<HsmState>();

      [NonSerialized]
      private bool m_busy = false;
      [NonSerialized]
      private bool m_logEnabled = false;
      [SerializeField]
      private object m_owner = null;
      [NonSerialized]
      private StateRelay m_stateRelay = null;
      [NonSerialized]
      private FriendProxy m_proxy = null;

      [SerializeField]
      private LogFormatterDelegate m_logFormatter = null;
      [SerializeField]
      private LogContextDelegate m_logContext = null;

      // public variables
      /// <summary>Determines whether the HSM should pool states or not. For streamline applications, set this to false. By default, allows pooling.</summary>
      public static bool PoolAllowed { get; set; } = true;

      /// <summary>Returns a HSM relay link for friend classes to access.</summary>
      public IRelayLink<object, HsmState, HsmState> StateRelay => m_stateRelay ?? (m_stateRelay = new StateRelay());
      /// <summary>Returns the current state being processed thorugh the machine.</summary>
      public HsmState CurrentState { get => m_stackedStates.Count > 0 ? m_stackedStates[m_stackedStates.Count - 1] : null; }
      /// <summary>Determines whether log is enabled or not. Disabled by default.</summary>
      public bool LogEnabled { get => m_logEnabled; set => m_logEnabled = value; }
      /// <summary>Returns the object that owns the machine.</summary>
      public object Owner => m_owner;

      /// <summary>
      /// Passes object to be processed in the machine.
      /// </summary>
      /// <param name="owner">Object that can be accessed through the machine.</param>
      public Machine(object owner, LogFormatterDelegate logFormatter = null, LogContextDelegate logContext = null)
      {
        m_owner = owner; 
        SetLogFormatter(logFormatter);
        SetLogContext(logContext);
      }

      /// <summary>Sets the log's format so internal logs match multiple Machine use cases by providing context.</summary>
      /// <param name="method">Method to be called when internal logger outputs a message.</param>
      public void SetLogFormatter(LogFormatterDelegate method) => m_logFormatter = method;
      /// <summary>Sets the minimum log context to a UnityEngine.Object so logging has information on when and where to log errors.</summary>
      /// <param name="method">Method to be called when internal logger is requesting a UnityEngine.Object as context from the calling class.</param>
      public void SetLogContext(LogContextDelegate method) => m_logContext = method;

      /// <summary>Clears the stack, exiting current state.</summary>
      public void Clear()
      {
        // A clear asked for mid-transition is deferred. ExecClear then also empties any requests
        // queued after it.
        if (m_busy)
          EnqueueEvent(RequestEvent.EventType.CLEAR, null, null, null);
        else
          ExecClear();
      }

      /// <summary>Called when deserialization Machine, recreates all temporary values of the object.</summary>
      /// <param name="sender">Object that creates the stream of deserialized data for the Machine.</param>
      public void OnDeserialization(object sender)
      {
        // These queues are not serialized, so deserialization would leave them null;
        // ProcessMessage and EnqueueEvent would then fail.
        m_queuedEvent = new Queue<RequestEvent>();
        m_queuedMessage = new Queue<HsmMessage>();
      }

      /// <summary>Publicly available method to determine if a state is in the stack, template method. Added for more comfortable syntax.</summary>
      /// <param name="type">State to check if is in the stack.</param>
      /// <returns>Returns <c>true</c> if a state of the same type is in the stack.</returns>
      public bool IsStateInStack<T>() => IsStateInStack(typeof(T));
      /// <summary>Publicly available method to determine if a state is in the stack.</summary>
      /// <param name="type">State to check if is in the stack.</param>
      /// <returns>Returns <c>true</c> if a state of the same type is in the stack.</returns>
      public bool IsStateInStack(Type state)
      {
        foreach (HsmState stackedState in m_stackedStates)
        {
          if (state.IsAssignableFrom(stackedState.GetType()))
            return true;
        }
        return false;
      }

      public HsmState FindStateInStack(Type stateType)
      {
        // This returns the lowest matching state in the stack, or null when none matches.
        var types = from t in m_stackedStates where stateType.IsAssignableFrom(t.GetType()) select t;
        return types.Count() > 0 ? types.First() : null;
      }

      /// <summary>Passes messages to the topmost running state.</summary>
      /// <param name="message">Event or message to be processed by the machine.</param>
      public void ProcessMessage(HsmMessage message)
      {
        // While a transition is running, messages wait in a queue and only run after queued state
        // requests, through ProcessEvents.
        if (m_busy)
          m_queuedMessage.Enqueue(message);
        else
        {
          // With an empty stack a state message becomes a root switch, or a clear when it names no
          // state; no state is asked to handle it.
          if (CurrentState == null && message is HsmMessageState)
          {
            var msg = message as HsmMessageState;
            if (msg.State != null)
              SwitchRootState(msg.State, msg.Param);
            else
              Clear();
            return;
          }

          var receiver = false;
          // Interceptors run bottom-up over every state except the top one, so a parent can take a
          // message before its child sees it; the top state is left to the OnMessage pass below.
          for (var i = 0; i < m_stackedStates.Count - 1 && !receiver; ++i)
            receiver = m_stackedStates[i].InterceptMessage(message);
          if (!receiver && CurrentState != null)
          {
            // Handlers then run top-down, so the deepest state gets first refusal and the first
            // one returning true stops the walk.
            for (var i = m_stackedStates.Count - 1; !receiver && i >= 0; --i)
              receiver = m_stackedStates[i].OnMessage(message);
          }

          if (!message.OnProcessed(m_owner, receiver))
            LogError("message not processed: state(" + LogStateName(CurrentState) + "), message(" + message.GetDescription() + ")");
          // The machine releases every message it processes to the pool, so a caller must not keep
          // or reuse it afterwards.
          PoolManager.Release(ref message);
        }
      }

      /// <summary>Forces the machine to exit all states, adding a debug or error log depending on the log level for when the actual state being switched into fails.</summary>
      /// <param name="t_State">State to be switched into.</param>
      /// <param name="param">Parameters to pass onto the stae through initialization.</param> 
      public void SwitchRootState<t_State>(InitParam param = null) where t_State : HsmState, new() => SwitchRootState(typeof(t_State), param);
      /// <summary>Forces the machine to exit all states, adding a debug or error log depending on the log level for when the actual state being switched into fails.</summary>
      /// <param name="state">State to be switched into.</param>
      /// <param name="param">Parameters to pass onto the stae through initialization.</param> 
      public void SwitchRootState(Type state, InitParam param = null)
      {
        // A root switch asked for mid-transition is queued and runs after the current transition
        // ends.
        if (m_busy)
          EnqueueEvent(RequestEvent.EventType.SWITCH, null, state, param);
        else   
          ExecSwitchRootState(state, param);
      }

      /// <summary>Sends signal to the top state to update, where all behavior occurs.</summary>
      /// <param name="deltaTime">Deltatime to be sent to the machine's current state.</param>
      public void Update(float deltaTime)
      {
        if (CurrentState != null)
          CurrentState.Update(deltaTime);
      }

      /// <summary>Draws gizmos using gizmos of current state.</summary>
      public void OnDrawGizmos()
      {
        if (CurrentState != null)
          CurrentState.OnDrawGizmos();
      }
    
      /// <summary>Draws gizmos using selected gizmos of current state.</summary>
      public void OnDrawGizmosSelected()
      {
        if (CurrentState != null)
          CurrentState.OnDrawGizmosSelected();
      }

      [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
      private void Assert(bool value, string message){}

      private void CallStateListener(HsmState previous, HsmState current)
      {
        m_stateRelay?.Dispatch(m_owner, previous, current);
      }

      private void ChangeState(HsmState request, Type state, InitParam param)
      {
        if (m_busy)
          EnqueueEvent(RequestEvent.EventType.CHANGE, request, state, param);
        else
          ExecChangeState(request, state, param);
      }

      private string CreateLogMessage(string message)
      {
        return m_logFormatter == null ? string.Format("[{0}] {1}", m_owner != null ? m_owner.ToString() : "HSM", message) : m_logFormatter(message);
      }

      private void ExecChangeState(HsmState request, Type state, InitParam param)
      {
        // When the requester is not the top state, everything from the requester upward except the
        // top is released first, so the change replaces the requester's layer.
        if (request != CurrentState)
          ReleaseChildren(request, false);

        // Busy is set before Init, Exit and Enter so that any push, pop or change those callbacks
        // request is queued rather than nested in this transition.
        m_busy = true;
        var newState = AcquireState(state);
        if (newState.Init(param))
        {
          var currState = (m_stackedStates.Count > 0) ? m_stackedStates[m_stackedStates.Count - 1] : null;
          if (currState != null)
          {
            currState.Exit(newState);
            m_stackedStates.RemoveAt(m_stackedStates.Count - 1);
          }

          m_stackedStates.Add(newState);
          newState.Enter(currState);

          CallStateListener(currState, newState);
          // The old state is released only after the listener has seen it, so listeners get a live
          // previous state; a null one is skipped.
          ReleaseState(currState);
        }
        else
        {
          LogError(string.Format("state {0} failed to initialize with parameters ({1})", state.Name, LogParamDesc(param)));
          ReleaseState(newState);
        }
        m_busy = false;

        // Queued requests run only after busy is cleared, so each runs as a full transition of its
        // own.
        ProcessEvents();
      }
    
      private void ExecClear()
      {
        if (CurrentState != null)
        {
          m_busy = true;
          var state = m_stackedStates[m_stackedStates.Count - 1];
          var parent = m_stackedStates.Count >= 2 ? m_stackedStates[m_stackedStates.Count - 2] : null;
          state.Exit(parent);
          // Busy is cleared before ReleaseChildren because that method sets and clears the flag
          // itself.
          m_busy = false;

          // A null parent gives index 0, and the loop starts at Count - 2, so this releases every
          // state below the top. The exited top state is then taken off, reported and released.
          ReleaseChildren(null, false);
          m_busy = true;
          m_stackedStates.RemoveAt(m_stackedStates.Count - 1);
          CallStateListener(state, null);
          ReleaseState(state);
          m_busy = false;
          // Requests queued during Exit are dropped, so nothing reruns on the cleared stack.
          m_queuedEvent.Clear();
        }
      }

      private void ExecPopState(HsmState request)
      {
        if (request != CurrentState)
          ReleaseChildren(request, false);

        m_busy = true;
        var state = m_stackedStates[m_stackedStates.Count - 1];
        var parent = (m_stackedStates.Count >= 2) ? m_stackedStates[m_stackedStates.Count - 2] : null;
        state.Exit(parent);
        m_stackedStates.RemoveAt(m_stackedStates.Count - 1);

        // The parent is entered again with the popped state as its source, so it can tell a resume
        // from a first entry.
        if (parent != null)
          parent.Enter(state);
        CallStateListener(state, parent);
        ReleaseState(state);
        m_busy = false;

        ProcessEvents();
      }

      private void ExecPushState(HsmState request, Type state, InitParam param)
      {
        // A push from a state that is not on top first drops the states above the requester, then
        // replaces the remaining top state.
        if (request != CurrentState)
        {
          ReleaseChildren(request, true);
          ExecChangeState(CurrentState, state, param);
        }
        else
        {
          m_busy = true;
          var newState = AcquireState(state);
          if (newState.Init(param))
          {
            var currState = (m_stackedStates.Count > 0) ? m_stackedStates[m_stackedStates.Count - 1] : null;
            if (currState != null)
              currState.Exit(newState);

            m_stackedStates.Add(newState);
            newState.Enter(currState);
            CallStateListener(currState, newState);
          }
          else
          {
            LogError(string.Format("state {0} failed to initialize with parameters ({1})", state.Name, LogParamDesc(param)));
            ReleaseState(newState);
          }
          m_busy = false;

          ProcessEvents();
        }
      }

      private void ExecSwitchRootState(Type state, InitParam param)
      {
        ReleaseChildren(null, false);
        // ReleaseChildren has already left only the top state, so a null requester is never equal
        // to it and the change replaces that last state.
        ExecChangeState(null, state, param); // null to bypass exit release of all children
      }

      private void ReleaseChildren(HsmState parent, bool keepParent)
      {
        m_busy = true;
        // An index of 0 when the parent is null or not found makes the loop release every state
        // below the top.
        var index = 0;
        if (parent != null)
        {
          for (var i = 0; i < m_stackedStates.Count; ++i)
          {
            if (m_stackedStates[i] == parent)
            {
              index = keepParent ? i + 1 : i;
              break;
            }
          }
        }

        // This starts at Count - 2, so the top state is never released here. For example, with 4
        // states and the parent at index 1 and keepParent false, indices 2 and 1 are removed.
        for (var i = m_stackedStates.Count - 2; i >= index; --i)
          RemoveState(m_stackedStates[i]);
        m_busy = false;
      }

      /// <summary>Acquires a state utilizing the PoolManager.</summary>
      /// <param name="state">Type of HsmState to be acquired from the pool.</param>
      /// <returns>Acquired state from the pool. Initialized to `this` state.</returns>
      private HsmState AcquireState(Type state)
      {
        // With pooling off, states are made by Activator, so each state type needs a public
        // parameterless constructor.
        var obj = PoolAllowed ? PoolManager.Acquire<HsmState>(state) : CreateState(state);
        // One proxy is shared by all states of this machine and is created on first use.
        if (m_proxy == null)
          m_proxy = new FriendProxy(this);
        obj.SetController(m_proxy);
        return obj;
      }

      private void RemoveState(HsmState state)
      {
        m_stackedStates.Remove(state);
        ReleaseState(state);
      }

      private void ReleaseState(HsmState state)
      {
        if (state != null)
        {
          state.Release();
          // With pooling off, Release still runs but the instance is simply dropped.
          if (PoolAllowed)
            PoolManager.Release(ref state);
        }
      }

      private HsmState CreateState(Type state)
      {
        return Activator.CreateInstance(state) as HsmState;
      }

      private bool HasQueuedEvent() => m_queuedEvent.Count > 0;
      ///<summary>Tells HSM to log an error using it's assigned hsm id.</summary>
      ///<param name="message"> Message printed to the console.</param>
      private void LogError(string message) => Log.Error(CreateLogMessage(message), m_logContext == null ? null : m_logContext());

      [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
      ///<summary>Tells HSM to log a debug message using it's assigned hsm id.</summary>
      ///<param name="message"> Message printed to the console.</param>
      private void LogInfo(string message) {}

      private string LogStateName (HsmState state) => state == null ? "None" : state.GetType().Name;

      private string LogParamDesc(InitParam param)
      {
        var desc = param == null ? null : param.GetDescription();
        return desc == null ? "" : string.Format("({0})", desc);
      }

      private void PopState(HsmState request)
      {
        if (m_busy)
          EnqueueEvent(RequestEvent.EventType.POP, request, null, null);
        else
          ExecPopState(request);
      }

      private void ProcessEvent()
      {
        var evt = m_queuedEvent.Dequeue();
        switch (evt.Event)
        {
        case RequestEvent.EventType.SWITCH:
          ExecSwitchRootState(evt.State, evt.Param);
          break;
        
        case RequestEvent.EventType.CHANGE:
          ExecChangeState(evt.Request, evt.State, evt.Param);
          break;
        
        case RequestEvent.EventType.CLEAR:
          ExecClear();
          break;
        
        case RequestEvent.EventType.PUSH:
          ExecPushState(evt.Request, evt.State, evt.Param);
          break;
        
        case RequestEvent.EventType.POP:
          ExecPopState(evt.Request);
          break;
      }
      // The event is returned to the pool only after its Exec call, because the call reads
      // Request, State and Param from it.
      ReleaseEvent(evt);
    }

      private void ProcessEvents()
      {
        // All queued state requests finish before any queued message runs, so messages see the
        // settled stack.
        while (HasQueuedEvent())
          ProcessEvent();
        while(m_queuedMessage.Count > 0)
          ProcessMessage(m_queuedMessage.Dequeue());
      }
      /// <summary>
      /// Events are pooled, so every path that dequeues one must release it, as ProcessEvent does.
      /// </summary>
      private void EnqueueEvent(RequestEvent.EventType type, HsmState request = null, Type state = null, InitParam param = null)
      {
        var evt = PoolManager.Acquire<RequestEvent>();
        evt.Setup(type, request, state, param);
        m_queuedEvent.Enqueue(evt);
      }

      private void ReleaseEvent(RequestEvent evt) => PoolManager.Release(ref evt);

      private void PushState(HsmState request, Type state, InitParam param)
      {
        if (m_busy)
          EnqueueEvent(RequestEvent.EventType.PUSH, request, state, param);
        else
          ExecPushState(request, state, param);
      }

      [Serializable]
      public class FriendProxy
      {
        [SerializeField]
        private Machine m_machine = null;

        public Machine Machine => m_machine;

        public FriendProxy(Machine machine) => m_machine = machine;

        public void RemoveState(HsmState request) => m_machine.RemoveState(request);

        public void ChangeState(HsmState request, Type state, InitParam param) => m_machine.ChangeState(request, state, param);

        public void PopState(HsmState request) => m_machine.PopState(request);

        public void PushState(HsmState request, Type state, InitParam param) => m_machine.PushState(request, state, param);

        public void SwitchRootState(Type state, InitParam param) => m_machine.SwitchRootState(state, param);
      }

      private class RequestEvent : PoolManager.IObject
      {
        public enum EventType { SWITCH, CHANGE, CLEAR, PUSH, POP }
        public HsmState Request { get; private set; }
        public Type State { get; private set; }
        public InitParam Param { get; private set; }
        public EventType Event { get; private set; }

        public void Setup(EventType evt, HsmState request = null, Type state = null, InitParam param = null)
        {
          Event   = evt;
          Request = request;
          State   = state;
          Param   = param;
        }

        /// <summary>
        /// Reset clears the references so a pooled event does not hold states or params alive.
        /// </summary>
        public void Reset() => Setup(EventType.SWITCH);
      }
    }

    /// <summary>Defines initialization parameters for HSM states, which can be pooled and reused as well.</summary>
    public class InitParam : PoolManager.IObject
    {
      /// <summary>Virtual callback used to help provide context to HSM when strings are needed for debug logging.</summary>
      public virtual string GetDescription() => null;

      /// <summary>Virtual callback used to reset values set in the init parameter.</summary>
      public virtual void Reset() {}

      /// <summary>Obtains a meaningful string for debug logging based upon the output of `ToString()` for the field.</summary>
      /// <param name="name">Name of field.</param>
      /// <param name="field">Value of field.</param>
      /// <returns>Returns a formatted string representing the name and value (converted to a string) of the field.</returns>
      protected string GetFieldDescription(string name, object field) => string.Format("[{0}:{1}]", name, field != null ? field.ToString() : "null");
    }

    private enum Status { CREATED, INITIALIZED, ACTIVE, RELEASED }

    [Conditional("UNITY_EDITOR")]
    private void SetStatus(Status from, Status next){}

  }

  /// <summary>Generic Message processed by Machine.</summary>
  public class HsmMessage : PoolManager.IObject
  {
    public delegate void ResultDelegate (HsmMessage message, object receiver, bool processed);

    public enum MessageOptions { REQUIRE_RECEIVER, NO_NOT_REQUIRE_RECEIVER }

    public MessageOptions Options { get => m_options; protected set => m_options = value; }

    protected ResultDelegate m_resultCallback = null;
    protected MessageOptions m_options = MessageOptions.NO_NOT_REQUIRE_RECEIVER;

    public HsmMessage(MessageOptions options = MessageOptions.NO_NOT_REQUIRE_RECEIVER, ResultDelegate resultCallback = null)
    {
      Options = options;
      m_resultCallback = resultCallback;
    }
    public virtual string GetDescription() => GetType().Name;
    public bool OnProcessed(object receiver, bool processed)
    {
      m_resultCallback?.Invoke(this, receiver, processed);
      // The message counts as handled when a callback exists, when a receiver took it, or when no
      // receiver is required. Only a REQUIRE_RECEIVER message with no callback that nobody took
      // gets logged.
      return m_resultCallback != null || processed || Options != MessageOptions.REQUIRE_RECEIVER;
    }
    public virtual void Reset()
    {
      m_options = MessageOptions.NO_NOT_REQUIRE_RECEIVER;
      m_resultCallback = null;
    }
  }

  /// <summary>Request messages for HSM States to be Pushed or Changed.</summary>
  public class HsmMessageState : HsmMessage
  {
    public static HsmMessageState Create(Type state, HsmState.InitParam param = null, ResultDelegate resultCallback = null)
    {
      var msg = PoolManager.Acquire<HsmMessageState>();
      msg.Setup(state, param, resultCallback);
      return msg;
    }

    public static HsmMessageState Create(HsmMessageState other, ResultDelegate resultCallback = null)
    {
      var msg = PoolManager.Acquire<HsmMessageState>();
      msg.Setup(other.State, other.Param, resultCallback);
      return msg;
    }

    // convenience
    public HsmMessageState() : base()
    {
      Reset();
    }

    public HsmMessageState(Type state, HsmState.InitParam param = null, ResultDelegate resultCallback = null) : base()
    {
      Setup(state, param, resultCallback);
    }

    public HsmState.InitParam Param { get; protected set; }
    public Type State { get; protected set; }
    
    public override string GetDescription() => base.GetDescription() + "(state: " + (State != null ? State.Name : "null") + ")";
    /// <summary>
    /// A null State gives false.
    /// </summary>
    public bool IsStateType<T>() => typeof(T).IsAssignableFrom(State);
    public override void Reset()
    {
      base.Reset();
      Setup(null, null, null);
    }
    protected void Setup(Type state, HsmState.InitParam param, ResultDelegate resultCallback)
    {
      // State messages always require a receiver, so an unhandled one with no callback is logged
      // as an error.
      m_options = MessageOptions.REQUIRE_RECEIVER;
      m_resultCallback = resultCallback;
      State = state;
      Param = param;
    }
  }
}

/*
 * Wraps a Unity Animator behind typed parameter and state handles, returning 0, false or null and
 * ignoring writes when no animator is set. The constructor creates one relay per STATE constant,
 * keyed by name hash. Assigning Animator unhooks the old animator's StateAnimEvent behaviours,
 * hooks the new ones, and makes sure an AnimEventHandler sits on the animator's object. Enter and
 * exit events from those behaviours pass through OnAnimState, which filters them and forwards them
 * to the per-state relays that callers join via RegisterStateEventListener. Release detaches
 * everything.
 */
using UnityEngine;

namespace Galnovo
{
  public partial class AnimatorHandle<FLOAT_PARAM, INTEGER_PARAM, BOOL_PARAM, TRIGGER_PARAM, STATE> : IAnimatorHandle
    where FLOAT_PARAM : AnimatorData.FloatParam
    where INTEGER_PARAM : AnimatorData.IntegerParam
    where BOOL_PARAM : AnimatorData.BoolParam
    where TRIGGER_PARAM : AnimatorData.TriggerParam
    where STATE : AnimatorData.State
  {
    public AnimEventHandler AnimEventHandler { get; private set; }

    public float Speed
    {
      get => m_animator != null ? m_animator.speed : 0;
      set
      {
        if (m_animator != null)
        m_animator.speed = value;
      }
    }

    public AnimatorUpdateMode UpdateType
    {
      get => m_animator != null ? m_animator.updateMode : AnimatorUpdateMode.Normal;
      set
      {
        if (m_animator != null)
          m_animator.updateMode = value;
      }
    }

    public Animator Animator
    {
      get { return m_animator; }
      set
      {
        // Order matters: unregistering walks m_behaviours, which still belongs to the old
        // animator, so it must run before m_animator is replaced.
        if (m_animator != value)
        {
          RegisterStateListener(false);

          m_animator = value;
          // Cleared first so assigning null leaves no stale handler.
          AnimEventHandler = null;

          if (value == null) return;

          RegisterStateListener(true);
          var existingHandler = m_animator.GetComponent<AnimEventHandler>();
          // Reuses an AnimEventHandler already on the animator's object, otherwise adds one.
          AnimEventHandler = existingHandler != null ? existingHandler : m_animator.gameObject.AddComponent<AnimEventHandler>();
        }
      }
    }

    public AnimatorHandle(Animator animator = null)
    {
      // One StateInfo per STATE constant, keyed by NameHash; two constants with the same hash
      // would make Dictionary.Add throw.
      foreach (AEnum.Info info in AEnum.GetEnums(typeof(STATE)))
      {
        AnimatorData.State state = info.Enum as AnimatorData.State;
        m_states.Add(state.NameHash, new StateInfo());
      }

      // Assigned last, so any state event arriving once hooked finds its StateInfo already
      // present.
      this.Animator = animator;
    }

    public void Release()
    {
      // Unhooks from the behaviours and drops listeners from each per-state relay; the animator
      // reference itself is kept.
      RegisterStateListener(false);

      foreach (var item in m_states.Values)
        item.EventRelay.RemoveAll(true, true);
    }

    public bool GetBool(AnimatorData.BoolParam param) { return m_animator != null && m_animator.GetBool(param.NameHash); }
    public float GetFloat(AnimatorData.FloatParam param) { return m_animator != null ? m_animator.GetFloat(param.NameHash) : 0; }
    public int GetInteger(AnimatorData.IntegerParam param) { return m_animator != null ? m_animator.GetInteger(param.NameHash) : 0; }
    /// <summary>
    /// A behaviour tagged with this state that is between enter and exit counts as playing;
    /// otherwise the animator is asked directly, and the result is false without one.
    /// </summary>
    public bool IsPlaying(AnimatorData.State state)
    {
      CheckBehaviours();
      int i = 0, count = m_behaviours != null ? m_behaviours.Length : 0;
      for (; i < count; ++i)
        if (m_behaviours[i].IsStateTag(state.NameHash) && m_behaviours[i].IsActive)
          return true;

      return m_animator != null ? AnimatorExtensions.IsAnimPlaying(m_animator, state.NameHash) : false;
    }
    public void SetBool(AnimatorData.BoolParam param, bool value) { m_animator?.SetBool(param.NameHash, value); }
    public void SetFloat(AnimatorData.FloatParam param, float value) { m_animator?.SetFloat(param.NameHash, value); }
    public void SetInteger(AnimatorData.IntegerParam param, int value) { m_animator?.SetInteger(param.NameHash, value); }
    public void SetTrigger(AnimatorData.TriggerParam param) { m_animator?.SetTrigger(param.NameHash); }
    public void ResetTrigger(AnimatorData.TriggerParam param) { m_animator?.ResetTrigger(param.NameHash); }

    public RuntimeAnimatorController GetController() { return m_animator != null ? m_animator.runtimeAnimatorController : null; }
    public void SetController(RuntimeAnimatorController controller) { if (m_animator != null) m_animator.runtimeAnimatorController = controller; }

    //State Events
    public void RegisterStateEventListener(System.Action<StateAnimEvent.Event, Animator, AnimatorStateInfo, int> method, AnimatorData.State stateTag, bool register)
    {
      CheckBehaviours();

      StateInfo stateInfo = null;
      // A state not declared in STATE has no entry, so registering for it does nothing.
      if (m_states.TryGetValue(stateTag.NameHash, out stateInfo))
        stateInfo.EventRelay.RegisterListener(method, register);
    }

    private void RegisterStateListener(bool register)
    {
      // Only an active and enabled animator yields behaviours; otherwise nothing is hooked.
      if (register) m_behaviours = m_animator != null && m_animator.isActiveAndEnabled ? m_animator.GetBehaviours<StateAnimEvent>() : null;

      int i = 0, count = m_behaviours != null ? m_behaviours.Length : 0;
      for (; i < count; ++i)
      {
        // The same flag adds or removes both the state-event and destroy listeners.
        m_behaviours[i]?.EventRelay.RegisterListener(OnAnimState, register);
        m_behaviours[i]?.DestroyRelay.RegisterListener(OnAnimDestroy, register);
      }

      // Cleared only after the loop has unhooked the old array.
      if (!register) m_behaviours = null;
    }

    private void OnAnimState(StateAnimEvent.EventInfo evt)
    {
      StateInfo stateInfo = null;
      // Events from another animator and events for untracked state hashes are dropped.
      if (evt.Animator == m_animator && m_states.TryGetValue(evt.State.NameHash, out stateInfo))
        stateInfo.EventRelay.Dispatch(evt.Event, evt.Animator, evt.StateInfo, evt.LayerIndex);
    }
    private void OnAnimDestroy()
    {
      // A destroyed behaviour makes the cached array stale, so every listener is unhooked and the
      // array is discarded.
      RegisterStateListener(false);
      CheckBehaviours();
    }

    private class StateInfo
    {
      /// <summary>
      /// Forwards the event kind, animator, state info and layer index to subscribers of one state.
      /// </summary>
      public Relays.Relay<StateAnimEvent.Event, Animator, AnimatorStateInfo, int> EventRelay { get; set; } = new Relays.Relay<StateAnimEvent.Event, Animator, AnimatorStateInfo, int>(Relays.FLAGS.NONE);
    }

    private Animator m_animator = null;
    private System.Collections.Generic.Dictionary<int, StateInfo> m_states = new System.Collections.Generic.Dictionary<int, StateInfo>();

    private StateAnimEvent[] m_behaviours = null;
    private void Log(string message, Log.Verbosity verbosity)
    {
      Galnovo.Log.Message(verbosity, $"({(m_animator != null ? m_animator.runtimeAnimatorController.name : "null")}): {message}", LogTag.Animation, m_animator);
    }
  }
}

/*
 * State machine behaviour that reports animator state enter and exit to listeners. Each callback
 * sets the active flag, fills a pooled EventInfo, dispatches it and returns it to the pool at
 * once, so listeners must not keep the instance. Destruction is announced on a separate relay. The
 * state is identified by a serialized tag string whose hash is computed on first use.
 */
using System;
using UnityEngine;
using Galnovo.Relays;

namespace Galnovo
{
  public class StateAnimEvent : StateMachineBehaviour
  {
    public enum Event
    {
      ENTER,
      EXIT
    }

    public class EventInfo : PoolManager.IObject
    {
      public StateAnimEvent State { get; private set; }
      public Event Event { get; private set; }
      public Animator Animator { get; private set; }
      public AnimatorStateInfo StateInfo { get; private set; }
      public int LayerIndex { get; private set; }

      public static EventInfo Create(StateAnimEvent state, Event evt, Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
      {
        // Every field is overwritten, so values from an earlier use of the pooled instance don't
        // carry over.
        EventInfo info = PoolManager.Acquire<EventInfo>();
        info.State = state;
        info.Event = evt;
        info.Animator = animator;
        info.StateInfo = stateInfo;
        info.LayerIndex = layerIndex;
        return info;
      }
      public static void Release(ref EventInfo info) { PoolManager.Release(ref info); }

      public void Reset()
      {
        // Drops references so a pooled instance holds no state or animator between uses.
        State = null;
        Event = Event.ENTER;
        Animator = null;
        StateInfo = new AnimatorStateInfo();
        LayerIndex = 0;
      }
    }

    public IRelayLink<EventInfo> EventRelay { get { return m_eventRelay; } }
    public IRelayLink DestroyRelay { get { return m_destroyRelay; } }

    public int NameHash
    {
      get
      {
        // 0 means not yet computed; an empty tag stays 0, so IsStateTag(0) matches it.
        if (m_nameHash == 0 && !string.IsNullOrEmpty(m_stateTag))
          m_nameHash = Animator.StringToHash(m_stateTag);
        return m_nameHash;
      }
    }
    public bool IsActive => m_active;

    public bool IsStateTag(int nameHash) { return nameHash == NameHash; }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      base.OnStateEnter(animator, stateInfo, layerIndex);

      // Set before dispatch so listeners reading IsActive see the entered state.
      this.m_active = true;

      EventInfo info = EventInfo.Create(this, Event.ENTER, animator, stateInfo, layerIndex);
      m_eventRelay.Dispatch(info);
      // Back in the pool right after dispatch, where it may be handed out again.
      EventInfo.Release(ref info);
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      base.OnStateExit(animator, stateInfo, layerIndex);

      // Cleared before dispatch so listeners see the state as inactive.
      this.m_active = false;

      EventInfo info = EventInfo.Create(this, Event.EXIT, animator, stateInfo, layerIndex);
      m_eventRelay.Dispatch(info);
      EventInfo.Release(ref info);
    }

    private void OnDestroy()
    {
      m_destroyRelay.Dispatch();
    }

    /// <summary>
    /// Tag whose hash is matched against AnimatorData state hashes.
    /// </summary>
    [SerializeField]
    private string m_stateTag = "";
    [NonSerialized]
    private Relay<EventInfo> m_eventRelay = new Relay<EventInfo>(FLAGS.NONE);
    [NonSerialized]
    private Relay m_destroyRelay = new Relay(FLAGS.NONE);
    [NonSerialized]
    private int m_nameHash;
    /// <summary>
    /// True between OnStateEnter and OnStateExit; it is not serialized, so it starts false.
    /// </summary>
    [NonSerialized]
    private bool m_active;
  }
}

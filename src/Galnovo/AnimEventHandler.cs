using System.Collections.Generic;
using UnityEngine;

namespace Galnovo
{
  public class AnimEventHandler : MonoBehaviour
  {
    public delegate void AnimEventDelegate(GameObject obj, AnimationEvent evt);

    private static Dictionary<string, AnimEventDelegate> s_builtInEventTypes = new Dictionary<string, AnimEventDelegate>();

    private const string	SOUND_EVENT_TYPE = "Sound";
    private const string FOOTSTEP_EVENT_TYPE = "Step";

    public static void RegisterSoundHandler(AnimEventDelegate theDelegate, bool isRegister)
    {
      RegisterBuiltInTypeHandler(SOUND_EVENT_TYPE, theDelegate, isRegister);
    }

    public static void RegisterFootStepHandler(AnimEventDelegate theDelegate, bool isRegister)
    {
      RegisterBuiltInTypeHandler(FOOTSTEP_EVENT_TYPE, theDelegate, isRegister);
    }

    protected void Sound(UnityEngine.AnimationEvent evt)
    {
      if (!enabled) return;

      PlayDelegateForBuiltInType(SOUND_EVENT_TYPE, evt);
    }

    protected void Step(UnityEngine.AnimationEvent evt)
    {
      if (!enabled) return;

      PlayDelegateForBuiltInType(FOOTSTEP_EVENT_TYPE, evt);
    }

    protected void Execute(UnityEngine.AnimationEvent evt)
    {
      if (!enabled) return;

#if DEBUG
      bool logEvent = GamePreferences.LogAnimEvent.Value;
#endif

      var evtInst = evt.objectReferenceParameter as AnimEvent;
      if (evtInst != null) evtInst.Execute(gameObject, evt);
    }

    private static void RegisterBuiltInTypeHandler(string eventType, AnimEventDelegate theDelegate, bool isRegister)
    {
      AnimEventDelegate	registered = null;
      s_builtInEventTypes.TryGetValue(eventType, out registered);
      DelegateExtensions.Register(ref registered, theDelegate, isRegister, true);
      s_builtInEventTypes[eventType] = registered;
    }

    private string GetAnimEventName(AnimationEvent evt)
    {
      return string.Format("param({0}), anim({1}), time({2})",
        evt.objectReferenceParameter != null ? evt.objectReferenceParameter.name : "null",
        evt.animatorClipInfo.clip.name, evt.time);
    }

    private void PlayDelegateForBuiltInType(string eventType, AnimationEvent evt)
    {
      AnimEventDelegate delegateForType = null;
      if (s_builtInEventTypes.TryGetValue(eventType, out delegateForType) && delegateForType != null)
      {
#if DEBUG
        bool logEvent = GamePreferences.LogAnimEvent.Value;
#endif
        delegateForType(gameObject, evt);
      }
      else
      {
        Log.Warning(string.Format("No registered handler {2}, AnimEvent({0}): {1}", name, GetAnimEventName(evt), this), LogTag.Animation);
      }
    }
  }
}

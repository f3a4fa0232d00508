// Stand-in for UnityEngine.EventSystems' ExecuteEvents: sends an event to the enabled components of an object that implement its handler.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISelectHandler> selectHandler { get; } = (handler, eventData) => handler.OnSelect(eventData);

        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (handler, eventData) => handler.OnDeselect(eventData);

        public static EventFunction<ISubmitHandler> submitHandler { get; } = (handler, eventData) => handler.OnSubmit(eventData);

        public static EventFunction<ICancelHandler> cancelHandler { get; } = (handler, eventData) => handler.OnCancel(eventData);

        public static EventFunction<IMoveHandler> moveHandler { get; } = (handler, eventData) => handler.OnMove((AxisEventData)eventData);

        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } = (handler, eventData) => handler.OnUpdateSelected(eventData);

        // Answers whether some component handled the event.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            // Only a null target stops the event in this stub; Unity also returns false, without
            // calling any handler, when the target is not active in the hierarchy.
            if (target == null)
            {
                return false;
            }
            List<T> handlers = new List<T>();
            foreach (Component component in target.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (component is T && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    handlers.Add((T)(object)component);
                }
            }
            foreach (T handler in handlers)
            {
                // Unity logs a handler's exception and goes on with the next handler.
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }
    }
}

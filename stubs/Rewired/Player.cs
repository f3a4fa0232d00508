// Stand-in for Rewired's Player: one player's actions and devices. No device is attached: every button is up and every axis 0.
// SetButtonDown and SetAxis are not part of Rewired's API: they let a test or the host give the input a device would.
// A press raises ButtonJustPressed on its frame and ButtonJustReleased on the next, before the frame's Update.
// A vibration is kept for its duration; GetVibration, not part of Rewired's API, reads it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        private readonly Dictionary<string, int> m_pressedFrames = new Dictionary<string, int>();
        private readonly Dictionary<string, int> m_negativePressedFrames = new Dictionary<string, int>();
        private readonly Dictionary<string, float> m_axes = new Dictionary<string, float>();
        private readonly List<(Action<InputActionEventData> callback, InputActionEventType eventType, string actionName)> m_inputEvents = new List<(Action<InputActionEventData>, InputActionEventType, string)>();
        private readonly float[] m_vibrationLevels = new float[2];
        private readonly float[] m_vibrationEnds = new float[2];

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper();
        }

        public int id { get; }

        public ControllerHelper controllers { get; }

        public bool GetButtonDown(string actionName)
        {
            int frame;
            return m_pressedFrames.TryGetValue(actionName, out frame) && frame == Time.frameCount;
        }

        public bool GetNegativeButtonDown(string actionName)
        {
            int frame;
            return m_negativePressedFrames.TryGetValue(actionName, out frame) && frame == Time.frameCount;
        }

        // An axis action is held as a button while its value is positive.
        public bool GetButton(string actionName)
        {
            return GetButtonDown(actionName) || GetAxis(actionName) > 0f;
        }

        public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName)
        {
            return new Vector2(GetAxis(xAxisActionName), GetAxis(yAxisActionName));
        }

        // Input given now is read in the next frame, as a device is read at the start of a frame.
        public void SetButtonDown(string actionName)
        {
            m_pressedFrames[actionName] = Time.frameCount + 1;
        }

        // An axis leaving 0 counts as a press of its positive or negative side.
        public void SetAxis(string actionName, float value)
        {
            float previous = GetAxis(actionName);
            m_axes[actionName] = value;
            if (value > 0f && previous <= 0f)
            {
                m_pressedFrames[actionName] = Time.frameCount + 1;
            }
            else if (value < 0f && previous >= 0f)
            {
                m_negativePressedFrames[actionName] = Time.frameCount + 1;
            }
        }

        internal void ResetInput()
        {
            m_pressedFrames.Clear();
            m_negativePressedFrames.Clear();
            m_axes.Clear();
            m_inputEvents.Clear();
            StopVibration();
        }

        public float GetAxis(string actionName)
        {
            float value;
            return m_axes.TryGetValue(actionName, out value) ? value : 0f;
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            m_inputEvents.Add((callback, eventType, actionName));
        }

        internal void RaiseInputEvents()
        {
            foreach ((Action<InputActionEventData> callback, InputActionEventType eventType, string actionName) in m_inputEvents.ToArray())
            {
                int frame;
                if (m_pressedFrames.TryGetValue(actionName, out frame)
                    && frame + (eventType == InputActionEventType.ButtonJustReleased ? 1 : 0) == Time.frameCount)
                {
                    callback(new InputActionEventData());
                }
            }
        }

        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            m_vibrationLevels[motorIndex] = motorLevel;
            m_vibrationEnds[motorIndex] = Time.unscaledTime + duration;
        }

        public void StopVibration()
        {
            Array.Clear(m_vibrationLevels);
        }

        public float GetVibration(int motorIndex)
        {
            return Time.unscaledTime < m_vibrationEnds[motorIndex] ? m_vibrationLevels[motorIndex] : 0f;
        }

        public sealed class ControllerHelper
        {
            private readonly List<Controller> m_controllers = new List<Controller>();

            internal ControllerHelper()
            {
                maps = new MapHelper(this);
            }

            public bool excludeFromControllerAutoAssignment { get; set; }

            public MapHelper maps { get; }

            // No device ever sends input, so none has been active.
            public Controller GetLastActiveController()
            {
                return null;
            }

            public Controller GetLastActiveController(ControllerType controllerType)
            {
                return null;
            }

            public void ClearAllControllers()
            {
                m_controllers.Clear();
            }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null || m_controllers.Contains(controller))
                {
                    return;
                }
                m_controllers.Add(controller);
            }

            // No device is ever active, so no handler is kept.
            public void AddLastActiveControllerChangedDelegate(Action<Player, Controller> callback)
            {
            }

            public void RemoveLastActiveControllerChangedDelegate(Action<Player, Controller> callback)
            {
            }

            internal bool Has(ControllerType controllerType, int controllerId)
            {
                return m_controllers.Exists(c => c.type == controllerType && c.id == controllerId);
            }

            internal bool Has(Controller controller)
            {
                return m_controllers.Contains(controller);
            }
        }

        // The player's maps are those of the mapping setup for each device the player holds.
        public sealed class MapHelper
        {
            private readonly ControllerHelper m_controllers;

            internal MapHelper(ControllerHelper controllers)
            {
                m_controllers = controllers;
            }

            public IEnumerable<ActionElementMap> ElementMapsWithAction(Controller controller, int actionId, bool skipDisabledMaps)
            {
                List<ActionElementMap> result = new List<ActionElementMap>();
                if (controller != null && m_controllers.Has(controller))
                {
                    foreach (ControllerMap map in ReInput.mapping.MapsFor(controller))
                    {
                        result.AddRange(map.GetElementMapsWithAction(actionId));
                    }
                }
                return result;
            }

            public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps)
            {
                foreach (ActionElementMap elementMap in ElementMapsWithAction(controller, actionId, skipDisabledMaps))
                {
                    return elementMap;
                }
                return null;
            }
        }
    }
}

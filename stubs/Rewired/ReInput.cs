// Stand-in for Rewired's ReInput: players, devices and the mapping setup. No pad is attached and no setup asset exists: nothing connects and the maps hold only what code creates.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static bool isReady
        {
            // Always true here; in Rewired it is false until the Input Manager in the scene has
            // initialized.
            get { return true; }
        }

        public static PlayerHelper players { get; } = new PlayerHelper();

        public static ControllerHelper controllers { get; } = new ControllerHelper();

        public static MappingHelper mapping { get; } = new MappingHelper();

        // No pad ever connects, so no handler is kept.
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent
        {
            add { }
            remove { }
        }

        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> m_players = new Dictionary<int, Player>();

            internal PlayerHelper()
            {
            }

            internal void ResetInput()
            {
                foreach (Player player in m_players.Values)
                {
                    player.ResetInput();
                }
            }

            internal void RaiseInputEvents()
            {
                foreach (Player player in m_players.Values)
                {
                    player.RaiseInputEvents();
                }
            }

            public Player GetPlayer(int playerId)
            {
                Player player;
                // Any id gets a player made on first request here; in Rewired only players defined
                // in the setup exist, and another id gives null.
                if (!m_players.TryGetValue(playerId, out player))
                {
                    player = new Player(playerId);
                    m_players[playerId] = player;
                }
                return player;
            }
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper()
            {
            }

            public Keyboard Keyboard { get; } = new Keyboard();

            public bool IsControllerAssignedToPlayer(ControllerType controllerType, int controllerId, int playerId)
            {
                return players.GetPlayer(playerId).controllers.Has(controllerType, controllerId);
            }
        }

        // Actions get their ids in the order they are first asked for; maps are kept one per device kind, category and layout.
        public sealed class MappingHelper
        {
            private readonly List<InputAction> m_actions = new List<InputAction>();
            private readonly List<ControllerMap> m_maps = new List<ControllerMap>();

            internal MappingHelper()
            {
            }

            public InputAction GetAction(string actionName)
            {
                InputAction action = m_actions.Find(a => a.name == actionName);
                if (action == null)
                {
                    action = new InputAction(m_actions.Count, actionName);
                    m_actions.Add(action);
                }
                return action;
            }

            public ControllerMap GetJoystickMapInstance(Guid hardwareGuid, string categoryName, string layoutName)
            {
                return GetMap(ControllerType.Joystick, hardwareGuid, categoryName, layoutName);
            }

            public ControllerMap GetKeyboardMapInstance(string categoryName, string layoutName)
            {
                return GetMap(ControllerType.Keyboard, Guid.Empty, categoryName, layoutName);
            }

            // The maps of every category and layout for the kind of this controller.
            internal IEnumerable<ControllerMap> MapsFor(Controller controller)
            {
                return m_maps.FindAll(map => map.m_controllerType == controller.type && map.m_hardwareGuid == controller.hardwareTypeGuid);
            }

            private ControllerMap GetMap(ControllerType controllerType, Guid hardwareGuid, string categoryName, string layoutName)
            {
                // Each call returns the one stored map for these keys, made empty if missing, so
                // edits reach every player; Rewired's map-instance calls return a new copy from
                // the setup.
                ControllerMap map = m_maps.Find(m => m.m_controllerType == controllerType && m.m_hardwareGuid == hardwareGuid
                    && m.m_categoryName == categoryName && m.m_layoutName == layoutName);
                if (map == null)
                {
                    map = new ControllerMap(controllerType, hardwareGuid, categoryName, layoutName);
                    m_maps.Add(map);
                }
                return map;
            }
        }
    }
}

/*
 * Works out what to show on screen for a game input action, for one of four players: a TextMeshPro
 * sprite tag for a pad element or a localized key name for the keyboard. Awake gives each player
 * slot a platform default entry plus cached in-game and menu maps, then subscribes to Rewired's
 * last-active-controller and controller-connected events. Those handlers keep
 * m_lastActiveController, m_lastControllerEntry and both map caches in step. GetTextMeshProSprite
 * reads that state: it resolves the action to an element map, from the live controller when one is
 * known and from the cached maps otherwise, then indexes the entry's glyph or localization table
 * by the element identifier id.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using Rewired;
using Galnovo;
using System;
using System.Collections.Generic;
using Rewired.Data.Mapping;

public class ControllerGlyph : Singleton<ControllerGlyph>
{

    #region Class Definition

    [Serializable]
    class XboxActionsGlyphEntries : EnumArray<InputEnums.XBOX_ELEMENTS, GlyphEntry> { }

    [Serializable]
    class PS4ActionsGlyphEntries : EnumArray<InputEnums.PS4_ELEMENTS, GlyphEntry> { }

    [Serializable]
    class JoyConLeftActionsGlyphEntries : EnumArray<InputEnums.LEFT_JOYCON_ELEMENTS, GlyphEntry> { }

    [Serializable]
    class JoyConRightActionsGlyphEntries : EnumArray<InputEnums.RIGHT_JOYCON_ELEMENTS, GlyphEntry> { }

    [Serializable]
    class JoyConDualActionsGlyphEntries : EnumArray<InputEnums.DUAL_JOYCON_ELEMENTS, GlyphEntry> { }

    [Serializable]
    class KeyboardActionsLocalizationEntries : EnumArray<InputEnums.KEYBOARD_ELEMENTS, string> { }

    [Serializable]
    class GlyphEntry
    {
        public Sprite glyph;

        public Sprite glyphPos; //Only necessary for Axis type action. If null, just set the standard glyph

        public Sprite glyphNeg; //Only necessary for Axis type action. If null, just set the standard glyph

        /// <summary>
        /// Positive and Negative fall back to the plain glyph when no directional sprite is set.
        /// Any other range yields null, which GetTextMeshProSprite turns into an empty string.
        /// </summary>
        public Sprite GetGlyph(AxisRange axisRange)
        {
            switch (axisRange)
            {
                case AxisRange.Full:
                    return glyph;
                case AxisRange.Positive:
                    return glyphPos != null ? glyphPos : glyph;
                case AxisRange.Negative:
                    return glyphNeg != null ? glyphNeg : glyph;
                default:
                    return null;
            }
        }
    }

    private abstract class ControllerEntry
    {
        public Controller controller;
    }

    [Serializable]
    private abstract class JoystickEntry : ControllerEntry
    {
        public TMP_SpriteAsset spriteAsset;
        public HardwareJoystickMap joystick;

        /// <summary>
        /// GetTextMeshProSprite indexes this by Rewired element identifier id, so each enum array
        /// must be ordered so that an entry's position equals that id.
        /// </summary>
        public abstract GlyphEntry[] GlyphEntries {
            get;
        }
    }

    [Serializable]
    private class XboxControllerEntry : JoystickEntry
    {
        public XboxActionsGlyphEntries glyphEntries;

        public override GlyphEntry[] GlyphEntries
        {
            get { return glyphEntries.RawArray; }
        }
    }

    [Serializable]
    private class PS4ControllerEntry : JoystickEntry
    {
        public PS4ActionsGlyphEntries glyphEntries;

        public override GlyphEntry[] GlyphEntries
        {
            get { return glyphEntries.RawArray; }
        }
    }


    [Serializable]
    private class JoyConLeftControllerEntry : JoystickEntry
    {
        public JoyConLeftActionsGlyphEntries glyphEntries;

        public override GlyphEntry[] GlyphEntries
        {
            get { return glyphEntries.RawArray; }
        }
    }


    [Serializable]
    private class JoyConRightControllerEntry : JoystickEntry
    {
        public JoyConRightActionsGlyphEntries glyphEntries;

        public override GlyphEntry[] GlyphEntries
        {
            get { return glyphEntries.RawArray; }
        }
    }

    [Serializable]
    private class JoyConDualControllerEntry : JoystickEntry
    {
        /// <summary>
        /// A second hardware map for the same entry. GetCurrentControllerEntry treats a controller
        /// matching either this GUID or joystick's GUID as this entry.
        /// </summary>
        public HardwareJoystickMap handheld;

        public JoyConDualActionsGlyphEntries glyphEntries;

        public override GlyphEntry[] GlyphEntries
        {
            get { return glyphEntries.RawArray; }
        }
    }


    [Serializable]
    private class SwitchProControllerEntry : JoystickEntry
    {
        public JoyConDualActionsGlyphEntries glyphEntries;

        public override GlyphEntry[] GlyphEntries
        {
            get { return glyphEntries.RawArray; }
        }
    }

    [Serializable]
    private class KeyboardControllerEntry : ControllerEntry
    {
        public KeyboardActionsLocalizationEntries localizationEntries;

        public KeyboardActionsLocalizationEntries LocalizationEntries
        {
            get { return localizationEntries; }
        }
    }

    /// <summary>
    /// Holds the Rewired action name for each game action. GetActionElementMap looks up the Rewired
    /// action by this name.
    /// </summary>
    [Serializable]
    class ActionEnumToRewired : EnumArray<InputEnums.INPUT_ACTION, string> { }

    /// <summary>
    /// The side of an axis each action uses. It picks both the element-map pole and the glyph
    /// variant.
    /// </summary>
    [Serializable]
    class ActionEnumToAxisRange : EnumArray<InputEnums.INPUT_ACTION, AxisRange> { }
    #endregion

    /// <summary>
    /// Map category and layout names passed to Rewired when fetching the cached default maps.
    /// </summary>
    protected const string INGAME_CATEGORY = "InGame";
    protected const string MENU_CATEGORY = "Menu";

    protected const string DEFAULT_LAYOUT = "Default";

    #region Private attributes

    [Header("Actions -> RewiredAction ( -> Controllers buttons)")]
    [SerializeField]
    ActionEnumToRewired m_actionsRewired;

    [SerializeField]
    ActionEnumToAxisRange m_actionsAxisRange;

    [Header("Controllers buttons -> Sprites")]

    [SerializeField]
    XboxControllerEntry m_xbox;

    [SerializeField]
    PS4ControllerEntry m_PS4;

    [SerializeField]
    JoyConLeftControllerEntry m_joyconLeft;

    [SerializeField]
    JoyConRightControllerEntry m_joyconRight;

    [SerializeField]
    JoyConDualControllerEntry m_joyconDual;

    [SerializeField]
    SwitchProControllerEntry m_switchPro;

    [SerializeField]
    KeyboardControllerEntry m_keyboard;

    /// <summary>
    /// One slot per player id, 0 to 3. GetTextMeshProSprite rejects ids of 4 or more so these
    /// indexes stay in range. The map caches are the fallback when a player has no live controller
    /// mapping for an action.
    /// </summary>
    private Controller[] m_lastActiveController = new Controller[4];
    private ControllerEntry[] m_lastControllerEntry = new ControllerEntry[4];
    private ControllerMap[] m_lastIngameControllerMap = new ControllerMap[4];
    private ControllerMap[] m_lastMenuControllerMap = new ControllerMap[4];

    #endregion

    #region Public functions

    //The type is the type of the controller corresponding to the sprite (XBOX -> Joystick sprite, PC KEYBOARD -> Keyboard sprite)
    public string GetTextMeshProSprite(InputEnums.INPUT_ACTION action, int playerId, out ControllerType type)
    {
        type = ControllerType.Joystick;

        if (playerId >= 4)
        {
            return "";
        }

        Player player = ReInput.players.GetPlayer(playerId);
        Controller controller = m_lastActiveController[player.id];

        ActionElementMap elementMap = GetActionElementMap(controller, player, action);

        if (elementMap == null)
        {
            return "";
        }

        // The stored entry's type decides the output format, so a slot still holding its Awake
        // default gives an answer even before any input.
        if (m_lastControllerEntry[playerId] is JoystickEntry)
        {
            type = ControllerType.Joystick;

            JoystickEntry entry = (JoystickEntry)m_lastControllerEntry[playerId];

            // Example: an action with range Negative whose element has a glyphNeg gets that
            // sprite. With range Full, the plain glyph is used.
            Sprite sprite = entry.GlyphEntries[elementMap.elementIdentifierId].GetGlyph(m_actionsAxisRange[action]);

            if (sprite == null || entry.spriteAsset == null)
            {
                return "";
            }

            // The tag names the sprite asset and a sprite inside it, so the sprite's name must
            // exist in that asset for TextMeshPro to draw it.
            return $"<sprite=\"{entry.spriteAsset.name}\" name=\"{sprite.name}\">";
        }
        else if (m_lastControllerEntry[playerId] is KeyboardControllerEntry)
        {
            type = ControllerType.Keyboard;

            KeyboardControllerEntry entry = (KeyboardControllerEntry)m_lastControllerEntry[playerId];

            // Keyboard entries hold localization keys, not text, and the key for this element is
            // translated here.
            return Localization.instance.Get(entry.LocalizationEntries[elementMap.elementIdentifierId]);
        }

        return "";
    }

    /// <summary>
    /// Always reads the keyboard table, whatever controller the player last used.
    /// </summary>
    public string GetKeyboardKeyName(int elementIdentifierId)
    {
        return Localization.instance.Get(m_keyboard.LocalizationEntries[elementIdentifierId]);
    }

    public string GetKeyboardKeyName(InputEnums.KEYBOARD_ELEMENTS keyboardElement)
    {
        return GetKeyboardKeyName((int)keyboardElement);
    }

    #endregion

    #region Protected functions

    protected override void Awake()
    {
        base.Awake();

        // On Xbox, PS4 and Switch every slot starts with that platform's pad entry. On Windows and
        // any other platform, slot 0 starts on the keyboard and slots 1 to 3 on the Xbox entry.
        // These defaults hold until the player's last active controller changes.
        for (int i = 0; i < 4; ++i)
        {
            switch (GkUtils.GetOSPlatform())
            {
                case OSPlatform.XBoxOne:
                    m_lastControllerEntry[i] = m_xbox;
                    m_lastIngameControllerMap[i] = ReInput.mapping.GetJoystickMapInstance(m_xbox.joystick.Guid, INGAME_CATEGORY, DEFAULT_LAYOUT);
                    m_lastMenuControllerMap[i] = ReInput.mapping.GetJoystickMapInstance(m_xbox.joystick.Guid, MENU_CATEGORY, DEFAULT_LAYOUT);
                    break;
                case OSPlatform.PS4:
                    m_lastControllerEntry[i] = m_PS4;
                    m_lastIngameControllerMap[i] = ReInput.mapping.GetJoystickMapInstance(m_PS4.joystick.Guid, INGAME_CATEGORY, DEFAULT_LAYOUT);
                    m_lastMenuControllerMap[i] = ReInput.mapping.GetJoystickMapInstance(m_PS4.joystick.Guid, MENU_CATEGORY, DEFAULT_LAYOUT);
                    break;
                case OSPlatform.Switch:
                    m_lastControllerEntry[i] = m_switchPro;
                    m_lastIngameControllerMap[i] = ReInput.mapping.GetJoystickMapInstance(m_switchPro.joystick.Guid, INGAME_CATEGORY, DEFAULT_LAYOUT);
                    m_lastMenuControllerMap[i] = ReInput.mapping.GetJoystickMapInstance(m_switchPro.joystick.Guid, MENU_CATEGORY, DEFAULT_LAYOUT);
                    break;
                case OSPlatform.Windows:
                default:
                    if (i == 0)
                    {
                        m_lastControllerEntry[i] = m_keyboard;
                        m_lastIngameControllerMap[i] = ReInput.mapping.GetKeyboardMapInstance(INGAME_CATEGORY, DEFAULT_LAYOUT);
                        m_lastMenuControllerMap[i] = ReInput.mapping.GetKeyboardMapInstance(MENU_CATEGORY, DEFAULT_LAYOUT);
                    }
                    else
                    {
                        m_lastControllerEntry[i] = m_xbox;
                        m_lastIngameControllerMap[i] = ReInput.mapping.GetJoystickMapInstance(m_xbox.joystick.Guid, INGAME_CATEGORY, DEFAULT_LAYOUT);
                        m_lastMenuControllerMap[i] = ReInput.mapping.GetJoystickMapInstance(m_xbox.joystick.Guid, MENU_CATEGORY, DEFAULT_LAYOUT);
                    }
                    break;
            }

            ReInput.players.GetPlayer(i).controllers.AddLastActiveControllerChangedDelegate(OnLastActiveControllerChanged);

        }

        ReInput.ControllerConnectedEvent += OnControllerConnectedEvent;
    }

    #endregion

    #region Private functions

    private ActionElementMap GetActionElementMap(Controller controller, Player player, InputEnums.INPUT_ACTION action)
    {
        InputAction rewiredAction = ReInput.mapping.GetAction(m_actionsRewired[action]);

        AxisRange axisRange = m_actionsAxisRange[action];

        // Full maps to Positive only so the switch has a value; the pole is compared only when the
        // range is not Full.
        Pole pole = axisRange switch
        {
            AxisRange.Positive => Pole.Positive,
            AxisRange.Negative => Pole.Negative,
            _ => Pole.Positive,
        //invalid, only used in if the axis range is Full
        };

        // For a one-sided range, the first mapping whose axis contribution matches the pole wins.
        // For example, range Negative over mappings with contributions Positive then Negative
        // returns the second. If none matches, or the range is Full, the first mapping for the
        // action is used.
        if (axisRange != AxisRange.Full)
        {
            foreach (ActionElementMap elementMap in GetActionElementMapsForController(rewiredAction.id, controller, player))
            {
                if (elementMap.axisContribution == pole)
                {
                    return elementMap;
                }
            }
        }

        return GetFirstActionElementMapForController(rewiredAction.id, controller, player);
    }

    private Controller GetCurrentController(Player player)
    {
        return player.controllers.GetLastActiveController(ControllerType.Joystick);
    }

    private ControllerEntry GetCurrentControllerEntry(Controller controller, int playerId)
    {
        // A null controller keeps the player's previous entry. Other controllers are matched by
        // hardware type GUID in the order shown, and any joystick that matches none of them is
        // treated as the Xbox entry.
        if (controller == null)
        {
            return m_lastControllerEntry[playerId];
        }
        else if (controller == ReInput.controllers.Keyboard)
        {
            return m_keyboard;
        } else if (controller.hardwareTypeGuid == m_PS4.joystick.Guid)
        {
            return m_PS4;
        }
        else if (controller.hardwareTypeGuid == m_joyconLeft.joystick.Guid)
        {
            return m_joyconLeft;
        }
        else if (controller.hardwareTypeGuid == m_joyconRight.joystick.Guid)
        {
            return m_joyconRight;
        }
        else if (controller.hardwareTypeGuid == m_joyconDual.joystick.Guid || controller.hardwareTypeGuid == m_joyconDual.handheld.Guid)
        {
            return m_joyconDual;
        }
        else if (controller.hardwareTypeGuid == m_switchPro.joystick.Guid)
        {
            return m_switchPro;
        }

        return m_xbox;
    }

    private IEnumerable<ActionElementMap> GetActionElementMapsForController(int actionId, Controller controller, Player player)
    {
        if (controller != null)
        {
            // Live maps for the controller come first. When the controller is null or this returns
            // null, the cached in-game map is tried, and if it has no mapping for the action, the
            // cached menu map.
            IEnumerable<ActionElementMap> maps = player.controllers.maps.ElementMapsWithAction(controller, actionId, true);

            if (maps != null)
            {
                return maps;
            }
        }
        //ElementMapWithAction need the controller so get first element from the lastActive controller map
        ActionElementMap[] lastControllerMaps = m_lastIngameControllerMap[player.id].GetElementMapsWithAction(actionId);

        if (lastControllerMaps != null && lastControllerMaps.Length > 0)
        {
            return lastControllerMaps;
        }

        return m_lastMenuControllerMap[player.id].GetElementMapsWithAction(actionId);
    }

    private ActionElementMap GetFirstActionElementMapForController(int actionId, Controller controller, Player player)
    {
        if (controller != null)
        {
            ActionElementMap currentMap = player.controllers.maps.GetFirstElementMapWithAction(controller, actionId, true);

            if (currentMap != null)
            {
                return currentMap;
            }
        }
        //ElementMapWithAction need the controller so get first element from the lastActive controller map
        return m_lastIngameControllerMap[player.id].GetFirstElementMapWithAction(actionId)
            ?? m_lastMenuControllerMap[player.id].GetFirstElementMapWithAction(actionId);
    }

    private void OnLastActiveControllerChanged(Player player, Controller controller)
    {
        // Mouse activity is ignored, so the prompts keep showing the last keyboard or pad.
        if (controller == null || controller.type == ControllerType.Mouse)
        {
            return;
        }

        m_lastActiveController[player.id] = controller;
        m_lastControllerEntry[player.id] = GetCurrentControllerEntry(controller, player.id);

        if (controller.type == ControllerType.Joystick)
        {
            // The maps are fetched with the matched entry's GUID, not the controller's own, so an
            // unrecognised pad that fell back to the Xbox entry also uses the Xbox default maps.
            // The cast holds because GetCurrentControllerEntry returns the keyboard entry only for
            // the keyboard controller.
            Guid controllerGuid = ((JoystickEntry)m_lastControllerEntry[player.id]).joystick.Guid;

            m_lastIngameControllerMap[player.id] = ReInput.mapping.GetJoystickMapInstance(controllerGuid, INGAME_CATEGORY, DEFAULT_LAYOUT);
            m_lastMenuControllerMap[player.id] = ReInput.mapping.GetJoystickMapInstance(controllerGuid, MENU_CATEGORY, DEFAULT_LAYOUT);
        }
        else if (controller.type == ControllerType.Keyboard)
        {
            // Controller types other than joystick or keyboard keep the previous map caches.
            m_lastIngameControllerMap[player.id] = ReInput.mapping.GetKeyboardMapInstance(INGAME_CATEGORY, DEFAULT_LAYOUT);
            m_lastMenuControllerMap[player.id] = ReInput.mapping.GetKeyboardMapInstance(MENU_CATEGORY, DEFAULT_LAYOUT);
        }
    }

    private void OnControllerConnectedEvent(ControllerStatusChangedEventArgs args)
    {
        // Only joysticks are handled. The first player slot the new pad is assigned to adopts it
        // at once, so prompts switch without waiting for input from it.
        if (args.controllerType != ControllerType.Joystick)
        {
            return;
        }


        for (int i = 0; i < 4; ++i)
        {
            if (ReInput.controllers.IsControllerAssignedToPlayer(ControllerType.Joystick, args.controllerId, i))
            {
                OnLastActiveControllerChanged(ReInput.players.GetPlayer(i), args.controller);
                return;
            }
        }
    }

    #endregion
}

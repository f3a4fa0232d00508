using Galnovo;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Variables used to tune up the game (console variables).
/// Can be changed in the local preference files (PlayerPrefs.txt)
/// or in games through a dev mode (see ConsoleUI for the values
/// that can be modified).
/// Each variable can be stored automatically in the preference
/// file if the editor modifies it (by calling Save), but if some
/// variables are modified in the game, then the file must be
/// saved manually.
/// </summary>
public static class GamePreferences
{
    #region Standard
    /// <summary>
    /// Define the filtering of the logs. Only messages of importance >= than that number
    /// will be printed out of the application.
    /// 0 No log.
    /// 1 Only the crash logs are printed.
    /// 2 Only the warnings and below are printed.
    /// 3 Only the debug infos and below are printed.
    /// 4 All logs are printed.
    /// </summary>
    public static readonly ConsoleVariable<Log.Verbosity> LogVerbosity = new ConsoleVariable<Log.Verbosity>("Log.Verbosity", "log verbosity", Log.Verbosity.DEBUG);
    /// <summary>
    /// Print out animation events as log messages in the console.
    /// </summary>
    public static readonly ConsoleVariable<bool> LogAnimEvent = new ConsoleVariable<bool>("Log.AnimEvent", "log anim event", false);
    /// <summary>
    /// Display changes in the GameState.
    /// </summary>
    public static readonly ConsoleVariable<bool> LogGameState = new ConsoleVariable<bool>("Log.GameState", "log game state", true);
    /// <summary>
    /// Add timestamps to the log messages.
    /// </summary>
    public static readonly ConsoleVariable<bool> LogTimestamp = new ConsoleVariable<bool>("Log.Timestamp", "log timestamp", !Application.isEditor);
    /// <summary>
    /// Print out AssetBundle management logs in the console.
    /// </summary>
    public static readonly ConsoleVariable<bool> LogAssetBundle = new ConsoleVariable<bool>("Log.AssetBundle", "log AssetBundle info", false, ResourceManager.OnAssetBundleLog);
    public static readonly ConsoleVariable<bool> DebugMgr = new ConsoleVariable<bool>("Debug.Manager", "Enable Debug Manager ", true);
    public static readonly ConsoleVariable<bool> LogMgr = new ConsoleVariable<bool>("Debug.LogManager", "Enable Log Manager", false);
    /// <summary>
    /// Always have the co-driver saying something when the player is going to use the bonus.
    /// </summary>
    public static readonly ConsoleVariable<bool> BonusAlwaysAvailable = new ConsoleVariable<bool>("Bonus.AlwaysAvailable", "Always have a bonus to launch", false);
    /// <summary>
    /// Enables speed, torque, rpm, etc. in the HUD (masterpack for instance).
    /// </summary>
    public static readonly ConsoleVariable<bool> DisplayPhysicsValues = new ConsoleVariable<bool>("Debug.DisplayPhysicsValues", "Show speed and other physics info in the HUD.", false);
    public static readonly ConsoleVariable<bool> Multiplayer = new ConsoleVariable<bool>("Multi.Enable", "Enable Multiplayer", true);
    /// <summary>
    /// Tells the game that the player has unlocked each item in the game (characters, karts, boosters, etc.).
    /// </summary>
    public static readonly ConsoleVariable<bool> UnlockAll = new ConsoleVariable<bool>("UnlockAll", "Unlock all the championships, karts, etc.", false);
    public static readonly ConsoleVariable<bool> TallariaVersion = new ConsoleVariable<bool>("TallariaVersion", "Lock some features for tallaria version", true);
    /// <summary>
    /// Enable vehicle physics debugging mode. In particular, updates some vehicle physic parameters in real time.
    /// </summary>
    public static readonly ConsoleVariable<bool> PhysicsDebug = new ConsoleVariable<bool>("Physics.Debug", "Display physics debug info and enables real time vehicle tweaking (COG pos, etc)", false);
    /// <summary>
    /// Activate the random boost at the start of the race for the A.I. Used when the player does not have a boost itself.
    /// </summary>
    public static readonly ConsoleVariable<bool> AIEnableStartBoost = new ConsoleVariable<bool>("AI EnableStartBoost", "Allow AIs to make a boost at the start of the race.", true);
    /// <summary>
    /// Define the maximum gas value (between 0 and 1) the A.I. will use.
    /// For instance, if set to 0.6, the A.I. will take at most 60% of the gas,
    /// and never over.
    /// </summary>
    public static readonly ConsoleVariable<float> AI_ForceAIMaxAccel = new ConsoleVariable<float>("AI Force Max Accel", "Limit accelerator of AI", 1.0f);
    public static readonly ConsoleVariable<float> AI_PathDropOffset = new ConsoleVariable<float>("AI Path Drop Offset", "Vertical Offset when dropping AI path control points", 0.2f);
    /// <summary>
    /// Enable the A.I. debugging tools (various rendering such as ideal trajectory, behavior selected, steering amounts, etc.).
    /// </summary>
    public static readonly ConsoleVariable<bool> AI_Debug = new ConsoleVariable<bool>("AI Debug Tool", "Toggle AI Debug tool", false);
    /// <summary>
    /// Choose the global difficulty of the A.I game mode for online/LAN network game, rather than relying other less reliable settings
    /// (such as kart's level, A.I. name, etc.).
    /// </summary>
    public static readonly ConsoleVariable<Difficulty> NetAiDifficulty = new ConsoleVariable<Difficulty>("Net.AiDifficulty", "Choose the speed of the AIs in network multiplayer.", Difficulty.HARD);
    /// <summary>
    /// Allow to see the network instances as what they were a given number of seconds ago.
    /// Set to 0 by default to see their more current positions.
    /// </summary>
    public static readonly ConsoleVariable<float> NetBackInTimeDelay = new ConsoleVariable<float>("Net.BackInTimeDelay", "Show the objects positions as they were that many seconds ago.", 0.0f);
    /// <summary>
    /// Force cross platform instance search. Otherwise, checks only if the number of players is higher than the number paces.
    /// </summary>
    public static readonly ConsoleVariable<bool> NetCrossPlatform = new ConsoleVariable<bool>("Net.CrossPlatform", "Allow players from different platforms to play together.", false);
    /// <summary>
    /// Set the rigidbody of the distant vehicles in network as kinematic (no unit physics updates).
    /// Should be set to true.
    /// </summary>
    public static readonly ConsoleVariable<bool> NetKinematicRemoteVehicles = new ConsoleVariable<bool>("Net.KinematicRemoteVehicles", "Disable Unity physics on remote vehicles.", true);
    /// <summary>
    /// Enable the new strategy for network update. Instead of trying to do short term updates, aware of the unit physics, to
    /// make the instances matches each other at any instant, this strategy smooths the evolution of the positions and updates
    /// positions on a more long term prediction.
    /// </summary>
    public static readonly ConsoleVariable<bool> NetNewSync = new ConsoleVariable<bool>("Net.NewSync", "Enable the new method for synchronizing the objects positions in multiplayer.", true);
    /// <summary>
    /// Extrapolation time (in seconds) to smooth out and predict the movements of the game objects on the map.
    /// </summary>
    public static readonly ConsoleVariable<float> NetNewSyncExtrapolationTime = new ConsoleVariable<float>("Net.NewSyncExtrapolationTime", "How far in the future is the point we are moving towards.", 0.4f);
    /// <summary>
    /// If a region tag is specified (europe, asia, us, au, eu, jp, etc.), force the network to look only for a specific location.
    /// </summary>
    public static readonly ConsoleVariable<string> NetPhotonRegion = new ConsoleVariable<string>("Net.PhotonRegion", "Force a specific Photon cloud region.", "");
    /// <summary>
    /// Specify a given room number rather than having matchmaking select one (for debugging only).
    /// </summary>
    public static readonly ConsoleVariable<string> NetRoomId = new ConsoleVariable<string>("Net.RoomId", "Force a room ID for network tests.", "");
    /// <summary>
    /// Enable timers in network game to go to the next game state (such as going to the podium after the race finished,
    /// leaving the podium to another map, etc.).
    /// </summary>
    public static readonly ConsoleVariable<bool> NetTimers = new ConsoleVariable<bool>("Net.Timers", "Enable the timers that force going to the next state in multiplayer.", true);
    /// <summary>
    /// Players' initial placement on the line (configuration of the rows) before the start of the race.
    /// </summary>
    public static readonly ConsoleVariable<HumanPlayersPlacement> PlayersPlacementOnStartLine = new ConsoleVariable<HumanPlayersPlacement>("HumanPlayersPlacement", "Choose where the player karts are placed on the start line (FRONT/MIXED/BACK).", HumanPlayersPlacement.BACK);

    /// <summary>
    /// Debug thing to disable all anims in old UI bc there are so many warnings.
    /// </summary>
    public static readonly ConsoleVariable<bool> DisableWarningAnims = new ConsoleVariable<bool>("DisableWarningAnims", "Disable the anims in the menu to avoid getting warnings all the time.", false);

    /// <summary>
    /// Local wireless controls.
    /// </summary>
    public static readonly ConsoleVariable<bool> EnableLocalWireless = new ConsoleVariable<bool>("LW", "Enable the local wireless button in the menu.", true);
    #endregion
    #region console variable support
    /// <summary>
    /// Non-generic view, so GetVariables can collect ConsoleVariable&lt;T&gt; fields of any T in
    /// one list.
    /// </summary>
    public interface IConsoleVariable
    {
        string Name { get; }
        void Create();
        void Destroy();
    }

    /// <summary>
    /// Value is a cached copy and reading it never queries the console. Before Create it holds the
    /// startup preference; after Create it follows console edits through the state listener.
    /// </summary>
    public class ConsoleVariable<T> : IConsoleVariable
    {
        protected T m_value;
        protected string m_desc;
        protected ConsoleCommand.ConsoleCommandFunction m_callback;

        public string Name { get; private set; }
        public T Value { get { return m_value; } }

        /// <summary>
        /// Runs during GamePreferences static initialization, no later than the first access to one
        /// of its fields. Name is the key passed to GalnovoPreferences and to the console, so
        /// renaming it leaves values stored under the old name unread.
        /// </summary>
        public ConsoleVariable(string name, string desc, T defaultValue, ConsoleCommand.ConsoleCommandFunction callback = null)
        {
            Name = name;
            m_desc = desc;
            m_value = GalnovoPreferences.GetValue<T>(Name, defaultValue);
            // The callback is only handed to the console in Create; it is not invoked here.
            m_callback = callback;
        }

        /// <summary>
        /// Create the actual console variable. Must be called at the start of the game.
        /// </summary>
        public void Create()
        {
            // Unlike the other calls, this one has no ?. guard, so the ConsoleCommand instance
            // must be available when Create runs. The console variable is seeded with the current
            // cached value.
            Singleton<ConsoleCommand>.Instance.CreateVariable<T>(Name, m_value, m_desc, m_callback);
            // Without this listener, m_value, and so Value, would keep the startup value after
            // console edits.
            RegisterStateListener(OnVariableChanged, true);
        }

        /// <summary>
        /// Registers (or removes) a listener. The callback will be called whenever the console value is updated.
        /// </summary>
        public void RegisterCommandListener(ConsoleCommand.ConsoleCommandFunction callback, bool register)
        {
            // Does nothing if the ConsoleCommand instance is null; the same holds for
            // RegisterStateListener and Destroy.
            Singleton<ConsoleCommand>.Instance?.RegisterVariableCommandListener<T>(Name, callback, register);
        }

        public void RegisterStateListener(ConsoleCommand.ConsoleVariableStateFunction callback, bool register)
        {
            Singleton<ConsoleCommand>.Instance?.RegisterVariableStateListener<T>(Name, callback, register);
        }

        /// <summary>
        /// Unregisters completely the console variable. Useful at the end of the game.
        /// </summary>
        public void Destroy()
        {
            // m_value keeps the last value seen, so Value still answers after the console variable
            // is gone.
            Singleton<ConsoleCommand>.Instance?.DestroyVariable(Name);
        }

        private T GetValue()
        {
            // With no console singleton the cached value stands. It is also passed as the fallback
            // if the console has nothing under Name.
            if (!Singleton<ConsoleCommand>.IsInstanced)
                return m_value;
            return Singleton<ConsoleCommand>.Instance.GetVariable<T>(Name, m_value);
        }

        private void OnVariableChanged()
        {
            m_value = GetValue();
        }
    }

    /// <summary>
    /// Only public static fields are scanned, so a new variable must be declared public static here
    /// to be listed; readonly is not required. GetFields does not promise declaration order.
    /// </summary>
    public static List<IConsoleVariable> GetVariables()
    {
        List<IConsoleVariable> variables = new List<IConsoleVariable>();
        FieldInfo[] fi = typeof(GamePreferences).GetFields(BindingFlags.Static | BindingFlags.Public);
        foreach (var field in fi)
        {
            // Fields that are not IConsoleVariable yield null from the as-cast and are skipped, as
            // is a field still holding null.
            IConsoleVariable cv = field.GetValue(null) as IConsoleVariable;
            if (cv != null)
                variables.Add(cv);
        }
        return variables;
    }
    #endregion
}

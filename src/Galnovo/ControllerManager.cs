/*
 * Abstract singleton base for controller setup. Subclasses implement Initialize, the controller
 * prompt and disconnect handling. The base keeps flags for a Switch applet (thread locking, single
 * mode, supported Npad style) and for user cancellation. Callers set these one at a time through
 * the properties, or set the two Switch flags together through SetSwitchArgs. ControllerArg is the
 * options object passed to ShowControllerPrompt.
 */
using System;
using UnityEngine;

namespace Galnovo
{
    public abstract class ControllerManager : Singleton<ControllerManager>
    {
        public abstract void Initialize(Action<bool> initCallback);
        public abstract void ShowControllerPrompt(ControllerArg arg);
        public bool CancelledByUser { get { return m_cancelledByUser; } set { m_cancelledByUser = value; } }
        public bool NpadStyleSupportedForSwitchApplet { get { return m_npadStyleSupportedForSwitchApplet; } set { m_npadStyleSupportedForSwitchApplet = value; } }
		public abstract void OnControllerDisconnected(object obj);
        public bool LockUnityThreadsForSwitchApplet { get { return m_lockUnityThreadsForSwitchApplet; } set { m_lockUnityThreadsForSwitchApplet = value; } }
        public bool EnableSingleModeForSwitchApplet { get { return m_enableSingleModeForSwitchApplet; } set { m_enableSingleModeForSwitchApplet = value; } }
        
        /// <summary>
        /// Writes both Switch applet flags in one call. With no arguments it restores their field
        /// defaults: thread lock on and single mode off.
        /// </summary>
        public void SetSwitchArgs(bool lockUnityThreads = true, bool enableSingleMode = false)
        {
            m_lockUnityThreadsForSwitchApplet = lockUnityThreads;
            m_enableSingleModeForSwitchApplet = enableSingleMode;
        }
        
        /// <summary>
        /// These two fields are protected so subclasses can read what SetSwitchArgs and the
        /// properties write. They keep these defaults until a setter changes them.
        /// </summary>
        protected bool m_lockUnityThreadsForSwitchApplet = true;
        protected bool m_enableSingleModeForSwitchApplet = false;
        private bool m_npadStyleSupportedForSwitchApplet = true;
        private bool m_cancelledByUser;

        /// <summary>
        /// Option object for ShowControllerPrompt. The only state it holds is the thread-lock flag
        /// behind LockUnityThreads.
        /// </summary>
        public class ControllerArg
        {
            private bool m_lockUnityThreads = false;
            

            /// <summary>
            /// Each style is a distinct power of two, so styles combine with bitwise OR. For
            /// example, FullKey | Handheld is 1 + 2 = 3, and None (0) means no bits set.
            /// </summary>
            public enum JoyconStyle
            {
                None = 0,
                FullKey = 1 << 0,
                Handheld = 1 << 1,
                JoyDual = 1 << 2,
                JoyLeft = 1 << 3,
                JoyRight = 1 << 4,
                Invalid = 1 << 5
            }

            public ControllerArg(bool enableExplainText = false, 
				bool enableIdentificationColor = false, 
				bool enableLeftJustify = true, 
				bool enablePermitJoyDual = true, 
				bool enableSingleMode = false, 
				bool enableTakeOverConnection = true, 
                byte[,] identificationColors = null,
				byte playerCountMax = 4, 
                byte playerCountMin = 1, 
                JoyconStyle npadStyle = JoyconStyle.JoyDual,
                bool lockUnityThreads = true,
                Tuple<string, int>[] explainText = null)
            { }

            public ControllerArg(byte playerCountMax, byte playerCountMin, JoyconStyle npadStyle, bool lockUnityThreads) { }


            /// <summary>
            /// Reads and writes m_lockUnityThreads directly. That field starts false whichever
            /// constructor is used.
            /// </summary>
            public bool LockUnityThreads { get { return m_lockUnityThreads; } set { m_lockUnityThreads = value; } }
        };
    }
};

/*
 * Picks one prefab per runtime platform from an inspector-set table and instantiates it. This
 * happens either when Load is called, or automatically in Awake if m_loadAtAwake is set. Players
 * and editors on Windows, macOS and Linux all map to the STEAM slot, and each console or mobile
 * platform maps to its own slot.
 */
using System;
using UnityEngine;

namespace Galnovo
{
    public class PlatformLoader : MonoBehaviour
    {
        /// <summary>
        /// Keys of the prefab table. EDITOR_CONSOLE is never chosen by Load, since no runtime
        /// platform case maps to it.
        /// </summary>
        public enum PlatformType
        {
            STEAM,
            SWITCH,
            PS4,
            XBOXONE,
            IOS,
            ANDROID,
            EDITOR_CONSOLE
        }

        /// <summary>
        /// Serializable so Unity can show and save the table in the inspector. Load reads it with a
        /// PlatformType index.
        /// </summary>
        [Serializable]
        private class PlatformConfig : EnumArray<PlatformType, GameObject> { }

        [SerializeField]
        private PlatformConfig m_platformConfig = new PlatformConfig();

        [SerializeField]
        private bool m_loadAtAwake;

        public void Load()
        {
            GameObject prefab = null;

            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.LinuxEditor:
                    prefab = m_platformConfig[PlatformType.STEAM];
                    break;
                case RuntimePlatform.Switch:
                    prefab = m_platformConfig[PlatformType.SWITCH];
                    break;
                case RuntimePlatform.PS4:
                    prefab = m_platformConfig[PlatformType.PS4];
                    break;
                case RuntimePlatform.XboxOne:
                    prefab = m_platformConfig[PlatformType.XBOXONE];
                    break;
                case RuntimePlatform.IPhonePlayer:
                    prefab = m_platformConfig[PlatformType.IOS];
                    break;
                case RuntimePlatform.Android:
                    prefab = m_platformConfig[PlatformType.ANDROID];
                    break;
                // Any platform not listed, WebGL for example, leaves prefab null.
                default:
                    prefab = null;
                    break;
            }

            // Every call creates a new instance, so calling Load again, or after Awake has already
            // loaded, produces a second copy.
            GameObject.Instantiate(prefab);
        }

        /// <summary>
        /// Runs Load once when the component wakes, and only if m_loadAtAwake is ticked in the
        /// inspector.
        /// </summary>
        protected void Awake()
        {
            if(m_loadAtAwake)
                Load();
        }
    }
};

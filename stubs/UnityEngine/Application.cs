// Stand-in for UnityEngine's Application: a Linux player; Quit asks the host to stop.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever machine runs it, unlike Unity, which reports
        /// the platform actually running.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.PersistentDataPath);
                return Engine.PersistentDataPath;
            }
        }

        public static void Quit()
        {
            if (Engine.QuitRequested)
            {
                return;
            }
            Engine.QuitRequested = true;
            foreach (MonoBehaviour behaviour in Engine.Behaviours.ToArray())
            {
                if (!behaviour.m_destroyed)
                {
                    Engine.SendMessageTo(behaviour, "OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }
    }
}

// Stand-in for UnityEngine.Audio's AudioMixer: its groups by path ("Master/Music"). No mixer asset exists: AddGroup, not part of Unity's API, lets the host or a test add them.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();

        public AudioMixerGroup AddGroup(string path)
        {
            AudioMixerGroup group = new AudioMixerGroup();
            group.name = path.Substring(path.LastIndexOf('/') + 1);
            group.m_path = path;
            m_groups.Add(group);
            return group;
        }

        // The groups whose path is the one asked for or lies under it.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return m_groups.FindAll(g => g.m_path == subPath || g.m_path.StartsWith(subPath + "/")).ToArray();
        }
    }
}

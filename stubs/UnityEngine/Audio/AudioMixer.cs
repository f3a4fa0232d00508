// Stand-in for UnityEngine.Audio's AudioMixer: no mixer asset exists, so it has no groups.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return new AudioMixerGroup[0];
        }
    }
}

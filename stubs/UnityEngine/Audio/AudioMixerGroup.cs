// Stand-in for UnityEngine.Audio's AudioMixerGroup: one group of a mixer.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

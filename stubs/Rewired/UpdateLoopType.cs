// Stand-in for Rewired's UpdateLoopType: the Unity loop an input event is sent in.
namespace Rewired
{
    public enum UpdateLoopType
    {
        Update
    }
}

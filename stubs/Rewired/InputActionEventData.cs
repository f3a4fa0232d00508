// Stand-in for Rewired's InputActionEventData: what an input event delegate receives.
namespace Rewired
{
    public struct InputActionEventData
    {
    }
}

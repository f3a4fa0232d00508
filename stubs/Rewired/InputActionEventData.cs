// Stand-in for Rewired's InputActionEventData: what an input event delegate receives.
namespace Rewired
{
    public struct InputActionEventData
    {
        public int playerId;
        public int actionId;
    }
}

// Stand-in for Rewired's ActionElementMap: one binding of an action to an element (key, button or axis side) of a device.
namespace Rewired
{
    public class ActionElementMap
    {
        internal ActionElementMap(int actionId, Pole axisContribution, int elementIdentifierId)
        {
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            this.elementIdentifierId = elementIdentifierId;
        }

        public int actionId { get; }

        public Pole axisContribution { get; }

        public int elementIdentifierId { get; }
    }
}

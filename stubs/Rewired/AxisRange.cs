// Stand-in for Rewired's AxisRange: the whole axis or one of its halves.
namespace Rewired
{
    public enum AxisRange
    {
        Full,
        Positive,
        Negative
    }
}

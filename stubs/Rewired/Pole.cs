// Stand-in for Rewired's Pole: the side of an axis an element drives.
namespace Rewired
{
    public enum Pole
    {
        Positive,
        Negative
    }
}

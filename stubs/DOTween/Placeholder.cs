// Stand-in for DOTween's DG.Tweening namespace: src/ only imports it, so one internal type lets the using resolve.
namespace DG.Tweening
{
    internal static class Placeholder
    {
    }
}

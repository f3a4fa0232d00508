// Stand-in for the FMODUnity namespace: src/ only imports it, so one internal type lets the using resolve.
namespace FMODUnity
{
    internal static class Placeholder
    {
    }
}

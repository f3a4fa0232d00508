// Stand-in for the namespace Sony.NP.Leaderboards of the PS4 SDK (NP Toolkit): the console files only name it in a using line, and a namespace needs a type to be seen from another assembly.
namespace Sony.NP.Leaderboards
{
    internal static class Placeholder
    {
    }
}

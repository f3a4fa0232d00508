// Stand-in for the namespace Bgs.Unity of the PS4 SDK (Bgs): the console files only name it in a using line, and a namespace needs a type to be seen from another assembly.
namespace Bgs.Unity
{
    internal static class Placeholder
    {
    }
}
